/*
 * Shows the weapon creation shop: a tab for each weapon class, each listing the recipes whose
 * weapon has that class, and a confirm panel that opens when a recipe is clicked. Setup must run
 * first. It prepares the scroll view and the confirm panel, builds the tabs and fills the first
 * tab. PlayIn and PlayOut set the step, and Update polls the animations each frame until the step
 * moves on to Idle or End, which IsMenuEnd reports. Clicking a recipe swaps the main panel for the
 * confirm panel and takes over the global back button until CloseConfirm gives it back. Executing
 * raises OnClickExecuteButton with the chosen recipe ID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Shop
{
    public class ShopWeaponCreateUI : MenuUIBase
    {
        [SerializeField]
        private AnimUIPlayer[] m_AnimUIPlayerArray;

        [SerializeField]
        private UIGroup m_MainGroup;
        [SerializeField]
        private TabGroup m_TabGroup;

        [SerializeField]
        private ScrollViewBase m_Scroll;
        [SerializeField]
        private ShopWeaponCreateConfirmGroup m_ConfirmGroup;

        /// <summary>
        /// Current phase of the show/hide state machine. Only ChangeStep writes it, and Update
        /// reads it each frame to decide what to wait for.
        /// </summary>
        private eStep m_Step = eStep.Hide;

        /// <summary>
        /// Scene info entry pushed when the confirm panel opens, kept so CloseConfirm can remove
        /// that same entry.
        /// </summary>
        private Global.GlobalUI.SceneInfoStack m_SceneInfo;
        /// <summary>
        /// Back button handler that was active before the confirm panel opened. CloseConfirm puts
        /// it back, and a shortcut back press is forwarded to it.
        /// </summary>
        private Action<bool> m_SavedBackButtonCallBack;

        /// <summary>
        /// Tab index last passed to ChangeTab, used to rebuild the same list when the confirm panel
        /// closes.
        /// </summary>
        private int m_CurrentTab;

        /// <summary>
        /// Recipe picked by the last click, -1 until one is clicked. OnClickExecuteButtonCallBack
        /// sends it out.
        /// </summary>
        private int m_RecipeID = -1;

        public event Action<int> OnClickExecuteButton;

        private enum eStep
        {
            Hide,
            In,
            Idle,
            Out,
            End
        }

        public void Setup()
        {
            // Without a ready GameSystem nothing is set up and no handlers are subscribed, so the
            // tabs and the list stay empty.
            if (SingletonMonoBehaviour<GameSystem>.Inst == null
                || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(Global.GlobalSceneInfoWindow.eBackButtonIconType.Back);

            m_Scroll.Setup();

            m_ConfirmGroup.Setup();
            m_ConfirmGroup.OnClickExecute += OnClickExecuteButtonCallBack;
            m_ConfirmGroup.OnCancel += CloseConfirm;

            // One tab per weapon class. The label for class i is the common text whose ID is
            // ShopWeaponStepTag plus i, so those text IDs must run consecutively in class order.
            string[] tags = new string[(int)eClassType.Num];
            for (int i = 0; i < tags.Length; i++)
            {
                tags[i] = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.ShopWeaponStepTag + i);
            }

            m_TabGroup.Setup(tags, -1);

            // The first tab is filled directly, before the change handler is subscribed, so this
            // initial fill happens here rather than through the event.
            ChangeTab(0);

            m_TabGroup.OnChangeIdx += ChangeTab;
        }

        public override void Destroy()
        {
            m_ConfirmGroup.Destroy();
        }

        //-------------------------------------------------------------------------------------------
        // Scroll Section.
        //-------------------------------------------------------------------------------------------

        public void ChangeTab(int idx)
        {
            // The tab index is used as an eClassType value, so the tab order must match the enum
            // order.
            m_CurrentTab = idx;
            Listup((eClassType)idx);
        }

        /// <summary>
        /// Clears the scroll view and adds one item for each recipe whose weapon's class equals
        /// classType, in recipe table order. Each item reports its clicks back to
        /// OnClickRecipeCallBack. A class with no recipes gives an empty list.
        /// </summary>
        private void Listup(eClassType classType)
        {
            m_Scroll.RemoveAll();

            for (int iRecipe = 0; iRecipe < SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponRecipeListDB.m_Params.Length; iRecipe++)
            {
                WeaponRecipeListDB_Param RecipeParam = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponRecipeListDB.m_Params[iRecipe];
                // The class is looked up in the weapon table through the recipe's weapon ID,
                // because it is not read from the recipe itself.
                if (classType != (eClassType)WeaponListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB, RecipeParam.m_WeaponID).m_ClassType)
                {
                    continue;
                }

                ShopWeaponRecipeItemData data = new ShopWeaponRecipeItemData(RecipeParam.m_ID);
                data.OnClickRecipe += OnClickRecipeCallBack;
                m_Scroll.AddItem(data);
            }
        }

        //-------------------------------------------------------------------------------------------
        // Common Section.
        //-------------------------------------------------------------------------------------------

        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    break;

                // In ends only when no background is loading, no animation player is still in
                // STATE_IN, and the main group has finished its in animation. Any one of these
                // keeps it waiting another frame.
                case eStep.In:
                    {
                        bool IsEnd = true;
                        if (SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny())
                        {
                            IsEnd = false;
                        }
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                            {
                                IsEnd = false;
                                break;
                            }
                        }

                        if (!m_MainGroup.IsDonePlayIn)
                        {
                            IsEnd = false;
                        }

                        if (IsEnd)
                        {
                            ChangeStep(eStep.Idle);
                        }
                    }
                    break;

                case eStep.Idle:
                    break;

                // Out ends once no player is in STATE_OUT and the main group has finished closing.
                // IsMenuEnd then turns true.
                case eStep.Out:
                    {
                        bool IsEnd = true;
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                            {
                                IsEnd = false;
                                break;
                            }
                        }

                        if (!m_MainGroup.IsDonePlayOut)
                        {
                            IsEnd = false;
                        }

                        if (IsEnd)
                        {
                            ChangeStep(eStep.End);
                        }
                    }
                    break;

                case eStep.End:
                    break;
            }
        }

        private void ChangeStep(eStep step)
        {
            m_Step = step;

            switch (m_Step)
            {
                case eStep.Hide:
                    SetEnableInput(false);
                    gameObject.SetActive(false);
                    break;

                case eStep.In:
                    gameObject.SetActive(true);
                    SetEnableInput(false);
                    // Requests the weapon background. The In step in Update keeps input off until
                    // this load is done.
                    SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Change(BackGround.UIBackGroundManager.eBackGroundOrderID.Low, BackGround.UIBackGroundManager.eBackGroundID.Weapon, true);

                    m_MainGroup.Open();
                    break;

                case eStep.Idle:
                    gameObject.SetActive(true);
                    SetEnableInput(true);
                    break;

                case eStep.Out:
                    gameObject.SetActive(true);
                    SetEnableInput(false);

                    // Only panels that are open or opening are closed, so whichever of the main or
                    // confirm panel is showing plays its out animation.
                    if (m_MainGroup.IsOpenOrIn())
                    {
                        m_MainGroup.Close();
                    }
                    if (m_ConfirmGroup.IsOpenOrIn())
                    {
                        m_ConfirmGroup.Close();
                    }
                    break;

                case eStep.End:
                    SetEnableInput(false);
                    break;
            }
        }

        public override void PlayIn()
        {
            // The step is set before the players start, so the next Update already checks the In
            // conditions.
            ChangeStep(eStep.In);

            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayIn();
            }
        }

        public override void PlayOut()
        {
            ChangeStep(eStep.Out);

            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayOut();
            }
        }

        public override bool IsMenuEnd()
        {
            return m_Step == eStep.End;
        }

        //-------------------------------------------------------------------------------------------

        public void OnClickRecipeCallBack(int recipeID)
        {
            m_RecipeID = recipeID;

            //めっちゃ早く出現＆入力できてしまうせいで、おうことできない。。なのでアニメさせる
            m_MainGroup.Close();
            // The confirm panel shows the clicked recipe. m_RecipeID stays set, so Execute sends
            // this same ID.
            m_ConfirmGroup.Open(recipeID);

            m_SceneInfo = SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.AddSceneInfoStack(Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.WeaponCreateConfirm);
            // The current back handler is read before it is replaced, so the saved value is the
            // one CloseConfirm must restore.
            m_SavedBackButtonCallBack = SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.GetBackButtonCallBack();
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnBackConfirmCallBack);
        }

        public void OnClickExecuteButtonCallBack()
        {
            // Only forwards the recipe ID. Whatever performs the creation listens to
            // OnClickExecuteButton.
            Action_Ext.Call(OnClickExecuteButton, m_RecipeID);
        }

        public void StartCreateEffect()
        {
            m_ConfirmGroup.StartEffect();
        }

        //-------------------------------------------------------------------------------------------

        public void OnBackConfirmCallBack(bool shortcut)
        {
            // A shortcut back press is handed to the saved handler without closing the confirm
            // panel. A normal press only closes the confirm panel.
            if (shortcut)
            {
                Action_Ext.Call(m_SavedBackButtonCallBack, shortcut);
                return;
            }

            CloseConfirm();
        }

        /// <summary>
        /// Undoes OnClickRecipeCallBack: it removes that scene info entry, restores the saved back
        /// handler, rebuilds the current tab's list, and brings the main panel back in place of the
        /// confirm panel. It also runs when the confirm panel raises OnCancel.
        /// </summary>
        public void CloseConfirm()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.RemoveSceneInfoStack(m_SceneInfo);
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(m_SavedBackButtonCallBack);

            ChangeTab(m_CurrentTab);
            m_MainGroup.Open();

            m_ConfirmGroup.Close();
        }
    }
}
