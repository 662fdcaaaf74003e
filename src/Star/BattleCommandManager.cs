namespace Star
{
	// コマンドボタンの並び.
	public class BattleCommandManager
	{
		public enum eCommandType
		{
			ATK = 0,	// 通常攻撃.
			ST,			// クラススキル1.
			SP,			// クラススキル2.
			WPN,		// 武器スキル.
		}
	}
}
