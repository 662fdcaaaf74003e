/*
 * Fills one reward row with an icon, a name and a count for a single reward kind. Each Apply
 * method sets the icon through the VariableIconWithFrame held by m_IconCloner, then looks up the
 * name in the GameSystem database or common text. It writes the count prefixed with "x". Gem, gold
 * and KRR amounts go through UIUtility formatters; item, room object, town object and weapon
 * counts are written as plain numbers, and a character shows no count.
 */
using UnityEngine;

using Star.UI.Global;
using WWWTypes;
using UnityEngine.UI;


namespace Star.UI
{
	public class RewardPanel : MonoBehaviour
	{
		//===================================================================================
		// メンバ変数＆プロパティ
		//===================================================================================

		[SerializeField] PrefabCloner	m_IconCloner		= null;
		[SerializeField] Text			m_NameText			= null;
		[SerializeField] Text			m_NumText			= null;

		//===================================================================================
		// 関数群
		//===================================================================================

		/// <summary>
		/// 報酬を反映する（アイテム）
		/// </summary>
		/// <param name="itemID"></param>
		/// <param name="num"></param>
		public void ApplyItem(int itemID, int num)
		{
            // Icon and name both key on the same itemID; the count text is "x" followed by the
            // number, e.g. 3 becomes "x3".
            m_IconCloner.GetInst<VariableIconWithFrame>().ApplyItem(itemID);
			m_NameText.text	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(itemID).m_Name;
			m_NumText.text	= "x" + num;
		}

		/// <summary>
		/// 報酬を反映する（ジェム）
		/// </summary>
		/// <param name="num"></param>
		public void ApplyGem(long num)
		{
            m_IconCloner.GetInst<VariableIconWithFrame>().ApplyGem();
			m_NameText.text	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Gem);
			// The amount is formatted by UIUtility.GemValueToString before the "x" prefix, unlike
			// the item count.
			m_NumText.text	= "x" + UIUtility.GemValueToString(num);
		}

		/// <summary>
		/// 報酬を反映する（ゴールド）
		/// </summary>
		/// <param name="num"></param>
		public void ApplyGold(long num)
		{
            m_IconCloner.GetInst<VariableIconWithFrame>().ApplyGold();
			m_NameText.text	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Gold);
			m_NumText.text	= "x" + UIUtility.GoldValueToString(num);
		}

		/// <summary>
		/// 報酬を反映する（KRR）
		/// </summary>
		/// <param name="num"></param>
		public void ApplyKRR(long num)
		{
            m_IconCloner.GetInst<VariableIconWithFrame>().ApplyDorrivik();
			m_NameText.text	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.DorrivikPoint);
			m_NumText.text	= "x" + UIUtility.KPValueToString(num);
		}

		/// <summary>
		/// 報酬を反映する（ルームオブジェクト）
		/// </summary>
		/// <param name="accesskey"></param>
		/// <param name="num"></param>
		public void ApplyRoomObj(int accesskey, long num)
		{
            m_IconCloner.GetInst<VariableIconWithFrame>().ApplyRoomObject(accesskey);
			// Room object names come from RoomObjectListUtil by access key rather than from DbMng.
			m_NameText.text	= RoomObjectListUtil.GetAccessKeyToObjectParam(accesskey).m_Name;
			m_NumText.text	= "x" + num;
		}

		/// <summary>
		/// 報酬を反映する（タウンオブジェクト）
		/// </summary>
		/// <param name="objID"></param>
		/// <param name="num"></param>
		public void ApplyTownObj(int objID, long num)
		{
            m_IconCloner.GetInst<VariableIconWithFrame>().ApplyTownObject(objID, 1);
			m_NameText.text	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB.GetParam(objID).m_ObjName;
			m_NumText.text	= "x" + num;
		}

		/// <summary>
		/// 報酬を反映する（キャラ）
		/// </summary>
		/// <param name="charaID"></param>
		public void ApplyChara(int charaID)
		{
            m_IconCloner.GetInst<VariableIconWithFrame>().ApplyChara(charaID);
			m_NameText.text	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(charaID).m_Name;
			// A character reward has no count, so the text is cleared instead of keeping a value
			// from an earlier Apply on this panel.
			m_NumText.text	= string.Empty;
		}

        /// <summary>
        /// 報酬を反映する（武器）
        /// </summary>
        /// <param name="weaponID"></param>
        /// <param name="num"></param>
        public void ApplyWeapon(int weaponID, long num)
        {
            m_IconCloner.GetInst<VariableIconWithFrame>().ApplyWeapon(weaponID);
            m_NameText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(weaponID).m_WeaponName;
            m_NumText.text = "x" + num.ToString();
        }
    }
}
