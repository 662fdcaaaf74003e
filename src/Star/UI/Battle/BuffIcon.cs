/*
 * Shows one character's active status icons in a single slot and cycles through them with fades
 * when more than one is set. SetIcon only records a flag and marks the slot dirty. LateUpdate then
 * calls Apply once per frame, which counts the flags and starts the cycle, keeps it running or
 * clears the slot. The cycle is a chain of iTween value tweens: PlayIn completes into PlayOut,
 * PlayOut into ChangeStateIcon, and ChangeStateIcon starts PlayIn again. The StateIcon shown is
 * borrowed from the StateIconOwner pool and returned to it. Setup has to run first because it
 * caches the objects the tweens act on.
 */
using UnityEngine;
using System.Collections;
using static Star.BattleDefine;
using Star.BattleInfo;

namespace Star.UI.Battle
{
	[RequireComponent(typeof(CanvasGroup))]
	public class BuffIcon : MonoBehaviour
	{
		//====================================================================================================
		// public method
		//====================================================================================================
		public void SetStateIconOwner(StateIconOwner owner)
		{
			m_IconOwner = owner;
		}

		public void	Setup()
		{
			m_GameObject		= this.gameObject;
			m_RectTransform		= this.GetComponent<RectTransform>();
			m_CanvasGroup		= this.GetComponent<CanvasGroup>();

			Clear();
		}

		public void Clear()
		{
			if(GetComponent<iTween>() != null)
			{
				// Stopping the value tween keeps a pending completion callback from restarting the
				// cycle after the slot is cleared.
				iTween.Stop(m_GameObject, "value");
			}

			if(m_CurrentStateIcon != null)
			{
				// The borrowed icon goes back to the owner's pool so other slots can reuse it.
				m_IconOwner.SinkEmptyIcon(m_CurrentStateIcon);
			}

			m_CurrentStateIcon		= null;
			m_CurrentBuff			= eStateIconType.None;

			for(int i=0; i<m_Buffs.Length; ++i)
			{
				m_Buffs[i]	= false;
			}

			m_BuffNum = 0;
		}

		public void SetIcon(eStateIconType type, bool flg)
		{
			// The type's integer value indexes m_Buffs directly, so it has to be below 45; changes
			// are batched until the next LateUpdate.
			m_Buffs[(int)type] = flg;

			m_IsDirty = true;
		}

		//====================================================================================================
		// private method
		//====================================================================================================
		private void LateUpdate()
		{
			if(m_IsDirty == true)
			{
				Apply();
				m_IsDirty = false;
			}
		}

		public void Apply()
		{
			int num = 0;
			for(int i=0; i<m_Buffs.Length; ++i)
			{
				if(m_Buffs[i] == true)
				{
					num = num + 1;
				}
			}
			m_BuffNum = num;

			if(num > 0)
			{
				// Switches at once when nothing is shown yet or the shown type has just been
				// cleared.
				if(m_CurrentBuff == eStateIconType.None ||
				   m_Buffs[(int)m_CurrentBuff] == false)
				{
					iTween.Stop(m_GameObject, "value");
					ChangeStateIcon();
				}
				else if(num > 1 && m_CanvasGroup.alpha >= 1.0f)
				{
					// With several flags and a fully visible icon, this starts the fade-out that
					// keeps the cycle going.
					PlayOut();
				}
			}
			else
			{
				Clear();
			}
		}

		private void PlayIn()
		{
			iTween.Stop(m_GameObject, "value");

			var hashtable				= new System.Collections.Hashtable();

			hashtable.Add("from",		0.0f);
			hashtable.Add("to",			1.0f);
			// The fade-in takes TRANSIT_SEC, which is 0.2 seconds.
			hashtable.Add("time",		TRANSIT_SEC);
			hashtable.Add("delay",		0.001f);		// 0にするとonupdateが呼ばれない。
			hashtable.Add("easeType",	iTween.EaseType.linear);
			hashtable.Add("onupdate",	"OnUpdateAlpha");
			hashtable.Add("onupdatetarget", m_GameObject);
			hashtable.Add("oncomplete", "PlayOut");
			hashtable.Add("oncompletetarget", m_GameObject);

			iTween.ValueTo(m_GameObject, hashtable);
		}

		private void PlayOut()
		{
			iTween.Stop(m_GameObject, "value");

			var hashtable				= new System.Collections.Hashtable();

			hashtable.Add("from",		1.0f);
			hashtable.Add("to",			0.0f);
			hashtable.Add("time",		TRANSIT_SEC);
			// The one-second delay holds the icon fully visible before the 0.2-second fade-out, so
			// each icon occupies about 1.4 seconds, fade-in included.
			hashtable.Add("delay",		1.0f);
			hashtable.Add("easeType",	iTween.EaseType.linear);
			hashtable.Add("onupdate",	"OnUpdateAlpha");
			hashtable.Add("onupdatetarget", m_GameObject);
			hashtable.Add("oncomplete", "ChangeStateIcon");
			hashtable.Add("oncompletetarget", m_GameObject);

			iTween.ValueTo(m_GameObject, hashtable);
		}

		private void OnUpdateAlpha(float value)
		{
			m_CanvasGroup.alpha = value;
		}

		private void ChangeStateIcon()
		{
			// The search starts after the current type and wraps around. With current 3 and flags
			// 1 and 7 set, it picks 7; the next pass goes past 44, wraps and picks 1. If no flag
			// is set, m_CurrentBuff is left unchanged.
			int index = (int)m_CurrentBuff;
			for(int i=0; i<m_Buffs.Length; ++i)
			{
				index = index + 1;
				if(index >= m_Buffs.Length)
				{
					index = 0;
				}

				if(m_Buffs[index] == true)
				{
					m_CurrentBuff = (eStateIconType)index;
					break;
				}
			}

			// A pool icon is borrowed only once; later steps of the cycle reuse it and change only
			// its type.
			if(m_CurrentStateIcon == null)
			{
				m_CurrentStateIcon	= m_IconOwner.ScoopEmptyIcon().GetComponent<StateIcon>();
				m_CurrentStateIcon.GameObject.SetActive(true);
				m_CurrentStateIcon.RectTransform.SetParent(m_RectTransform);
				m_CurrentStateIcon.RectTransform.localPosition = Vector2.zero;
				m_CurrentStateIcon.RectTransform.localScale = Vector2.one;
			}

			m_CurrentStateIcon.Apply(m_CurrentBuff);

			// A single active type stays fully visible with no tween; more than one starts the
			// fade-in that continues the chain.
			if(m_BuffNum > 1)
			{
				m_CanvasGroup.alpha = 0.0f;
				PlayIn();
			}
			else
			{
				m_CanvasGroup.alpha = 1.0f;
			}
		}

		//====================================================================================================
		// private member
		//====================================================================================================
		[SerializeField] private StateIconOwner		m_IconOwner;

		/// <summary>
		/// One flag per eStateIconType, indexed by its integer value.
		/// </summary>
		private bool[] m_Buffs	= new bool[45];
		private StateIcon m_CurrentStateIcon;
		private eStateIconType m_CurrentBuff;
		/// <summary>
		/// The count from the last Apply; ChangeStateIcon uses it to decide whether to keep
		/// cycling.
		/// </summary>
		private int		m_BuffNum;
		private bool	m_IsDirty;

		private GameObject	m_GameObject;
		private RectTransform	m_RectTransform;
		private CanvasGroup		m_CanvasGroup;

		//====================================================================================================
		// constant number
		//====================================================================================================
		private const float TRANSIT_SEC	= 0.2f;
		private const float DISP_SEC 	= 1.0f;
	}
}
