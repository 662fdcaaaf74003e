/*
 * Shows loading tips in a window animated by an AnimUIPlayer, cycling through tips for one
 * category. Play loads the matching tips from the tips database and shows one. A tap plays the
 * current tip out, and the OutAndIn state brings the next tip in once the player reaches hidden.
 * Update mirrors the player's animation state into m_State.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Star.UI
{
	public class LoadingUITipsWindow : MonoBehaviour
	{
		public enum eState
		{
			Hide = 0,
			In,
			Idle,
			Out,
			OutAndIn,
		}

		/// <summary>出現退場演出.</summary>
		[SerializeField][Tooltip("出現退場演出.")]
		private AnimUIPlayer m_Player = null;

		/// <summary>Tipsタイトル.</summary>
		[SerializeField][Tooltip("Tipsタイトル.")]
		private Text m_Title = null;
		/// <summary>Tips文章.</summary>
		[SerializeField][Tooltip("Tips文章.")]
		private Text m_Text = null;

		private eState m_State = eState.Hide;
		private List<TipsDB_Param> m_ParamList = new List<TipsDB_Param>();
		/// <summary>
		/// -1 means the next pick is random across the whole list; AcquireTipsDBParams resets it to
		/// -1.
		/// </summary>
		private int m_NowIndex = -1;

		public void Setup()
		{
			SetState(eState.Hide);
			m_NowIndex = 0;
		}

		private void Update()
		{
			// Captured so that a change from OutAndIn to Hide during this frame can start the next
			// tip.
			eState preState = GetState();
			// アニメーション更新.
			switch (GetState())
			{
				// 表示中.
				case eState.In:
					if (m_Player.State == AnimUIPlayer.STATE_WAIT)
					{
						SetState(eState.Idle);
					}
					break;

				// 継続中、消える前動.
				case eState.Idle:
				// Idle is listed too, so a player that goes hidden on its own also brings the
				// state back to Hide.
				case eState.Out:
				case eState.OutAndIn:
					if (m_Player.State == AnimUIPlayer.STATE_HIDE)
					{
						SetState(eState.Hide);
					}
					break;
			}
			// [Bugfix]アニメーションが終わってOutAndIn状態で終了した場合回避処理.
			if (preState == eState.OutAndIn && GetState() == eState.Hide)
			{
				PlayInText();
			}
		}

		//---------------------------------------------------------------.

		public void Play(eTipsCategory tipsCategory)
		{
			m_ParamList.Clear();
			AcquireTipsDBParams(tipsCategory);

			PlayInText();
		}

		public void Stop()
		{
			// 停止してない場合は停止.
			if (GetState() != eState.Hide)
			{
				PlayOut();
			}
		}

		//---------------------------------------------------------------.

		private void ToNext()
		{
			// From Hide the next tip plays in at once; otherwise the current tip goes out, and
			// OutAndIn tells Update to play the next tip once hidden. During In, PlayOut only
			// snaps the player to shown and the state stays In, so that tap queues no next tip.
			if (GetState() == eState.Hide)
			{
				PlayInText();
			}
			else
			{
				PlayOut();

				// UpdateではOutAndIn時でなければ再生を受け付けないので、Updateでないとこの関数を通らない時に強制的に更新させて整合性を取る.
				if (GetState() == eState.Out)
				{
					SetState(eState.OutAndIn);
				}
			}
		}

		private void PlayInText()
		{
			// 表示開始.
			m_Player.PlayIn();

			// 表示を更新.
			TipsDB_Param param = GetNextDisplayTipsMessageParameter();
			m_Title.text = param.m_Title;
			m_Text.text = param.m_Text;

			// 状態を登場前動中に遷移.
			SetState(eState.In);
		}

		private void PlayOut()
		{
			if (GetState() == eState.In)
			{
				m_Player.Show();
			}
			if (GetState() == eState.Idle)
			{
				m_Player.PlayOut();
				SetState(eState.Out);
			}
		}

		private void SkipPlayIn()
		{
			if (GetState() == eState.In)
			{
				m_Player.Show();
				SetState(eState.Idle);
			}
		}

		// main
	   //--------------------------------------------------------------------------------.

		protected void SetState(eState state)
		{
			m_State = state;
		}

		public eState GetState()
		{
			return m_State;
		}

		protected TipsDB_Param GetNextDisplayTipsMessageParameter()
		{
			// The first pick is uniform over the list; after that a step from Random.Range(1,
			// Count - 1), whose upper bound is exclusive, is added mod Count. With 5 tips at index
			// 3, the step is 1 to 3, giving index 4, 0 or 1.
			if(m_ParamList.Count > 0)
			{
				if( m_NowIndex == -1 )
				{
					// 初回はランダム呼び出し.
					m_NowIndex = UnityEngine.Random.Range(0, m_ParamList.Count);
				}
				else
				{
					// 次回以降を非行うランダムシャッフルからの呼び出し.
					m_NowIndex = ( m_NowIndex + UnityEngine.Random.Range(1, m_ParamList.Count - 1)) % m_ParamList.Count;
				}

				return m_ParamList[m_NowIndex];
			}

			// With no tips, a new parameter with an empty title is returned instead of a list
			// entry.
			TipsDB_Param param = new TipsDB_Param();
			param.m_Title = string.Empty;
			param.m_Title = string.Empty;
			return param;
		}

		protected void AcquireTipsDBParams(eTipsCategory category)
		{
			m_ParamList.Clear();

			TipsDB_Param[] paramAll = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TipsLoadingDB.m_Params;
			for(int i = 0; i < paramAll.Length; i++)
			{
				// Entries with category 0 are included for every category, along with those
				// matching the requested one.
				if(paramAll[i].m_Category == (int)category || paramAll[i].m_Category == 0)
				{
					m_ParamList.Add(paramAll[i]);
				}
			}

			// 取得後にインデックスをリセット.
			m_NowIndex = -1;
		}

		public void OnClickTipsWindow()
		{
			// Taps are ignored while the object is inactive.
			if (this.gameObject.activeSelf)
			{
				ToNext();
			}
		}
	}
}
