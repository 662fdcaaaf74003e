/*
 * Loads every effect ID listed in one chosen Setting and, on each play request, plays all of them
 * at once in a centred grid for side-by-side comparison. Update waits for GameSystem, requests the
 * loads, and waits until the effect manager reports that nothing is loading. It then enters Main,
 * the only step in which OnDecidePlay acts. Background, zoom and time scale are controlled by UI
 * callbacks.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	/// <summary>
	/// エフェクト比較ビュワーのメイン処理.
	/// </summary>
	public class CompareEffectViewerMain : MonoBehaviour
	{
		/// <summary>
		/// Index into m_Settings that picks which group of effects is loaded and played; it must
		/// lie within the array.
		/// </summary>
		[SerializeField]
		private int m_UseSettingsIndex;

		[SerializeField]
		private Setting[] m_Settings;

		[Serializable]
		public class Setting
		{
			public string[] m_EffectIDs;
			public Vector2 m_IntervalPos = new Vector2(0.25f, 1f);
			public int m_ColumnNum = 5;
		}

		[SerializeField]
		private Toggle m_ToggleBG;

		[SerializeField]
		private Slider m_SliderZoom;

		[SerializeField]
		private Slider m_SliderTimeScale;

		[SerializeField]
		private GameObject m_BG;

		[SerializeField]
		private Camera m_Camera;

		[SerializeField]
		private float m_CameraSizeMin = 0.5f;

		[SerializeField]
		private float m_CameraSizeMax = 1.3f;

		//-------------------------------

		private eStep m_Step = eStep.None;

		// Use this for initialization
		void Start()
		{
			m_Step = eStep.First;
		}

		// Update is called once per frame
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Space))
			{
				Debug.Break();
			}

			switch (m_Step)
			{
				case eStep.First:
					{
						if (SingletonMonoBehaviour<GameSystem>.Inst == null)
						{
							break;
						}
						if (SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false)
						{
							break;
						}

						m_Step = eStep.Prepare;
					}
					break;

				case eStep.Prepare:
					{
						Setting setting = this.m_Settings[this.m_UseSettingsIndex];

						// Loads each listed effect on its own; Prepare_Wait then waits on the
						// manager's overall loading state rather than on each effect.
						for (int i = 0; i < setting.m_EffectIDs.Length; i++)
						{
							string effectID = setting.m_EffectIDs[i];
							SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.LoadSingleEffect(effectID, false);
						}

						m_Step = eStep.Prepare_Wait;
					}
					break;

				case eStep.Prepare_Wait:
					{
						if (SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.IsLoadingAny() == true) { break; }
						m_Step = eStep.Main;
					}
					break;

				case eStep.Main:
					{
					}
					break;
			}
		}

		public void OnDecidePlay()
		{
			if (m_Step != eStep.Main)
			{
				return;
			}

			Setting setting = this.m_Settings[this.m_UseSettingsIndex];

			int num = setting.m_EffectIDs.Length;
			// Each press plays a fresh instance of every effect, centred the same way as the
			// character viewer. For example, 3 effects in 5 columns with x spacing 0.25 give n = 3
			// and adjustPosX = -0.25, so the effects sit at x = -0.25, 0 and 0.25.
			for (int i = 0; i < num; i++)
			{
				// XYずつずらす.
				Vector2 intervalPos = setting.m_IntervalPos;
				int columnNum = setting.m_ColumnNum;
				int columNo = i % columnNum;
				int rowNo = i / columnNum;

				int n = Mathf.Min(columnNum, num);
				float adjustPosX = -1 * (n - 1) / 2f * intervalPos.x;
				float adjustPosY = -1 * ((num - 1) / columnNum) * intervalPos.y / 2f;

				// 重複しないように表示する場所を追加.
				Vector3 pos = new Vector3(columNo * intervalPos.x + adjustPosX, rowNo * intervalPos.y + adjustPosY, 0f);

				// Each effect is turned 180 degrees about Y and played at unit scale.
				SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.Play(setting.m_EffectIDs[i], pos, Quaternion.Euler(0f, 180f, 0f), Vector3.one, null, false, 100, 1f, false);
			}
		}

		public void OnToggleBG(bool value)
		{
			m_BG.SetActive(m_ToggleBG.isOn);
		}

		public void OnChangedZoom(float value)
		{
			// Reads the slider itself rather than the value argument.
			m_Camera.orthographicSize = m_CameraSizeMin + (m_CameraSizeMax - m_CameraSizeMin) * m_SliderZoom.value;
		}

		public void OnChangedTimeScale(float value)
		{
			// Sets Unity's global time scale, so it changes everything driven by scaled time, not
			// just these effects.
			Time.timeScale = m_SliderTimeScale.value;
		}

		//-------------------------------

		private enum eStep
		{
			None = -1,

			First,
			Prepare,
			Prepare_Wait,

			Main,
		}
	}
}
