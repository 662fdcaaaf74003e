/*
 * Shows or hides a build point's marker sprite and arrow; while shown, iTween pulses the sprite
 * color back and forth between two fixed colors every 0.75 seconds.
 */
using UnityEngine;
using Star.UI.Town;

namespace Star
{
	public class TownBuildPoint : MonoBehaviour
	{	
		[SerializeField]
		private SpriteRenderer m_Sprite;
		[SerializeField]
		private TownBuildArrow m_Arrow;
		[SerializeField]
		private Collider m_Collider;
		[SerializeField]
		private int m_Index;
		[SerializeField]
		private int m_OrderInLayer;
		
		public int Index{
			get{
				return m_Index;
			}
		}

		public int OrderInLayer{
			get{
				return m_OrderInLayer;
			}
		}

		void Awake(){
		}

		void Start()
		{
			// Build points start hidden.
			SetEnable(false);
		}

		public void SetEnable(bool flg)
		{
			if( flg )
			{
				m_Sprite.enabled = true;
				m_Arrow.SetActive(true);
				// iTween calls SetEnableColor by its name, so renaming that method stops the
				// pulse.
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 0.0f,
					"to", 1.0f,
					"time", 0.75f,
					"loopType", iTween.LoopType.pingPong,
					"onupdate", "SetEnableColor"));
			}
			else
			{
				m_Sprite.enabled = false;
				m_Arrow.SetActive(false);
				iTween.Stop(gameObject);
			}
		}
		
		void SetEnableColor(float value)
		{
			m_Sprite.color = Color.Lerp(new Color(1.0f, 0.0f, 1.0f), new Color(0.7f, 0.0f, 0.7f), value);
		}
	}
}
