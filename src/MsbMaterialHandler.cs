/*
 * Keeps a material's serialized parameters in m_Src apart from a work copy that Init deep-copies,
 * so changes at run time never touch the source data. Texture entries carry UV transform and layer
 * blend settings, and GetMatrix turns them into a UV matrix.
 */
using UnityEngine;
using Galvitia;

/// <summary>
/// マテリアル管理クラス(MSB): 元データ(m_Src)とアニメーションが書き換える作業用パラメータ
/// </summary>
[System.Serializable]
public class MsbMaterialHandler
{
	[System.Serializable]
	public class MsbTextureParam
	{
		public eTextureType		m_TextureType;			// テクスチャの用途
		public int				m_LayerIdx;				// 同じ用途の中での層番号
		public Vector2			m_CoverageUV = Vector2.one;	// UVの範囲
		public Vector2			m_TranslationUV;		// UVの移動
		public Vector2			m_OffsetUV;				// UVのオフセット
		public float			m_RotateUV;				// UVの回転(度)
		public eLayerBlendMode	m_LayerBlendMode;		// 2枚目テクスチャのブレンド方式
		public eLayerBlendMode	m_LayerBlendModeAlpha;	// 2枚目テクスチャのαブレンド方式

		public MsbTextureParam()
		{
		}

		public MsbTextureParam(MsbTextureParam src)
		{
			m_TextureType			= src.m_TextureType;
			m_LayerIdx				= src.m_LayerIdx;
			m_CoverageUV			= src.m_CoverageUV;
			m_TranslationUV			= src.m_TranslationUV;
			m_OffsetUV				= src.m_OffsetUV;
			m_RotateUV				= src.m_RotateUV;
			m_LayerBlendMode		= src.m_LayerBlendMode;
			m_LayerBlendModeAlpha	= src.m_LayerBlendModeAlpha;
		}

		// UV行列: 範囲で拡縮し、中心(0.5,0.5)で回転し、移動とオフセットを足す
		public Matrix4x4 GetMatrix()
		{
			Vector3 center = new Vector3(0.5f, 0.5f, 0.0f);
			Vector3 trans = new Vector3(m_TranslationUV.x + m_OffsetUV.x, m_TranslationUV.y + m_OffsetUV.y, 0.0f);
			// TRS builds T*R*S, so the UV is scaled about (0,0) first, then rotated about the
			// centre, then shifted; coverage (2,2) with translation (0.1,0) maps (0.25,0.25) to
			// (0.6,0.5).
			return Matrix4x4.TRS(trans + center, Quaternion.Euler(0.0f, 0.0f, m_RotateUV), Vector3.one)
				* Matrix4x4.TRS(-center, Quaternion.identity, new Vector3(m_CoverageUV.x, m_CoverageUV.y, 1.0f));
		}
	}

	[System.Serializable]
	public class MsbMaterialParam
	{
		public Color				m_Diffuse = Color.white;	// 拡散色
		public eBlendMode			m_BlendMode;				// αブレンドモード
		public float				m_AlphaTestRefValue;		// αテストの閾値
		public MsbTextureParam[]	m_Texture = new MsbTextureParam[0];

		public MsbMaterialParam()
		{
		}

		public MsbMaterialParam(MsbMaterialParam src)
		{
			m_Diffuse			= src.m_Diffuse;
			m_BlendMode			= src.m_BlendMode;
			m_AlphaTestRefValue	= src.m_AlphaTestRefValue;
			// Each texture entry is copied too, so editing the work textures never changes the
			// entries in m_Src.
			m_Texture			= new MsbTextureParam[src.m_Texture.Length];
			for (int i = 0; i < m_Texture.Length; i++)
			{
				m_Texture[i] = new MsbTextureParam(src.m_Texture[i]);
			}
		}

		// 用途と層番号からテクスチャ番号を探す(無ければ -1)
		public int SearchTexIndex(eTextureType texType, int layerIdx)
		{
			for (int i = 0; i < m_Texture.Length; i++)
			{
				// With duplicate type and layer pairs, the lowest index wins.
				if (m_Texture[i].m_TextureType == texType && m_Texture[i].m_LayerIdx == layerIdx)
				{
					return i;
				}
			}
			return -1;
		}
	}

	public string			m_Name;		// マテリアル名
	public MsbMaterialParam	m_Src;		// パラメータ(オリジナル)

	private MsbMaterialParam	m_Work;	// パラメータ(作業用)

	public void Init()
	{
		// Calling Init again discards the earlier work copy and every change made to it.
		m_Work = new MsbMaterialParam(m_Src);
	}

	public MsbMaterialParam GetWork()
	{
		return m_Work;
	}
}
