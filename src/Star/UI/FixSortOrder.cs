/*
 * Forces a Canvas to override sorting with a fixed order taken from UIDefine.SORT_ORDER plus an
 * offset. A component set to Inherited asks the nearest FixSortOrder above it for that component's
 * order and adds its own offset; when there is none, it falls back to the UI order. Apply writes
 * the order on Start and whenever SetSortOrder marks the component dirty. Update attaches the UI
 * camera, or the SaveArea camera, once the game system is available.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI{
    /// <summary>
    /// ソートオーダーを固定で制御するUIエレメント
    /// </summary>
	[RequireComponent(typeof(Canvas), typeof(GraphicRaycaster))]
	[UnityEngine.ExecuteInEditMode]
	public class FixSortOrder : MonoBehaviour {
        protected RectTransform m_RectTransform;	// RectTransform
        public RectTransform RectTransform{
            get{
                if (m_RectTransform == null){
                    m_RectTransform = GetComponent<RectTransform>();
                }
                return m_RectTransform;
            }
        }

        /// <summary>
        /// ソートオーダーのIDを取得
        /// </summary>
        /// <returns>The raw sort order.</returns>
        public UIDefine.eSortOrderTypeID GetRawSortOrder(){
            return this.m_SortOrder;
        }

        /// <summary>
        /// ソートオーダーのIDを取得
        /// </summary>
        /// <returns>The sort order I.</returns>
        public UIDefine.eSortOrderTypeID GetSortOrderID(){
            UIDefine.eSortOrderTypeID ret = this.m_SortOrder;
            if (this.m_SortOrder == UIDefine.eSortOrderTypeID.Inherited){
                Transform parentTransform = this.RectTransform.parent;
                // The search starts from the parent so this component never finds itself;
                // GetComponentInParent also checks the parent object itself.
                var parent = parentTransform != null ? parentTransform.GetComponentInParent<FixSortOrder>() : null;
                if (parent == null){
                    ret = UIDefine.eSortOrderTypeID.UI;
                } else {
                    // Recurses upward until a non-Inherited ancestor or the top of the hierarchy
                    // is reached.
                    ret = parent.GetSortOrderID();
                }
            }
            return ret;
        }

        /// <summary>
        /// ソートオーダー固定値設定用 0,BG、1-9 UI,10-PopUp,11-Effect,12-FadeIn/Out,13-UIShutter
        /// </summary>
        [SerializeField]
        private UIDefine.eSortOrderTypeID m_SortOrder = UIDefine.eSortOrderTypeID.Inherited;	

        [SerializeField]
        private bool m_isUseSaveAreaCamera;

        /// <summary>
        /// 最終的に設定する固定ソート値を取得。
        /// </summary>
        public int GetSortOrder(){
            int ret;
			if (this.m_SortOrder == UIDefine.eSortOrderTypeID.Inherited){
                Transform parent = this.RectTransform.parent;
                if (parent != null){
					var fixSortOrder = parent.GetComponentInParent<FixSortOrder>();
                    if (fixSortOrder == null){
                        // With no ancestor FixSortOrder, the plain UI order is used and m_Offset
                        // is not added.
                        ret = UIDefine.SORT_ORDER[(int)UIDefine.eSortOrderTypeID.UI];
                    } else {
						// Adds this offset to the ancestor's full result; for example, an ancestor
						// returning 100 with m_Offset 2 gives 102.
						ret = fixSortOrder.GetSortOrder() + m_Offset;
                    }
                } else {
                    ret = UIDefine.SORT_ORDER[(int)UIDefine.eSortOrderTypeID.UI];
                }
            } else {
                ret = UIDefine.SORT_ORDER[(int)this.m_SortOrder] + m_Offset;
            }
            return ret;
        }

        /// <summary>
        /// オフセット値を取得
        /// </summary>
        /// <returns>The offset.</returns>
        public int GetOffset(){
            return this.m_Offset;
        }

        [SerializeField]
        private int m_Offset;

        /// <summary>
        /// ソートオーダーをセット
        /// </summary>
        /// <param name="sortOrderType">Sort order type.</param>
        /// <param name="offset">Offset.</param>
        public void SetSortOrder(UIDefine.eSortOrderTypeID sortOrderType, int offset = 0){
            this.m_SortOrder = sortOrderType;
            this.m_Offset = offset;
            // Apply clears this flag on success. If no Canvas exists, the flag stays set and
            // Update retries every frame.
            this.m_IsDirty = true;
            // 再度適用
            this.Apply();
        }

        // ダーティフラグ
        private bool m_IsDirty = true;

        // ソートオーダー
        protected Canvas m_Canvas;
        
        private void Apply(){
            // Canvas関係を取得しておく
            m_Canvas = GetComponent<Canvas>();
            // Returning early leaves m_IsDirty true.
            if (m_Canvas == null) return;

			m_Canvas.overrideSorting = true;
            m_Canvas.sortingOrder = this.GetSortOrder();

            // 適用したのでダーティを解除
            this.m_IsDirty = false;
        }
	
		private void Start () {
            this.Apply();
        }
        
        private void Update(){
            if (this.m_IsDirty){
                this.Apply();
            }

            // カメラをアタッチ
            if (m_Canvas != null && m_Canvas.worldCamera == null
                && SingletonMonoBehaviour<GameSystem>.Inst != null
                && SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable()){
                // Runs each frame until a camera is assigned. ApplyCamera needs m_Canvas already
                // fetched by Apply.
                this.ApplyCamera();
            }
        }

        /// <summary>
        /// カメラの設定を行う
        /// </summary>
        public void ApplyCamera(){
            // 逐一レンダリングするキャンバスのセットアップ
            m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;

            // The serialized m_isUseSaveAreaCamera chooses SaveAreaCamera instead of UICamera.
            if (!m_isUseSaveAreaCamera)
			    this.m_Canvas.worldCamera = SingletonMonoBehaviour<GameSystem>.Inst.UICamera;
            else
                this.m_Canvas.worldCamera = SingletonMonoBehaviour<GameSystem>.Inst.SaveAreaCamera;
        }
    }
}
