using UnityEngine;

namespace Star {
	/// <summary>
	/// A command record read to decide a character's next room action; the meaning of the generic
	/// parameters depends on m_Command.
	/// </summary>
	public class RoomActionCommand
	{
		//	次回のアクションコマンド要求を行う時はこのアクションコードを指定する
		public enum eActionCode
		{
			Non = 0,		//	非アクション ホーム画面ではタッチ待ち受け
			Stop,			//	何もしないで止まる
			Walk,			//	歩きの移動
			Jump,			//	ジャンプの移動
			Action,			//	移動を伴わないアクション（机に座る、本を読む）
			Event,			//	レギュラーイベント
			Erase,			//	表示消え
			Sleep,			//	就寝
		}

		public enum eTweetAction
		{
			Idle = 0,
			Enjoy,
			Tweet,
			Rejoice,
		}

		public eActionCode		m_Command;			//	コマンドID
		public int				m_ParamI1;			//	int パラメーター 1
		public int				m_ParamI2;			//	int パラメーター 2
		public int				m_ParamI3;			//	int パラメーター 3
		public int				m_ParamI4;			//	int パラメーター 4
		public Vector4			m_ParamF;			//	float 4
		public string			m_ParamName;		//	string キー名称
		public bool				m_Lock;				//	ロックフラグ
	}


}
