/*
 * Fills two labels and opens the group. The first label gets the name of the facility currently
 * stored for the user object found by mngID, and the second gets the name of the facility for
 * targetID. Both IDs are passed through TownUtility.CalcAreaToContentID before the TownObjListDB
 * lookup.
 */
namespace Star.UI.Town
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// 入れ替え前と後の施設を並べて見せる
	/// </summary>
	public class TownObjChangeWindow : UIGroup
	{
		[SerializeField] private Text m_BeforeNameTextObj;
		[SerializeField] private Text m_AfterNameTextObj;

		public void Open(long mngID, int targetID)
		{
			TownObjectListDB db = GameSystem.Inst.DbMng.TownObjListDB;
			UserTownObjectData data = UserTownUtil.GetTownObjData(mngID);
			m_BeforeNameTextObj.text = db.GetParam(TownUtility.CalcAreaToContentID(data.ObjID)).m_ObjName;
			m_AfterNameTextObj.text = db.GetParam(TownUtility.CalcAreaToContentID(targetID)).m_ObjName;
			base.Open();
		}

		public void OnClickCloseButtonCallBack()
		{
			Close();
		}
	}
}
