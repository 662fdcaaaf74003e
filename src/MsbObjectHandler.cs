/*
 * Binds one mesh's draw parameters to a renderer under its owner and pushes them to that
 * renderer's materials. Init finds a child renderer by mesh name and maps each bound material to
 * an owner material handler by name. It then applies depth, alpha test, outline and fog settings
 * from m_Src and seeds one history per material. UpdateParam depends on the arrays Init fills. It
 * reads m_Work and each mapped handler's work values, sends most of them only when they differ
 * from that material's history, and turns billboards toward the main camera. Destroy removes the
 * per-renderer material copies.
 */
using UnityEngine;
using Galvitia;

/// <summary>
/// メッシュオブジェクト描画管理クラス(MSB)
/// </summary>
[System.Serializable]
public class MsbObjectHandler
{
	[System.Serializable]
	public class MsbObjectParam
	{
		public MsbObjectParam()
		{
		}
		
		/// <summary>
		/// Copies every parameter field of src, but not its history. m_History instead gets values
		/// such as the inverse of src's fog flag, so a comparison against them registers a change.
		/// </summary>
		public MsbObjectParam(MsbObjectParam src)
		{
			m_MeshColor 		    = src.m_MeshColor;			// メッシュ乗算色
			m_AABB					= src.m_AABB;				// 境界ボックス
			m_eRenderStage			= src.m_eRenderStage;		// 描画ステージ
			m_RenderOrder			= src.m_RenderOrder;		// 描画順序
			m_eBillboardType		= src.m_eBillboardType;		// ビルボードのタイプ
			m_bVisibility		    = src.m_bVisibility;		// メッシュ描画表示・非表示
			m_HDRFactor				= src.m_HDRFactor;			// HDR表示の乗数値
			m_bHalfVertexColor		= src.m_bHalfVertexColor;	// 頂点色の上限を x2 にする
			m_bFogEnable			= src.m_bFogEnable;			// フォグの描画を有効にするか
			m_OutlineWidth			= src.m_OutlineWidth;		// 輪郭線の太さ
			m_OutlineDepthOffset	= src.m_OutlineDepthOffset;	// 輪郭線の深度オフセット
			m_OutlineColor			= src.m_OutlineColor;		// 輪郭線の色
			m_OutlineType			= src.m_OutlineType;		// 輪郭線描画用の輪郭線種別
			
			m_History.m_MeshColor			 = Color.black;						
			m_History.m_HDRFactor			 = 0.0f;
			m_History.m_OutlineWidth		 = -1.0f;
			m_History.m_OutlineDepthOffset   = -1.0f;
			m_History.m_OutlineColor		 = Color.white;
			m_History.m_OutlineType			 = eOutlineType.eOutlineType_Invalid;					
			m_History.m_bFogEnable			 = !src.m_bFogEnable;
			m_History.m_LayerBlendMode 		 = eLayerBlendMode.eLayerBlendMode_Invalid;
			m_History.m_LayerBlendModeAlpha  = eLayerBlendMode.eLayerBlendMode_Invalid;
			m_History.m_BlendMode			 = eBlendMode.eBlendMode_Invalid;
			m_History.m_AlphaTestRefValue	 = -1;
		}
		
		public       UnityEngine.Bounds		m_AABB;						// 境界ボックス座標
		public       UnityEngine.Color		m_MeshColor;				// メッシュ乗算色
		public       eRenderStage			m_eRenderStage;				// 描画ステージ
		public       int					m_RenderOrder;				// 描画順序
		public       eMeshBillBoardType     m_eBillboardType;			// ビルボードのタイプ
		public       bool					m_bVisibility;				// メッシュ描画表示・非表示
		public       float					m_HDRFactor             = 1.0f;		// HDR表示の乗数値
		public       bool					m_bHalfVertexColor;			// 頂点色の上限を x2 にする
		public       bool					m_bFogEnable;				// フォグの描画を有効にするか
		public       float					m_OutlineWidth          = 0.2f;		// 輪郭線の太さ
		public       float					m_OutlineDepthOffset    = 0.01f;	// 輪郭線の深度オフセット
		public       UnityEngine.Color		m_OutlineColor          = Color.black;	// 輪郭線の色
		public       eOutlineType			m_OutlineType;				// 輪郭線描画用の輪郭線種別
		/// <summary>
		/// Holds the last values sent to a material. UpdateParam loads each material's stored
		/// history here, compares and updates it, then writes it back, so between passes it holds
		/// the last processed submesh's history.
		/// </summary>
		public       History				m_History;					// 前フレームの情報を記録
		
		public struct History
		{
			public Color				m_MeshColor;				// メッシュ乗算色
			public float    			m_HDRFactor;				// HDR表示の乗数値
			public float				m_OutlineWidth;				// 輪郭線の太
			public float				m_OutlineDepthOffset;		// 輪郭線の深度オフセット
			public Color				m_OutlineColor;				// 輪郭線の色
			public eOutlineType			m_OutlineType;				// 輪郭線描画用の輪郭線種別
			public bool					m_bFogEnable;				// フォグの描画を有効にするか
			
			public eLayerBlendMode		m_LayerBlendMode;			// 2枚目テクスチャのブレンド方式
			public eLayerBlendMode		m_LayerBlendModeAlpha;		// 2枚目テクスチャのαブレンド方式
			public eBlendMode			m_BlendMode;				// αブレンドモード
			public float    			m_AlphaTestRefValue;		// αテストの閾値
			
			public void Init()
			{
				// White times -1 gives (-1,-1,-1,-1). No product of non-negative diffuse and mesh
				// colors can equal this, so the first UpdateParam sends the mesh color.
				m_MeshColor					= Color.white * -1.0f;                                        
				// HDR history starts at 1.0, the field default. A factor of 1.0 is therefore never
				// pushed until it changes, and the material keeps whatever factor it already has.
				m_HDRFactor					= 1.0f;						
				m_OutlineWidth 				= -1.0f;						
				m_OutlineDepthOffset 		= -1.0f;						
				m_OutlineColor 				= Color.white * -1.0f;						
				m_OutlineType				= eOutlineType.eOutlineType_Invalid;	
				// Fog history starts false; MsbObjectHandler.Init then sets each material's fog
				// and stores the matching history.
				m_bFogEnable				= false;						
				m_LayerBlendMode           	= eLayerBlendMode.eLayerBlendMode_Invalid;		
				m_LayerBlendModeAlpha      	= eLayerBlendMode.eLayerBlendMode_Invalid;		
				m_BlendMode				   	= eBlendMode.eBlendMode_Invalid;	
				// Alpha test history starts at -1, so the first UpdateParam always pushes the
				// threshold.
				m_AlphaTestRefValue 		= -1.0f;						
			}
		}
	}
	
	public string		  m_Name;  								// 名前(インポート時にオリジナルの名前をいじることがあるので変更不可)
	public int			  m_RefID;								// 参照配列番号(内部データからの共通ID)
	public int			  m_HieIndex;							// ヒエラルキー階層番号
	public int            m_BoundingReferHieIndex;				// どのヒエラルキーのパーティクルの境界ボックスを使用するか？
	public MsbObjectParam m_Src;								// パラメータ(オリジナルのバイナリデータにあるもの)
	
	/// <summary>
	/// Runtime copy of m_Src made in Init. UpdateParam reads it, and GetWork hands it out, so
	/// values can change at runtime while m_Src stays as loaded.
	/// </summary>
	private MsbObjectParam     m_Work;							// パラメータ(作業用)
	private MsbHandler         m_Owner;							// インスタンス保持者
	private GameObject         m_GO;							// ゲームオブジェクト
	private Transform          m_Transfrom;						// ゲームオブジェクト配置情報
	private Renderer           m_Renderer;						// 描画
	private Material[]         m_MatArray;						// マテリアルパラメータ配列
	/// <summary>
	/// For each renderer material, this holds the index of the owner's material handler with the
	/// same name, or -1 if none matches; UpdateParam skips -1 entries.
	/// </summary>
	private int[]              m_MatIndex;						// マテリアル名とマテリアルインデックスの対応表
	/// <summary>
	/// One history per renderer material, parallel to m_MatArray; UpdateParam swaps each into
	/// m_Work.m_History in turn.
	/// </summary>
	private MsbObjectParam.History[] m_MatHistory;				// マテリアル毎の前フレームの情報
	
	
	public Transform	transform { get { return m_Transfrom; } }
	
	
	public MsbObjectHandler()
	{
	}
	
	public void Init(MsbHandler owner)
	{
		m_Owner			= owner;
		
		// 作業用メモリ確保
		m_Work			= new MsbObjectParam(m_Src);
		
		// ゲームオブジェクト検索
		m_GO			= null;
		m_Transfrom		= null;
		
		// Inactive children are included. The first renderer whose mesh name, minus " Instance",
		// equals m_Name is used. If none matches, m_Renderer is not set here and the material
		// setup below is skipped.
		foreach(Renderer renderer in m_Owner.GetComponentsInChildren<Renderer>(true))
		{
			// メッシュ名を取得
			string meshname = Helper.GetMeshNameByRenderer(renderer);
			if( meshname != null )
			{
				// 余分な名前(" Instance")が後ろに付いていることがあるのでカットする
				meshname = meshname.Replace(" Instance", string.Empty);
				
				// 名前で判定
				if( meshname.Equals(m_Name) )
				{
					m_GO     		= renderer.gameObject;
					m_Transfrom 	= m_GO.transform;
					m_Renderer 		= renderer;
					break;
				}
			}
		}
		
		// バインドされたマテリアルを取得
		if( m_Renderer != null && m_Renderer.materials != null )
		{
			// Renderer.materials returns per-renderer material copies whose names carry "
			// (Instance)"; these are the copies edited here and destroyed in Destroy.
			m_MatArray = m_Renderer.materials;
			m_MatIndex = new int[m_Renderer.materials.Length];
			m_MatHistory = new MsbObjectParam.History[m_MatArray.Length];
			
			for(int i=0; i<m_MatArray.Length; i++)
			{
				Material mat = m_MatArray[i];
				
				// Stripping the suffix lets the copy match a handler name, so "Body (Instance)"
				// becomes "Body".
				string matname = mat.name.Replace(" (Instance)", string.Empty);
				
				// マテリアル名が異なる場合は参照不可のIndexを指定
				m_MatIndex[i] = -1;
				for (int j = 0; j < m_Owner.GetMsbMaterialHandlerNum(); j++) 
				{
					MsbMaterialHandler MsbMatHandle = m_Owner.GetMsbMaterialHandler(j);
					if (MsbMatHandle != null && MsbMatHandle.m_Name.Equals(matname)) 
					{
						m_MatIndex[i] = j;
						break;
					}
				}
				
				// マテリアル初期設定
				if( m_Src.m_eRenderStage >= eRenderStage.eRenderStage_BlendNoFog3 && m_Src.m_eRenderStage <= eRenderStage.eRenderStage_BlendDoFog5 )
				{
					// α描画
					GalvitiaShaderUtility.SetDepthTest(mat, eCompareFunc.Less);
					GalvitiaShaderUtility.SetEnableDepthWrite(mat, true);
					GalvitiaShaderUtility.SetEnableAlphaTest(mat, true);
				}
				else if( m_Src.m_eRenderStage >= eRenderStage.eRenderStage_AlphaNoFog3 && m_Src.m_eRenderStage <= eRenderStage.eRenderStage_AlphaDoFog5 )
				{
					// ZソートするのでDepthWrite off
					GalvitiaShaderUtility.SetDepthTest(mat, eCompareFunc.Less);
					GalvitiaShaderUtility.SetEnableDepthWrite(mat, false);
					GalvitiaShaderUtility.SetEnableAlphaTest(mat, false);
				}
				else
				{
					// それ以外
					GalvitiaShaderUtility.SetDepthTest(mat, eCompareFunc.Less);
					GalvitiaShaderUtility.SetEnableDepthWrite(mat, true);
					GalvitiaShaderUtility.SetEnableAlphaTest(mat, false);
				}
				
				GalvitiaShaderUtility.SetOutlineType      ( mat, m_Src.m_OutlineType         );
				GalvitiaShaderUtility.SetOutlineColor     ( mat, m_Src.m_OutlineColor        );
				GalvitiaShaderUtility.SetOutlineWidth     ( mat, m_Src.m_OutlineWidth        );
				// The offset is scaled by world X scale, so 0.01 at scale 3 gives 0.03.
				// UpdateParam recomputes it each pass, so a change of scale is picked up.
				GalvitiaShaderUtility.SetOutlineDepthOffset( mat, m_Src.m_OutlineDepthOffset * m_Transfrom.lossyScale.x );
				GalvitiaShaderUtility.SetUsingFog( mat, m_Src.m_bFogEnable );
				m_MatHistory[i].Init();
				m_MatHistory[i].m_bFogEnable = m_Src.m_bFogEnable;
			}
		}
		
		// 作業用の履歴メモリを初期化
		if( m_Work != null )
		{
			// m_Work's own history is reset too, but UpdateParam overwrites it from m_MatHistory
			// before each material uses it.
			m_Work.m_History.Init();
		}
	}
	
	public void Destroy()
	{
		// マテリアルパラメータを削除
		if( m_MatArray != null )
		{                        
			foreach(Material mat in m_MatArray)
			{
				if( mat && mat.name.Contains("(Instance)") )
				{
					// DestroyImmediate removes each copy at once. Materials without "(Instance)"
					// in their name, shared by other renderers, are left alone.
					Object.DestroyImmediate(mat);
				}
			}
			
			m_MatArray = null;
		}
	}
	
	public void UpdateParam()
	{
		if( m_Renderer == null )
		{
			return;
		}
		
		// メッシュの表示・非表示
		if( m_Renderer.enabled != m_Work.m_bVisibility )
		{
			m_Renderer.enabled = m_Work.m_bVisibility;
		}
		
		// 表示状態ならパラメータ設定
		if( m_Work.m_bVisibility )
		{                              
			// サブメッシュ毎の設定
			for(int i=0; i<m_MatArray.Length; i++)
			{
				// マテリアル無し
				if( m_MatIndex[i] == -1 )
				{
					continue;
				}
                                
				Material matInst = m_MatArray[i];
				m_Work.m_History = m_MatHistory[i];
				MsbMaterialHandler.MsbMaterialParam MsbMatHandleparam = m_Owner.m_MsbMaterialHandlerArray[m_MatIndex[i]].GetWork();
				
				// 描画順を設定
				matInst.renderQueue = (int)GalvitiaUtility.RenderStageToRenderQueue(m_Work.m_eRenderStage, m_Work.m_RenderOrder);
				
				// メッシュの乗算色(テクスチャに事前にかけておくと補間までかかるのでシェーダーで乗算色にかける。しかしアルファ値だけは事前ではないと高品質にはなれない…)
				Color m = MsbMatHandleparam.m_Diffuse * m_Work.m_MeshColor;
				
				// Doubling touches RGB only. Diffuse (0.5,0.5,0.5,1) times mesh color (1,1,1,0.8)
				// gives (0.5,0.5,0.5,0.8), which is sent as (1,1,1,0.8).
				if( m_Work.m_bHalfVertexColor )
				{
					m.r *= 2.0f;
					m.g *= 2.0f;
					m.b *= 2.0f;
				}
				
				// Each submesh keeps its own history, loaded into m_History for this pass.
				if( m_Work.m_History.m_MeshColor != m )
				{
					GalvitiaShaderUtility.SetMeshColor(matInst, m);
					m_Work.m_History.m_MeshColor = m;
				}
				
				// UV行列
				Matrix4x4 m0 = MsbMatHandleparam.m_Texture[0].GetMatrix();
				GalvitiaShaderUtility.SetUVMatrix(matInst, m0, eTextureType.eTextureType_Albedo, 0);
				
				if( MsbMatHandleparam.m_Texture.Length >= 2 )
				{
					// 2枚目UV行列
					Matrix4x4 m1 = MsbMatHandleparam.m_Texture[1].GetMatrix();
					GalvitiaShaderUtility.SetUVMatrix(matInst, m1, eTextureType.eTextureType_Albedo, 1);
					
					// 2枚目テクスチャのブレンドモード
					if( m_Work.m_History.m_LayerBlendMode      != MsbMatHandleparam.m_Texture[1].m_LayerBlendMode ||
					    m_Work.m_History.m_LayerBlendModeAlpha != MsbMatHandleparam.m_Texture[1].m_LayerBlendModeAlpha )
					{
						GalvitiaShaderUtility.SetLayerBlendMode(matInst, MsbMatHandleparam.m_Texture[1].m_LayerBlendMode, MsbMatHandleparam.m_Texture[1].m_LayerBlendModeAlpha, eTextureType.eTextureType_Albedo);
						m_Work.m_History.m_LayerBlendMode      = MsbMatHandleparam.m_Texture[1].m_LayerBlendMode;
						m_Work.m_History.m_LayerBlendModeAlpha = MsbMatHandleparam.m_Texture[1].m_LayerBlendModeAlpha;
					}
				}
				
				// αブレンド方式
				if( m_Work.m_History.m_BlendMode != MsbMatHandleparam.m_BlendMode )
				{
					GalvitiaShaderUtility.SetAlphaBlendMode(matInst, MsbMatHandleparam.m_BlendMode);
					m_Work.m_History.m_BlendMode = MsbMatHandleparam.m_BlendMode;
				}
				
				// HDRの乗数値
				if( m_Work.m_History.m_HDRFactor != m_Work.m_HDRFactor )
				{
					GalvitiaShaderUtility.SetHDRFactor(matInst, m_Work.m_HDRFactor);
					m_Work.m_History.m_HDRFactor = m_Work.m_HDRFactor;
				}
				
				// フォグ除外
				if( m_Work.m_History.m_bFogEnable != m_Work.m_bFogEnable )
				{
					GalvitiaShaderUtility.SetUsingFog(matInst, m_Work.m_bFogEnable);
					m_Work.m_History.m_bFogEnable = m_Work.m_bFogEnable;
				}
				
				// 輪郭線種別
				if( m_Work.m_History.m_OutlineType != m_Work.m_OutlineType )
				{
					GalvitiaShaderUtility.SetOutlineType(matInst, m_Work.m_OutlineType);
					m_Work.m_History.m_OutlineType = m_Work.m_OutlineType;
				}
				
				// 輪郭線の色
				if( m_Work.m_History.m_OutlineColor != m_Work.m_OutlineColor )
				{
					GalvitiaShaderUtility.SetOutlineColor(matInst, m_Work.m_OutlineColor);
					m_Work.m_History.m_OutlineColor = m_Work.m_OutlineColor;
				}
				
				// 輪郭線の太さ
				if( m_Work.m_History.m_OutlineWidth != m_Work.m_OutlineWidth )
				{
					GalvitiaShaderUtility.SetOutlineWidth(matInst, m_Work.m_OutlineWidth);
					m_Work.m_History.m_OutlineWidth = m_Work.m_OutlineWidth;
				}
				
				// 輪郭線の深度オフセット
				float depthoffset = m_Work.m_OutlineDepthOffset * m_Transfrom.lossyScale.x;
				if( m_Work.m_History.m_OutlineDepthOffset != depthoffset )
				{
					GalvitiaShaderUtility.SetOutlineDepthOffset(matInst, depthoffset);
					m_Work.m_History.m_OutlineDepthOffset = depthoffset;
				}
				
				// αテストの閾値
				if( m_Work.m_History.m_AlphaTestRefValue != MsbMatHandleparam.m_AlphaTestRefValue )
				{
					GalvitiaShaderUtility.SetAlphaTestRefValue(matInst, MsbMatHandleparam.m_AlphaTestRefValue);
					m_Work.m_History.m_AlphaTestRefValue = MsbMatHandleparam.m_AlphaTestRefValue;
				}
				// Writing the updated history back keeps it for this material's next pass; without
				// this, every compared value would be resent each time.
				m_MatHistory[i] = m_Work.m_History;
			}//サブメッシュ毎の設定
			
			// ビルボードならカメラの方を向く
			if( m_Work.m_eBillboardType != eMeshBillBoardType.eMeshBillBoardType_Off )
			{
				Camera camera = Camera.main;
				
				if( camera != null )
				{
					switch( m_Work.m_eBillboardType)
					{
					case eMeshBillBoardType.eMeshBillBoardType_XYZ: 
						// 全ての方位でビルボード
						m_Transfrom.LookAt(camera.transform);
						break;
						
					case eMeshBillBoardType.eMeshBillBoardType_X: 
						// X軸固定で回転
						Vector3 xpos = camera.transform.position;
						xpos.x = m_Transfrom.position.x;
						m_Transfrom.LookAt(xpos);
						break;
						
					case eMeshBillBoardType.eMeshBillBoardType_Y: 
						// Y軸固定で回転
						Vector3 ypos = camera.transform.position;
						// With the Y values equal, the look direction stays horizontal, so the
						// mesh turns about world Y only.
						ypos.y = m_Transfrom.position.y;
						m_Transfrom.LookAt(ypos);
						break;
						
					case eMeshBillBoardType.eMeshBillBoardType_Z: 
						// Z軸固定で回転
						Vector3 zpos = camera.transform.position;
						zpos.z = m_Transfrom.position.z;
						m_Transfrom.LookAt(zpos);
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the live work object, not a copy, so changes made through it reach the next
	/// UpdateParam.
	/// </summary>
	public MsbObjectParam GetWork()
	{
		return m_Work;
	}
	
	public Renderer GetRenderer()
	{
		return m_Renderer;
	}
}
