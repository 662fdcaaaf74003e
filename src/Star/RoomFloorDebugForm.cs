/*
 * Floor debug tab. It shows the free movement space count of grid 0 from the scene's RoomBuilder
 * and refreshes it every frame. Its GridView toggle flips the visibility of the hit tile and hit
 * wall renderers of floor 0. Nothing is shown or changed without a RoomBuilder in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Galvitia;

/// <summary>
/// ルーム用フロアデバックフォーム
/// </summary>
/// 
namespace Star
{
    public class RoomFloorDebugForm : DebugWindowForm
    {
        //======================================================================
        //変数

        RoomBuilder             m_Builder;          //ビルダー
        /// <summary>
        /// Label for grid 0's m_MoveFreeSpaceNum, rewritten in every Update.
        /// </summary>
        Text                    m_FreeGrid;

        /// <summary>
        /// 初期化
        /// </summary>
        public RoomFloorDebugForm()
        {

        }

        /// <summary>
        /// 初回フレーム前
        /// </summary>
        public void Awake()
        {
            GameObject formswap;
            Toggle toggleswap;

            m_Form = base.transform;

            //ルームビルダー
            formswap = GameObject.Find("RoomBuilder");

            if (formswap != null)
            {
                m_Builder = formswap.GetComponent<RoomBuilder>();
            }

            //デバックモード用
            toggleswap = FindHrcObject(base.transform, "GridView", typeof(Toggle)) as Toggle;
            if (toggleswap != null)
            {
                toggleswap.onValueChanged.AddListener(ViewChange);
            }

            m_FreeGrid = FindHrcObject(base.transform, "FreeGrid/Names", typeof(Text)) as Text;

            if (m_Builder != null)
            {
                // The first fill happens here, so the label is set before the first Update.
                SetUpFloorView();
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private void Update()
        {
            // Polls every frame so the label follows the builder's current count while the form is
            // active.
            SetUpFloorView();
        }

        /// <summary>
        /// フロアビューセットアぷ
        /// </summary>
        private void SetUpFloorView()
        {
            if (m_Builder != null)
            {
                RoomGridState pswap;

                // Only grid 0 is read; a null grid state or a missing label leaves the text
                // unchanged.
                pswap = m_Builder.GetGridStatus(0);
                if (pswap != null && m_FreeGrid != null)
                {
                    m_FreeGrid.text = pswap.m_MoveFreeSpaceNum.ToString();
                }
            }
        }

        /// <summary>
        /// 表示変更
        /// </summary>
        private void ViewChange(bool factive)
        {
            if (m_Builder != null)
            {
                IRoomFloorManager pswap;

                //フロア取得
                pswap = m_Builder.GetFloorManager(0);
                if (pswap != null && pswap.GetRoot() != null)
                {
                    Transform swap;

                    // Both groups are searched under the floor root with
                    // RoomUtility.FindTransform; a group that is not found is skipped.
                    swap = RoomUtility.FindTransform(pswap.GetRoot().transform, "HitTileGroup", 10);
                    if (swap != null)
                    {
                        Renderer[] swaparay;
                        int i;

                        swaparay = swap.GetComponentsInChildren<Renderer>();

                        // The toggle value is ignored and each renderer's enabled flag is
                        // inverted, so a renderer already hidden some other way becomes visible
                        // when the toggle turns on.
                        for (i = 0; i < swaparay.Length; ++i)
                        {
                            if (swaparay[i].enabled == true)
                            {
                                swaparay[i].enabled = false;
                            }
                            else
                            {
                                swaparay[i].enabled = true;
                            }
                        }
                    }
                    
                    swap = RoomUtility.FindTransform(pswap.GetRoot().transform, "HitWallGroup", 10);
                    if (swap != null)
                    {
                        Renderer[] swaparay;
                        int i;

                        swaparay = swap.GetComponentsInChildren<Renderer>();

                        for (i = 0; i < swaparay.Length; ++i)
                        {
                            if (swaparay[i].enabled == true)
                            {
                                swaparay[i].enabled = false;
                            }
                            else
                            {
                                swaparay[i].enabled = true;
                            }
                        }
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
            // Hiding the form also stops its Update polling, since Unity does not update
            // components on inactive objects.
            m_Form.gameObject.SetActive(factive);
        }
    }
}
