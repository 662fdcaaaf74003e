/*
 * Debug command window for the room scene, loaded on demand from a prefab and holding three tab
 * forms. OpenCheck starts a load while no handle is held. The load callback keeps the handle,
 * instantiates the prefab and adds this component. Each OpenCheck also asks the next Update to
 * reset the window position. Start attaches the object, character and floor forms to named
 * children and leaves only the first shown, and the next button cycles through them. OnDestroy
 * releases the shared handle so that a later OpenCheck loads again.
 */
using UnityEngine;
using UnityEngine.UI;
using Galvitia;

namespace Star
{
    /// <summary>
    /// 部屋デバック
    /// </summary>
    public class RoomDebugCmdWindow : DebugWindowBase
    {
        //======================================================================
        //変数

        static Galvitia.GalvitiaResource.Handler ms_Handle = null;

        /// <summary>
        /// Static so OpenCheck can request a reset whether or not the window exists yet; Update
        /// consumes it once.
        /// </summary>
        static bool     ms_ResetPos;
        /// <summary>
        /// Starts at 0, matching the object form that Start leaves visible.
        /// </summary>
        int             m_TabSelect;

        Transform       m_TabCenter;        //フォームを表示する
        DebugWindowForm[]    m_TabForm;

        //======================================================================
        //関数

        //============================================================
        //static関数

        /// <summary>
        /// キャラクターデバック最初の処理として
        /// </summary>
        public static void OpenCheck()
        {
            //チェック
            if (ms_Handle == null)
            {
                // ms_Handle is set only in the load callback, so this check prevents a new load
                // once a window has been made.
                Galvitia.GalvitiaResourceManager.LoadHandler("Prefab/UI/RoomDebugCmdWindow.muast", CallbackWindowMake, Galvitia.GalvitiaResource.Option.ResourceKeep);
            }

            //ポジションリセット
            ms_ResetPos = true;
        }


        /// <summary>
        /// アセット読み込みから
        /// </summary>
        /// <param name="phandle"></param>
        static void CallbackWindowMake(GalvitiaResource.Handler phandle)
        {
            GameObject objswap;

            ms_Handle = phandle;

            //assetgetしてプレハブ取得
            objswap = phandle.GetAsset<GameObject>();

            //プレハブを生成して
            objswap = GameObject.Instantiate<GameObject>(objswap);

            //コンポーネント取得
            objswap.AddComponent<RoomDebugCmdWindow>();
        }

        //============================================================
        //非static関数

        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {
            //起動
            WindowSetUp();

            {
                Button buttonswap;

                //次へ
                buttonswap = FindHrcObject(transform, "NextButton", typeof(Button)) as Button;
                if (buttonswap != null)
                {
                    buttonswap.onClick.AddListener(CallbackNextButton);
                }
            }

            //フォームセットアップ
            m_TabCenter = FindHrcTransform(transform, "TabCenter");
            
            //フォーム配列
            m_TabForm = new DebugWindowForm[3];

            {
                Transform swap;

                // Slot order 0 object, 1 character, 2 floor is the order the next button cycles
                // through; a missing child leaves its slot null, and that slot is skipped when
                // shown or hidden.
                swap = FindHrcTransform(transform, "ObjForm");
                if (swap != null)
                {
                    // Adding the form to an active child runs its Awake at once, so each form
                    // finds its controls before it is hidden below.
                    m_TabForm[0] = swap.gameObject.AddComponent<RoomObjDebugForm>();
                }

                swap = FindHrcTransform(transform, "CharaForm");
                if (swap != null)
                {
                    m_TabForm[1] = swap.gameObject.AddComponent<RoomCharaDebugForm>();

                    //とりあえず非表示
                    swap.gameObject.SetActive(false);
                }

                swap = FindHrcTransform(transform, "RoomForm");
                if (swap != null)
                {
                    m_TabForm[2] = swap.gameObject.AddComponent<RoomFloorDebugForm>();

                    //とりあえず非表示
                    swap.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        void Update()
        {
            WindowUpdata();

            // The reset runs after WindowUpdata in the same frame and clears the flag, so each
            // OpenCheck gives exactly one reset.
            if( ms_ResetPos == true )
            {
                ResetWindowPos();
                ms_ResetPos = false;
            }
        }

        /// <summary>
        /// 次へボタン
        /// </summary>
        public void CallbackNextButton()
        {            
            // Cycles 0, 1, 2, 0 over all three slots, null ones included.
            m_TabSelect++;
            if(m_TabSelect >= m_TabForm.Length)
            {
                m_TabSelect = 0;
            }

            //フォームセットアップ
            {
                int i;

                for(i=0;i<m_TabForm.Length;++i)
                {
                    if(m_TabForm[i] != null)
                    {
                        // Only the selected form is shown; every other non-null form is hidden.
                        m_TabForm[i].SetActive(i == m_TabSelect);
                    }
                }
            }

            if(m_TabForm[m_TabSelect] != null)
            {
                // Moves the shown form to the tab centre's local position.
                m_TabForm[m_TabSelect].m_Form.localPosition = m_TabCenter.localPosition;
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        void OnDestroy()
        {
            if (ms_Handle != null)
            {
                // The unload is skipped when the resource manager instance is gone, but the handle
                // is cleared either way.
                if (SingletonMonoBehaviour<GalvitiaResourceManager>.Instance != null)
                {
                    GalvitiaResourceManager.UnloadHandler(ms_Handle, false);
                }
                ms_Handle = null;
            }
        }
    }
}
