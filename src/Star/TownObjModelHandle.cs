/*
 * Handler for town objects drawn by a loaded model. SetupHandle records the IDs and hands this
 * handler to a TownObjectResource; Prepare starts that resource, and the base Update then calls
 * PrepareMain every frame until the resource stops preparing. At that point the model is attached,
 * activated, sorted and started on its looping animation, and the build-up callback runs. Destroy
 * and DesModel both release the model and the resource; only Destroy also removes the handler.
 */
using UnityEngine;

namespace Star
{
    public class TownObjModelHandle : ITownObjectHandler
    {
		/// リソースコントローラ
		protected TownObjectResource m_TownObjResource;
        /// 描画オブジェクト
        protected GameObject m_Obj;
        /// オーダー番号
        protected int       m_SortingOrder = 0;

        /// Meigeアニメコントローラ
        protected GalvitiaAnimCtrl m_GalvitiaAnimCtrl;

        /// MsbHandlerコントローラ
        protected MsbHandler m_MsbHndl;

        /// <summary>
        /// ハンドルの設定
        /// </summary>
        /// <param name="objID">オブジェクトID</param>
        /// <param name="buildPointIndex">ビルドポイントのパス番号</param>
        /// <param name="fmanageid">管理ID(定義としてはメッセージの返しで使う)</param>
        /// <param name="sortingOrder">レイヤー番号</param>
        /// <param name="ftimekey">セットアップ時の時間帯</param>
        /// <param name="finitbuild">初期建築</param>
		public override void SetupHandle(int objID, int buildPointIndex, long fmanageid, int sortingOrder, byte ftimekey, bool finitbuild )
        {
			// Kept for AttachModel, which gives this order to the model's renderers and this order
			// plus five to its particles.
			m_SortingOrder = sortingOrder;

			base.SetupHandle(objID, buildPointIndex, fmanageid, sortingOrder, ftimekey, finitbuild );

			// The resource controller is created once and reused if SetupHandle runs again.
			if ( m_TownObjResource == null )
			{
				// リソースコントローラを生成
				m_TownObjResource = new TownObjectResource();
			}
			// AssetBundleパスを構築
			m_TownObjResource.SetupResource(this );
        }

        /// <summary>
        /// レンダリングの設定
        /// </summary>
        /// <param name="flg"></param>
        public override void SetEnableRender(bool flg)
        {
            m_IsEnableRender = flg;

            if (m_Obj != null)
            {
                m_Obj.SetActive(flg);
            }
        }

        /// <summary>
        /// 生成開始します
        /// </summary>
		public override void Prepare()
        {
            if(m_IsAvailable == true) {
				Debug.Log("TownObjectHandler.Prepare() is failed. m_IsAvailable is true.");
				return;
			}

			// SetupHandle has to come first, since the resource controller only exists after it.
			m_TownObjResource.Prepare();
			
			m_IsPreparing = true;
		}

        /// <summary>
        /// 準備チェック
        /// </summary>
        /// <returns></returns>
		protected override bool PrepareMain()
        {
            // リソースコントローラを更新
			m_TownObjResource.Update();
			
			// Still loading: return false and try again next frame; the handler stays in the
			// preparing state.
			if( m_TownObjResource.IsPreparing() ){
				return false;
			}

            m_TownObjResource.SetAttachModel();
            // m_Obj must be set by now; AttachModel is where it gets assigned.
            m_Obj.SetActive(true);

            m_IsPreparing = false;
            m_IsAvailable = true;

			//☆ 自動再生のアニメを走らせる
            SetUpAutoPlayAnime();

            // The callback set through SetCallback runs once, right after the handler becomes
            // available.
            if (m_Callback != null)
            {
                m_Callback(this);
            }
			
			return true;
		}

        /// <summary>
        /// 使用したリソースの解除
        /// </summary>
		public override void Destroy()
        {
            if (m_Obj != null)
            {
                // The model goes through ObjectResourceManager here, whereas DesModel uses Unity's
                // Destroy.
                ObjectResourceManager.ObjectDestroy(m_Obj, true);
                m_Obj = null;
            }

			if( m_TownObjResource != null ){
				m_TownObjResource.Destroy();
				m_TownObjResource = null;
			}

            m_GalvitiaAnimCtrl = null;

            m_MsbHndl = null;

			// The base Destroy clears the transform and builder and removes this component, so it
			// has to come last.
			base.Destroy();
		}

        /// <summary>
        /// 削除
        /// </summary>
        public void DesModel()
        {
            // Frees the model and the resource but keeps the handler component; a later
            // SetupHandle creates a new resource controller.
            if (m_TownObjResource != null)
            {
                m_TownObjResource.Destroy();
                m_TownObjResource = null;
            }

            if (m_Obj != null)
            {
                Destroy(m_Obj);
                m_Obj = null;
            }

            m_GalvitiaAnimCtrl = null;

            m_MsbHndl = null;
        }

        /// <summary>
        /// モデルの取り付け
        /// </summary>
        public void AttachModel(GameObject modelObj)
        {
            if (modelObj != null)
            {
                // A null model is ignored and leaves every field unchanged.
                m_Obj = modelObj;

                // 姿勢以外にスクリプトやコライダーがついているのは考えられないはずなので、Transformのみを取得してよい形とする
                Transform ptrs = m_Obj.GetComponent<Transform>();

				// 部分的にmsbファイルを利用する可能性が高いため、MsbHandlerとアニメコントローラーで強制制御を追加
				m_MsbHndl = m_Obj.GetComponentInChildren<MsbHandler>();
				// The model must contain an MsbHandler somewhere in its children. A new
				// GalvitiaAnimCtrl is added on that child on every attach.
				m_GalvitiaAnimCtrl = m_MsbHndl.gameObject.AddComponent<GalvitiaAnimCtrl>();

				// 施設が建物が真正面向いているように前提であるため、Y軸を180度回転そこから
				ptrs.localRotation = Quaternion.Euler (0.0f, 180.0f, 0.0f);

                 // 一度無効化してしまいます
                m_Obj.SetActive(false);

                // 姿勢等を取りますんで一旦処理に通します。
                OnBuildUpModel(ptrs);

                // 姿勢などを設定

				// 無事に、リンクしました
                ptrs.position = m_Transform.position;
                // Placing and parenting are repeated after OnBuildUpModel, so whatever an override
                // does, the model ends up at this handler's world position as its child.
                ptrs.SetParent(m_Transform, true);

				Galvitia.GalvitiaParticleEmitter[] particleemit = m_Obj.GetComponentsInChildren<Galvitia.GalvitiaParticleEmitter>();
				for( int i=0;i<particleemit.Length;i++)
				{
					// Particles draw five orders above the model's renderers: with sorting order
					// 10 the renderers get 10 and the emitters 15.
					particleemit[i].SetSortingOrder(m_SortingOrder+5);
				}

				// チップのレンダーオーダーをセット
				SetSortingOrder(m_SortingOrder);
			}
        }
        /// <summary>
        /// 建物の組み立てを完了を通知 不要情報は消しておく
        /// </summary>
        /// <param name="ptrs"></param>
        public virtual void OnBuildUpModel(Transform ptrs)
        {
            // Default step: place the model at the handler and parent it, keeping world position;
            // subclasses can adjust the model here before AttachModel parents it again.
            ptrs.position = m_Transform.position;
            ptrs.SetParent(m_Transform, true);
        }

        /// <summary>
        /// アニメーションコントローラを開きます
        /// </summary>
        public void AnimCtrlOpen()
        {
            if(m_GalvitiaAnimCtrl != null)
            {
                m_GalvitiaAnimCtrl.Open();
            }
        }

        /// <summary>
        /// アニメーションを追加
        /// </summary>
		public void AddAnim( string actionKey, GalvitiaAnimClipHolder galvitiaAnimClipHolder )
		{
			// A clip is added only when both the controller and the holder exist, and it is
			// registered against the model's MsbHandler.
			if(m_GalvitiaAnimCtrl != null && galvitiaAnimClipHolder != null)
			{
				// クリップの追加
				m_GalvitiaAnimCtrl.AddClip( m_MsbHndl, galvitiaAnimClipHolder );
			}
		}

        /// <summary>
        /// アニメーションコントローラを閉じます
        /// </summary>
		public void AnimCtrlClose()
        {
            if(m_GalvitiaAnimCtrl != null)
            {
                m_GalvitiaAnimCtrl.Close();
            }
        }

		/// <summary>
		/// コントローラを剥がす
		/// </summary>
		public void ClearAnimCtrl()
		{
			// Only drops the reference; the GalvitiaAnimCtrl component stays on the model, and the
			// animation methods here do nothing afterwards.
			m_GalvitiaAnimCtrl = null;
		}

		/// <summary>
		/// 自動再生するアニメの開始
		/// </summary>
		public void SetUpAutoPlayAnime()
		{
			//☆ 動作確認の為に勝手に動かしておく
			if( m_GalvitiaAnimCtrl != null )
			{
				// Runs from PrepareMain each time preparing finishes: speed 1, clip event_001 from
				// 0, looping.
				m_GalvitiaAnimCtrl.SetAnimationPlaySpeed(1.0f);
				m_GalvitiaAnimCtrl.Play("event_001", 0.0f, WrapMode.Loop );
			}
		}

        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="actionKey"></param>
        public void PlayAnim(string actionKey, WrapMode wrapMode)
        {
            if(m_GalvitiaAnimCtrl != null)
            {
                // Passes 0 as the second argument, the same value SetUpAutoPlayAnime uses.
                m_GalvitiaAnimCtrl.Play(actionKey, default(float), wrapMode);
            }
        }

        /// <summary>
        /// ソーティングオーダーをセットします
        /// </summary>
        /// <param name="sortingOrder"></param>
        public void SetSortingOrder(int sortingOrder)
        {
            // Acts only through the MsbHandler's renderer cache: with no handler or no cache yet,
            // the call does nothing and the order is not kept for later.
            if(  m_MsbHndl != null )
			{
				// msbマネージャーを用いてアタッチしているため、msbマネージャー経由で制御する
				Renderer[] rendererCache = m_MsbHndl.GetRendererCache();

				// レンダラーは分析済み
				if( rendererCache != null )
				{
					// 一つ一つのレンダラーに対してソーティングオーダーをセットしていく
					for(int i=0;i<rendererCache.Length;i++)
					{
						rendererCache[i].sortingOrder = sortingOrder;
					}
				}
            }
        }

        /// <summary>
        /// 描画ON/OFFセットする
        /// </summary>
        /// <param name="ptarget"></param>
        /// <param name="flag"></param>
        protected void SetRenderFlg( GameObject ptarget, bool flag )
        {
            // メッシュレンダラー
            {
                // Toggles every MsbHandler component and then every Renderer under the target;
                // only active objects are found, since GetComponentsInChildren is called without
                // includeInactive.
                MsbHandler[] RenderTable = ptarget.GetComponentsInChildren<MsbHandler>();
                int i = 0;
                for( ; i < RenderTable.Length; i++)
                {
                    RenderTable[i].enabled = flag;
                }
            }

            // スキンメッシュレンダーラー
            {
                Renderer[] AlphaTable = ptarget.GetComponentsInChildren<Renderer>();
                int i = 0;
                for( ; i < AlphaTable.Length; i++)
                {
                    AlphaTable[i].enabled = flag;
                }
            }
        }
    }
}
