/*
 * Shows an animated connecting indicator. Open activates the body and its invisible graphic,
 * records the real start time and builds one shared array of visual states: each child's own
 * colour and scale, followed by the extra inspector states. Each child starts at its own index in
 * that array. While open, Update turns every action target on Z and steps all children through the
 * states every 0.1 seconds. Close only clears the flag, and Update then hides the body once the
 * minimum display time has passed, measured in frames of real time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI
{
	public class ConnectingIcon : MonoBehaviour
	{
		/// <summary>
		/// Seconds between two steps of the child images.
		/// </summary>
		private const float m_WaitForSecond = 0.1f;

		[SerializeField]
		private GameObject m_InvisibleGraphic;


		[SerializeField]
		private GameObject m_Body;

		[SerializeField]
		private RectTransform[]	m_ActionTarget;

		[SerializeField]
		private float m_ActionTargetRotateZParSecond = -180.0f;

		[SerializeField]
		private ConnectingIconChild[]	m_ChildImages;

		[SerializeField][Tooltip("追加分.")]
		private ProgressState[]	m_ProgressStates;

		[SerializeField]
		private float	m_OpenFrameMin = 10.0f; //表示開始してから、少なくともこのフレーム以上表示し続ける

		[SerializeField]
		private float	m_FrameParSecond = 30.0f; //前提フレーム.

		/// <summary>
		/// Shared by every child: entry i for i below the child count is child i's look when Open
		/// ran, and the extra states follow.
		/// </summary>
		private ProgressState[]	m_perfectProgressStates;

		private bool	m_IsOpen;
		private float	m_Count;
		private float	m_Wait;
		/// <summary>
		/// Real time rather than game time, so the minimum display holds even when the time scale
		/// is 0.
		/// </summary>
		private float	m_OpenStartTime;

		void Start()
		{

		}

		/// <summary>
		/// Called from ConnectingUI.Start, so the icon stays hidden until the first Open.
		/// </summary>
		public void Setup()
		{
			//常設されているので非表示設定しておきます
			m_Body.SetActive(false);
			m_InvisibleGraphic.SetActive(false);
		}

		/// <summary>
		/// With 3 children and 2 extra states the array has 5 entries, and the children start at 0,
		/// 1 and 2.
		/// </summary>
		private void SetupIconChild()
		{
			List<ProgressState>	states = new List<ProgressState>();
			for(int i=0;i<m_ChildImages.Length;i++)
			{
				states.Add(m_ChildImages[i].GetHaveProgressState());
			}

			for (int i = 0; i < m_ProgressStates.Length; i++)
			{
				states.Add(m_ProgressStates[i]);
			}

			m_perfectProgressStates = states.ToArray();

			for(int i=0;i<m_ChildImages.Length;i++)
			{
				m_ChildImages[i].Setup(m_perfectProgressStates);
				// Each child first shows its own captured look, and every step shifts the whole
				// pattern along by one entry.
				m_ChildImages[i].SetProgress(i);
			}
		}

		public void Open()
		{
			m_Body.SetActive(true);
			m_InvisibleGraphic.SetActive(true);
			m_IsOpen = true;

			m_OpenStartTime = Time.realtimeSinceStartup;

			// Runs on every Open and reads each child's colour and scale as they are at this
			// moment.
			SetupIconChild();
		}

		void Update()
		{
			if (m_IsOpen)
			{
				if (m_Count > 4.0f)
				{
					m_Count = 4.0f;
				}
				if (m_Count >= 4.0f)
				{
					m_Count = 0.0f;
				}

				float deltaTime = Time.deltaTime;
				m_Count += 2.0f * deltaTime;

				m_Wait += deltaTime;

				if (m_ActionTarget != null)
				{
					for (int i = 0; i < m_ActionTarget.Length; ++i)
					{
						// eulerAngles is a struct property, so the vector is rebuilt with only Z
						// changed.
						m_ActionTarget[i].eulerAngles = new Vector3(
							m_ActionTarget[i].eulerAngles.x,
							m_ActionTarget[i].eulerAngles.y,
							m_ActionTarget[i].eulerAngles.z + (deltaTime * m_ActionTargetRotateZParSecond)
						);
					}
				}

				if (m_WaitForSecond <= m_Wait)
				{
					// Subtracting keeps the remainder, so 0.13 seconds leaves 0.03 for the next
					// step. At most one step happens per frame.
					m_Wait -= m_WaitForSecond;

					for(int i=0;i<m_ChildImages.Length;i++)
					{
						m_ChildImages[i].Advance();
					}
				}
			}
			else
			{
				if (m_Body.activeSelf)
				{
					// At 30 frames per second with a minimum of 10, 0.35 seconds gives 10.5, which
					// truncates to 10, so the body hides.
					int frame = (int)((Time.realtimeSinceStartup - m_OpenStartTime) * m_FrameParSecond);
					if (m_OpenFrameMin <= frame)
					{
						m_Body.SetActive(false);
						m_InvisibleGraphic.SetActive(false);
					}
				}
			}
		}

		public void Close()
		{
			m_IsOpen = false;
		}

		/// <summary>
		/// Uses the same frame test as the hiding branch in Update, so ConnectingUI waits for it
		/// before closing.
		/// </summary>
		public bool IsAbleClose()
		{
			int frame = (int)((Time.realtimeSinceStartup - m_OpenStartTime) * m_FrameParSecond);
			return m_OpenFrameMin <= frame;
		}

		/// <summary>
		/// Serializable so m_ProgressStates can be edited in the inspector. Field defaults of white
		/// and unit scale apply when the empty constructor is used.
		/// </summary>
		[System.Serializable]
		public class ProgressState
		{
			public Color color	= new Color(1,1,1,1);
			public Vector3 scale = new Vector3(1,1,1);

			public ProgressState(Color in_color, Vector3 in_scale)
			{
				color = in_color;
				scale = in_scale;
			}

			public ProgressState()
			{

			}
		}
	}
}
