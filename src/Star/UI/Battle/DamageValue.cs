/*
 * Shows one pooled battle number. Setup caches components and hides the object; Display then picks
 * color, scale, descriptor labels, digit material and animation from the hit flags, and places the
 * number over a world point. Update reprojects that fixed world point each frame, so the number
 * tracks camera motion, and counts the time since Display. The owner reads TimeCount and
 * IsComplete to order and recycle instances. Setup must run before Display, and Display must run
 * before the object is active, because Update uses the parent transform that Display caches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	/// <summary>
	/// ダメージ表示.
	/// </summary>
	public class DamageValue : MonoBehaviour
	{
		[SerializeField] private ImageNumbers m_NumbersParent;
		/// <summary>
		/// Digit images found under m_NumbersParent in Setup; Display swaps their material on every
		/// call.
		/// </summary>
		private ImageNumber[] m_Numbers;
		[SerializeField] private Animation m_Anim;
		[SerializeField] private Material m_Material;
		/// <summary>
		/// m_Descript takes the unhappy, recovery, critical and poison labels;
		/// m_FluctuationDescript takes weak or resist, and is set to None for unhappy and recovery
		/// numbers.
		/// </summary>
		[SerializeField] private DamageDescript m_Descript;
		[SerializeField] private DamageDescript m_FluctuationDescript;

		[SerializeField] public static Color m_NormalColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		[SerializeField] public static Color m_CriticalColor = new Color(0.8117647f, 0.6509804f, 0.27450982f, 1.0f);
		[SerializeField] public static Color m_WeakColor = new Color(0.72156864f, 0.0f, 0.0f, 1.0f);
		[SerializeField] public static Color m_ResistColor = new Color(0.0f, 0.16862746f, 0.7137255f, 1.0f);
		[SerializeField] public static Color m_RecoveryColor = new Color(0.13725491f, 0.6627451f, 0.06666667f, 1.0f);
		[SerializeField] public static Color m_UnhappyColor = new Color(0.5529412f, 0.25882354f, 1.0f, 1.0f);

		/// <summary>
		/// Seconds since the last Display, reset there and advanced in Update; the pool owner
		/// treats values under 0.1 as freshly shown.
		/// </summary>
		private float m_TimeCount;

		public RectTransform RectTransform{
			get{return m_RectTransform;}
		}
		public Vector3 TargetPosition{
			get{return m_TargetPosition;}
		}
		public float TimeCount{
			get{return m_TimeCount;}
		}

		/// <summary>
		/// Vertical lift added to the world target before projecting, taken from Display's offsetY.
		/// </summary>
		private Vector3 m_Offset;

		private GameObject m_GameObject;
		private RectTransform m_RectTransform;
		private RectTransform m_ParentRectTransform;
		/// <summary>
		/// World position captured once in Display; later movement of the target transform is not
		/// followed.
		/// </summary>
		private Vector3 m_TargetPosition;

		//=========================================================================================

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup()
		{
			// ゲームオブジェクトをキャッシュ.
			m_GameObject = this.gameObject;
			// RectTransformをキャッシュ.
			m_RectTransform = m_GameObject.GetComponent<RectTransform>();
			// 数字をキャッシュ.
			m_Numbers = m_NumbersParent.GetComponentsInChildren<ImageNumber>();
			// 非アクティブ化.
			m_GameObject.SetActive(false);
		}

		/// <summary>
		/// 表示.
		/// </summary>
		public void Display(int value, bool isCritical, int registHit_Or_DefaultHit_Or_WeakHit, bool isUnhappy, bool isPoison, Transform targetTransform, float offsetY)
		{
			// アクティブ化.
			m_GameObject.SetActive(true);

			// 値を設定.
			m_NumbersParent.SetValue(Mathf.Abs(value));

			// 色.
			Color color = m_NormalColor;
			// スケール.
			float scale = 1.0f;

			//ダメージの色変え判定.
			if(isUnhappy == true)
			{
				// Unhappy takes priority over the sign of value and over isCritical for color,
				// scale and labels; only the animation below still follows isCritical.
				color = m_UnhappyColor;
				scale = 1.0f;
				m_Descript.Apply(DamageDescript.eType.Unhappy);
				m_FluctuationDescript.Apply(DamageDescript.eType.None);
			}
			else if(value > 0)
			{
				// A positive value is a recovery; the digits show Mathf.Abs(value), so the sign
				// only selects this branch. Example: value 120 is drawn as 120 with
				// m_RecoveryColor and scale 1.1, while -120 falls to the damage branch below.
				color = m_RecoveryColor;
				scale = 1.1f;
				m_Descript.Apply(DamageDescript.eType.Recovery);
				m_FluctuationDescript.Apply(DamageDescript.eType.None);
			}
			else
			{
				//耐性判定.
				if( registHit_Or_DefaultHit_Or_WeakHit == 1 )
				{
					// 1 marks a weak hit and -1 a resisted one; any other number leaves only the
					// None label on the fluctuation descriptor.
					color = m_WeakColor;
					scale = 1.1f;
					m_FluctuationDescript.Apply(DamageDescript.eType.Weak);
				}
				else if( registHit_Or_DefaultHit_Or_WeakHit == -1 )
				{
					color = m_ResistColor;
					scale = 1.0f;
					m_FluctuationDescript.Apply(DamageDescript.eType.Resist);
				}
				else
				{
					m_FluctuationDescript.Apply(DamageDescript.eType.None);
				}

				//クリティカル判定.
				if(isCritical == true)
				{
					// Checked after the resistance step, so a critical overrides its color and
					// scale but keeps the weak or resist label. Example: weak and critical
					// together give m_CriticalColor, scale 1.1, fluctuation Weak, descript
					// Critical.
					color = m_CriticalColor;
					scale = 1.1f;
					m_Descript.Apply(DamageDescript.eType.Critical);
				}
				else
				{
					m_Descript.Apply(DamageDescript.eType.None);
				}
				//毒ダメージかどうかの判定.
				if (isPoison == true)
				{
					// Applied after the Critical or None call on the same descriptor, so Poison is
					// the last type set on m_Descript for poisoned damage.
					m_Descript.Apply(DamageDescript.eType.Poison);
				}
			}

			//ダメージの種類によって描画するmaterialを切り替える.
			if(isUnhappy == true)
			{
				// Unhappy numbers clear the custom material on every digit, and all others get
				// m_Material back; this matters because pooled instances keep whatever the
				// previous display set.
				for(int i = 0; i < m_Numbers.Length; i++)
				{
					m_Numbers[i].GetComponent<Image>().material = null;
				}
			}
			else
			{
				for(int i = 0; i < m_Numbers.Length; i++)
				{
					m_Numbers[i].GetComponent<Image>().material = m_Material;
				}
			}

			// アニメーション.
			if(isCritical == true)
			{
				// The clip choice follows isCritical even for unhappy or recovery numbers;
				// IsComplete reports the end when this clip stops.
				m_Anim.Play("DamageValueCritical");
			}
			else
			{
				m_Anim.Play("DamageValue");
			}

			//色の変わるダメージ値と、そうでないものが存在するため.
			//どちらのRGB値も調整できるようにする.
			m_NumbersParent.SetColor(color);

			m_NumbersParent.SetScale(scale);

			m_TargetPosition = targetTransform.position;

			m_Offset = new Vector3(0, offsetY, 0);

			// Cached here rather than in Setup; Update depends on it, so the object must not be
			// active before the first Display.
			m_ParentRectTransform = m_RectTransform.parent.GetComponent<RectTransform>();

			// Projects the lifted world point through Camera.main into screen space, then into the
			// parent's local space using the UI camera, so the number sits over the target on the
			// canvas.
			Vector2 pos_base = RectTransformUtility.WorldToScreenPoint( Camera.main, m_TargetPosition + m_Offset );

			Vector2 pos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle( m_ParentRectTransform, pos_base, SingletonMonoBehaviour<GameSystem>.Inst.UICamera, out pos );

			m_RectTransform.localPosition = pos;

			m_RectTransform.localScale = Vector3.one;

			// Restarting the timer marks this instance as newly shown for the ordering done in
			// DamageValueDisplay.
			m_TimeCount = 0.0f;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		private void Update()
		{
			Vector2 pos_base = RectTransformUtility.WorldToScreenPoint( Camera.main, m_TargetPosition + m_Offset );
			
			Vector2 pos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle( m_ParentRectTransform, pos_base, SingletonMonoBehaviour<GameSystem>.Inst.UICamera, out pos );
			
			m_RectTransform.localPosition = pos;

			// Advances only while the object is active, since Update does not run on an inactive
			// object.
			m_TimeCount += Time.deltaTime;
		}

		/// <summary>
		/// アクティブ設定.
		/// </summary>
		public void SetActive(bool flag)
		{
			m_GameObject.SetActive(flag);
		}
		/// <summary>
		/// 完了判定.
		/// </summary>
		public bool IsComplete()
		{
			// Complete once the clip started in Display has stopped; the display manager then
			// deactivates this instance and returns it to its pool.
			return !m_Anim.isPlaying;
		}
	}
}
