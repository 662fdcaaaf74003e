/*
 * Tints every UI Graphic under its object as a group and can restore the original colors.
 * ChangeColor stores a color, blend mode and rate and marks this group and its ancestor groups
 * dirty. The next LateUpdate then runs UpdateColor, which updates nested groups first and then
 * blends each graphic's remembered default color. m_ColorStatusList keeps each graphic's default
 * color, original material and last written color, so a color changed by other code between passes
 * becomes the new default. RevertColor writes the defaults and materials back at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Star.UI
{
	/// <summary>
	/// 中のTextColorを一括管理するクラス
	/// </summary>
	public class ColorGroup : MonoBehaviour
	{
		/// <summary>
		/// Normal blends the default toward m_Color, Mul toward the default times m_Color, and Set
		/// from black toward m_Color; all are scaled by m_Rate.
		/// </summary>
		public enum eColorBlendMode
		{
			Normal,
			Mul,
			Set,
		}

		/// <summary>
		/// When true on a nested group, enclosing groups leave every graphic under it alone.
		/// </summary>
		[SerializeField]
		bool m_IgnoreParentColorGroup = false;
		
		Color m_Color = Color.black;

		Material	m_Material;
		/// <summary>
		/// When true, UpdateColor also assigns m_Material to every graphic it tints.
		/// </summary>
		bool		m_MaterialChange = false;

		float m_Rate = 0f;
		eColorBlendMode m_ColorBlendMode = eColorBlendMode.Normal;
		/// <summary>
		/// True from ChangeColor until RevertColor; UpdateColor returns at once while false.
		/// </summary>
		bool m_IsChange = false;
		bool m_IsDonePrepare = false;
		List<ColorStatus> m_ColorStatusList = new List<ColorStatus>();

		class ColorStatus
		{
			public Graphic graph;
			public Color m_CurrentColor;
			public Color m_DefaultColor;
			public Material material;
		}

		List<Graphic> m_IgnoreGraphicList = new List<Graphic>();
		bool m_IsDirty = true;

		public bool IgnoreParentColorGroup
		{
			get { return m_IgnoreParentColorGroup; }
		}

		public void AddIgnoreGraphic(Graphic graphic)
		{
			m_IgnoreGraphicList.Add(graphic);
		}

		/// <summary>
		/// Prepares every GraphForButton below, inactive ones included, once per group; whichever
		/// comes first of ChangeColor and LateUpdate triggers it.
		/// </summary>
		void Prepare()
		{
			GraphForButton[] components = GetComponentsInChildren<GraphForButton>(true);
			for(int i = 0;i < components.Length;i++)
			{
				components[i].Prepare();
			}

			m_IsDonePrepare = true;
		}

		void LateUpdate()
		{
			if(!m_IsDonePrepare)
			{
				Prepare();
			}

			if(m_IsDirty)
			{
				UpdateColor();
				m_IsDirty = false;
			}
		}

		public void UpdateColor()
		{
			if(!m_IsChange)
			{
				return;
			}

			//最初の自分は無視
			ColorGroup[] colorGroups = GetComponentsInChildren<ColorGroup>(true);
			// GetComponentsInChildren lists this object's own group first, so the loop starts at
			// 1; the gameObject check also skips another group on the same object.
			for(int i = 1;i < colorGroups.Length;i++)
			{
				if(colorGroups[i].gameObject == gameObject)
				{
					continue;
				}

				// Nested groups tint first. This pass then reads their changed colors as new
				// defaults and blends on top, unless the nested group ignores its parent.
				colorGroups[i].UpdateColor();

				if(colorGroups[i].IgnoreParentColorGroup)
				{
					// Graphics under an ignoring group join the ignore list; nothing here removes
					// them again.
					Graphic[] ignoreGraphs = colorGroups[i].GetComponentsInChildren<Graphic>(true);
					for(int j = 0;j < ignoreGraphs.Length;j++)
					{
						if(!m_IgnoreGraphicList.Contains(ignoreGraphs[j]))
						{
							m_IgnoreGraphicList.Add(ignoreGraphs[j]);
						}
					}
				}
			}

			Graphic[] graphArr = transform.GetComponentsInChildren<Graphic>(true);

			for(int i = 0;i < graphArr.Length;i++)
			{
				bool isIgnore = false;
				for(int j = 0;j < m_IgnoreGraphicList.Count;j++)
				{
					if(m_IgnoreGraphicList[j] == graphArr[i])
					{
						isIgnore = true;
						break;
					}
				}

				if(isIgnore)
				{
					continue;
				}

				ColorStatus colorStatus = null;
				for(int j = 0;j < m_ColorStatusList.Count;j++)
				{
					if(m_ColorStatusList[j].graph == graphArr[i])
					{
						colorStatus = m_ColorStatusList[j];
					}
				}
				if(colorStatus == null)
				{
					colorStatus = new ColorStatus();
					colorStatus.graph = graphArr[i];
					colorStatus.m_DefaultColor = graphArr[i].color;
					colorStatus.material = graphArr[i].material;
					colorStatus.m_CurrentColor = graphArr[i].color;
					m_ColorStatusList.Add(colorStatus);
				}

				//変更されているかどうか
				if (   Mathf.Abs(colorStatus.m_CurrentColor.r - graphArr[i].color.r) > 0.01f
					|| Mathf.Abs(colorStatus.m_CurrentColor.g - graphArr[i].color.g) > 0.01f
					|| Mathf.Abs(colorStatus.m_CurrentColor.b - graphArr[i].color.b) > 0.01f
					|| Mathf.Abs(colorStatus.m_CurrentColor.a - graphArr[i].color.a) > 0.01f)
				{
					if (   Mathf.Abs(colorStatus.m_DefaultColor.r - graphArr[i].color.r) > 0.01f
						|| Mathf.Abs(colorStatus.m_DefaultColor.g - graphArr[i].color.g) > 0.01f
						|| Mathf.Abs(colorStatus.m_DefaultColor.b - graphArr[i].color.b) > 0.01f
						|| Mathf.Abs(colorStatus.m_DefaultColor.a - graphArr[i].color.a) > 0.01f)
						{
							colorStatus.m_DefaultColor = graphArr[i].color;
						}
				}

				// テキストは設定無効
				if(m_ColorBlendMode != eColorBlendMode.Mul
				 && graphArr[i].GetComponent<Text>() != null)
				{
					continue;
				}

				Color col = colorStatus.m_DefaultColor;
				switch(m_ColorBlendMode)
				{
					case eColorBlendMode.Normal:
						// Example: white default, black m_Color, rate 0.25 gives 0.75 gray.
						col = col * (1f - m_Rate) + m_Color * m_Rate;
						break;
				 
					case eColorBlendMode.Mul:
						Color col2 = col;
						// Example: white default, m_Color (0.5, 0.5, 0.5, 1), rate 0.5 gives 0.75
						// gray with alpha unchanged.
						col = col2 + (col2 * m_Color - col2)  * m_Rate;
						break;

					case eColorBlendMode.Set:
						if(graphArr[i].GetComponent<Text>() != null)
						{
							continue;
						}
						// The default color plays no part: rate 1 gives exactly m_Color, and rate
						// 0 gives opaque black.
						col = Color.black + (m_Color - Color.black)  * m_Rate;
						break;
				}

				graphArr[i].color = col;

				if (m_MaterialChange)
				{
					graphArr[i].material = m_Material;
				}
			}

			GraphForButton[] graphForButtonArr = transform.GetComponentsInChildren<GraphForButton>(true);
			for(int i = 0;i < graphForButtonArr.Length;i++)
			{
				graphForButtonArr[i].ResetState();
			}

			// Recording the written colors lets the next pass tell them apart from colors set by
			// other code.
			SaveCurrentColor();
			m_IsDirty = false;
		}

		/// <summary>
		/// 変えた色を初期値として次の変更に備える（colorやmaterial等によらず変更が無ければ初期値として扱うということ）
		/// </summary>
		public void SaveCurrentColor()
		{
			ColorGroup[] colorGroups = GetComponentsInChildren<ColorGroup>(true);
			for(int i = 1;i < colorGroups.Length;i++)
			{
				if(colorGroups[i].gameObject == gameObject)
				{
					continue;
				}
				colorGroups[i].SaveCurrentColor();
			}

			// Nested groups save first; then each tracked graphic records its present color.
			for(int i = 0;i < m_ColorStatusList.Count;i++)
			{
				m_ColorStatusList[i].m_CurrentColor = m_ColorStatusList[i].graph.color;
			}
		}

		/// <summary>
		/// 色変更
		/// </summary>
		public void ChangeColor(Color col, eColorBlendMode blendMode = eColorBlendMode.Mul, float rate = 1f)
		{
			m_Color = col;
			m_MaterialChange = false;
			m_Material = null;
			m_ColorBlendMode = blendMode;
			m_Rate = rate;
			m_IsChange = true;
			m_IsDirty = true;
			// GetComponentsInParent includes this group. Ancestors are marked dirty because their
			// passes also cover this group's graphics.
			ColorGroup[] parentList = GetComponentsInParent<ColorGroup>();
			for (int i = 0; i < parentList.Length; i++)
			{
				parentList[i].m_IsDirty = true;
			}

			if(!m_IsDonePrepare)
			{
				Prepare();
			}
		}
		/// <summary>
		/// 色変更 マテリアル変更も入れてみる
		/// </summary>
		public void ChangeColor(Color col, Material mat, eColorBlendMode blendMode = eColorBlendMode.Mul, float rate = 1f)
		{
			// Like the overload above, but UpdateColor also assigns mat to each graphic it tints.
			m_Color = col;
			m_MaterialChange = true;
			m_Material = mat;
			m_ColorBlendMode = blendMode;
			m_Rate = rate;
			m_IsChange = true;
			m_IsDirty = true;
			ColorGroup[] parentList = GetComponentsInParent<ColorGroup>();
			for (int i = 0; i < parentList.Length; i++)
			{
				parentList[i].m_IsDirty = true;
			}

			if(!m_IsDonePrepare)
			{
				Prepare();
			}
		}
		/// <summary>
		/// 色を変える前に戻す
		/// </summary>
		public void RevertColor()
		{
			// Takes effect at once rather than in LateUpdate. It restores each tracked,
			// non-ignored graphic, and later UpdateColor calls do nothing until ChangeColor runs
			// again.
			m_IsChange = false;
			m_IsDirty = true;
			m_Color = Color.white;
			m_MaterialChange = false;
			m_Material = null;
			m_ColorBlendMode = eColorBlendMode.Normal;
			m_Rate = 0f;

			if(m_ColorStatusList == null)
			{
				return;
			}

			for (int i = 0; i < m_ColorStatusList.Count; i++)
			{
				bool isIgnore = false;
				for (int j = 0; j < m_IgnoreGraphicList.Count; j++)
				{
					if (m_IgnoreGraphicList[j] == m_ColorStatusList[i].graph)
					{
						isIgnore = true;
						break;
					}
				}
				if (isIgnore)
				{
					continue;
				}
				m_ColorStatusList[i].graph.color = m_ColorStatusList[i].m_DefaultColor;
				// Resetting m_CurrentColor keeps the restored color from being read as an outside
				// change.
				m_ColorStatusList[i].m_CurrentColor = m_ColorStatusList[i].m_DefaultColor;
				m_ColorStatusList[i].graph.material = m_ColorStatusList[i].material;
			}
		}

	}
}
