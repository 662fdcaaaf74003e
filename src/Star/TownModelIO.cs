/*
 * Tints a model with the public ModelColor. Awake records either the Msb handlers, with each
 * sub-object's starting mesh colour, or, when there are none, every child Renderer. Update
 * reapplies the tint only when ModelColor differs from the last applied value. Msb colours are the
 * saved originals multiplied by the tint, while plain renderers get the tint set directly as
 * _Color.
 */
using UnityEngine;
using Galvitia;

namespace Star
{
	public class TownModelIO : MonoBehaviour
	{
		public Color ModelColor = Color.white;

		public Vector2 ModelUvOffset = Vector2.zero;

		/// <summary>
		/// Starts at white, so a white ModelColor applies nothing until the colour changes.
		/// </summary>
		Color m_BackColor;

		MsbModelHandle[] m_MsbHandle = null;
		ModelHandle[] m_ModelHandle = null;

		#region 構造体
		struct ModelHandle
		{
			public Renderer m_Handle;
		}

		struct MsbModelHandle
		{
			public MsbHandler	m_Handle;
			public int			m_Num;
			public Color[]		m_Color;
		}
		#endregion

		//----------------------------------
		private void Awake()
		{
			m_BackColor = Color.white;

			//1つのモデルをに複数のモデルが入ったパターン有り (When)Msb
			MsbHandler[] hArray = this.gameObject.GetComponentsInChildren<MsbHandler>();
			if (hArray.Length >= 1)
			{
				m_MsbHandle = new MsbModelHandle[hArray.Length];
				for (int zi = 0; zi < hArray.Length; zi++)
				{
					m_MsbHandle[zi].m_Handle = hArray[zi];
					m_MsbHandle[zi].m_Num = hArray[zi].GetMsbObjectHandlerNum();
					m_MsbHandle[zi].m_Color = new Color[m_MsbHandle[zi].m_Num];
					for (int zj = 0; zj < m_MsbHandle[zi].m_Num; zj++)
					{
						MsbObjectHandler pobj = hArray[zi].GetMsbObjectHandler(zj);
						// The original colours are kept so that each tint multiplies from the base
						// and not from the previous tint; for example, base (1, 0.5, 0.5) times
						// tint (0.5, 1, 1) gives (0.5, 0.5, 0.5).
						m_MsbHandle[zi].m_Color[zj] = pobj.GetWork().m_MeshColor;
					}
				}
			}
			else
			{//シンプルなブレンダーなパターン
				Renderer[] rArray = this.gameObject.GetComponentsInChildren<Renderer>();
				if(rArray.Length >= 1)
				{
					m_ModelHandle = new ModelHandle[rArray.Length];
					for(int zi = 0; zi < rArray.Length;zi++)
					{
						m_ModelHandle[zi].m_Handle = rArray[zi];
					}
				}
			}
		}

		private void Update()
		{
			if (m_BackColor != ModelColor)
			{
				if (m_MsbHandle != null)
				{
					UpMsbModelColor(ModelColor);
				}
				if(m_ModelHandle != null)
				{
					UpModelColor(ModelColor);
				}
				m_BackColor = ModelColor;
			}
		}

		//Msbの色を更新する
		void UpMsbModelColor(Color fcol)
		{
			int zcount = m_MsbHandle.Length;
			for (int i = 0; i < zcount; i++)
			{
				int zcount2 = m_MsbHandle[i].m_Num;
				for(int j =0; j < zcount2;j++)
				{
					MsbObjectHandler pobj = m_MsbHandle[i].m_Handle.GetMsbObjectHandler(j);
					pobj.GetWork().m_MeshColor = m_MsbHandle[i].m_Color[j] * fcol;
				}
			}
		}

		//モデルの色更新
		void UpModelColor(Color fcol)
		{
            int zcount = m_ModelHandle.Length;
            for (int i = 0; i < zcount; i++)
            {
                // Renderer.material returns a per-renderer material instance, so the tint is not
                // written to the shared material.
                m_ModelHandle[i].m_Handle.material.SetColor("_Color", fcol);
            }
		}
	}
}
