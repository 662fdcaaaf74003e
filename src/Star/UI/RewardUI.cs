/*
 * Shows one reward entry from RewardPlayer. ApplyDisplayData sets the title and detail text, fills
 * reward panels in order and sizes the window. PlayIn, PlayOut and Update run an In, Idle, Out and
 * End cycle. In and Out finish only when no AnimUIPlayer is still in its in or out state and
 * m_MainGroup reports its own open or close as done. The close button starts PlayOut. RewardPlayer
 * polls IsMenuEnd and then reuses this instance for the next entry by calling ApplyDisplayData and
 * PlayIn again.
 */
using UnityEngine;
using System.Text;

using Star.UI.Global;
using Star.UI.BackGround;
using WWWTypes;
using UnityEngine.UI;

namespace Star.UI
{
	public class RewardUI : MenuUIBase
	{
		//===================================================================================
		// メンバ変数＆プロパティ
		//===================================================================================

		private enum eStep
		{
			Hide = 0,
			In,
			Idle,
			Out,
			End
		}
		private eStep m_Step		= eStep.Hide;

		[SerializeField] AnimUIPlayer[]	m_AnimUIPlayerArray	= null;

		[SerializeField] UIGroup		m_MainGroup			= null;
		[SerializeField] Text			m_TitleText			= null;
		[SerializeField] Text			m_DetailText		= null;

		[SerializeField] RewardPanel[]	m_RewardPanels		= null;

		// 可変サイズで管理する部分
        [SerializeField] RectTransform m_WindowRect         = null;
		/// <summary>
		/// Indexed by the number of filled panels minus one, clamped to the array: 0 to 2 rewards
		/// use 720, 3 or more use 920.
		/// </summary>
		public readonly float[]			WINDOW_WIDTH		= new float[] { 720.0f, 720.0f, 920.0f };

		//===================================================================================
		// 実装
		//===================================================================================

		/// <summary>
		/// 報酬を表示する
		/// </summary>
		/// <param name="displayData"></param>
		public void ApplyDisplayData(RewardPlayer.DisplayData displayData)
		{
			// タイトル系情報を反映
			switch(displayData.m_RewardType)
			{
				// For the three clear types the detail text comes prebuilt from RewardPlayer.Open.
				case RewardPlayer.eRewardType.FirstClear:
					m_TitleText.text	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RewardFirstClear);
					m_DetailText.text	= displayData.m_Text;
				break;

				case RewardPlayer.eRewardType.GroupClear:
					m_TitleText.text	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RewardGroupClear);
					m_DetailText.text	= displayData.m_Text;
				break;
				case RewardPlayer.eRewardType.Complete:
					m_TitleText.text	= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RewardCompleteClear);
					m_DetailText.text	= displayData.m_Text;
				break;
                case RewardPlayer.eRewardType.ADV:
                    m_TitleText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RewardADV);

                    StringBuilder sb = new StringBuilder();
                    // Joins the character nicknames with "、" and passes the joined string as the
                    // argument of the ADV message.
                    for(int i = 0; i < displayData.m_ADVReward.m_NamedList.Count; i++){
                        if(i > 0){
                            sb.Append("、");
                        }
                        sb.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB.GetParam(displayData.m_ADVReward.m_NamedList[i]).m_NickName);
                    }
                    m_DetailText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RewardADVMessage, sb.ToString());
                    break;
			}

			// 一旦報酬パネルを全て非表示にする
			for(int rewardIdx=0; rewardIdx<m_RewardPanels.Length; rewardIdx++)
			{
				// Every panel is hidden first, so panels filled for a previous entry don't stay
				// visible.
				m_RewardPanels[rewardIdx].gameObject.SetActive(false);
			}

			// 報酬情報の反映
			int enableRewardPanelIdx = 0;
			// Panels are taken in array order, with enableRewardPanelIdx as the next free slot, so
			// the order is gold, gem, then items. The array needs one panel for every reward
			// present.
			if(displayData.m_Reward != null)
			{
				// ゴールド
				if(displayData.m_Reward.gold > 0)
				{
					m_RewardPanels[enableRewardPanelIdx].gameObject.SetActive(true);
					m_RewardPanels[enableRewardPanelIdx].ApplyGold(displayData.m_Reward.gold);
					enableRewardPanelIdx++;
				}
				// ジェム
				if(displayData.m_Reward.gem > 0)
				{
					m_RewardPanels[enableRewardPanelIdx].gameObject.SetActive(true);
					m_RewardPanels[enableRewardPanelIdx].ApplyGem(displayData.m_Reward.gem);
					enableRewardPanelIdx++;
				}
				// An item ID of -1 marks an empty item slot.
				if(displayData.m_Reward.itemId1 != -1)
				{
					// アイテム１
					m_RewardPanels[enableRewardPanelIdx].gameObject.SetActive(true);
					m_RewardPanels[enableRewardPanelIdx].ApplyItem(displayData.m_Reward.itemId1, displayData.m_Reward.amount1);
					enableRewardPanelIdx++;
				}
				if(displayData.m_Reward.itemId2 != -1)
				{
					// アイテム２
					m_RewardPanels[enableRewardPanelIdx].gameObject.SetActive(true);
					m_RewardPanels[enableRewardPanelIdx].ApplyItem(displayData.m_Reward.itemId2, displayData.m_Reward.amount2);
					enableRewardPanelIdx++;
				}
				if(displayData.m_Reward.itemId3 != -1)
				{
					// アイテム３
					m_RewardPanels[enableRewardPanelIdx].gameObject.SetActive(true);
					m_RewardPanels[enableRewardPanelIdx].ApplyItem(displayData.m_Reward.itemId3, displayData.m_Reward.amount3);
					enableRewardPanelIdx++;
				}
			}

            // The ADV gem goes after any quest rewards, in the next free panel.
            if (displayData.m_ADVReward != null)
            {
                if(displayData.m_ADVReward.m_AdvGem > 0)
                {
                    // スキップ特典
                    m_RewardPanels[enableRewardPanelIdx].gameObject.SetActive(true);
                    m_RewardPanels[enableRewardPanelIdx].ApplyGem(displayData.m_ADVReward.m_AdvGem);
                    enableRewardPanelIdx++;
                }
            }
            
            // 報酬数によるウインドウ大きさ調整
            int widthIdx = Mathf.Clamp(enableRewardPanelIdx - 1, 0, WINDOW_WIDTH.Length - 1);
            m_WindowRect.sizeDelta = new Vector2(WINDOW_WIDTH[widthIdx], m_WindowRect.sizeDelta.y);
        }

		void Update()
		{
			switch(m_Step)
			{
				//-------------------------------------------
				case eStep.Hide:
				break;
				//-------------------------------------------
				case eStep.In:
				//-------------------------------------------
				{
					// Stays true only when no player reports STATE_IN and the main group has
					// finished opening; only then does the step advance to Idle.
					bool isPlayingAnim = true;
					for(int animUIPlayerIdx=0; animUIPlayerIdx<m_AnimUIPlayerArray.Length; animUIPlayerIdx++)
					{
						if(m_AnimUIPlayerArray[animUIPlayerIdx].State == AnimUIPlayer.STATE_IN)
						{
							isPlayingAnim = false;
							break;
						}
					}
					if(m_MainGroup.IsDonePlayIn == false)
					{
						isPlayingAnim = false;
					}

					if(isPlayingAnim == true)
					{
						ChangeStep(eStep.Idle);
					}
				}
				break;
				//-------------------------------------------
				case eStep.Idle:
				break;
				//-------------------------------------------
				case eStep.Out:
				//-------------------------------------------
				{
					// Same check for closing, against STATE_OUT and IsDonePlayOut, and it leads to
					// End.
					bool isPlayingAnim = true;
					for(int animUIPlayerIdx=0; animUIPlayerIdx<m_AnimUIPlayerArray.Length; animUIPlayerIdx++)
					{
						if(m_AnimUIPlayerArray[animUIPlayerIdx].State == AnimUIPlayer.STATE_OUT)
						{
							isPlayingAnim = false;
							break;
						}
					}
					if(m_MainGroup.IsDonePlayOut == false)
					{
						isPlayingAnim = false;
					}

					if(isPlayingAnim == true)
					{
						ChangeStep(eStep.End);
					}
				}
				break;
				//-------------------------------------------
			}
		}

		private void ChangeStep(eStep step)
		{
			m_Step = step;

			switch(m_Step)
			{
				//-------------------------------------------
				case eStep.Hide:
					SetEnableInput(false);
					this.gameObject.SetActive(false);
				break;
				//-------------------------------------------
				case eStep.In:
					this.gameObject.SetActive(true);
					SetEnableInput(false);
				break;
				//-------------------------------------------
				case eStep.Idle:
					// Idle also enables input on the main group, not only on this menu.
					m_MainGroup.SetEnableInput(true);
					this.gameObject.SetActive(true);
					SetEnableInput(true);
				break;
				//-------------------------------------------
				case eStep.Out:
					this.gameObject.SetActive(true);
					SetEnableInput(false);
				break;
				//-------------------------------------------
				case eStep.End:
					SetEnableInput(false);
				break;
				//-------------------------------------------
			}
		}
        
		// 共通メニュー処理。表示開始
		public override void PlayIn()
		{
			ChangeStep(eStep.In);

			for(int animUIPlayerIdx=0; animUIPlayerIdx<m_AnimUIPlayerArray.Length; animUIPlayerIdx++)
			{
				m_AnimUIPlayerArray[animUIPlayerIdx].PlayIn();
			}

			// The group is opened after the players start; Update waits for both before moving to
			// Idle.
			m_MainGroup.Open();
		}

		// 共通メニュー処理。表示終了
		public override void PlayOut()
		{
			ChangeStep(eStep.Out);

			for(int animUIPlayerIdx=0; animUIPlayerIdx<m_AnimUIPlayerArray.Length; animUIPlayerIdx++)
			{
				m_AnimUIPlayerArray[animUIPlayerIdx].PlayOut();
			}

			m_MainGroup.Close();
		}

		// 共通メニュー処理。表示終了したか
		public override bool IsMenuEnd()
		{
			return ( m_Step == eStep.End );
		}

		/// <summary>
		/// Closeボタン処理
		/// </summary>
		public void OnCloseButtonCallBack()
		{
			// Leads to End through Update, which is the state RewardPlayer waits for.
			PlayOut();
		}
	}
}
