/*
 * Debug panel for one room character at a time. Awake finds the scene's RoomBuilder, picks the
 * first character package that has a handle, wires the panel's buttons and toggle, and fills the
 * name and position labels. The next-character button steps through the packages. The position
 * buttons edit the X and Y labels, then send a Jump command built from those labels to the
 * selected character's room object, so the label text is the only store of the target cell. Every
 * action looks the selection up again through GetSelectChara, which reads the builder's character
 * manager at index m_SelectNo.
 */
using UnityEngine;
using UnityEngine.UI;
using Galvitia;

/// <summary>
/// ルーム用キャラクターデバックフォーム
/// </summary>
/// 
namespace Star
{
    public class RoomCharaDebugForm : DebugWindowForm
    {
        //======================================================================
        //変数

        RoomBuilder             m_Builder;          //ビルダー
        /// <summary>
        /// Index into the character manager's package list; -1 until Awake finds a package with a
        /// handle.
        /// </summary>
        int                     m_SelectNo;
        /// <summary>
        /// The position labels also hold the target cell: the move buttons parse them, change them
        /// and write them back, and JumpCharacter reads them again as command parameters, so they
        /// must hold integer text.
        /// </summary>
        Text                    m_MovePosX;
        Text                    m_MovePosY;
        Text                    m_CharaName;

        /// <summary>
        /// 初期化
        /// </summary>
        public RoomCharaDebugForm()
        {

        }

        /// <summary>
        /// 初回フレーム前
        /// </summary>
        public void Awake()
        {
            GameObject formswap;
            Button buttonswap;
            Toggle toggleswap;

            // m_Form is the transform that SetActive switches and that the command window moves to
            // its tab centre.
            m_Form = base.transform;

            m_SelectNo = -1;

            //ルームビルダー
            formswap = GameObject.Find("RoomBuilder");

            // Without a RoomBuilder object, m_Builder stays null and m_SelectNo stays -1, so every
            // callback finds no selection and does nothing.
            if (formswap != null)
            {
                RoomCharaManager charaswap;

                m_Builder = formswap.GetComponent<RoomBuilder>();

                // The 'as' cast yields null when the builder's manager is of another type, which
                // also leaves no selection.
                charaswap = m_Builder.m_CharaManager as RoomCharaManager;
                if (charaswap != null)
                {
                    RoomCharaPakage pakswap;

                    int imax;
                    int i;

                    imax = charaswap.GetCharaPakageMax();

                    for (i = 0; i < imax; ++i)
                    {
                        pakswap = charaswap.GetCharaPakage(i);

                        // The first choice is the lowest index whose package exists and has a
                        // handle; with 3 packages where only index 2 has one, m_SelectNo becomes
                        // 2.
                        if(pakswap != null && pakswap.m_Handle != null)
                        {
                            //最初ののキャラクター
                            m_SelectNo = i;
                            break;
                        }
                    }
                }
            }

            //イベントセット
            //次のキャラ切替え
            buttonswap = FindHrcObject(base.transform,"CharaSelect",typeof(Button)) as Button;
            if (buttonswap != null)
            {
                buttonswap.onClick.AddListener(CallbackNextChara);
            }

            //アクション選択
            buttonswap = FindHrcObject(base.transform, "ActionButton", typeof(Button)) as Button;
            if (buttonswap != null)
            {
                buttonswap.onClick.AddListener(CallbackAction);
            }

            //移動位置選択
            buttonswap = FindHrcObject(base.transform, "MovePosX/UpButton", typeof(Button)) as Button;
            if (buttonswap != null)
            {
                buttonswap.onClick.AddListener(CallbackMoveXDown);
            }

            buttonswap = FindHrcObject(base.transform, "MovePosX/DownButton", typeof(Button)) as Button;
            if (buttonswap != null)
            {
                buttonswap.onClick.AddListener(CallbackMoveXUp);
            }

            buttonswap = FindHrcObject(base.transform, "MovePosY/UpButton", typeof(Button)) as Button;
            if (buttonswap != null)
            {
                buttonswap.onClick.AddListener(CallbackMoveYUp);
            }

            buttonswap = FindHrcObject(base.transform, "MovePosY/DownButton", typeof(Button)) as Button;
            if (buttonswap != null)
            {
                buttonswap.onClick.AddListener(CallbackMoveYDown);
            }

            //デバックモード用
            toggleswap = FindHrcObject(base.transform, "DebugMode", typeof(Toggle)) as Toggle;
            if (toggleswap != null)
            {
                toggleswap.onValueChanged.AddListener(CallbackDebugMode);
            }

            //移動用
            m_MovePosX = FindHrcObject(base.transform, "MovePosX/Pos", typeof(Text)) as Text;
            m_MovePosY = FindHrcObject(base.transform, "MovePosY/Pos", typeof(Text)) as Text;

            //名前
            m_CharaName = FindHrcObject(base.transform, "CharaInfo/Names", typeof(Text)) as Text;

            //フォームセットアップ
            SetUpCharaViewForm();
        }

        /// <summary>
        /// 次のパックに切替え
        /// </summary>
        public void CallbackNextChara()
        {
            if (m_Builder != null)
            {
                RoomCharaManager charaswap;

                charaswap = m_Builder.m_CharaManager as RoomCharaManager;
                if (charaswap != null)
                {
                    RoomCharaPakage pakswap;

                    int imax;
                    int i;
                    
                    imax = charaswap.GetCharaPakageMax();

                    // Tries at most imax indices, advancing before each test and wrapping to 0,
                    // and stops at the first package with a room object; with imax 4 and
                    // m_SelectNo 1 it tests 2, 3, 0 and then 1 again.
                    for(i=0;i<imax;++i)
                    {
                        m_SelectNo++;
                        if(m_SelectNo >= imax)
                        {
                            m_SelectNo = 0;
                        }

                        pakswap = charaswap.GetCharaPakage(m_SelectNo);
                        // The labels are refreshed only when a usable package is found; if none
                        // qualifies, a valid starting index comes back to itself after the full
                        // cycle and the labels are left as they were.
                        if (pakswap != null && pakswap.m_RoomObj != null)
                        {
                            //フォームセットアップ
                            SetUpCharaViewForm();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// セレクトキャラを取得
        /// </summary>
        /// <returns></returns>
        RoomCharaPakage GetSelectChara()
        {
            if (m_Builder != null)
            {
                RoomCharaManager charaswap;

                charaswap = m_Builder.m_CharaManager as RoomCharaManager;
                if (charaswap != null)
                {
                    // m_SelectNo is passed as it stands, including -1 when nothing was chosen;
                    // callers test the returned package and its m_RoomObj before using it.
                    return charaswap.GetCharaPakage(m_SelectNo);                    
                }
            }

            // Null when no builder was found or its manager is not a RoomCharaManager.
            return null;
        }

        /// <summary>
        /// アクション
        /// </summary>
        private void CallbackAction()
        {
            RoomCharaPakage swap;

            //選択しているキャラクター
            swap = GetSelectChara();
            if (swap != null && swap.m_RoomObj != null)
            {
                RoomActionCommand actionswap;

                actionswap = new RoomActionCommand();

                // The Event command carries no position parameters, unlike the Walk and Jump
                // commands below.
                actionswap.m_Command = RoomActionCommand.eActionCode.Event;

                swap.m_RoomObj.RequestDebugCommand(actionswap);
            }
        }

        /// <summary>
        /// 移動X
        /// </summary>
        private void CallbackMoveXUp()
        {
            int numswap;

            // int.Parse throws on non-integer text, so the label must already hold a number
            // written by SetUpCharaViewForm or by an earlier press.
            numswap = int.Parse(m_MovePosX.text);

            numswap++;

            // Keeps X within 0 to 8 by wrapping: 8 + 1 becomes 0.
            if(numswap >= 9)
            {
                numswap = 0;
            }

            m_MovePosX.text = numswap.ToString();

            //キャラクター移動
            JumpCharacter();
        }
        private void CallbackMoveXDown()
        {
            int numswap;

            numswap = int.Parse(m_MovePosX.text);

            numswap--;

            // Wraps the other way: 0 - 1 becomes 8.
            if (numswap < 0)
            {
                numswap = 8;
            }

            m_MovePosX.text = numswap.ToString();

            //キャラクター移動
            JumpCharacter();
        }

        /// <summary>
        /// 移動Y
        /// </summary>
        private void CallbackMoveYUp()
        {
            int numswap;

            numswap = int.Parse(m_MovePosY.text);

            numswap++;

            // Same 0 to 8 wrap as X: 8 + 1 becomes 0.
            if (numswap >= 9)
            {
                numswap = 0;
            }

            m_MovePosY.text = numswap.ToString();

            //キャラクター移動
            JumpCharacter();
        }
        private void CallbackMoveYDown()
        {
            int numswap;

            numswap = int.Parse(m_MovePosY.text);

            numswap--;

            // Y is held at 0 here rather than wrapping, so pressing down at 0 sends another Jump
            // to row 0.
            if (numswap < 0)
            {
                numswap = 0;
            }

            m_MovePosY.text = numswap.ToString();

            //キャラクター移動
            JumpCharacter();
        }

        /// <summary>
        /// デバックモード
        /// </summary>
        /// <param name="fmode"></param>
        private void CallbackDebugMode(bool fmode)
        {
            RoomCharaPakage swap;

            //選択しているキャラクター
            swap = GetSelectChara();
            if (swap != null && swap.m_RoomObj != null)
            {
                // The toggle value goes only to the m_DebugKey of the current selection's room
                // object; switching characters later does not carry it over.
                swap.m_RoomObj.m_DebugKey = fmode;
            }
        }

        /// <summary>
        /// キャラクター移動
        /// </summary>
        private void MoveCharacter()
        {
            RoomCharaPakage swap;

            //選択しているキャラクター
            swap = GetSelectChara();
            if (swap != null && swap.m_RoomObj != null)
            {
                RoomActionCommand actionswap;

                actionswap = new RoomActionCommand();

                // Walk takes the same X and Y parameters as Jump, read from the labels at the time
                // of the call.
                actionswap.m_Command = RoomActionCommand.eActionCode.Walk;
                
                //移動位置設定
                actionswap.m_ParamI1 = int.Parse(m_MovePosX.text);
                actionswap.m_ParamI2 = int.Parse(m_MovePosY.text);

                swap.m_RoomObj.RequestDebugCommand(actionswap);
            }
        }

        /// <summary>
        /// キャラクター移動・瞬間移動
        /// </summary>
        private void JumpCharacter()
        {
            RoomCharaPakage swap;

            //選択しているキャラクター
            swap = GetSelectChara();
            if (swap != null && swap.m_RoomObj != null)
            {
                RoomActionCommand actionswap;

                actionswap = new RoomActionCommand();

                // Jump uses the current label values for both axes, so a change on one axis
                // resends the other unchanged; with labels 3 and 5, pressing X up writes 4 and
                // sends parameters 4 and 5.
                actionswap.m_Command = RoomActionCommand.eActionCode.Jump;

                //移動位置設定
                actionswap.m_ParamI1 = int.Parse(m_MovePosX.text);
                actionswap.m_ParamI2 = int.Parse(m_MovePosY.text);

                swap.m_RoomObj.RequestDebugCommand(actionswap);
            }
        }

        /// <summary>
        /// キャラクター情報のフォームセットアップ
        /// </summary>
        private void SetUpCharaViewForm()
        {
            RoomCharaPakage swap;

            //選択しているキャラクター
            swap = GetSelectChara();
            if (swap != null && swap.m_RoomObj != null)
            {
                // The name comes from the named-list database keyed by the package's m_Named, and
                // the labels take the room object's current block position, so the move buttons
                // step from where the character stands.
                m_CharaName.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB.GetParam(swap.m_Named).m_FullName;
                m_MovePosX.text = swap.m_RoomObj.BlockData.PosX.ToString();
                m_MovePosY.text = swap.m_RoomObj.BlockData.PosY.ToString();
            }
        }

        /// <summary>
        /// アクティブセット
        /// </summary>
        /// <param name="factive"></param>
        public override void SetActive(bool factive)
        {
            // Shows or hides the form's own GameObject; the command window calls this with true
            // only for the selected tab.
            m_Form.gameObject.SetActive(factive);
        }
    }
}
