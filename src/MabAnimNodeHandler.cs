/*
 * Holds one animated node of a Galvitia clip: the target it drives and the keyframe curves for
 * each component. GalvitiaAnimCtrl.Play calls Setup once per node to look the target up on an
 * MsbHandler and store it in a TargetInstance slot. UpdateAnimation then calls Animate with a
 * frame number, which evaluates each component curve and writes the value into that target. Each
 * curve remembers the key segment it used last, so playback that moves a little at a time searches
 * only a few keys.
 */
using UnityEngine;

[System.Serializable]
public class MabAnimNodeHandler
{
	[System.Serializable]
	public class MabKeyData
	{
		/// <summary>
		/// Sets how the segment that starts at this key is interpolated: Bool and Constant hold the
		/// value, Linear lerps, and any other type uses Hermite.
		/// </summary>
		public Galvitia.eAnimControlType m_CtrlType; // 補間方法
		public float m_Frame; // フレーム番号
		public float m_Value; // 値
		/// <summary>
		/// Hermite tangents: the segment from key a to key b uses a's right derivative and b's left
		/// derivative.
		/// </summary>
		public float m_LeftDerivative; // 微分値(左)
		public float m_RightDerivative; // 微分値

		public MabKeyData()
		{
		}
	}

	[System.Serializable]
	public class MabCurve
	{
		public MabKeyData[] m_KeyDatas;
		/// <summary>
		/// Index of the key that starts the segment used last; each search begins from here.
		/// </summary>
		protected int m_ProcessIdx;

		public MabCurve()
		{
		}

		private void UpdateProcessIndex(float keyframe)
		{
			// Wraps the frame into the range from 0 to the last key's frame: with a last frame of
			// 30, -5 becomes 25 and 70 becomes 10.
			float lastFdelay = m_KeyDatas[m_KeyDatas.Length - 1].m_Frame;

			// アニメーションに対して、フレーム番号を正規化する
			while (keyframe < 0.0f)
			{
				keyframe += lastFdelay;
			}
			for (; keyframe > lastFdelay; keyframe -= lastFdelay)
			{
				// ダミー
			}

			// The backward search walks down to the nearest key at or before the frame and ends at
			// 0 if none is found. With keys at 0, 10, 20, 30, index 2 and frame 5, key 1 (10) is
			// still too late, so the index becomes 0.
			if (m_KeyDatas[m_ProcessIdx].m_Frame > keyframe)
			{
				// フレームを戻るとき
				int i;
				for (i = m_ProcessIdx - 1; i > 0; i--)
				{
					// keyframe以下の最大のindexを探す
					if (m_KeyDatas[i].m_Frame <= keyframe)
					{
						break;
					}
				}
				m_ProcessIdx = i;
			}
			else if (m_KeyDatas[m_ProcessIdx + 1].m_Frame < keyframe)
			{
				// フレームを進むとき
				int i;
				// 最後の一個前までしか調べなくていい(＝endに到達することはない)。
				for (i = m_ProcessIdx + 1; i < m_KeyDatas.Length - 1; i++)
				{
					// keyframe以下の最大のindexを探す
					if (m_KeyDatas[i].m_Frame > keyframe)
					{
						break;
					}
				}
				// The index ends one before the first key past the frame. The loop stops at the
				// last key, so index+1 stays in the array: keys 0, 10, 20, 30, index 0 and frame
				// 25 give index 2, the 20 to 30 segment.
				m_ProcessIdx = (i - 1);
			}
		}

		public float CalcValue(float keyframe)
		{
			// A curve with one key is a constant and skips the search.
			if (m_KeyDatas.Length <= 1)
			{
				return m_KeyDatas[0].m_Value;
			}

			UpdateProcessIndex(keyframe);

			// Wrap the frame the same way as the index search so t matches the chosen keys.
			float lastFdelay = m_KeyDatas[m_KeyDatas.Length - 1].m_Frame;
			while (keyframe < 0.0f)
			{
				keyframe += lastFdelay;
			}
			while (keyframe > lastFdelay)
			{
				keyframe -= lastFdelay;
			}

			// This uses the wrapped keyframe, the same one the key index came from.
			MabKeyData pre = m_KeyDatas[m_ProcessIdx];
			MabKeyData next = m_KeyDatas[m_ProcessIdx + 1];

			// コンスタントなら古い値をそのまま返す
			if (pre.m_CtrlType == Galvitia.eAnimControlType.eAnimControl_Bool ||
				pre.m_CtrlType == Galvitia.eAnimControlType.eAnimControl_Constant)
			{
				return pre.m_Value;
			}

			// 正規化時間
			float t = (keyframe - pre.m_Frame) / (next.m_Frame - pre.m_Frame);

			// t runs from 0 to 1 across the segment: keys at frames 20 and 30 with values 0 and 1
			// and frame 25 give t 0.5, so Linear yields 0.5.
			float val = 0.0f;

			switch (pre.m_CtrlType)
			{
				case Galvitia.eAnimControlType.eAnimControl_Linear:
					val = Mathf.Lerp(pre.m_Value, next.m_Value, t);
					break;
				default:
					val = MathFunc.Hermite_CalcValue(pre.m_Value, pre.m_RightDerivative, next.m_Value, next.m_LeftDerivative, t);
					break;
			}

			return val;
		}
	}

	[System.Serializable]
	public class AnimTargetInfo
	{
		public Galvitia.eAnimTargetType m_TargetType;
		public string m_TargetName;
		public int m_RefID;

		/// <summary>
		/// Param0 holds the index passed to the MakeTargetInfo method; for textures Param1 is the
		/// texture type and Param2 the layer. Setup reads Param0 only for particle emitters and
		/// Param1 and Param2 only for textures. Mesh and material targets are found by
		/// m_TargetName.
		/// </summary>
		public int m_Param0;
		public int m_Param1;
		public int m_Param2;
	}

	[System.Serializable]
	public class AnimNodeCurve
	{
		/// <summary>
		/// One curve per component. Animate numbers the components across all entries of m_Curves,
		/// so the Nth component overall writes component N of a vector or color.
		/// </summary>
		public MabCurve[] m_ComponentCurves;
	}

	public AnimTargetInfo m_Target;
	public AnimNodeCurve[] m_Curves;

	public MabAnimNodeHandler()
	{
	}

	/// <summary>
	/// Each MakeTargetInfo method replaces m_Target and stores its index in m_Param0.
	/// </summary>
	public void MakeTargetInfoForHierarchy(Galvitia.eAnimTargetType type, string name, int refID, int hieIndex)
	{
		m_Target = new AnimTargetInfo();
		m_Target.m_TargetType	= type;
		m_Target.m_TargetName	= name;
		m_Target.m_RefID		= refID;
		m_Target.m_Param0		= hieIndex;
	}

	public void MakeTargetInfoForMesh(Galvitia.eAnimTargetType type, string name, int refID, int msbObjIndex)
	{
		m_Target = new AnimTargetInfo();
		m_Target.m_TargetType	= type;
		m_Target.m_TargetName	= name;
		m_Target.m_RefID		= refID;
		m_Target.m_Param0		= msbObjIndex;
	}

	public void MakeTargetInfoForMaterial(Galvitia.eAnimTargetType type, string name, int refID, int msbMatIndex)
	{
		m_Target = new AnimTargetInfo();
		m_Target.m_TargetType	= type;
		m_Target.m_TargetName	= name;
		m_Target.m_RefID		= refID;
		m_Target.m_Param0		= msbMatIndex;
	}

	public void MakeTargetInfoForTexture(Galvitia.eAnimTargetType type, string name, int refID, int msbMatIndex, Galvitia.eTextureType texType, int layerIdx)
	{
		m_Target = new AnimTargetInfo();
		m_Target.m_TargetType	= type;
		m_Target.m_TargetName	= name;
		m_Target.m_RefID		= refID;
		m_Target.m_Param0		= msbMatIndex;
		m_Target.m_Param1		= (int)texType;
		m_Target.m_Param2		= layerIdx;
	}

	public void MakeTargetInfoForCamera(Galvitia.eAnimTargetType type, string name, int refID, int msbCamIndex)
	{
		m_Target = new AnimTargetInfo();
		m_Target.m_TargetType	= type;
		m_Target.m_TargetName	= name;
		m_Target.m_RefID		= refID;
		m_Target.m_Param0		= msbCamIndex;
	}

	public void MakeTargetInfoForParticle(Galvitia.eAnimTargetType type, string name, int refID, int peIndex)
	{
		m_Target = new AnimTargetInfo();
		m_Target.m_TargetType	= type;
		m_Target.m_TargetName	= name;
		m_Target.m_RefID		= refID;
		m_Target.m_Param0		= peIndex;
	}

	public void Setup(ref GalvitiaAnimCtrl.TargetInstance tgtCache, MsbHandler msbHndl)
	{
		// Clearing first means a slot reused from an earlier Play ends up null when the lookup
		// below finds nothing.
		tgtCache.Init();

		switch (m_Target.m_TargetType)
		{
			case Galvitia.eAnimTargetType.eAnimTarget_MeshColor_R:
			case Galvitia.eAnimTargetType.eAnimTarget_MeshColor_G:
			case Galvitia.eAnimTargetType.eAnimTarget_MeshColor_B:
			case Galvitia.eAnimTargetType.eAnimTarget_MeshColor_A:
			case Galvitia.eAnimTargetType.eAnimTarget_MeshVisibility:
			case Galvitia.eAnimTargetType.eAnimTarget_MeshColor:
				// Mesh targets are looked up by name, and the result of GetWork is kept in the
				// slot for Animate to write into.
				MsbObjectHandler objHndl = msbHndl.GetMsbObjectHandlerByName(m_Target.m_TargetName);
				if (objHndl != null)
				{
					tgtCache.m_MsbObjWork = objHndl.GetWork();
				}
				break;

			case Galvitia.eAnimTargetType.eAnimTarget_MatColor_R:
			case Galvitia.eAnimTargetType.eAnimTarget_MatColor_G:
			case Galvitia.eAnimTargetType.eAnimTarget_MatColor_B:
			case Galvitia.eAnimTargetType.eAnimTarget_MatColor_A:
			case Galvitia.eAnimTargetType.eAnimTarget_MatColor:
				MsbMaterialHandler matHndl = msbHndl.GetMsbMaterialHandlerByName(m_Target.m_TargetName);
				if (matHndl != null)
				{
					tgtCache.m_MsbMatWork = matHndl.GetWork();
				}
				break;

			case Galvitia.eAnimTargetType.eAnimTarget_TexCoverageUV_U:
			case Galvitia.eAnimTargetType.eAnimTarget_TexCoverageUV_V:
			case Galvitia.eAnimTargetType.eAnimTarget_TexTranslationUV_U:
			case Galvitia.eAnimTargetType.eAnimTarget_TexTranslationUV_V:
			case Galvitia.eAnimTargetType.eAnimTarget_TexOffsetUV_U:
			case Galvitia.eAnimTargetType.eAnimTarget_TexOffsetUV_V:
			case Galvitia.eAnimTargetType.eAnimTarget_TexCoverageUV:
			case Galvitia.eAnimTargetType.eAnimTarget_TexTranslationUV:
			case Galvitia.eAnimTargetType.eAnimTarget_TexRotateUV:
			case Galvitia.eAnimTargetType.eAnimTarget_TexOffsetUV:
				matHndl = msbHndl.GetMsbMaterialHandlerByName(m_Target.m_TargetName);
				if (matHndl != null)
				{
					// The texture is found on the material by texture type and layer. A result of
					// -1 means there is no such texture and leaves the slot empty.
					int idx = matHndl.m_Src.SearchTexIndex((Galvitia.eTextureType)m_Target.m_Param1, m_Target.m_Param2);
					if (idx == -1) { break; }
					tgtCache.m_MsbTextureWork = matHndl.GetWork().m_Texture[idx];
				}
				break;

			case Galvitia.eAnimTargetType.eAnimTarget_FocalLength:
			case Galvitia.eAnimTargetType.eAnimTarget_CamOrthographicSize:
				// Camera targets always use the handler's first camera, whatever m_Param0 holds.
				if (msbHndl.GetMsbCameraHandlerNum() > 0)
				{
					MsbCameraHandler camHndl = msbHndl.GetMsbCameraHandler(0);
					if (camHndl != null)
					{
						tgtCache.m_MsbCameraWork = camHndl.GetWork();
					}
				}
				break;

			case Galvitia.eAnimTargetType.eAnimTarget_PEActive:
				// An index at or past the emitter count leaves the slot empty.
				if (msbHndl.GetParticleEmitterNum() > m_Target.m_Param0)
				{
					tgtCache.m_GalvitiaParticleEmitterWork = msbHndl.GetParticleEmitter(m_Target.m_Param0);
				}
				break;
			default:
				break;
		}
	}

	public void Animate(ref GalvitiaAnimCtrl.TargetInstance tgtCache, float frame)
	{
		// curveCount counts components across all curve sets, so components 0 to 3 of a color
		// target map to r, g, b and a through the Color indexer.
		int curveCount = 0;

		for (int i = 0; i < m_Curves.Length; i++)
		{
			for (int axis = 0; axis < m_Curves[i].m_ComponentCurves.Length; axis++)
			{
				MabCurve curve = m_Curves[i].m_ComponentCurves[axis];
				// Every curve is evaluated even when the slot is empty; only the write is skipped.
				float val = curve.CalcValue(frame);

				switch (m_Target.m_TargetType)
				{
					case Galvitia.eAnimTargetType.eAnimTarget_MeshVisibility:
						if (tgtCache.m_MsbObjWork != null)
						{
							// The value is truncated before it is compared: 1.0 and 1.7 show the
							// mesh, while 0.99 hides it.
							tgtCache.m_MsbObjWork.m_bVisibility = ((int)val == 1);
						}
						break;

					case Galvitia.eAnimTargetType.eAnimTarget_MeshColor:
						if (tgtCache.m_MsbObjWork != null)
						{
							tgtCache.m_MsbObjWork.m_MeshColor[curveCount] = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_MeshColor_R:
						if (tgtCache.m_MsbObjWork != null)
						{
							tgtCache.m_MsbObjWork.m_MeshColor.r = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_MeshColor_G:
						if (tgtCache.m_MsbObjWork != null)
						{
							tgtCache.m_MsbObjWork.m_MeshColor.g = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_MeshColor_B:
						if (tgtCache.m_MsbObjWork != null)
						{
							tgtCache.m_MsbObjWork.m_MeshColor.b = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_MeshColor_A:
						if (tgtCache.m_MsbObjWork != null)
						{
							tgtCache.m_MsbObjWork.m_MeshColor.a = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_MatColor:
						if (tgtCache.m_MsbMatWork != null)
						{
							tgtCache.m_MsbMatWork.m_Diffuse[curveCount] = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_MatColor_R:
						if (tgtCache.m_MsbMatWork != null)
						{
							tgtCache.m_MsbMatWork.m_Diffuse.r = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_MatColor_G:
						if (tgtCache.m_MsbMatWork != null)
						{
							tgtCache.m_MsbMatWork.m_Diffuse.g = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_MatColor_B:
						if (tgtCache.m_MsbMatWork != null)
						{
							tgtCache.m_MsbMatWork.m_Diffuse.b = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_MatColor_A:
						if (tgtCache.m_MsbMatWork != null)
						{
							tgtCache.m_MsbMatWork.m_Diffuse.a = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexCoverageUV:
						if (tgtCache.m_MsbTextureWork != null)
						{
							tgtCache.m_MsbTextureWork.m_CoverageUV[curveCount] = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexCoverageUV_U:
						if (tgtCache.m_MsbTextureWork != null)
						{
							tgtCache.m_MsbTextureWork.m_CoverageUV.x = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexCoverageUV_V:
						if (tgtCache.m_MsbTextureWork != null)
						{
							tgtCache.m_MsbTextureWork.m_CoverageUV.y = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexOffsetUV:
						if (tgtCache.m_MsbTextureWork != null)
						{
							// Component 1 is the V axis and is written negated, as the single _V
							// target types below also do.
							tgtCache.m_MsbTextureWork.m_OffsetUV[curveCount] = (curveCount == 1) ? -val : val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexOffsetUV_U:
						if (tgtCache.m_MsbTextureWork != null)
						{
							tgtCache.m_MsbTextureWork.m_OffsetUV.x = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexOffsetUV_V:
						if (tgtCache.m_MsbTextureWork != null)
						{
							tgtCache.m_MsbTextureWork.m_OffsetUV.y = -val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexTranslationUV:
						if (tgtCache.m_MsbTextureWork != null)
						{
							tgtCache.m_MsbTextureWork.m_TranslationUV[curveCount] = (curveCount == 1) ? -val : val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexTranslationUV_U:
						if (tgtCache.m_MsbTextureWork != null)
						{
							tgtCache.m_MsbTextureWork.m_TranslationUV.x = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexTranslationUV_V:
						if (tgtCache.m_MsbTextureWork != null)
						{
							tgtCache.m_MsbTextureWork.m_TranslationUV.y = -val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_TexRotateUV:
						if (tgtCache.m_MsbTextureWork != null)
						{
							// Rotation takes the value unchanged. If there are several components,
							// each overwrites the same field and the last one wins.
							tgtCache.m_MsbTextureWork.m_RotateUV = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_FocalLength:
						if (tgtCache.m_MsbCameraWork != null)
						{
							tgtCache.m_MsbCameraWork.m_FocalLength = val;
						}
						break;
						
					case Galvitia.eAnimTargetType.eAnimTarget_CamOrthographicSize:
						if (tgtCache.m_MsbCameraWork != null)
						{
							tgtCache.m_MsbCameraWork.m_OrthographicsSize = val;
						}
						break;

					case Galvitia.eAnimTargetType.eAnimTarget_PEActive:
						if (tgtCache.m_GalvitiaParticleEmitterWork != null)
						{
							// The emitter is active only when the value truncates to 1, as with
							// visibility.
							tgtCache.m_GalvitiaParticleEmitterWork.isActive = ((int)val == 1);
						}
						break;
					default:
						break;
				}

				// This advances for every component, whatever the target type, so the indices stay
				// in step with the curve order.
				curveCount++;
			}
		}
	}
}
