/*
 * Shows one room object's name and one of four button groups: info, edit, buy or mission. Each
 * open method clears the last selection, sets the name text, activates only its group and opens
 * the window. The button callbacks only record which button was pressed. Friend mode, set
 * beforehand, disables the move and put-away buttons when the info group opens.
 */
namespace Star.UI.Room
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// 選んだ部屋オブジェクトの操作ボタン群. 押されたボタンをSelectButtonに残し、読んだ側がResetSelectButtonで消す
	/// </summary>
	public class RoomObjSelectWindow : UIGroup
	{
		public enum eButton
		{
			None = 0,
			Info,
			Move,
			PutAway,
			Flip,
			Placement,
			Cancel,
			Buy,
		}

		[SerializeField] private Text m_NameTextObj;
		[SerializeField] private GameObject m_InfoGroup;
		[SerializeField] private GameObject m_EditGroup;
		[SerializeField] private GameObject m_BuyGroup;
		[SerializeField] private GameObject m_MissionGroup;
		[SerializeField] private CustomButton m_PlaceButton;
		[SerializeField] private CustomButton m_BuyButton;
		[SerializeField] private CustomButton m_EditCancelButton;
		[SerializeField] private CustomButton m_BuyCancelButton;
		[SerializeField] private CustomButton m_MoveButton;
		[SerializeField] private CustomButton m_PutAwayButton;

		private eButton m_SelectButton;
		private bool m_IsFriendMode;

		public eButton SelectButton
		{
			get { return m_SelectButton; }
		}

		public void ResetSelectButton()
		{
			m_SelectButton = eButton.None;
		}

		/// <summary>よその部屋では動かす・しまうを押せない</summary>
		public void SetFriendmode(bool fflag)
		{
			m_IsFriendMode = fflag;
		}

		public CustomButton GetBuyCancelButton()
		{
			return m_BuyCancelButton;
		}

		public CustomButton GetEditCancelButton()
		{
			return m_EditCancelButton;
		}

		public void SetPlaceButtonEnable(bool flg)
		{
			// The place and buy buttons both follow the same flag, whichever group is showing.
			m_PlaceButton.Interactable = flg;
			m_BuyButton.Interactable = flg;
		}

		public void OpenInfo(eRoomObjectCategory category, int objID)
		{
			OpenGroup(category, objID, m_InfoGroup);
			// The flag is read at open time, so SetFriendmode must be called before OpenInfo for
			// it to take effect.
			m_MoveButton.Interactable = !m_IsFriendMode;
			m_PutAwayButton.Interactable = !m_IsFriendMode;
		}

		public void OpenEdit(eRoomObjectCategory category, int objID, bool isPossiblePlace)
		{
			OpenGroup(category, objID, m_EditGroup);
			SetPlaceButtonEnable(isPossiblePlace);
		}

		public void OpenBuy(eRoomObjectCategory category, int objID, bool isPossiblePlace)
		{
			OpenGroup(category, objID, m_BuyGroup);
			SetPlaceButtonEnable(isPossiblePlace);
		}

		public void OpenMission()
		{
			m_SelectButton = eButton.None;
			// The mission view has no object, so the name is blank.
			m_NameTextObj.text = string.Empty;
			SetGroup(m_MissionGroup);
			Open();
		}

		private void OpenGroup(eRoomObjectCategory category, int objID, GameObject group)
		{
			m_SelectButton = eButton.None;
			// The name comes from the object's parameters, so the category and ID must name an
			// object that exists.
			m_NameTextObj.text = RoomObjectListUtil.GetObjectParam(category, objID).m_Name;
			SetGroup(group);
			Open();
		}

		/// <summary>
		/// Exactly one group stays active; passing a group that is not one of the four hides them
		/// all.
		/// </summary>
		private void SetGroup(GameObject group)
		{
			m_InfoGroup.SetActive(group == m_InfoGroup);
			m_EditGroup.SetActive(group == m_EditGroup);
			m_BuyGroup.SetActive(group == m_BuyGroup);
			m_MissionGroup.SetActive(group == m_MissionGroup);
		}

		/// <summary>
		/// These callbacks only set the value; nothing here closes the window.
		/// </summary>
		public void OnClickInfoButtonCallBack()
		{
			m_SelectButton = eButton.Info;
		}

		public void OnClickMoveButtonCallBack()
		{
			m_SelectButton = eButton.Move;
		}

		public void OnClickPutAwayButtonCallBack()
		{
			m_SelectButton = eButton.PutAway;
		}

		public void OnClickFlipButtonCallBack()
		{
			m_SelectButton = eButton.Flip;
		}

		public void OnClickPlacementButtonCallBack()
		{
			m_SelectButton = eButton.Placement;
		}

		public void OnClickCancelButtonCallBack()
		{
			m_SelectButton = eButton.Cancel;
		}

		public void OnClickBuyButtonCallBack()
		{
			m_SelectButton = eButton.Buy;
		}
	}
}
