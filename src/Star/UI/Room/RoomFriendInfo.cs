/*
 * Fills a friend panel from the FriendManager data for one player ID. It shows the leader
 * character's icon as a support icon, the player's name, and the level in the image-number rank
 * display.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Room
{
	/// <summary>
	/// 部屋に表示する友達情報
	/// </summary>
	public class RoomFriendInfo : MonoBehaviour
	{
		//===================================================================================
		// メンバ変数＆プロパティ
		//===================================================================================

		[SerializeField] PrefabCloner		m_IconCloner	= null;
		[SerializeField] Text				m_NameText		= null;
		[SerializeField] ImageNumbers		m_Rank			= null;
        
		//===================================================================================
		// 関数群
		//===================================================================================

		/// <summary>
		/// 情報を反映
		/// </summary>
		/// <param name="playerID"></param>
		public void Apply(long playerID)
		{
            // A single lookup feeds all three fields, so icon, name and rank always come from the
            // same friend entry.
            FriendManager.FriendData data = SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.GetFriendData(playerID);

            // アイコン
			m_IconCloner.GetInst<CharaIconWithFrame>().ApplySupport(data.m_LeaderCharaData);

			// 名前
			m_NameText.text	= data.m_Name;

			// ランク
			m_Rank.SetValue(data.m_Lv);
		}

	}
}
