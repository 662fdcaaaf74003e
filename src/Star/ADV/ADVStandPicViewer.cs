/*
 * Debug viewer that drives an ADVPlayer through a step machine in Update. It waits for GameSystem,
 * prepares the player's database, then prepares the player and one background, and finally settles
 * in None, where it idles until a UI callback starts more work. CharaLoad and PlayEmo are the
 * entry points, and each runs only from None. Each queues loads on the player and hands off to
 * UpdateCharaLoad or UpdateEmo, which poll until the loads finish, apply the results and return to
 * None. The slider sets the debug menu's opacity every frame, and ToggleTextWindow opens or closes
 * the talk window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.ADV
{
    public class ADVStandPicViewer : MonoBehaviour
    {
        /// <summary>
        /// Steps of the Update machine. PrepareDB through WaitPrepare run once, in order, at
        /// start-up; UpdateCharaLoad and UpdateEmo are entered only from the callbacks and both go
        /// back to None.
        /// </summary>
        public enum eState
        {
            None = 0,
            PrepareDB,
            WaitPrepareDB,
            Prepare,
            WaitPrepare,
            UpdateCharaLoad,
            UpdateEmo,
        }

        public ADVPlayer m_Player;
        public CanvasGroup m_DebugMenu;
        public Slider m_Slider;
        /// <summary>
        /// Each panel supplies one character ID, a face and a stand position; an empty ID means
        /// that slot is unused.
        /// </summary>
        public ADVDebugCharaSelectPanel[] m_CharaPanels;
        public ADVDebugEmotionPanel m_EmoPanel;
        public Toggle m_ToggleWindow;

        /// <summary>
        /// Starts at PrepareDB so start-up begins on the first Update without any callback.
        /// </summary>
        private eState m_State = eState.PrepareDB;

        void Update()
        {
            // Runs before the switch, so the menu's opacity follows the slider in every state.
            m_DebugMenu.alpha = m_Slider.value;

            switch (m_State)
            {
                case eState.PrepareDB:
                    // Stays in PrepareDB, retrying each frame, until GameSystem exists and reports
                    // available, since the loading UI used next comes from it.
                    if (SingletonMonoBehaviour<GameSystem>.Inst != null && SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == true)
                    {
                        SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.Open(UI.LoadingUI.eDisplayMode.NowLoadingOnly);

                        m_Player.PrepareDB();

                        m_State = eState.WaitPrepareDB;
                    }
                    break;

                case eState.WaitPrepareDB:
                    {
                        // UpdatePrepareDB is pumped every frame until IsDonePrepareDB becomes
                        // true.
                        m_Player.UpdatePrepareDB();

                        if (m_Player.IsDonePrepareDB() == true)
                        {
                            m_State = eState.Prepare;
                        }
                    }
                    break;

                case eState.Prepare:
                    {
                        m_Player.Prepare();

                        // The background is only loaded here; it is made visible under the same
                        // name once preparation completes in WaitPrepare.
                        m_Player.BackGroundManager.Load("BG_Adv_Com_01_01");

                        m_State = eState.WaitPrepare;
                    }
                    break;

                case eState.WaitPrepare:
                    {
                        m_Player.UpdatePrepare();

                        if (m_Player.IsDonePrepare == true)
                        {
                            SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.Close();

                            // Background slot 0 is shown with the name loaded in the Prepare step.
                            m_Player.BackGroundManager.Visible(0, "BG_Adv_Com_01_01");

                            // The colour has zero alpha, so the fade target is fully transparent.
                            m_Player.Fade(new Color(0.0f, 0.0f, 0.0f, 0.0f));

                            // None marks the viewer as idle; both callbacks refuse to start while
                            // any other state is active.
                            m_State = eState.None;
                        }
                    }
                    break;

                case eState.UpdateCharaLoad:
                    {
                        // Faces, positions and display are applied only after every pose is applied; panels
                        // with an empty ID are skipped.
                        if (m_Player.StandPicManager.IsDoneApplyPose() == true)
                        {
                            for (int i = 0; i < m_CharaPanels.Length; ++i)
                            {
                                if (string.IsNullOrEmpty(m_CharaPanels[i].GetADVCharaID()) == false)
                                {
                                    // Pose 0 was requested in CharaLoad; the panel's face is
                                    // applied on top of it once all poses are done.
                                    m_Player.StandPicManager.GetStandPic(m_CharaPanels[i].GetADVCharaID()).ApplyFace(m_CharaPanels[i].m_Face);

                                    // Places the character at the panel's stand position, and
                                    // rendering is turned on only after face and position are set.
                                    m_Player.StandPicManager.SetChara(m_CharaPanels[i].GetADVCharaID(), m_CharaPanels[i].m_StandPosition, 0.0f);
                                    m_Player.StandPicManager.SetCharaEnableRender(m_CharaPanels[i].GetADVCharaID(), true);
                                }
                            }

                            m_State = eState.None;
                        }
                    }
                    break;

                case eState.UpdateEmo:
                    {
                        // Waits until the effect manager reports the effects queued by PlayEmo as
                        // prepared.
                        if (m_Player.ADVEffectManager.IsDonePrepare() == true)
                        {
                            // The emotion plays on every stand picture the manager currently
                            // holds, not only on the panels' characters, using one ID and position
                            // from the emotion panel.
                            List<ADVStandPic> standPicList = m_Player.StandPicManager.GetStandPicList();
                            for (int i = 0; i < standPicList.Count; ++i)
                            {
                                m_Player.PlayEmotion(standPicList[i].ADVCharaID, m_EmoPanel.GetEmoID(), m_EmoPanel.GetEmoPosition());
                            }

                            m_State = eState.None;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the stand pictures from the panels. It clears the need list, destroys pictures
        /// not needed, registers each non-empty panel ID, creates the pictures and requests pose 0;
        /// faces and display follow in UpdateCharaLoad.
        /// </summary>
        public void CharaLoad()
        {
            // Refuses, with a warning naming the current state, while start-up or another load is
            // still running.
            if (m_State != eState.None)
            {
                Debug.LogWarning("m_State:" + m_State);
                return;
            }

            m_Player.StandPicManager.ClearNeedList();
            m_Player.StandPicManager.DestroyAllNotNeedStandPic();

            for (int i = 0; i < m_CharaPanels.Length; ++i)
            {
                if (string.IsNullOrEmpty(m_CharaPanels[i].GetADVCharaID()) == false)
                {
                    // Only panels that have a character ID are registered as needed.
                    m_Player.AddNeedStandPic(0, m_CharaPanels[i].GetADVCharaID(), null);
                }
            }

            m_Player.StandPicManager.CreateAllNeedStandPic();

            for (int i = 0; i < m_CharaPanels.Length; ++i)
            {
                if (string.IsNullOrEmpty(m_CharaPanels[i].GetADVCharaID()) == false)
                {
                    // Pose 0 is requested for each created picture; UpdateCharaLoad waits for
                    // IsDoneApplyPose before it applies faces.
                    m_Player.StandPicManager.GetStandPic(m_CharaPanels[i].GetADVCharaID()).ApplyPose(0);
                }
            }

            m_State = eState.UpdateCharaLoad;
        }

        /// <summary>
        /// Replaces the loaded effects with those for the emotion panel's current ID. The need list
        /// is cleared, that one emotion is added, other effects are unloaded and the needed ones
        /// loaded, then UpdateEmo plays it when ready.
        /// </summary>
        public void PlayEmo()
        {
            if (m_State != eState.None)
            {
                Debug.LogWarning("m_State:" + m_State);
                return;
            }

            m_Player.ClearNeedEffect();
            m_Player.AddNeedEmo(m_EmoPanel.GetEmoID());
            m_Player.UnloadAllNotNeedEffect();
            m_Player.LoadAllNeedEffect();

            m_State = eState.UpdateEmo;
        }

        /// <summary>
        /// Follows the toggle: on opens the talk window, off closes it; unlike the other callbacks
        /// it works in any state.
        /// </summary>
        public void ToggleTextWindow()
        {
            if (m_ToggleWindow.isOn == true)
            {
                m_Player.OpenTalk();
            }
            else
            {
                m_Player.CloseTalk();
            }
        }
    }
}
