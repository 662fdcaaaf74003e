/*
 * Runs the build shop's top menu, where the player picks buying, selling, or raising the room
 * object or town facility limits. It follows the same load, play-in, main and unload cycle as the
 * other shop menu states. It returns -1 until the child scene has unloaded, then returns the
 * chosen state. Buy and Sale are checked against tutorial tip Room_003 twice: the click handler
 * asks for confirmation, and the Main step sends the player to the Room scene instead of a shop
 * list while the tip hasn't occurred. Limit extensions open confirmation windows and send server
 * requests without ending the menu.
 */
using UnityEngine;
using Star.UI.Global;
using Star.UI.Shop;

namespace Star
{
    public class ShopState_BuildTop : ShopState
    {
		private enum eStep
        {
            None = -1,

            First = 0,
            LoadStart,
            LoadWait,

            PlayIn,

            Main, 

            UnloadChildSceneWait,
        }


		ShopBuildTopUI m_UI;
        ShopState_BuildTop.eStep m_Step = ShopState_BuildTop.eStep.None;
        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.ShopBuildTopUI;

		public ShopState_BuildTop(ShopMain owner) : base(owner) {}
		
		public override int GetStateID()
        {
            return (int)eMainState.BuildTop;
        }



        public override void OnStateEnter()
        {
            m_Step = eStep.First;
        }

        public override void OnStateExit()
        {
        }

        public override void OnDispose()
        {
			m_UI = null;
        }


        public override int OnStateUpdate()
        {
			switch(m_Step){
				case eStep.First:
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
					m_Step = eStep.LoadWait;
                    break;

				case eStep.LoadWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID)){
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
						m_Step = eStep.PlayIn;
					}
					break;

                case eStep.PlayIn:
                {
                    bool isSetupAndPlayUI = this.SetupAndPlayUI();
                    if (!isSetupAndPlayUI) break;
					m_Step = eStep.Main;
				}
                break;

				case eStep.Main:
				// Buy and Sale check the tip again, so a player who confirmed the tutorial window
				// still leaves for the Room scene through GoToCommon. Only after the tip has
				// occurred do they open the buy or sell list. Any other selected button goes to
				// GoToMenu.
				if (m_UI.IsMenuEnd()) {
						if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut){
							m_NextState = (int)eMainState.GoToCommon;
						}else{
							switch(m_UI.SelectButton) {
								case ShopBuildTopUI.eMainButton.Buy:
									if(!SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips(eTutorialTipsListDB.Room_003)) {
										m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Room;
										m_NextState = (int)eMainState.GoToCommon;
									}else{
										m_NextState = (int)eMainState.BuildShopBuy;
									}
									break;
								case ShopBuildTopUI.eMainButton.Sale:
									if(!SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips(eTutorialTipsListDB.Room_003)) {
										m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Room;
										m_NextState = (int)eMainState.GoToCommon;
									}else{
										m_NextState = (int)eMainState.BuildShopSale;
									}
									break;
								default:
									m_NextState = (int)eMainState.GoToMenu;
									break;
							}
						}
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
						m_Step = eStep.UnloadChildSceneWait;
				}
				break;

				case eStep.UnloadChildSceneWait:
					if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID)){
						m_Step = eStep.None;
						return m_NextState;
					}
					break;

            }

            return -1;
        }

        private bool SetupAndPlayUI()
        {
			m_UI = UIUtility.GetMenuComponent<ShopBuildTopUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if (m_UI == null){
                return false;
            }

			m_UI.Setup();
                
			// Clicks on the main buttons reach OnClickButtonCallBack, which decides whether the
			// menu ends.
			m_UI.OnClickMainButton += OnClickButtonCallBack;
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.ShopBuild);
			m_UI.PlayIn();

			// The top shop state sets IsRequestVocie when the player picks Build, so the entry
			// voice plays once on arrival from there. Clearing it keeps later returns, such as
			// from the sell list, from replaying it.
			if(m_Owner.IsRequestVocie){
				m_Owner.m_NpcUI.PlayInVoice(eSoundVoiceControllListDB.Kanna_in);
				m_Owner.IsRequestVocie = false;
			}
			// Uses the NPC display that the init state stored on the owner.
			m_Owner.m_NpcUI.PlayInNpc(Star.UI.NpcIllust.eNpc.Build);


            return true;
        }

        /// <summary>
        /// Unlike the button path, a back press also closes the scene info and plays out the NPC
        /// before the menu plays out.
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
			base.OnClickBackButton(isCallFromShortCut);


			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			m_Owner.m_NpcUI.PlayOut();

			GoToMenuEnd();
			
        }
		/// <summary>
		/// ボタンが押された時に呼び出されるコールバック
		/// </summary>
		private void OnClickButtonCallBack()
        {
			// The two limit buttons only open dialogs and never call GoToMenuEnd, so the menu
			// stays open after them.
			if(m_UI.SelectButton == ShopBuildTopUI.eMainButton.LimitExtend){
				this.LimitExtend();
			}
			else if(m_UI.SelectButton == ShopBuildTopUI.eMainButton.LimitExtendTown){
				this.LimitExtendTown();
			}else{
				if(m_UI.SelectButton == ShopBuildTopUI.eMainButton.Buy || m_UI.SelectButton == ShopBuildTopUI.eMainButton.Sale) {
					// While the tip hasn't occurred, the menu ends only if the player picks button
					// index 0 in the yes/no window, which OnConfirmTutorial handles.
					if(!SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips(eTutorialTipsListDB.Room_003)) {
						// まだ作成依頼してないので購入売却不可
						SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.YES_NO, eText_MessageDB.RoomShopTutorialTitle, eText_MessageDB.RoomShopTutorialText, OnConfirmTutorial);
						return;
					}
				}
				GoToMenuEnd();
			}
		}
		private void OnConfirmTutorial(int btn) {
			if(btn == 0) {
				this.GoToMenuEnd();
			}
		}

		private void LimitExtend(){
			// The extension is offered only while the current extension count plus one stays
			// within StarDefineDB param 18. For example, a count of 4 against a value of 5 passes,
			// while a count of 5 shows the error window instead.
			if(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.RoomObjectLimitCount + 1 <= (int)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB.m_Params[18].m_Value){
				// Param 17 acts as the gem price: it is checked with IsShortOfGem and subtracted
				// from the gem total shown. Param 16 is the amount added to the limit.
				int price = (int)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB.m_Params[17].m_Value;
				int add = (int)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB.m_Params[16].m_Value;
				if(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfGem(price)){
					SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.OK, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.RoomLimitExtendTitle), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.RoomLimitExtendGemIsShort, price), null);
				}else{
					// The confirmation shows the limit and the gems before and after. With a limit
					// of 100, an add of 10, 500 gems and a price of 50, it reads 100 to 110 and
					// 500 to 450.
					int now = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.RoomObjectLimit;
					int next = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.RoomObjectLimit + (int)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB.m_Params[16].m_Value;
					SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.YES_NO, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.RoomLimitExtendTitle), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.RoomLimitExtend, UIUtility.GemValueToString(price, true), add),
						SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.RoomLimitExtendSub, now, next, UIUtility.GemValueToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gem, true), UIUtility.GemValueToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gem - price, true)),
						OnConfirmLimitAdd);

				}
			}else{
				SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.OK, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.RoomLimitExtendTitle), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.RoomLimitExtendErr), null);
			}
		}

		private void LimitExtendTown(){
			// Same flow as LimitExtend but for the facility limit, using param 27 as the count
			// cap, 26 as the price and 25 as the amount added.
			if(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.FacilityLimitCount + 1 <= (int)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB.m_Params[27].m_Value){
				int price = (int)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB.m_Params[26].m_Value;
				int add = (int)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB.m_Params[25].m_Value;
				if(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfGem(price)){
					SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.OK, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.FacilityLimitExtendTitle), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.FacilityLimitExtendGemIsShort, price), null);
				}else{
					int now = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.FacilityLimit;
					int next = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.FacilityLimit + (int)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB.m_Params[25].m_Value;
					SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.YES_NO, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.FacilityLimitExtendTitle), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.FacilityLimitExtend, UIUtility.GemValueToString(price, true), add),
						SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.FacilityLimitExtendSub, now, next, UIUtility.GemValueToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gem, true), UIUtility.GemValueToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gem - price, true)),
						OnConfirmLimitAddTown);

				}
			}else{
				SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.OK, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.FacilityLimitExtendTitle), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.FacilityLimitExtendErr), null);
			}
		}
		private void OnConfirmLimitAdd(int btn){
			// Only button index 0 sends the request; any other choice does nothing.
			if(btn == 0) {
				SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.Request_RoomObjectLimitAdd(OnResponseLimitAdd);
			}
		}
		private void OnResponseLimitAdd(Galvitia.MeigewwwParam wwwParam, RoomObjectResponseTypes.Limitadd param) {
			// A null response is ignored. A result other than success shows an OK error window
			// with the result's message, and a success does nothing further here.
			if(param == null) return;
			WWWTypes.ResultCode result = param.GetResult();
			if(result == WWWTypes.ResultCode.SUCCEED) {

			}else{
				APIUtility.ShowErrorWindowOk(result.ToMessageString(), null);
			}
		}
		private void OnConfirmLimitAddTown(int btn){
			if(btn == 0) {
				SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.Request_TownFacilityLimitAdd(OnResponseLimitAddTown);
			}
		}
		private void OnResponseLimitAddTown(Galvitia.MeigewwwParam wwwParam, TownFacilityResponseTypes.Limitadd param) {
			if(param == null) return;
			WWWTypes.ResultCode result = param.GetResult();
			if(result == WWWTypes.ResultCode.SUCCEED) {

			}else{
				APIUtility.ShowErrorWindowOk(result.ToMessageString(), null);
			}
		}
		/// <summary>
		/// 普通に画面遷移を始める
		/// </summary>
		private void GoToMenuEnd()
        {
			// Only plays out the UI; the Main step then sees the menu end and chooses the next
			// state.
			m_UI.PlayOut();
        }

	}
}
