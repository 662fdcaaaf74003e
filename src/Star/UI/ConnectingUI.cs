/*
 * Drives the connecting overlay through the steps None, In, Idle and Out. Open shows the icon and
 * group and enters In. Update moves to Idle once the group's in-animation ends. In Idle it waits
 * for Close and the icon's minimum display time, then closes the group. When the out-animation
 * ends it closes the icon and returns to None. Abort goes to Out at once, with no time check.
 */
using UnityEngine;

namespace Star.UI
{
	public class ConnectingUI : MonoBehaviour
	{
		[SerializeField]
		private UIGroup			m_Group;


		[SerializeField]
		private ConnectingIcon	m_ConnectingIcon;

		private bool			m_IsOpen;
		private eStep			m_Step	= eStep.None;
		private bool			m_Destroyed = false;

		#region MonoBehaviour methods.
		// Use this for initialization
		void Start()
		{
			// Hides the icon until the first Open.
			this.m_ConnectingIcon.Setup();
			m_Destroyed = false;
			m_Step = eStep.None;
		}

		public void OnDestroy()
		{
			if (!this.m_Destroyed)
			{
				this.Destroy();
			}
		}

		public void Destroy()
		{
			m_Destroyed = true;
		}
		#endregion

		public void Abort()
		{
			m_IsOpen = false;
			m_Group.Close();
			m_Step = eStep.Out;
		}

		public void Open()
		{
			this.m_ConnectingIcon.Open();
			this.m_Group.Open();

			m_IsOpen = true;
			m_Step = eStep.In;
		}

		public void Close()
		{
			m_IsOpen = false;
		}

		public enum eStep
		{
			None = -1,
			In = 0,
			Idle,
			Out,
		}

		private void Update()
		{
			switch (m_Step)
			{
			case eStep.None:
				//!< なにもしない.
				break;
			case eStep.In:
				UpdateIn();
				break;
			case eStep.Idle:
				UpdateIdle();
				break;
			case eStep.Out:
				UpdateOut();
				break;
			}
		}

		private void UpdateIn()
		{
			if (!m_Group.IsDonePlayIn)
			{
				return;
			}
			m_Step = eStep.Idle;
		}

		private void UpdateIdle()
		{
			// Both conditions are needed: Close must have been called and the icon must have shown
			// for its minimum frames.
			if (!m_IsOpen && m_ConnectingIcon.IsAbleClose())
			{
				m_Group.Close();
				m_Step = eStep.Out;
			}
		}

		private void UpdateOut()
		{
			if (!m_Group.IsDonePlayOut)
			{
				return;
			}
			// The icon only clears its flag here, and it hides its body in its own Update once its
			// minimum time has passed.
			m_ConnectingIcon.Close();
			m_Step = eStep.None;
		}

		private bool IsOpenConnecting()
		{
			if (m_Group.State == UIGroup.eState.Out ||
				m_Group.State == UIGroup.eState.Prepare ||
				m_Group.State == UIGroup.eState.WaitFinalize)
			{
				return false;
			}
			return true;
		}
	}
}
