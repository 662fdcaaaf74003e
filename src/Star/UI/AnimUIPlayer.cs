/*
 * Drives every AnimUIBase on the same GameObject as one in/out sequence through four states: hide,
 * in, wait and out. PlayIn and PlayOut activate the object, refresh the component list, enter
 * STATE_IN or STATE_OUT and start all animations together. If a listed ASyncImage with a sprite
 * handler has not loaded, the start is held instead. LateUpdate retries a held start, or, once no
 * animation reports IsPlaying, fires the completion event, stops all iTweens on the object and
 * moves to STATE_WAIT or STATE_HIDE. SetState deactivates the object on hide unless m_ActiveOnHide
 * is set.
 */
using UnityEngine;

namespace Star.UI
{
	public class AnimUIPlayer : MonoBehaviour
	{
		public event System.Action OnAnimCompleteIn;
		public event System.Action OnAnimCompleteOut;

		public const int STATE_HIDE = 0;
		public const int STATE_IN = 1;
		public const int STATE_WAIT = 2;
		public const int STATE_OUT = 3;

		public int State { get{ return m_State; } }

		private int m_State;

		private AnimUIBase[] m_AnimUIList;

		private GameObject m_GameObject;

		[SerializeField]
		[Tooltip("Hide時にアクティブのままにする")]
		private bool m_ActiveOnHide;

		[SerializeField]
		[Tooltip("指定ASyncImageのロードが完了していない場合、Playは実行されない")]
		private ASyncImage[] m_WaitASyncImages;

		private bool m_IsWaitingSyncImage;

		void Awake()
		{
			m_GameObject = this.gameObject;

			m_AnimUIList = GetComponents<AnimUIBase>();
		}

		void Start()
		{
			// m_State starts at 0, STATE_HIDE, so unless a play or Show ran first, the object is
			// deactivated at startup, or kept active when m_ActiveOnHide is set.
			if (m_State == STATE_HIDE) {
				this.SetState(STATE_HIDE);
			}
		}

		void LateUpdate()
		{
			switch (m_State)
			{
				case STATE_IN:
					{
						if (m_IsWaitingSyncImage) {
							if (this.CheckDoneLoad()) {
								m_IsWaitingSyncImage = false;
								this.ExecPlayIn();
							} else {
								m_IsWaitingSyncImage = true;
							}
						} else {
							// Components update before LateUpdate, so a play started this frame
							// has already set its IsPlaying and is not mistaken for finished.
							if (this.CheckEnd()) {
								//外部コールバック
								if(OnAnimCompleteIn != null){
									OnAnimCompleteIn();
								}

								//全終了したら
								iTween.Stop(m_GameObject);
								this.SetState(STATE_WAIT);
							}
						}
					}
					break;
				case STATE_OUT:
					{
						if (m_IsWaitingSyncImage) {
							if (this.CheckDoneLoad()) {
								m_IsWaitingSyncImage = false;
								this.ExecPlayOut();
							} else {
								m_IsWaitingSyncImage = true;
							}
						} else {
							if (this.CheckEnd()) {
								//外部コールバック
								if(OnAnimCompleteOut != null){
									OnAnimCompleteOut();
								}

								//全終了したら
								iTween.Stop(m_GameObject);
								SetState(STATE_HIDE);
							}
						}
					}
					break;
			}
		}

		private void SetState(int state)
		{
			// Show or Hide can reach here before Awake has cached the references, so they are
			// filled in on demand.
			if(m_GameObject == null)
			{
				m_GameObject = gameObject;
				m_AnimUIList = GetComponents<AnimUIBase>();
			}

			m_State = state;

			if (!m_ActiveOnHide && state == STATE_HIDE) {
				m_GameObject.SetActive(false);
			} else {
				m_GameObject.SetActive(true);
			}
		}

		private bool CheckDoneLoad()
		{
			if (m_WaitASyncImages != null) {
				for (int i = 0; i < m_WaitASyncImages.Length; i++) {
					// An entry without a sprite handler does not block. A null or empty array
					// counts as fully loaded.
					if (m_WaitASyncImages[i].GetSpriteHandler() != null && !m_WaitASyncImages[i].IsDoneLoad()) {
						return false;
					}
				}
			}

			return true;
		}

		public void PlayIn()
		{
			if(m_GameObject == null)
			{
				m_GameObject = gameObject;
			}

			if(m_GameObject.activeSelf == false)
			{
				m_GameObject.SetActive(true);
			}

			// The list is read again on each play, so components added or removed since Awake are
			// included.
			m_AnimUIList = GetComponents<AnimUIBase>();

			this.SetState(STATE_IN);

			if (this.CheckDoneLoad()) {
				m_IsWaitingSyncImage = false;
				this.ExecPlayIn();
			} else {
				m_IsWaitingSyncImage = true;
			}
		}

		private void ExecPlayIn()
		{
			for(int i = 0; i < m_AnimUIList.Length; i++)
			{
				m_AnimUIList[i].PlayIn();
			}
		}

		public void PlayOut()
		{
			if(m_GameObject == null)
			{
				m_GameObject = gameObject;
			}

			if(m_GameObject.activeSelf == false)
			{
				m_GameObject.SetActive(true);
			}

			m_AnimUIList = GetComponents<AnimUIBase>();

			this.SetState(STATE_OUT);

			if (this.CheckDoneLoad()) {
				m_IsWaitingSyncImage = false;
				this.ExecPlayOut();
			} else {
				m_IsWaitingSyncImage = true;
			}
		}

		private void ExecPlayOut()
		{
			for(int i = 0; i < m_AnimUIList.Length; i++)
			{
				m_AnimUIList[i].PlayOut();
			}
		}

		public void Hide()
		{
			m_AnimUIList = GetComponents<AnimUIBase>();

			this.SetState(STATE_HIDE);

			for(int i = 0; i < m_AnimUIList.Length; i++)
			{
				m_AnimUIList[i].Hide();
			}
		}

		public void Show()
		{
			m_AnimUIList = GetComponents<AnimUIBase>();

			this.SetState(STATE_WAIT);

			for(int i = 0; i < m_AnimUIList.Length; i++)
			{
				m_AnimUIList[i].Show();
			}
		}

		private bool CheckEnd()
		{
			for(int i = 0; i < m_AnimUIList.Length; i++)
			{
				if(m_AnimUIList[i].IsPlaying)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// True in STATE_HIDE and STATE_WAIT, and also during STATE_IN/STATE_OUT while waiting on
		/// images, false.
		/// </summary>
		public bool IsEnd
		{
			 get {
				if(m_State == STATE_IN || m_State == STATE_OUT)
				{
					return false;
				}

				return true;
			}
		}
	}
}
