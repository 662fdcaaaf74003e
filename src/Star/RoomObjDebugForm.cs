/*
 * Object debug tab. It steps through the objects on floor 0 of the scene's RoomBuilder and shows
 * the selected one's category, ID and block size, refreshed every frame. The CharaHitView toggle
 * turns the character hit view of the selected object on or off, and switching objects copies that
 * object's own flag back into the toggle. m_SelectNo is the shared selection: -1 means no object,
 * and each use resets it to 0 if it has run past the current object count.
 */
using UnityEngine;
using UnityEngine.UI;
using Galvitia;

/// <summary>
/// ルーム用オブジェクトデバックフォーム
/// </summary>
namespace Star
{
    public class RoomObjDebugForm : DebugWindowForm
    {
        //======================================================================
        //変数

        RoomBuilder             m_Builder;          //ビルダー
        /// <summary>
        /// Index into floor 0's object list, or -1 when the floor has no objects.
        /// </summary>
        int                     m_SelectNo;
        Toggle                  m_DebugView;
        Text                    m_ObjectName;
        Text                    m_ObjectIDNum;
        Text                    m_ObjectXSize;
        Text                    m_ObjectYSize;

        /// <summary>
        /// 初期化
        /// </summary>
        public RoomObjDebugForm()
        {

        }

        /// <summary>
        /// 初回フレーム前
        /// </summary>
        public void Awake()
        {
            GameObject formswap;
            Button buttonswap;

            m_Form = base.transform;
            
            //ルームビルダー
            formswap = GameObject.Find("RoomBuilder");

            if (formswap != null)
            {
                m_Builder = formswap.GetComponent<RoomBuilder>();
            }

            //オブジェクト選択
            buttonswap = FindHrcObject(base.transform, "ObjSelect", typeof(Button)) as Button;
            if (buttonswap != null)
            {
                buttonswap.onClick.AddListener(CallbackNextObj);
            }

            //ヒットビューモード
            m_DebugView = FindHrcObject(base.transform, "CharaHitView", typeof(Toggle)) as Toggle;
            if (m_DebugView != null)
            {
                m_DebugView.onValueChanged.AddListener(CallbackViewChange);
            }

            //オブジェクト情報
            m_ObjectName = FindHrcObject(base.transform, "ObjInfo/Names", typeof(Text)) as Text;
            m_ObjectIDNum = FindHrcObject(base.transform, "ObjNumber/Names", typeof(Text)) as Text;

            m_ObjectXSize = FindHrcObject(base.transform, "ObjSize/XSize/Size", typeof(Text)) as Text;
            m_ObjectYSize = FindHrcObject(base.transform, "ObjSize/YSize/Size", typeof(Text)) as Text;

            m_SelectNo = -1;

            if (m_Builder != null)
            {
                IRoomFloorManager swap;

                swap = m_Builder.GetFloorManager(0);

                // Selection starts at the first object only when floor 0 has any objects.
                if (swap.GetObjectListNum() != 0)
                {
                    m_SelectNo = 0;
                }

                SetUpObjectView();
            }
        }

        /// <summary>
        /// 次へ
        /// </summary>
        public void CallbackNextObj()
        {
            if (m_Builder != null)
            {
                IRoomFloorManager swap;

                swap = m_Builder.GetFloorManager(0);

                if (swap.GetObjectListNum() != 0)
                {
                    IRoomObjectControll model;

                    m_SelectNo++;
                    // Wraps past the last object: with 3 objects the order is 0, 1, 2, then 0.
                    if (m_SelectNo >= swap.GetObjectListNum())
                    {
                        m_SelectNo = 0;
                    }

                    model = swap.GetIndexToHandle(m_SelectNo);
                    if (model != null && m_DebugView != null)
                    {
                        // Setting isOn fires onValueChanged when the value changes, which calls
                        // CallbackViewChange with the new index already in m_SelectNo, so the
                        // object just gets its own flag back.
                        RoomObjectModel modelswap = model as RoomObjectModel;

                        if (modelswap != null)
                        {
                            //選択変わったらフラグ読み出す
                            m_DebugView.isOn = modelswap.m_CharaHitView;
                        }
                    }
                }
                else
                {
                    // An empty floor clears the selection, which makes the view and toggle
                    // callbacks do nothing.
                    m_SelectNo = -1;
                }

                SetUpObjectView();
            }
        }

        /// <summary>
        /// ヒットビューモードの切り替え
        /// </summary>
        /// <param name="factive"></param>
        public void CallbackViewChange(bool factive)
        {
            if (m_Builder != null && m_SelectNo >= 0)
            {
                IRoomObjectControll objswap;
                IRoomFloorManager swap;

                //フロア取得
                swap = m_Builder.GetFloorManager(0);

                // Falls back to index 0 when objects were removed after the last selection.
                if (m_SelectNo >= swap.GetObjectListNum())
                {
                    m_SelectNo = 0;
                }

                //オブジェクト取得
                objswap = swap.GetIndexToHandle(m_SelectNo);
                if (objswap != null)
                {
                    RoomObjectModel modelswap = objswap as RoomObjectModel;

                    if (modelswap != null)
                    {
                        // Only RoomObjectModel objects take the hit view; other controls are
                        // ignored.
                        modelswap.DrawCharaHitView(factive);
                    }
                }
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private void Update()
        {
            // Refreshes the labels every frame while active, so changes to the object show without
            // pressing next.
            SetUpObjectView();
        }

        /// <summary>
        /// オブジェクトビューセットアぷ
        /// </summary>
        private void SetUpObjectView()
        {
            if (m_Builder != null && m_SelectNo >= 0)
            {
                IRoomObjectControll objswap;
                IRoomFloorManager swap;

                //フロア取得
                swap = m_Builder.GetFloorManager(0);

                if (m_SelectNo >= swap.GetObjectListNum())
                {
                    m_SelectNo = 0;
                }

                //オブジェクト取得
                objswap = swap.GetIndexToHandle(m_SelectNo);
                if (objswap != null)
                {
                    if (m_ObjectName != null)
                    {
                        // The category enum name is shown in the name label.
                        m_ObjectName.text = objswap.ObjCategory.ToString();
                    }

                    if (m_ObjectIDNum != null)
                    {
                        m_ObjectIDNum.text = objswap.ObjID.ToString();
                    }

                    if (m_ObjectXSize != null)
                    {
                        m_ObjectXSize.text = objswap.BlockData.SizeX.ToString();
                    }

                    if (m_ObjectYSize != null)
                    {
                        m_ObjectYSize.text = objswap.BlockData.SizeY.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// アクティブセット
        /// </summary>
        /// <param name="factive"></param>
        public override void SetActive(bool factive)
        {
            m_Form.gameObject.SetActive(factive);
        }
    }
}
