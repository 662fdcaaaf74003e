/*
 * One background layer owned by a UIBackGroundManager. Open starts loading a background sprite
 * asynchronously. Update then steps through Load, then an optional FadeIn, then Idle, calling the
 * owner's Flush on reaching Idle. Close either fades out or destroys at once. Destroy releases the
 * sprite and hides the layer, and if the layer was opened it hands itself back through the owner's
 * Sink. Setup must run first because it caches the GameObject, the owner and the default camera
 * that Open and Destroy use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		namespace BackGround
		{
			public class UIBackGroundHandler : MonoBehaviour
			{
				//=============================================
				// 定数.
				//=============================================
				private const float FADEIN_TIME = 0.2f;

				//=============================================
				// 公開定数.
				//=============================================
				public enum eAnchor
				{
					Bottom = 0,
					Middle,
					Top
				}

				//=============================================
				// クラス定義.
				//=============================================
				private enum eStep
				{
					/// <summary>
					/// In Hide, Update does nothing.
					/// </summary>
					Hide = 0,
					Load,
					FadeIn,
					Idle,
					FadeOut
				}

				//=============================================
				// プロパティ.
				//=============================================
				public bool Fade
				{
					get
					{
						return m_Fade;
					}
					set
					{
						m_Fade = value;
					}
				}

				/// <summary>
				/// 取得したファイルパスを保持した変数のゲッター
				/// </summary>
				/// <value>The file path.</value>
				public string FilePath
				{
					get { return m_FileName; }
				}

                /// <summary>
                /// 背景の描画順ID
                /// </summary>
                public UIBackGroundManager.eBackGroundOrderID BGOrderID
                {
                    get
                    {
                        return m_BGOrderID;
                    }
                    set
                    {
                        m_BGOrderID = value;
                    }
                }                



				//=============================================
				// 変数
				//=============================================
                [SerializeField] private Canvas m_Canvas = null;
				[SerializeField] private Image m_Image = null;
				private SpriteHandler m_SpriteHandler;
				private string	m_FileName;
				private UIBackGroundManager.eBackGroundOrderID m_BGOrderID;
				private bool m_Fade;
				private GameObject	m_GameObject;
				private bool	m_IsActive;
				private UIBackGroundManager	m_Owner;
				private eStep	m_Step;
                private Camera m_DefaultCamera;
                /// <summary>
                /// Set once the sprite is shown; Close reads it to choose between fading out and
                /// destroying at once.
                /// </summary>
                private bool    m_IsDonePrepare = false;

				public bool IsActive()
				{
					return m_IsActive;
				}

				/// <summary>
				/// 準備完了フラグを指定時点で判定するメゾット
				/// </summary>
				/// <returns><c>true</c>, if available, <c>false</c> otherwise.</returns>
				public bool IsAvailable()
				{
					// Having no handler counts as available.
					if (null != m_SpriteHandler){
						//指定時点での準備状態が True かをチェックしている。
						if (!m_SpriteHandler.IsAvailable()){
							return false;
						}

					}
					
					return true;
				}

				//=============================================
				// 制御
				//=============================================
                /// <summary>
                /// 初期化設定関数
                /// </summary>
                /// <param name="owner">管理元</param>
                /// <param name="camera">描画カメラ.</param>
                public void Setup(UIBackGroundManager owner, Camera camera)
                {
                    // オブジェクトを保持
					m_GameObject = this.gameObject;
					// The layer stays hidden until Open is called.
					m_Image.enabled = false;
					m_GameObject.SetActive(false);

                    // 処理の種類を状態待機時にする。
					m_Step = eStep.Hide;

					m_IsDonePrepare = false;

					m_Owner = owner;

                    // View スクリーンの設定
                    m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    m_Canvas.worldCamera = camera;

                    // Open restores this camera, undoing any earlier SetCamera call.
                    m_DefaultCamera = camera;
				}



                public void SetCamera(Camera camera)
                {
                    m_Canvas.worldCamera = camera;
                }


                public void SetRenderMode(RenderMode mode)
                {
                    m_Canvas.renderMode = mode;
                }


				/// <summary>
				/// 背景データ表示コマンド登録
				/// </summary>
				/// <param name="filename">表示対象背景データ.</param>
				/// <param name="fade">Fading instructions and flags.</param>
                /// <param name="sortorderID">ソート番号</param>
				public void Open(string filename, bool fade, UIDefine.eSortOrderTypeID sortorderID)
				{
					//GameSystemがインスタンスされてるかを確認
					if ((SingletonMonoBehaviour<GameSystem>.Inst == null) || (!SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())) {
						// If GameSystem is not ready, the call returns without changing any state.
						Debug.Log("GameSystem is failed");
						return;
					}

					//初期化設定
					Destroy();

                    m_Canvas.worldCamera = m_DefaultCamera;

					// ハンドラの起動のトリガー作成
					m_FileName = filename;
					m_Fade = fade;

					// 背景スプライトの読み込み開始
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncBackGround(filename);
					m_Image.enabled = false;
					m_GameObject.SetActive(true);

					// 起動
					m_Step = eStep.Load;
					m_IsDonePrepare = false;

                    // ソート番号をキャンバスにセットする。
                    m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    // The sorting order is looked up in UIDefine.SORT_ORDER using the enum's
                    // integer value.
                    m_Canvas.sortingOrder = UIDefine.SORT_ORDER[(int)sortorderID];

					// Marks the layer as active so that a later Destroy calls Sink.
					m_IsActive = true;
				}

				/// <summary>
				/// 背景データ終了コマンド
				/// </summary>
				public void Close()
				{
					// A layer that is still loading, or that was opened without fade, is destroyed
					// immediately.
					if (m_IsDonePrepare && m_Fade)
					{
						m_Step = eStep.FadeOut;
					}
					else
					{
						Destroy();
					}
				}
				
				/// <summary>
				/// 背景Imageのアンカーを変更する
				/// </summary>
				/// <param name="anchor">アンカーの種類</param>
				public void SetAnchor(eAnchor anchor)
				{
					RectTransform rectTransform = m_Image.GetComponent<RectTransform>();
					// Each case stretches the image across the full width and pins it vertically
					// to the bottom, middle or top, then clears the offset.
					switch(anchor)
					{
						case eAnchor.Bottom:
							rectTransform.pivot = new Vector2(0.5f, 0.13f);
							rectTransform.anchorMin = new Vector2(0f, 0f);
							rectTransform.anchorMax = new Vector2(1f, 0f);
							rectTransform.anchoredPosition = Vector2.zero;
							break;
					
						case eAnchor.Middle:
							rectTransform.pivot = new Vector2(0.5f, 0.5f);
							rectTransform.anchorMin = new Vector2(0f, 0.5f);
							rectTransform.anchorMax = new Vector2(1f, 0.5f);
							rectTransform.anchoredPosition = Vector2.zero;
							break;
					
						case eAnchor.Top:
							rectTransform.pivot = new Vector2(0.5f, 0.87f);
							rectTransform.anchorMin = new Vector2(0f, 1f);
							rectTransform.anchorMax = new Vector2(1f, 1f);
							rectTransform.anchoredPosition = Vector2.zero;
							break;
					}
				}

				private void Update()
				{
					switch(m_Step)
					{
						case eStep.Load:
							// 登録されているデータのLoadが完了していれば表示する
							if (null != m_SpriteHandler && m_SpriteHandler.IsAvailable())
							{

                                // 描画の処理開始
								m_Image.sprite = m_SpriteHandler.Obj;
								m_Image.enabled = true;

								m_IsDonePrepare = true;

								if (m_Fade)
								{
                                    // フェードイン開始
									m_Image.color = new Color(m_Image.color.r, m_Image.color.g, m_Image.color.b, 0);
									m_Step = eStep.FadeIn;
								}
								else
								{
									// Without a fade, the owner's Flush is called as soon as the
									// image is shown.
									m_Owner.Flush();
									m_Image.color = new Color(m_Image.color.r, m_Image.color.g, m_Image.color.b, 1);
									m_Step = eStep.Idle;
								}
							}
							break;
						
						case eStep.FadeIn:
							// Alpha is capped at 1, and then the layer goes to Idle.
							float alphaIn = m_Image.color.a + (Time.deltaTime / FADEIN_TIME);
							if (alphaIn > 1)
							{
								alphaIn = 1;
							}
							m_Image.color = new Color(m_Image.color.r, m_Image.color.g, m_Image.color.b, alphaIn);

							if (alphaIn >= 1)
							{
								m_Owner.Flush();
								m_Step = eStep.Idle;
							}
							break;
					
						case eStep.FadeOut:
							// Fades from the current alpha, so closing during a partial fade-in is
							// shorter.
							float alphaOut = m_Image.color.a - (Time.deltaTime / FADEIN_TIME);
							if (alphaOut < 0)
							{
								alphaOut = 0;
							}
							m_Image.color = new Color(m_Image.color.r, m_Image.color.g, m_Image.color.b, alphaOut);

							if (alphaOut <= 0)
							{
								// Destroy sets Hide, which stops further Update steps.
								Destroy();
							}
							break;
						}
				}

				public void Destroy()
				{
					// Set first so that Update stops advancing at once.
					m_Step = eStep.Hide;

					if (m_SpriteHandler != null)
					{
						SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHandler);
						m_SpriteHandler = null;
					}

					m_FileName = string.Empty;

					m_Image.sprite = null;
					m_Image.enabled = false;
					m_GameObject.SetActive(false);

					// m_IsActive is cleared afterwards, so Sink is called only once per Open.
					if (m_IsActive)
					{
						m_Owner.Sink(this);
					}

					m_IsActive = false;
				}
			}
		}
	}
}
