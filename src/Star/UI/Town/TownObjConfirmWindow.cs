/*
 * Confirmation dialog for town object actions. A SetupX method records the mode, clears the
 * previous answer and fills the title, name and message; the caller then opens the group. Yes or
 * No stores the answer and closes the dialog. After the close, the caller reads Mode and
 * SelectButton; SelectButton stays None if the group was closed another way. The Setup methods
 * never call Open themselves.
 */
namespace Star.UI.Town
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// 建築・配置・入れ替え・レベルアップ・短縮・売却の確認. 閉じた後SelectButtonとModeを見る
	/// </summary>
	public class TownObjConfirmWindow : UIGroup
	{
		public enum eButton
		{
			None = 0,
			Yes,
			No,
		}

		public enum eMode
		{
			Build,
			Placement,
			SwapArea,
			Levelup,
			Quick,
			Sell,
		}

		[SerializeField] private Text m_TitleTextObj;
		[SerializeField] private Text m_NameTextObj;
		[SerializeField] private Text m_MessageTextObj;

		private eMode m_Mode;
		private eButton m_SelectButton;

		public eButton SelectButton
		{
			get { return m_SelectButton; }
		}

		public eMode Mode
		{
			get { return m_Mode; }
		}

		public void SetupBuild(int objID, bool isTutorial)
		{
			// Build cost is the gold condition for level 1 of objID; in the tutorial it is 0 and
			// the lookup is skipped.
			int cost = isTutorial ? 0 : TownUtility.GetTownObjectLevelUpConfirm(objID, 1, TownDefine.eTownLevelUpConditionCategory.Gold);
			if (isTutorial)
			{
				// 建てる窓の張ったチュートリアルの幕と矢印はここで下ろす: この確認と続く場所のタッチを覆わない
				GameSystem.Inst.TutorialMessage.SetEnableDark(false);
				GameSystem.Inst.TutorialMessage.SetEnableArrow(false);
			}
			Setup(eMode.Build, objID, 1, eText_CommonDB.TownConfirmBuildTitle, eText_CommonDB.TownConfirmBuildText, cost);
		}

		public void SetupPlacement(long mngID)
		{
			UserTownObjectData data = UserTownUtil.GetTownObjData(mngID);
			Setup(eMode.Placement, data.ObjID, data.Lv, eText_CommonDB.TownConfirmPlacementTitle, eText_CommonDB.TownConfirmPlacementText, 0);
		}

		public void SetupSwapArea(int objID)
		{
			// Swap always shows Lv 1 and passes no cost.
			Setup(eMode.SwapArea, objID, 1, eText_CommonDB.TownConfirmContentSwapTitle, eText_CommonDB.TownConfirmContentSwapText, 0);
		}

		public void SetupLevelUp(long mngID)
		{
			UserTownObjectData data = UserTownUtil.GetTownObjData(mngID);
			// The cost is that of the next level, while the name line shows the current level: an
			// object at Lv 3 shows "(Lv.3)" with the gold cost of level 4.
			long cost = TownUtility.GetTownObjectLevelUpConfirm(data.ObjID, data.Lv + 1, TownDefine.eTownLevelUpConditionCategory.Gold);
			Setup(eMode.Levelup, data.ObjID, data.Lv, eText_CommonDB.TownConfirmLvupTitle, eText_CommonDB.TownConfirmLvupText, cost);
		}

		public void SetupQuick(long mngID)
		{
			UserTownObjectData data = UserTownUtil.GetTownObjData(mngID);
			Setup(eMode.Quick, data.ObjID, data.Lv, eText_CommonDB.TownConfirmQuickTitle, eText_CommonDB.TownConfirmQuickText, 0);
		}

		public void SetupSell(long mngID)
		{
			UserTownObjectData data = UserTownUtil.GetTownObjData(mngID);
			Setup(eMode.Sell, data.ObjID, data.Lv, eText_CommonDB.TownConfirmSellTitle, eText_CommonDB.TownConfirmSellText, 0);
		}

		private void Setup(eMode mode, int objID, int lv, eText_CommonDB title, eText_CommonDB text, long cost)
		{
			m_Mode = mode;
			// Reset so that an answer left over from the previous use of this window is not read
			// as this one's.
			m_SelectButton = eButton.None;
			DatabaseManager db = GameSystem.Inst.DbMng;
			TownObjectListDB_Param param = db.TownObjListDB.GetParam(TownUtility.CalcAreaToContentID(objID));
			m_TitleTextObj.text = db.GetTextCommon(title);
			// A facility named X at level 2 gives "X(Lv.2)".
			m_NameTextObj.text = param.m_ObjName + "(Lv." + lv + ")";
			// cost is handed to the common text formatter; modes other than Build and Levelup pass
			// 0.
			m_MessageTextObj.text = db.GetTextCommon(text, cost);
		}

		public void OnClickYesButtonCallBack()
		{
			m_SelectButton = eButton.Yes;
			Close();
		}

		public void OnClickNoButtonCallBack()
		{
			m_SelectButton = eButton.No;
			Close();
		}
	}
}
