/*
 * Shows a gacha intro talk window with a message, can play a voice with it, and closes itself on a
 * timer. Open goes through OpenMessageOnly, which sets up the custom talk window from the
 * serialized overrides and resets the timer. Open then requests the voice and stores the request
 * ID. Update counts time only while the group is Idle: with a voice request it counts only after
 * the voice has stopped, otherwise from the start. Close stops the stored voice request, and
 * SetTalker only has an effect after an open has found the talk window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.GachaPlay
{
	//ガチャのプレイ演出の導入ウィンドウ.
	public class GachaCutIn : UIGroup
	{
		
		[SerializeField]
		[Tooltip("ボイス再生がない場合の表示時間")]
		private float m_DisplayTimeNoVoice = 4.5f;

		[SerializeField]
		[Tooltip("ボイス再生がある場合の ボイス再生が終わった後の表示時間")]
		private float m_DisplayTimeAfterPlayedVoice  = 1.0f ;

		[SerializeField]
		[Tooltip("文字列を出力するターゲット.プレハブ生成タイプの場合は必要がなければ設定は不要.")]
		
		private Text m_Text;

		/// <summary>
		/// Seconds added up by Update toward the close threshold; every OpenMessageOnly resets it
		/// to zero.
		/// </summary>
		private float m_TimeCount;

		private bool m_IsAutoClose = true; 
		
		
        
        private ADV.ADVTalkCustomWindow m_TalkWindow;

		
		[SerializeField]
		private bool m_SetTalkWindowDefaultFontSize;
		[SerializeField]
		private bool m_SetTalkWindowTextSizeDeltaY;
		[SerializeField]
		private bool m_SetTalkWindowTextLocalPositionY;
		[SerializeField]
		private bool m_SetTalkWindowTextLineSpacing;
		/// <summary>
		/// Each of these values is applied only when its matching bool above is set, so the -1
		/// defaults are sent only if a flag is turned on.
		/// </summary>
		[SerializeField]private int m_TalkWindowDefaultFontSize = -1;
		[SerializeField]private float m_TalkWindowTextSizeDeltaY = -1;
		[SerializeField]private float m_TalkWindowTextLocalPositionY = -1;
		[SerializeField]private float m_TalkWindowTextLineSpacing = -1;
		[SerializeField]private Sprite m_TalkWindowFrameSprite = null;
		[SerializeField]
		private Sprite m_BalloonProtrsionSprite = null;
        [SerializeField]
        public RectTransform m_FitBalloonProtrsionRect= null;

		/// <summary>
		/// -1 means no voice request; Update uses this to choose between the voice and no-voice
		/// timing.
		/// </summary>
		private int m_VoiceCtrlReqID = -1;

        //ガチャのカットイン開始.
		public void Open(string message,string cueSheet,string cueName)
		{
			// Auto-close is forced on here; the request ID stored afterwards makes Update wait for
			// the voice to stop before it counts.
			OpenMessageOnly(message,true);

            m_VoiceCtrlReqID = SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request(cueSheet,cueName,null,null,true);
		}

		public void OpenMessageOnly(string message,bool isAutoClose = true)
		{
			Open();
			if(m_CustomWindow != null)
			{
				// Fetched again on each open; if the custom window lacks the component,
				// m_TalkWindow becomes null and all talk-window setup and SetTalker calls are
				// skipped.
				m_TalkWindow = m_CustomWindow.GetComponent < ADV.ADVTalkCustomWindow > ();
			}
			//フレームスプライトを設定
			if(m_TalkWindow != null )
			{
				// Setup runs first, so the overrides below are applied on top of it.
				m_TalkWindow.Setup();
				if(m_TalkWindowFrameSprite != null)
				{
					m_TalkWindow.SetTalkWindowFrameSprite(m_TalkWindowFrameSprite);
				}
				
				if(m_SetTalkWindowDefaultFontSize)m_TalkWindow.SetFontSize(m_TalkWindowDefaultFontSize);
				if(m_SetTalkWindowTextSizeDeltaY)m_TalkWindow.SetTalkWindowFrameSizeDeltaY(m_TalkWindowTextSizeDeltaY);
				if(m_SetTalkWindowTextLocalPositionY)m_TalkWindow.AddTalkWindowTextLocalPositionY(m_TalkWindowTextLocalPositionY);
				if(m_SetTalkWindowTextLineSpacing)m_TalkWindow.SetLineSpacing(m_TalkWindowTextLineSpacing);
				m_TalkWindow.SetBalloonProtrsionData(m_BalloonProtrsionSprite,m_FitBalloonProtrsionRect);
                m_TalkWindow.SetPenActive(false);
                m_TalkWindow.SetHeightVariable(false);
				m_TalkWindow.SetText(message,ADV.ADVTalkCustomWindow.eTextState.Start);

			}
			if(m_Text != null)
			{
				m_Text.text = message;
			}
			m_IsAutoClose = isAutoClose;
			// Resetting the count here gives every reopen the full display time again.
			m_TimeCount = 0;
		}

		public override void Close()
		{
			base.Close();
            SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.StopRequest(m_VoiceCtrlReqID);
		}

		public override void Update()
		{
			base.Update();

			if(this.State == eState.Idle)
			{
				if(m_IsAutoClose)
				{
					if(m_VoiceCtrlReqID != -1)
					{
						bool isPlaying = SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.IsPlaying(m_VoiceCtrlReqID);
						if(!isPlaying)
						{
							m_TimeCount += Time.deltaTime;
							// With the default 1.0, the window closes on the first frame after
							// more than one second of silence.
							if(m_TimeCount > m_DisplayTimeAfterPlayedVoice)
							{
								Close();
							}
						}
					}
					else
					{
						m_TimeCount += Time.deltaTime;
						// The 0.0 check lets a negative time keep the window open until something
						// outside calls Close.
						if(0.0f <= m_DisplayTimeNoVoice && m_TimeCount > m_DisplayTimeNoVoice)
						{
							Close();
						}
					}
				}
			}
		}
        public void SetTalker(int charaId)
        {
            // Turns the character ID into its name from the character list database and passes
            // that on.
            SetTalker(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(charaId).m_Name);
        }
		
		public void SetTalker(string name)
		{
			if(m_TalkWindow != null)
			{
				m_TalkWindow.SetTalker(name);
			}
		}


    }
}
