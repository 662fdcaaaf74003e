/*
 * Wraps one CriMana.Player and shows its frames on a UI Graphic. Prepare sets the file, loop,
 * additive mode, material and target; when no target is given, it builds its own overlay Canvas
 * with an Image. Prepare then either prepares the player at once or defers until the player
 * reaches Stop. Play starts the player when its status allows. Otherwise Play re-prepares and
 * flags m_IsPlayed, so that Update starts the player once it is Ready. Update must run every
 * frame. It advances these deferred steps, pushes new frames into the material and switches the
 * target between the movie material and its original material and sprite. Ref and the removed flag
 * let the handler and manager decide when the object goes back to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using CriMana;

namespace Star
{
	public class MovieObject
	{
		/// <summary>
		/// Collapses the player's states: Prep maps to Prepare, Ready and Playing map to Playing,
		/// and PlayEnd and Stop map to Removed. Any other state, or a disposed player, gives None.
		/// </summary>
		public enum eStatus
		{
	        None = -1,
			Prepare = 1,	/// 再生準備中. 
			Playing = 2,	/// 再生中.
			Removed = 3		/// 再生終了.
		};

		private CriMana.Player	m_Player = null;
		private bool			m_IsPrepared = false;
		private float			m_Volume = 1.0f;

		/* マテリアル */
		private Material	_material = null;
		private bool		materialOwn = false;
		private Material	originalMaterial = null;

		/* 代替表示するスプライト */
		private Sprite		originalSprite = null;

		/* 再生引数(再生そのものは遅延再生するケースがあるのでメモリだけ再生要求直後に保持) */
		private MovieObjectPrepareMethodArgument	m_PrepareArgument = null;

		// 再生.
		private bool		m_IsPrepareYet = false;
		private bool		m_IsPlayed = false;


		/* 再生完了通知 */
		private bool m_IsRemoved = false;

		/* 描画モード */
		public enum MovieRenderMode
		{
			Always = 0,
			OnVisibility,
			Never,
		}

		public MovieRenderMode renderMode;

		/* ムービーの再生面(この座標系を使ってムービーを描画する) */
		public Graphic target;

		/* 元のマテリアルを使用するか */
		public bool useOriginalMaterial;

		/**
		 *	@brief コンストラクタ.
		 */
		public MovieObject()
		{
			m_Player = new CriMana.Player ();
			isMaterialAvailable = false;
		}

		/**
		 *	@brief 参照数プロパティ.
		 */
		public byte Ref
		{
			// A byte that AddRef sets to 1 and RemoveRef sets to 0, so several AddRef calls are
			// undone by one RemoveRef.
			get;
			private set;
		}

		/**
		 *	@brief 参照数の加算.
		 */
		public void AddRef()
		{
			Ref = 1;
		}

		/**
		 *	@brief 参照数の減算.
		 */
		public void RemoveRef()
		{
			Ref = 0;
		}

		/**
		 *	@brief マテリアルの取得可否フラグ.
		 */
		public bool isMaterialAvailable
		{
			get;
			private set;
		}

		public Material material
		{
			get{ return this._material; }
			set
			{
				// Assigning a different material drops ownership and marks no frame as available.
				// The next Update that finds a frame then reports the change and reapplies the
				// material to the target.
				if (value != this._material)
				{
					if (this.materialOwn)
					{
						this.materialOwn = false;
					}
					this._material = value;
					this.isMaterialAvailable = false;
				}
			}
		}

		/**
		 *	@brief 再生完了通知のコール.
		 */
		public void CallRemoved()
		{
			m_IsRemoved = true;
		}

		/**
		 *	@brief ムービーの再生準備完了時に呼び出されるイベント.
		 *	@note 	原則呼び出し内部用.
		 */
		public void Constructed()
		{
			// 再生完了通知のリセット.
			// ムービー管理（ムービーマネージャ）から描画前の参照チェックが行われる.
			m_IsRemoved = false;
		}

		/**
		 *	@brief 再生完了通知の取得.
		 */
		public bool IsRemoved()
		{
			return m_IsRemoved;
		}

		/**
		 *	@brief 破棄.
		 */
		public void Destroy()
		{
			if (m_Player != null)
			{
				if (this.target != null)
				{
					// Puts back the material the target had before Prepare. The target is hidden
					// unless the original material is in use.
					this.target.material = this.originalMaterial;
				}

				if ( !this.useOriginalMaterial && this.target != null)
				{
					this.target.enabled = false;
				}
				this.originalMaterial = null;

				m_Player.Dispose();
				// With the player null, every later call returns early with false, None or Error,
				// and a second Destroy does nothing.
				m_Player = null;
				this.material = null;
			}
		}

		/**
		 *	@brief 更新.
		 */
		public void Update()
		{
			if (m_Player == null)
			{
				return;
			}

			if (m_IsPrepareYet)
			{
				// A deferred prepare waits until the player reaches Stop, because Prepare refused
				// to run while it was in another state.
				if(m_Player.status == Player.Status.Stop)
				{
					m_Player.Prepare();
					m_IsPrepared = true;
					m_IsPrepareYet = false;
				}
			}

			if (m_IsPlayed)
			{
				// m_IsPlayed is set when Play had to re-prepare. Play() is called again here once
				// the player is Ready, which clears the flag and starts playback.
				if(m_Player.status == Player.Status.Ready)
				{
					this.Play();
				}
			}
			m_Player.Update();

			// フレームの更新処理.
			bool isMaterialAvailable;
			if (m_Player.isFrameAvailable)
			{
				// UpdateMaterial reports whether the material now holds a frame. The local
				// variable shadows the property so that a change is detected and handled once per
				// transition.
				isMaterialAvailable = m_Player.UpdateMaterial(this.material);
				if (isMaterialAvailable)
				{
					this.OnMaterialUpdated();
				}
			}
			else
			{
				isMaterialAvailable = false;
			}
			if (this.isMaterialAvailable != isMaterialAvailable)
			{
				this.isMaterialAvailable = isMaterialAvailable;
				this.OnMaterialAvailableChanged();
			}

			// 常時描画.
			if (this.renderMode == MovieRenderMode.Always)
			{
				// 常時描画.
				this.RenderMovie();
			}
		}

		/**
		 *	@brief ステータス取得.
		 */
		public MovieObject.eStatus GetStatus()
		{
			if (m_Player != null)
			{
				switch (m_Player.status)
				{
				case Player.Status.Prep:
					return MovieObject.eStatus.Prepare;
				case Player.Status.Ready:
					return MovieObject.eStatus.Playing;
				case Player.Status.Playing:
					return MovieObject.eStatus.Playing;

				case Player.Status.PlayEnd:
					return MovieObject.eStatus.Removed;
				case Player.Status.Stop:
					return MovieObject.eStatus.Removed;
				}
			}
			return MovieObject.eStatus.None;
		}

		/**
		 *	@brief ステータス取得(ネイティブ).
		 */
		public Player.Status GetStatusNative()
		{
			if (m_Player != null)
			{
				return m_Player.status;
			}
			return Player.Status.Error;
		}

		/**
		 *	@brief マテリアルの作成.
		 */
		private void CreateMaterial()
		{
			// The created material is owned by this object, as flagged by materialOwn, unlike one
			// passed in to Prepare.
			this._material = new Material (Shader.Find ("VertexLit"));
			this._material.name = "CriMana-MovieMaterial";
			this.materialOwn = true;
		}

		// 引数が足りない場合Canvasを作成する.
		private MovieObjectPrepareMethodArgument CreateCanvasInformation()
		{
			// 既に作成済みであれば作成しなおさない.
			if (m_PrepareArgument != null)
			{
				// A canvas built once is reused on every later Prepare without a target.
				return m_PrepareArgument;
			}

			// 返却用.
			MovieObjectPrepareMethodArgument argument = null;

			// 必要なUIを作る.
			GameObject ptrGamObject = null;
			Canvas ptrCanvas = null;
			CanvasScaler ptrScaler = null;
			GraphicRaycaster ptrRay = null;

			// オブジェクト.
			ptrGamObject = new GameObject ("Canvas");

			// コンポーネント作成.
			// キャンバス.
			if (ptrGamObject != null)
			{
				ptrCanvas = ptrGamObject.AddComponent<Canvas>();
			}

			// キャンバスが作成できていれば他のコンポーネントを作成.
			if (ptrCanvas != null)
			{
				// Overlay render mode draws the canvas over the screen without a camera. Play
				// raises sortingOrder to 100 when it starts the movie.
				ptrCanvas.sortingOrder = 1; // 背後には表示させない.
				ptrCanvas.renderMode = RenderMode.ScreenSpaceOverlay; // スクリーンをオーバーレイするように（拡張設定は出来ない）
				ptrScaler = ptrGamObject.AddComponent<CanvasScaler> ();
			}

			if (ptrScaler != null)
			{
				ptrScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize; // スクリーンのスケールを設定
				// The zero reference resolution is replaced by the movie's width and height when
				// Play starts, once the player knows the movie's size.
				ptrScaler.referenceResolution = new Vector2 (0f,0f); // XとYの基準解像度の設定（再生時に動画サイズで更新する）
				ptrScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand; // 動画全体が収まるように拡大
				ptrRay = ptrGamObject.AddComponent<GraphicRaycaster> ();
			}

			// 引数を作成.
			if (ptrRay != null)
			{
				// Each creation step runs only if the previous component was added, so any failure
				// yields null and Prepare then fails for lack of a target.
				argument = new MovieObjectPrepareMethodArgument (
                    null, null, false, false,
                    CreateImage (ptrCanvas), null,
                    ptrCanvas, ptrScaler, (m_PrepareArgument == null)
                );
			}

			return argument;
		}

		/**
		 *	@brief 引数のキャンバスにイメージを紐付ける.
		 */
		private Image CreateImage(Canvas canvas)
		{
			GameObject ptrGamObject = null;
			CanvasRenderer ptrRender = null;
			Image ptrImage = null;

			// オブジェクト.
			if (canvas != null)
			{
				ptrGamObject = new GameObject ("Movie");
			}

			// コンポーネント作成.
			// キャンバスレンダラー.
			if (ptrGamObject != null)
			{
				ptrRender = ptrGamObject.AddComponent<CanvasRenderer>();
			}

			// キャンバスレンダラーが作成できていればイメージを作成.
			if (ptrRender != null)
			{
				ptrImage = ptrGamObject.AddComponent<Image>();
			}

			// キャンバスに紐付け.
			if ( ptrImage != null )
			{
				// Parenting the Image under the canvas puts it in the overlay. Play later sizes it
				// to the movie.
				ptrImage.transform.SetParent(canvas.transform);
			}

			return ptrImage;
		}

		/**
		 *	@brief コンポーネントイメージを作成.
		 */
		private Image CreateImage()
		{
			Image ptrImage = null;
			if (m_PrepareArgument != null)
			{
				ptrImage = CreateImage (m_PrepareArgument.m_Canvas);
			}

			return ptrImage;
		}

		/**
		 *	@brief レンダリング.
		 */
		public void RenderMovie()
		{
			m_Player.OnWillRenderObject (null);
		}

		/**
		 *	@brief 可視時に呼ばれるはず.
		 *	@note 	カメラ使用時はOnWillRenderObject(), カメラが無い場合はImage.Canvas.Renderクラスで使用方法あり。
		 */
		private void OnWillRenderObject()
		{
			if (this.renderMode != MovieRenderMode.OnVisibility)
			{
				return;
			}

			// Overlayの場合に実装.
			this.RenderMovie();
		}

		/**
		 *	@brief マテリアルの取得可否フラグ変更の通知.
		 */
		private void OnMaterialAvailableChanged()
		{
			// マテリアルを適用しない場合はRendererは表示しない.
			if (this.isMaterialAvailable)
			{
				// While a frame is available, the target shows the movie material. Otherwise it
				// falls back to the original material and is hidden unless useOriginalMaterial is
				// set.
				this.target.material = this.material;
				this.target.enabled = true;
			}
			else
			{
				this.target.material = this.originalMaterial;
				if (!this.useOriginalMaterial)
				{
					this.target.enabled = false;
				}
			}

			// 適用可能な場合は代替表示を削除する.
			Image _image = target.gameObject.GetComponent<Image> ();
			if (_image != null)
			{
				if (this.isMaterialAvailable)
				{
					_image.sprite = null;
				}
				else
				{
					// Restores the sprite saved in Prepare while no frame is available, and
					// removes it while the movie is shown.
					_image.sprite = originalSprite;
				}

			}

		}

		/**
		 *	@brief マテリアルのピクセル配置が更新された際に実行.
		 *	@note 	本処理はマテリアルの更新が行われた直後に呼ばれる.
		 */
		private void OnMaterialUpdated()
		{
		}

		/**
		 *	@brief 再生中の動画が一時停止状態かどうかを返す.
		 */
		public bool IsPaused()
		{
			if (m_Player != null)
			{
				return m_Player.IsPaused ();
			}
			return false;
		}

		/**
		 * @brief 再生準備が完了したかどうかを返す.
		 */
		public bool IsCompletePrepare()
		{
			// True only after a prepare, while the player is Ready or Playing. Play clears
			// m_IsPrepared when it starts the player.
			if (m_Player != null && m_IsPrepared && GetStatus() == eStatus.Playing)
			{
				return true;
			}

			return false;
		}

		/**
		 *	@brief 再生準備が完了しているかどうかを返す.
		 */
		public bool IsPrepared()
		{
			return m_IsPrepared;
		}

		/**
		 *	@brief 再生を開始する.
		 */
		public bool Play(
            string moviePath = null, MovieVolumeInformation volume = null, bool loop = false, bool alphaMovie = false,
            Graphic target = null, Material material = null
        ){
			if (m_Player == null)
			{
				return false;
			}

			if (volume != null)
			{
				m_Player.SetVolume (volume.m_Volume);
			}

			m_IsPlayed = false;

			// 再生準備済みかどうか.
			bool prepare = IsPrepared ();
			// A player with no movieInfo has not read the movie yet, so it is treated as
			// unprepared even if Prepare ran.
			if (m_Player.movieInfo == null)
			{
				prepare = false;
			}

			if (m_Player.status == Player.Status.Stop || m_Player.status == Player.Status.Ready || m_Player.status == Player.Status.PlayEnd)
			{
				// 未セットアップの状態になっているのでセットアップをしなおす.
				if (!prepare)
				{
					// Re-prepares with the given arguments. If the player is not yet Ready, Update
					// finishes the start through m_IsPlayed.
					m_IsPlayed = true;

					// 再セットアップ.
					// 再生はセットアップ成功後に再生要求が来る.
					this.Prepare (moviePath, volume, loop, alphaMovie, target, material);
				}
			}

			bool next = true;

			if (m_Player.status == Player.Status.Stop || m_Player.status == Player.Status.Ready || m_Player.status == Player.Status.PlayEnd)
			{
				if (m_PrepareArgument != null)
				{
					// sortingOrderを前面に持ってくる.
					m_PrepareArgument.m_Canvas.sortingOrder = 100;

					if (m_PrepareArgument != null)
					{
						// キャンバスレンダリングの取得.
						target = m_PrepareArgument.m_Target;

						// ターゲットがつかめていれば追加で参照.
						if (target != null)
						{
							// 動画のサイズを基準解像度と表示サイズに設定する.
							m_PrepareArgument.m_Scaler.referenceResolution = new Vector2 ((float)m_Player.movieInfo.width, (float)m_Player.movieInfo.height);

							target.rectTransform.sizeDelta = new Vector2 ( 
								m_PrepareArgument.m_Scaler.referenceResolution.x, m_PrepareArgument.m_Scaler.referenceResolution.y );
						}
					}
					target.rectTransform.anchoredPosition = Vector3.zero;
				}

				m_Player.Start ();
			}
			else
			{
				// In Prep or Playing nothing is started, and m_IsPrepared keeps its value.
				next = false;
			}

			// 再生を開始した場合は再生準備完了状態を解除.
			if (next)
			{
				m_IsPrepared = false;
			}
			return true;
		}

		/**
		 *	@brief 再生準備をする.
		 */
		public bool Prepare()
		{
			return Prepare(null, null, false, false, null, null);
		}
		public bool Prepare(
            string moviePath, MovieVolumeInformation volume = null, bool loop = false, bool alphaMovie = false,
            Graphic target = null, Material material = null
        ){
			if (m_Player == null)
			{
				return false;
			}

			// アップデートが走る可能性を加味して先に落とす.
			m_IsPrepareYet = false;

			// すでに再生準備完了している場合は停止する.
			if (m_Player.status == Player.Status.Ready)
			{
				m_Player.Stop ();
			}

			// マテリアルを作成する.
			if (material != null)
			{
				// A caller's material is used as given, and materialOwn is not changed.
				this._material = material;
			}
			else
			{
				this.CreateMaterial();
			}

			// ムービーパスが指定されていればパスセット.
			if (string.IsNullOrEmpty (moviePath) != true)
			{
				// An empty path keeps the file already set on the player.
				m_Player.SetFile (null, moviePath);
			}

			// 各種設定を行う.
			m_Player.Loop (loop);
			m_Player.additiveMode = alphaMovie;

			// ターゲットが無い場合はCanvasを新規作成する.
			if (target == null)
			{
				m_PrepareArgument = CreateCanvasInformation();
				if (m_PrepareArgument != null)
				{
					target = m_PrepareArgument.m_Target;
				}
			}

			// ターゲットが見つからない場合は失敗.
			if (target == null)
			{
				return false;
			}

			this.target = target;

			// 代替スプライトを保持しておく.
			Image _image = target.gameObject.GetComponent<Image>();
			if (_image != null)
			{
				// The original sprite and material are saved so that OnMaterialAvailableChanged
				// and Destroy can restore them.
				originalSprite = _image.sprite;
			}

			originalMaterial = target.material;
			// Forced to false, so the target stays hidden until the first frame becomes available.
			this.useOriginalMaterial = false;
			if ( !this.useOriginalMaterial)
			{
				this.target.enabled = false;
			}

			// 状態の確認.
			if (m_Player.status != Player.Status.Stop && m_Player.status != Player.Status.PlayEnd)
			{
				// 停止状態でなくPrepare出来る状態にないので、次のアップデート時に確認する.
				m_IsPrepareYet = true;
				// Deferred: Update calls the player's Prepare once its status reaches Stop.
				return true;
			}

			// ボリュームは事前にセットされているかも.
			if (volume != null)
			{
				// Stored and applied to the player.
				m_Volume = volume.m_Volume;
				m_Player.SetVolume (m_Volume);
			}

			m_Player.Prepare ();
			m_IsPrepared = true;

			return true;
		}

		/**
		 *	@brief 再生を中止する.
		 */
		public bool Stop()
		{
			if (m_Player == null)
			{
				return false;
			}

			// Cleared so Update does not start the player again after this stop.
			m_IsPlayed = false;

			m_Player.Stop ();

			// Available State.
			if (isMaterialAvailable)
			{
				isMaterialAvailable = false;
				// Restores the target's original look at once instead of waiting for the next
				// Update.
				OnMaterialAvailableChanged();
			}

			return true;
		}

		// Suspend.
		public bool Suspend()
		{
			return Pause (true);
		}

		// Pause.
		public bool Pause( bool sw )
		{
			if (m_Player == null)
			{
				return false;
			}

			m_Player.Pause (sw);

			return false;
		}

		// Resume.
		public bool Resume()
		{
			if (m_Player == null)
			{
				return false;
			}

			// 再生準備完了している場合は再生開始.
			if (m_IsPrepared)
			{
				// A prepared movie that was never started is started here instead of being
				// unpaused.
				m_Player.Start ();
				m_IsPrepared = false;
			}
			else
			{
				// ポーズ解除.
				m_Player.Pause (false);
			}

			return true;
		}

		// 音量の設定.
		public bool SetVolume( float volume )
		{
			if (m_Player == null)
			{
				return false;
			}

			m_Volume = volume;
			m_Player.SetVolume (m_Volume);

			return true;
		}
	}

	/// <summary>
	/// Carries the Canvas, CanvasScaler and Image that CreateCanvasInformation builds. Play reads
	/// them to raise the canvas and size it to the movie.
	/// </summary>
	public class MovieObjectPrepareMethodArgument
	{
		public Graphic m_Target = null;
		public string m_MoviePath = null;
		public MovieVolumeInformation m_Volume = null;
		public bool m_Loop = false;
		public bool m_AlphaMovie = false;
		public Material m_Material = null;
		public bool m_ImageNowCreated = false; // イメージを新規作成したか.
		public Canvas m_Canvas = null; // カンバス
		public CanvasScaler m_Scaler = null; // スケーラー.

        public MovieObjectPrepareMethodArgument(
            string moviePath,
            MovieVolumeInformation volume = null,
            bool loop = false,
            bool alphaMovie = false,
            Graphic target = null,
            Material material = null,
            Canvas canvas = null,
            CanvasScaler scaler = null,
            bool imageNowCreated = false)
        {
			m_MoviePath = moviePath;
			m_Volume = volume;
			m_Loop = loop;
			m_AlphaMovie = alphaMovie;
			m_Target = target;
			m_Material = material;
			m_ImageNowCreated = imageNowCreated;
			m_Canvas = canvas;
			m_Scaler = scaler;
		}
	}
}
