/*
 * Plays a model prefab and its animation clips as an effect whose lifetime follows isActive. Start
 * instantiates the prefabs under this object and hands them to Setup, which builds a
 * GalvitiaAnimCtrl and hides the model. Update calls Shot while the effect is active, which plays
 * PLAY_KEY and shows the model. While the effect is alive, Update also copies m_Color into every
 * material. Once the effect is inactive, Update waits for the clip to end and for the particle
 * emitters to die, then calls Kill to pause, silence and hide everything again.
 */
using UnityEngine;
namespace Galvitia
{
	/**
	 * @class EffectModelPlayer
	 * @brief モデルとアニメーションを登録し再生するEffectControllerコンポーネント
	 */
	public class EffectModelPlayer : EffectComponentBase
	{
		[SerializeField]
		private GameObject m_ModelDataPrefab = null;		///< 登録予定のモデルプレファブ

		[SerializeField]
		private GalvitiaAnimClipHolder[] m_AnimPrefab = null;	///< 登録予定のアニメーションプレファブ群

		[SerializeField]
		private int m_PlayAnimIdx = 0;						///< 再生予定のアニメーションIdx

		private GameObject m_MsbHandlerObject = null;		///< モデルデータオブジェクト
		private MsbHandler m_MsbHandler = null;			///< モデルデータオブジェクトのハンドラ
		private GalvitiaAnimClipHolder[] m_Animes = null;		///< アニメーションデータ群
		private GalvitiaAnimCtrl m_GalvitiaAnimCtrl = null;		///< モデルハンドラオブジェクトが登録されたアニメーションコントローラ

		private GameObject m_ThisGameObject = null;			///< キャッシュしたゲームオブジェクトインスタンス

		/// <summary>
		/// Clip key that every Shot passes to GalvitiaAnimCtrl.Play.
		/// </summary>
		const string PLAY_KEY = "Take 001";					///< アニメーションキー
		/// <summary>
		/// Written into each material handler's m_Diffuse on every Update while the effect is
		/// alive, so a change made through SetMaterialColor or SetValue shows on the next frame.
		/// </summary>
		public Color m_Color = Color.white;					///< モデルマテリアルのカラー

		//プロパティ↓

		/**
		 * @brief プロパティ：エフェクトの有効
		 */
		public override bool isActive
		{
			get { return m_isActive; }
			set
			{
				m_isActive = value;

				// Switches the wrap mode on the live controller. Loop keeps an active effect
				// repeating, and ClampForever lets the current pass run out so Update's end check
				// can fire. Before Setup there is no controller, so only the flag changes.
				if(m_isActive)
				{
					if( m_GalvitiaAnimCtrl ){m_GalvitiaAnimCtrl.m_WrapMode = UnityEngine.WrapMode.Loop;}
				}
				else
				{
					if( m_GalvitiaAnimCtrl ){m_GalvitiaAnimCtrl.m_WrapMode = UnityEngine.WrapMode.ClampForever;}
				}
			}
		}

		/**
		 * @brief 再生予定のクリップ番号
		 */
		public int clipIdx
		{
			get { return m_PlayAnimIdx; }
			set { m_PlayAnimIdx = value; }
		}

		/**
		 * @brief プロパティ：モデルハンドラー
		 */
		public MsbHandler msbHandler
		{
			get{ return m_MsbHandler;}
		}

		/**
		 * @brief プロパティ：モデルが所持するMeigeAnimClipHolder群
		 */
		public GalvitiaAnimClipHolder[] galvitiaAnimClipHolder
		{
			get{ return m_Animes; }
		}
		//プロパティ↑

		/**
		 * @brief エミッターのマテリアルカラー設定
		 * @param color カラー
		 */
		public void SetMaterialColor(Color color)
		{
			m_Color = color;
		}

		/**
		 * @brief セットアップ
		 * @param msb   登録予定のモデル
		 * @param animes モデルが所持しているアニメーション群
		 */
		public bool Setup(MsbHandler msb, GalvitiaAnimClipHolder[] animes)
		{
			// Refuses while the effect is playing, and needs a model and at least one clip. A
			// false return leaves every field unchanged.
			if(isAlive){return false;}
			if(msb == null) { return false;}
			if(animes == null) { return false;}
			if(animes.Length <= 0 ) { return false;}

			m_MsbHandler = msb;
			m_Animes = animes;

			// A controller left by an earlier Setup is destroyed first, so only one
			// GalvitiaAnimCtrl drives this object.
			if(m_GalvitiaAnimCtrl != null)
			{
				GameObject.Destroy(m_GalvitiaAnimCtrl);
			}

			// Uses the object that Start caches; Start assigns m_ThisGameObject before its own
			// Setup call.
			m_GalvitiaAnimCtrl = m_ThisGameObject.AddComponent<GalvitiaAnimCtrl>();
			m_GalvitiaAnimCtrl.transform.parent = this.transform;
			m_GalvitiaAnimCtrl.Open();

			for (int anmIdx = 0; anmIdx < animes.Length;anmIdx++)
			{
				m_GalvitiaAnimCtrl.AddClip(msb,animes[anmIdx]);
			}

			m_GalvitiaAnimCtrl.Close();

			for(int i=0;i<m_MsbHandler.GetMsbObjectHandlerNum();i++)
			{
				MsbObjectHandler handler = m_MsbHandler.GetMsbObjectHandler(i);

				MsbObjectHandler.MsbObjectParam param = handler.GetWork();

				if(param == null){continue;}
			}

			Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();

			if(renderers != null)
			{
				for(int idx = 0;idx < renderers.Length;idx++)
				{
				}
			}

			m_MsbHandlerObject = m_MsbHandler.gameObject;
			m_MsbHandlerObject.SetActive(false);

			return true;

		}

		/**
		 * @brief 起動初期化
		 */
		void Start()
		{
			m_ThisGameObject = this.gameObject;

			MsbHandler msb = null;

			if(m_ModelDataPrefab != null)
			{
				// The model copy is parented under this object, and its MsbHandler is searched for
				// anywhere in its hierarchy. A prefab without one leaves msb null, so Setup fails.
				GameObject gameObject = GameObject.Instantiate(m_ModelDataPrefab);
				gameObject.transform.parent = this.transform;
				msb = gameObject.GetComponentInChildren<MsbHandler>();
			}

			GalvitiaAnimClipHolder[] animes = null;

			if(m_AnimPrefab != null && m_AnimPrefab.Length > 0)
			{
				// The array keeps the prefab list's length. A null prefab entry leaves a null
				// slot, which is still passed on to AddClip.
				animes = new GalvitiaAnimClipHolder[m_AnimPrefab.Length]; 

				for(int i=0;i<animes.Length;i++)
				{
					if(m_AnimPrefab[i] != null)
					{
						animes[i] = GameObject.Instantiate(m_AnimPrefab[i]);
						animes[i].transform.parent = this.transform;
					}
				}
			}

			// Fails with only a warning when either prefab list is unset or empty, or when the
			// model has no MsbHandler. Update then returns at once because no controller exists.
			if(!Setup(msb,animes) )
			{
				Debug.LogWarning("EffectModelPlayer :: Setup Error In Start Function.");
			}
		}

		/**
		 * @brief 停止
		 */
		public override bool Kill()
		{
			if( !isAlive ){ return false; }

			// Kill acts only on a live effect. It pauses the animation, deactivates and kills
			// every particle emitter, hides the model, then clears both flags.
			m_GalvitiaAnimCtrl.Pause();

			for(int i=0;i<m_MsbHandler.GetParticleEmitterNum();i++)
			{
				m_MsbHandler.GetParticleEmitter(i).isActive = false;
				m_MsbHandler.GetParticleEmitter(i).Kill();
			}

			for(int i=0;i<m_MsbHandler.GetMsbObjectHandlerNum();i++)
			{
				MsbObjectHandler handler = m_MsbHandler.GetMsbObjectHandler(i);
				MsbObjectHandler.MsbObjectParam param = handler.GetWork();

				if(param == null){continue;}
			}

			m_MsbHandlerObject.SetActive(false);

			// Going through the property also sets the controller's wrap mode to ClampForever.
			this.isActive = false;
			m_isAlive = false;

			return true;
		}

		/**
		 * @brief 発射
		 */
		public override bool Shot()
		{
			if( isAlive ){ return false; }

			// Starts PLAY_KEY from time 0 with the wrap mode that matches isActive. A further Shot
			// while the effect is alive returns false without restarting.
			m_GalvitiaAnimCtrl.Play(PLAY_KEY, 0.0f, isActive ? UnityEngine.WrapMode.Loop : UnityEngine.WrapMode.ClampForever);
			m_isAlive = true;

			m_MsbHandlerObject.SetActive(true);

			return true;
		}
		/**
		 * @brief 更新
		 */
		void Update()
		{
			if( m_GalvitiaAnimCtrl == null ){ return; }
			// While the effect is active, Shot runs every frame. It starts playback only on the
			// first frame after Setup or Kill, and later calls return false.
			if( isActive ){ Shot(); }
			if ( !isAlive){ return; }

			for(int i=0;i<m_MsbHandler.GetMsbMaterialHandlerNum();i++)
			{
				m_MsbHandler.GetMsbMaterialHandler(i).GetWork().m_Diffuse = m_Color;
			}

			if( isActive ){ return; }

			// Finish sequence for an inactive effect. Once the clip reaches normalized time 1, the
			// emitters are stopped. Kill is then held back until no emitter is still alive, so
			// particles already emitted can play out.
			if(m_GalvitiaAnimCtrl.m_NormalizedPlayTime >= 1.0f)
			{

				for(int i=0;i<m_MsbHandler.GetParticleEmitterNum();i++)
				{
					if(m_MsbHandler.GetParticleEmitter(i).isActive )
					{
						m_MsbHandler.GetParticleEmitter(i).isActive = false;
					}
				}

				for(int i=0;i<m_MsbHandler.GetParticleEmitterNum();i++)
				{
					if(m_MsbHandler.GetParticleEmitter(i).isAlive)
					{
						return;
					}
				}

				Kill();
			}
		}

		/**
		 * @brief プロパティの数を取得
		 */
		public override int GetPropertyNum()
		{
			// Exposes one property with one element. All index arguments below are ignored and
			// always refer to m_Color.
			return 1;
		}

		/**
		 * @brief 配列の数を取得
		 */
		public override int GetArrayNum(int propertyIdx)
		{
			return 1;
		}

		/**
		 * @brief 値を取得
		 */
		public override object GetValue(int propertyIdx, int arrayIdx)
		{
			return m_Color; 
		}

		/**
		 * @brief 値を設定
		 */
		public override void SetValue(int propertyIdx, int arrayIdx, int tgtIdx, object value)
		{
			m_Color = (Color)value;
		}

		/**
		 * @brief 値を設定
		 */
		public override void SetValue(int propertyIdx, int arrayIdx, int tgtIdx, int componentIdx, float value)
		{
			EffectHelper.Set(ref m_Color,tgtIdx, componentIdx, value);
		}

		/**
		 * @brief 値のコードを取得
		 */
		public override eEffectAnimTypeCode GetTypeCode(int propertyIdx)
		{
			return eEffectAnimTypeCode.Color;
		}

		/**
		 * @brief 値のタイプ名を取得
		 */
		public override System.Type GetPropertType(int propertyIdx)
		{
			return typeof(Color);
		}

		/**
		 * @brief 値の名称を取得
		 */
		public override string GetPropertyName(int propertyIdx)
		{
			return "Color";
		}
	}
}
