/*
 * Holds one character's management ID and the list's click handler, and on click passes that ID
 * back to the handler.
 */
namespace Star.UI.CharaList
{
	/// <summary>
	/// キャラ一覧の1人分.
	/// </summary>
	public class CharaListScrollItemData : ScrollItemData
	{
		public long m_CharaMngID;

		public System.Action<long> m_OnClick;

		public CharaListScrollItemData(long charaMngID, System.Action<long> onClick)
		{
			m_CharaMngID = charaMngID;
			m_OnClick = onClick;
		}

		public override void OnClickItemCallBack()
		{
			m_OnClick.Call(m_CharaMngID);
		}
	}
}
