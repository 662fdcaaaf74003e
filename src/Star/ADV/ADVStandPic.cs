/*
 * Drives one character's stand picture on a Unity UI canvas: a body Image shows the pose and a
 * face Image shows the expression. Sprites load asynchronously through GameSystem's SpriteMng.
 * ApplyPose and ApplyFace only record a request, and UpdateApplyPose must then be called until
 * IsDoneApplyPose is true to copy the loaded sprites into the images. Fade, move and hop motion
 * are timers that Update advances each frame, and brightness and alpha are merged into one color
 * for both images. Setup must run first, because it caches the GameObject, RectTransform and
 * manager that the rest relies on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.ADV
{
	/// <summary>
	/// 立ち絵1キャラ分. ポーズ(体)と表情(顔)の画像を読み込み, 表示・移動・フェード・明暗を受け持つ.
	/// ポーズ名はキャラデータ m_Datas の番号(空なら0).
	/// </summary>
	public class ADVStandPic : MonoBehaviour
	{
		public enum ePriorityState
		{
			Error = -1,
			Normal,
			TopSet,
			BottomSet,
		}

		/// <summary>
		/// Used as the RGB value of both images' color when shaded; MOTION_SEC and MOTION_HEIGHT
		/// set the hop's length in seconds and its peak in anchored units.
		/// </summary>
		private const float SHADING_BRIGHTNESS = 0.5f;
		private const float MOTION_SEC = 0.4f;
		private const float MOTION_HEIGHT = 30f;

		[SerializeField]
		private Image m_BodyImage;
		[SerializeField]
		private Image m_FaceImage;

		private StandPicManager m_Manager;
		private string m_ADVCharaID;
		private GameObject m_GameObject;
		private RectTransform m_RectTransform;
		/// <summary>
		/// Pose sprites keyed by pose key, which is never empty because an empty name maps to "0";
		/// several keys may load the same index, as shown at ToPoseIdx.
		/// </summary>
		private Dictionary<string, SpriteHandler> m_PoseHandlers = new Dictionary<string, SpriteHandler>();
		private SpriteHandler m_FaceHandler;
		/// <summary>
		/// Pending pose key, set back to null once UpdateApplyPose has shown the pose;
		/// m_IsApplyFace plays the same role for the face.
		/// </summary>
		private string m_ApplyPoseName;
		private bool m_IsApplyFace;
		/// <summary>
		/// Index of the pose now on the body image; it selects the m_Datas entry used for the face
		/// pattern and the face offset.
		/// </summary>
		private int m_PoseIdx;
		private string m_FaceName = "Default";
		private bool m_IsActive;
		private ePriorityState m_PriorityState = ePriorityState.Normal;

		private float m_Brightness = 1f;
		/// <summary>
		/// Highlight uses this as brightness, so the default 1.2 sets the color channels above 1.
		/// </summary>
		private float m_HDRFactor = 1.2f;
		private float m_Alpha = 1f;
		private float m_FadeFrom;
		private float m_FadeTo;
		private float m_FadeSec;
		/// <summary>
		/// m_FadeTime, m_MoveTime and m_MotionTime count up from 0 while running and are -1 when
		/// idle.
		/// </summary>
		private float m_FadeTime = -1f;
		private bool m_HideAfterFade;
		private eADVCurveType m_FadeCurve;

		private Vector2 m_MoveFrom;
		private Vector2 m_MoveTo;
		private float m_MoveSec;
		private float m_MoveTime = -1f;
		private eADVCurveType m_MoveCurve;
		private bool m_HideAfterMove;
		private float m_MotionTime = -1f;

		public string ADVCharaID { get { return m_ADVCharaID; } set { m_ADVCharaID = value; } }
		public GameObject CacheGameObject { get { return m_GameObject; } }
		public RectTransform RectTransform { get { return m_RectTransform; } }
		public bool IsMoving { get { return m_MoveTime >= 0f; } }
		public bool IsPlayingMotion { get { return m_MotionTime >= 0f; } }

		public void Setup(StandPicManager manager)
		{
			m_Manager = manager;
			// Must be cached before SetEnableRender, which calls SetActive on it.
			m_GameObject = gameObject;
			m_RectTransform = GetComponent<RectTransform>();
			SetEnableRender(false);
		}

		private ADVCharacterListDB_Param GetParam()
		{
			return m_Manager.Player.GetADVCharacterParam(m_ADVCharaID);
		}

		private static string ToPoseKey(string poseName)
		{
			return string.IsNullOrEmpty(poseName) ? "0" : poseName;
		}

		private static int ToPoseIdx(string poseKey)
		{
			int idx;
			// Non-numeric keys fall back to index 0: "3" loads index 3, while "smile" keeps its
			// own key but loads index 0.
			return int.TryParse(poseKey, out idx) ? idx : 0;
		}

		public void LoadPose(string poseName)
		{
			string key = ToPoseKey(poseName);
			if (m_PoseHandlers.ContainsKey(key))
			{
				return;
			}
			m_PoseHandlers.Add(key, GameSystem.Inst.SpriteMng.LoadAsyncADVStandPic(GetParam().m_ResourceBaseName, ToPoseIdx(key)));
		}

		public void UnloadPose(string poseName)
		{
			string key = ToPoseKey(poseName);
			SpriteHandler hndl;
			if (m_PoseHandlers.TryGetValue(key, out hndl))
			{
				GameSystem.Inst.SpriteMng.Unload(hndl);
				m_PoseHandlers.Remove(key);
			}
		}

		public void UnloadSprites()
		{
			foreach (SpriteHandler hndl in m_PoseHandlers.Values)
			{
				GameSystem.Inst.SpriteMng.Unload(hndl);
			}
			m_PoseHandlers.Clear();
			if (m_FaceHandler != null)
			{
				GameSystem.Inst.SpriteMng.Unload(m_FaceHandler);
				m_FaceHandler = null;
			}
			// The images are cleared as well, so neither keeps a sprite whose handler was just
			// released.
			m_BodyImage.sprite = null;
			m_FaceImage.sprite = null;
		}

		public int GetLoadedPoseNum()
		{
			return m_PoseHandlers.Count;
		}

		public bool IsAvailable()
		{
			// True only when every pose handler and any face handler report loaded; with nothing
			// requested it is true.
			foreach (SpriteHandler hndl in m_PoseHandlers.Values)
			{
				if (!hndl.IsAvailable())
				{
					return false;
				}
			}
			return m_FaceHandler == null || m_FaceHandler.IsAvailable();
		}

		/// <summary>
		/// ポーズを変える. 読み込まれていなければ読み込み, 読み込み後にUpdateApplyPoseで反映される.
		/// </summary>
		public void ApplyPose(string poseName)
		{
			m_ApplyPoseName = ToPoseKey(poseName);
			LoadPose(m_ApplyPoseName);
		}

		public void ApplyPose(int poseIdx)
		{
			ApplyPose(poseIdx.ToString());
		}

		/// <summary>
		/// 表情を変える. 表情パターンのないポーズでは何もしない.
		/// </summary>
		public void ApplyFace(string faceName)
		{
			// The name is kept even when the method returns early, so the next pose change in
			// UpdateApplyPose loads this face.
			m_FaceName = string.IsNullOrEmpty(faceName) ? "Default" : faceName;
			ADVCharacterListDB_Param param = GetParam();
			// No face is loaded when there are no per-pose datas, when the current index is
			// outside them, or when that pose's face pattern is -1.
			if (param.m_Datas == null || m_PoseIdx >= param.m_Datas.Length || param.m_Datas[m_PoseIdx].m_FacePattern == -1)
			{
				return;
			}
			if (m_FaceHandler != null)
			{
				GameSystem.Inst.SpriteMng.Unload(m_FaceHandler);
			}
			m_FaceHandler = GameSystem.Inst.SpriteMng.LoadAsyncADVFace(param.m_ResourceBaseName, param.m_Datas[m_PoseIdx].m_FacePattern, m_FaceName);
			m_IsApplyFace = true;
		}

		public bool IsDoneApplyPose()
		{
			return m_ApplyPoseName == null && !m_IsApplyFace;
		}

		public void UpdateApplyPose()
		{
			SpriteHandler hndl;
			// Waits until the requested pose sprite has loaded; until then the old body sprite
			// stays on screen.
			if (m_ApplyPoseName != null && m_PoseHandlers.TryGetValue(m_ApplyPoseName, out hndl) && hndl.IsAvailable())
			{
				m_BodyImage.sprite = hndl.Obj;
				int poseIdx = ToPoseIdx(m_ApplyPoseName);
				m_ApplyPoseName = null;
				// The face pattern depends on the pose index, so the face is reloaded when the
				// index changes or when no face has been loaded yet.
				if (poseIdx != m_PoseIdx || m_FaceHandler == null)
				{
					m_PoseIdx = poseIdx;
					ApplyFace(m_FaceName);
				}
			}
			if (m_IsApplyFace && m_FaceHandler != null && m_FaceHandler.IsAvailable())
			{
				m_FaceImage.sprite = m_FaceHandler.Obj;
				m_IsApplyFace = false;
			}
			else if (m_IsApplyFace && m_FaceHandler == null)
			{
				// With no handler there is nothing to wait for, so the flag is dropped and
				// IsDoneApplyPose can become true.
				m_IsApplyFace = false;
			}
		}

		public void ChangeMaterial(Material mat)
		{
			m_BodyImage.material = mat;
			m_FaceImage.material = mat;
		}

		public void SetPositionZ(float z)
		{
			Vector3 pos = m_RectTransform.localPosition;
			pos.z = z;
			m_RectTransform.localPosition = pos;
		}

		public void SetEnableRender(bool flg)
		{
			m_IsActive = flg;
			// Any running fade is cancelled. Showing resets alpha to 1, and hiding also removes
			// this picture from the manager's pic list.
			m_FadeTime = -1f;
			if (flg)
			{
				m_Alpha = 1f;
				ApplyColor();
			}
			m_GameObject.SetActive(flg);
			if (!flg && m_Manager != null)
			{
				m_Manager.RemovePicList(this);
			}
		}

		public bool IsActive()
		{
			return m_IsActive;
		}

		public void FadeIn(float sec)
		{
			// SetEnableRender resets alpha and the fade timer, so it must run before alpha is set
			// to 0 and the fade starts.
			SetEnableRender(true);
			m_Alpha = 0f;
			ApplyColor();
			StartFade(1f, sec, eADVCurveType.Linear, false);
		}

		public void FadeOut(float sec)
		{
			StartFade(0f, sec, eADVCurveType.Linear, true);
		}

		public void AlphaTo(uint alpha, float duration, eADVCurveType easeType)
		{
			// alpha uses a 0 to 255 scale: 128 gives about 0.502, and values above 255 give more
			// than 1.
			StartFade(alpha / 255f, duration, easeType, false);
		}

		private void StartFade(float to, float sec, eADVCurveType curve, bool hide)
		{
			// Starting from the current alpha lets a new fade take over from an unfinished one
			// without a jump.
			m_FadeFrom = m_Alpha;
			m_FadeTo = to;
			m_FadeSec = sec;
			m_FadeCurve = curve;
			m_FadeTime = 0f;
			m_HideAfterFade = hide;
		}

		public bool IsFading()
		{
			return m_FadeTime >= 0f;
		}

		public void SetAnchoredPosition(Vector2 pos)
		{
			m_MoveTime = -1f;
			m_RectTransform.anchoredPosition = pos;
		}

		/// <summary>
		/// 移動. charaOutなら移動後に非表示にする.
		/// </summary>
		public void MoveTo(Vector3 pos, float sec, eADVCurveType curveType, bool charaOut)
		{
			m_MoveFrom = m_RectTransform.anchoredPosition;
			// The Vector3 is stored as a Vector2, so its z is dropped.
			m_MoveTo = pos;
			m_MoveSec = sec;
			m_MoveCurve = curveType;
			m_MoveTime = 0f;
			m_HideAfterMove = charaOut;
		}

		public Vector2 GetCharaPosition()
		{
			return m_RectTransform.anchoredPosition;
		}

		public Vector2 GetCharaFacePosition()
		{
			ADVCharacterListDB_Param param = GetParam();
			Vector2 pos = m_RectTransform.anchoredPosition;
			if (param.m_Datas != null && m_PoseIdx < param.m_Datas.Length)
			{
				// Adds the pose's face offset: position (100, 0) with FaceX 10 and FaceY 200 gives
				// (110, 200).
				pos += new Vector2(param.m_Datas[m_PoseIdx].m_FaceX, param.m_Datas[m_PoseIdx].m_FaceY);
			}
			return pos;
		}

		public Vector2 GetCharaFootPosition()
		{
			// Half the rect height below the anchored position: a height of 800 gives a point 400
			// lower.
			return m_RectTransform.anchoredPosition - new Vector2(0f, m_RectTransform.rect.height * 0.5f);
		}

		/// <summary>
		/// 感情エフェクトを顔からずらす量: 顔画像の半分の大きさ.
		/// </summary>
		public Vector2 GetEmoOffset()
		{
			return new Vector2(m_FaceImage.rectTransform.rect.width * 0.5f, m_FaceImage.rectTransform.rect.height * 0.5f);
		}

		public ePriorityState GetPriorityState()
		{
			return m_PriorityState;
		}

		public void SetPriorityState(ePriorityState state)
		{
			m_PriorityState = state;
		}

		public void SetHDRFactor(float hdrFactor)
		{
			m_HDRFactor = hdrFactor;
		}

		public void Highlight()
		{
			m_Brightness = m_HDRFactor;
			ApplyColor();
		}

		public void HighlightDefault()
		{
			m_Brightness = 1f;
			ApplyColor();
		}

		public void Shading()
		{
			m_Brightness = SHADING_BRIGHTNESS;
			ApplyColor();
		}

		/// <summary>
		/// 話し手は通常の明るさ, それ以外(HighlightTalkerReset)は暗くする.
		/// </summary>
		public void HighlightTalker()
		{
			HighlightDefault();
		}

		public void HighlightTalkerReset()
		{
			Shading();
		}

		public void PlayMotion()
		{
			// Restarts the hop from the beginning even if one is already playing.
			m_MotionTime = 0f;
		}

		private void ApplyColor()
		{
			// Brightness and alpha are stored apart, so highlighting and fading can each change
			// one value without losing the other.
			Color color = new Color(m_Brightness, m_Brightness, m_Brightness, m_Alpha);
			m_BodyImage.color = color;
			m_FaceImage.color = color;
		}

		private static float Ease(eADVCurveType curve, float t)
		{
			// t runs from 0 to 1. At t = 0.5, EaseIn gives 0.25, EaseOut 0.75 and EaseInOut 0.5;
			// any other curve type stays linear.
			switch (curve)
			{
				case eADVCurveType.EaseIn:
					return t * t;
				case eADVCurveType.EaseOut:
					return t * (2f - t);
				case eADVCurveType.EaseInOut:
					return t * t * (3f - 2f * t);
				default:
					return t;
			}
		}

		private void Update()
		{
			if (m_FadeTime >= 0f)
			{
				m_FadeTime += Time.deltaTime;
				// A duration of 0 or less finishes in the first frame. With m_FadeSec 2, after 0.5
				// s t is 0.25, so a linear fade from 0 to 1 gives alpha 0.25.
				float t = m_FadeSec > 0f ? Mathf.Clamp01(m_FadeTime / m_FadeSec) : 1f;
				m_Alpha = Mathf.Lerp(m_FadeFrom, m_FadeTo, Ease(m_FadeCurve, t));
				ApplyColor();
				if (t >= 1f)
				{
					m_FadeTime = -1f;
					if (m_HideAfterFade)
					{
						SetEnableRender(false);
					}
				}
			}
			if (m_MoveTime >= 0f)
			{
				m_MoveTime += Time.deltaTime;
				float t = m_MoveSec > 0f ? Mathf.Clamp01(m_MoveTime / m_MoveSec) : 1f;
				m_RectTransform.anchoredPosition = m_MoveFrom + (m_MoveTo - m_MoveFrom) * Ease(m_MoveCurve, t);
				if (t >= 1f)
				{
					m_MoveTime = -1f;
					if (m_HideAfterMove)
					{
						// Hiding after a move goes through the manager, using this picture's
						// character ID.
						m_Manager.SetCharaEnableRender(m_ADVCharaID, false);
					}
				}
			}
			if (m_MotionTime >= 0f)
			{
				// 跳ねるモーション: 体と顔を上下させる.
				m_MotionTime += Time.deltaTime;
				float t = Mathf.Clamp01(m_MotionTime / MOTION_SEC);
				// A sine arc: at t = 0.5 the body is 30 up, and at t = 1 it is back at 0.
				float y = Mathf.Sin(t * Mathf.PI) * MOTION_HEIGHT;
				// Only the body image's y is overwritten; its x is kept.
				m_BodyImage.rectTransform.anchoredPosition = new Vector2(m_BodyImage.rectTransform.anchoredPosition.x, y);
				if (t >= 1f)
				{
					m_MotionTime = -1f;
				}
			}
		}
	}
}
