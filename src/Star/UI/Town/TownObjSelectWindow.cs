/*
 * Shows the action buttons for the object on a selected build point, choosing the button set by
 * the object's category and, for buff-type objects, by whether the object is open. Clicks only
 * record an eButton value in SelectButton for other code to read. Opening while the window is
 * still showing or animating closes it and keeps the requested point, and OnFinishFinalize then
 * reopens with it. While a closed buff object is shown, Update polls its remaining time and raises
 * OnComplete once the time runs out.
 */
namespace Star.UI.Town
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;
	using System.Text;

	public class TownObjSelectWindow : UIGroup
	{
		public enum eButton
		{
			None = 0,
			RoomIn,
			Schedule,
			Info,
			LevelUp,
			Quick,
			Store,
			Move,
			Swap,
		}

		/// <summary>
		/// Records which button layout is showing; only BuffClose is acted on, in Update.
		/// </summary>
		private enum eMode
		{
			Room = 0,
			BuffClose,
			BuffOpen,
			Contents,
		}

		private eMode	m_Mode;
		private eButton	m_SelectButton;

		[SerializeField] private UnityEngine.UI.Text	m_NameTextObj;
		[SerializeField] private GameObject	m_Room;
		[SerializeField] private GameObject	m_Schedule;
		[SerializeField] private GameObject	m_Info;
		[SerializeField] private GameObject	m_LvUp;
		[SerializeField] private GameObject	m_Quick;
		[SerializeField] private GameObject	m_Store;
		[SerializeField] private GameObject	m_Move;
		[SerializeField] private GameObject	m_Swap;

        [SerializeField]
        private CustomButton m_LevelUpButton;

        [SerializeField]
        private CustomButton m_BuffStoreButton;

        [SerializeField]
        private CustomButton m_BuffMoveButton;

		/// <summary>
		/// A value of -1 means no point is selected or reserved.
		/// </summary>
		private int m_SelectBuildPointIdx = -1;
		private int m_ReservePointIdx = -1;
		public event Action OnComplete;

		public eButton SelectButton
		{
			get
			{
				return m_SelectButton;
			}
		}
		
		public void Open(int buildPointIdx)
		{
			// Any earlier click is forgotten on every call, even when the same point is requested
			// again and the window stays as it is.
			m_SelectButton = eButton.None;
			if(buildPointIdx == m_SelectBuildPointIdx)
			{
				return;
			}
			// A window that is not hidden is not rebuilt now: it is closed if it is in or idle,
			// and the point is stored for OnFinishFinalize.
			if(this.State != eState.Hide)
			{
				if(this.State == eState.In || this.State == eState.Idle)
				{
					Close();
				}
				// This must come after Close(), because Close resets the reserved index to -1.
				m_ReservePointIdx = buildPointIdx;
				return;
			}
			m_ReservePointIdx = -1;
			m_SelectBuildPointIdx = buildPointIdx;

			// 名前をセット
			UserTownData.BuildObjectData buildObjData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildPointIndex(m_SelectBuildPointIdx);
			int objID = buildObjData.m_ObjID;
			objID = TownUtility.CalcAreaToContentID(objID);
			TownObjectListDB_Param	listParam = GameSystem.Inst.DbMng.TownObjListDB.GetParam(objID);

			// The title is the object name followed by the level, e.g. "Name(Lv.3)".
			StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(listParam.m_ObjName);
            stringBuilder.Append("(Lv.");
			stringBuilder.Append(buildObjData.m_Lv);
			stringBuilder.Append(")");
            m_NameTextObj.text = stringBuilder.ToString();
			// バフモードの設定

			switch((eTownObjectCategory)listParam.m_Category)
			{
				// お部屋
				case eTownObjectCategory.Room:
				{
					// Room gets the room layout, Area and Contents share the contents layout, and
					// Item, Money and Buf share the buff layout.
					this.OpenRoom();
				}
				break;

				// コンテンツ
				case eTownObjectCategory.Area:
				case eTownObjectCategory.Contents:
				{
					this.OpenContents();
				}
				break;

				// アイテム
				case eTownObjectCategory.Item:
				case eTownObjectCategory.Money:
				case eTownObjectCategory.Buf:
				{
					this.OpenBuff();
				}
				break;
			}
		}

		private void OpenRoom()
		{
			m_Mode = eMode.Room; 
			this.gameObject.SetActive(true);
			
			m_Room.SetActive(true);
			m_Schedule.SetActive(true);
			m_Info.SetActive(false);
			m_LvUp.SetActive(true);
			m_Quick.SetActive(false);
			m_Store.SetActive(false);
			m_Move.SetActive(false);
			m_Swap.SetActive(false);

			this.SetUpBuildLevelButton();

			base.Open();
		}

		private void OpenBuff()
		{
			this.gameObject.SetActive(true);
			
			m_Room.SetActive(false);
			m_Schedule.SetActive(false);
			m_Info.SetActive(true);
			m_LvUp.SetActive(false);
			m_Quick.SetActive(false);
			m_Store.SetActive(true);
			m_Move.SetActive(true);
			m_Swap.SetActive(false);

			// An open object gets level-up plus working store and move buttons; a closed one gets
			// the quick button instead, with store and move disabled.
			if(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildPointIndex(m_SelectBuildPointIdx).m_IsOpen)
			{
				m_LvUp.SetActive(true);
				m_Quick.SetActive(false);
				this.SetUpBuildLevelButton();
                m_BuffStoreButton.Interactable = true;
                m_BuffMoveButton.Interactable = true;
                m_Mode = eMode.BuffOpen;
			}
			else
			{
				m_LvUp.SetActive(false);
				m_Quick.SetActive(true);
                m_BuffStoreButton.Interactable = false;
                m_BuffMoveButton.Interactable = false;
                m_Mode = eMode.BuffClose;
			}
			
			// This runs after the branch above, so a full facility stock disables storing even for
			// an open object.
			if(UserTownUtil.GetTownObjStockNum() >= SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.FacilityLimit)
			{
                m_BuffStoreButton.Interactable = false;
			}

			base.Open();
		}

		private void OpenContents()
		{
			m_Mode = eMode.Contents; 
			this.gameObject.SetActive(true);
			
			m_Room.SetActive(false);
			m_Schedule.SetActive(false);
			m_Info.SetActive(true);
			m_LvUp.SetActive(true);
			m_Quick.SetActive(false);
			m_Store.SetActive(false);
			m_Move.SetActive(true);
			m_Swap.SetActive(true);

			this.SetUpBuildLevelButton();

			base.Open();
		}

		private void SetUpBuildLevelButton()
		{
            // The MaxIcon child is optional; when found, it is shown exactly when the level limit
            // is reached and the level-up button is disabled.
            Transform maxIconObj = UIUtility.FindHrcTransform(m_LvUp.transform, "MaxIcon");
			UserTownData.BuildObjectData buildObjData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildPointIndex(m_SelectBuildPointIdx);
			if(buildObjData.isLimitLevelUp())
			{
                m_LevelUpButton.Interactable = false;
                if(maxIconObj != null)
                {
                    maxIconObj.gameObject.SetActive(true);
                }
            }
			else
			{
                m_LevelUpButton.Interactable = true;
                if(maxIconObj != null)
                {
                    maxIconObj.gameObject.SetActive(false);
                }
            }
		}

		public override void Close()
		{
			// The reservation is cleared too, so a plain Close does not trigger a reopen in
			// OnFinishFinalize.
			m_SelectBuildPointIdx = -1;
			m_ReservePointIdx = -1;
			m_SelectButton = eButton.None;
			base.Close();
		}

		public override void OnFinishFinalize()
		{
			base.OnFinishFinalize();

			// Completes the open that was requested while the window was busy.
			if(m_ReservePointIdx != -1)
			{
				this.Open(m_ReservePointIdx);
			}
		}

		public override void Update()
		{
			base.Update();

			if(this.IsDonePlayIn)
			{
				if(m_Mode == eMode.BuffClose)
				{
					// Checked every frame once play-in is done; OnComplete is raised on each frame
					// while the remaining time stays at or below zero.
					float time = UserTownUtil.GetRemainingTime(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildPointIndex(m_SelectBuildPointIdx).m_ManageID, -1);
					if(time <= 0.0f)
					{
						OnComplete.Call();
					}
				}
			}
		}

		/// <summary>
		/// Button callbacks only record the choice, and acting on it is left to whatever reads
		/// SelectButton.
		/// </summary>
		public void OnClickRoomInButtonCallBack()
		{
			m_SelectButton = eButton.RoomIn;
		}

		public void OnClickScheduleButtonCallBack()
		{
			m_SelectButton = eButton.Schedule;
		}

		public void OnClickInfoButtonCallBack()
		{
			m_SelectButton = eButton.Info;
		}

		public void OnClickLevelUpButtonCallBack()
		{
			m_SelectButton = eButton.LevelUp;
		}

		public void OnClickQuickButtonCallBack()
		{
			m_SelectButton = eButton.Quick;
		}

		public void OnClickStoreButtonCallBack()
		{
			m_SelectButton = eButton.Store;
		}

		public void OnClickMoveButtonCallBack()
		{
			m_SelectButton = eButton.Move;
		}

		public void OnClickSwapButtonCallBack()
		{
			m_SelectButton = eButton.Swap;
		}
	}
}
