/*
 * Plays the title logos one after another as a step machine driven from Update. Each logo fades in
 * from white, plays its voice, stays for a while and fades out, and then the next one starts. When
 * the index runs past the last logo the group closes itself. A tap fades out the current logo,
 * stops its voice and marks the run as skipped, which makes the group close as soon as the next
 * logo would start.
 */
using UnityEngine;

namespace Star
{
	namespace UI
	{
		namespace Title
		{
			//=========================================================
			// ロゴグループ
			//=========================================================
			public class TitleLogoGroup : UIGroup
			{
				//=====================================================
				// 定数.
				//=====================================================
				private const float LOGO_DISPLAY_TIME = 1.1f;
				/// <summary>
				/// With the 1.1-second hold and a 0.3-second fade on each side, an untouched logo
				/// lasts about 1.7 seconds plus frame time.
				/// </summary>
				private const float LOGO_FADE_TIME = 0.3f;
				private readonly Color LOGO_FADE_COLOR = UnityEngine.Color.white;

				//=====================================================
				// パラメータ.
				//=====================================================
				[SerializeField] private GameObject[] m_LogoObjs;
				
				//=====================================================
				// 内部変数.
				//=====================================================
				private int m_CurrentIndex;
				private float m_DispTimeCount;
				private bool m_IsEnd;
				private bool m_IsSkipped;
				private eLogoStep m_LogoStep;
				/// <summary>
				/// -1 in both indices means no voice selection yet; the out values of the first
				/// request are kept here and, if not -1, passed back for later logos.
				/// </summary>
				private int m_RequestCueSheetIndex = -1;
				private int m_RequestNamedIndex = -1;
				private int m_VoiceCtrlReqID = -1;

				//=====================================================
				// パブリック関数.
				//=====================================================
				//--------------------------------------
				// 開く.
				//--------------------------------------
				public override void Open()
				{
					base.Open();

					m_IsEnd = false;
					m_IsSkipped = false;
					m_CurrentIndex = 0;

					for(int i = 0; i < m_LogoObjs.Length; i++){
						m_LogoObjs[i].SetActive(false);
					}
					
					PlayInLogo();
				}
				
				//--------------------------------------
				// 更新.
				//--------------------------------------
				public override void Update()
				{
					base.Update();
					
					// Steps advance only while the UI group is in its Idle state.
					if(State == eState.Idle){
						switch(m_LogoStep){
							case eLogoStep.In:
								if(GameSystem.Inst.FadeMng.IsComplete()){
						            PlayLogoVoice();
									m_DispTimeCount = 0;
									m_LogoStep = eLogoStep.Idle;
								}
								break;
								
							case eLogoStep.Idle:
								m_DispTimeCount += Time.deltaTime;

								// The comparison is strictly greater, so the hold lasts at least
								// LOGO_DISPLAY_TIME before the fade-out starts.
								if(m_DispTimeCount > LOGO_DISPLAY_TIME){
									PlayOutLogo();
								}
								break;
								
							case eLogoStep.Out:
								if(GameSystem.Inst.FadeMng.IsComplete()){
									m_LogoObjs[m_CurrentIndex].SetActive(false);
									m_LogoStep = eLogoStep.End;
								}
								break;
								
							case eLogoStep.End:
								// Moves to the next logo; PlayInLogo closes the group when the
								// index reaches the array length.
								m_CurrentIndex++;
								
								PlayInLogo();
								break;
						}
					}
				}

				//=====================================================
				// プライベート関数.
				//=====================================================
				private void PlayInLogo()
				{
					if(m_CurrentIndex < m_LogoObjs.Length){
						m_LogoObjs[m_CurrentIndex].SetActive(true);

						GameSystem.Inst.FadeMng.SetFadeRatio(1);
						GameSystem.Inst.FadeMng.FadeIn(LOGO_FADE_COLOR, LOGO_FADE_TIME);

						m_LogoStep = eLogoStep.In;
					}else{
						m_IsEnd = true;
					}

					// m_IsEnd may already be true from OnClick, so after a tap the next logo is
					// activated and its fade-in started, and then the group closes at once.
					if(m_IsEnd){
						Close();
					}
				}

				private void PlayOutLogo()
				{
					GameSystem.Inst.FadeMng.FadeOut(LOGO_FADE_COLOR, LOGO_FADE_TIME);
					m_LogoStep = eLogoStep.Out;
				}

				private void PlayLogoVoice()
				{
					eSoundVoiceControllListDB voiceControlID = eSoundVoiceControllListDB.Logo_A;
					// Indices 0 to 3 pick voices A to D; any further logo keeps the Logo_A
					// default.
					switch(m_CurrentIndex){
						case 0: voiceControlID = eSoundVoiceControllListDB.Logo_A; break;
						case 1: voiceControlID = eSoundVoiceControllListDB.Logo_B; break;
						case 2: voiceControlID = eSoundVoiceControllListDB.Logo_C; break;
						case 3: voiceControlID = eSoundVoiceControllListDB.Logo_D; break;
					}

					// When sign-up is still needed, the request uses cue sheet index 0 with no
					// named index, replacing any earlier selection.
					if(APIUtility.IsNeedSignup() == true){
						m_RequestCueSheetIndex = 0;
						m_RequestNamedIndex = -1;
					}

					// リクエストデータがあれば入れておく
					if(m_RequestCueSheetIndex != -1 || m_RequestNamedIndex != -1){
						int dummy;
						m_VoiceCtrlReqID = GameSystem.Inst.VoiceCtrl.Request(voiceControlID, out dummy, out dummy, m_RequestCueSheetIndex, m_RequestNamedIndex, false);
					}else{
						m_VoiceCtrlReqID = GameSystem.Inst.VoiceCtrl.Request(voiceControlID, out m_RequestCueSheetIndex, out m_RequestNamedIndex, -1, -1, false);
					}
				}
				//----------------------------Public----------------------------
				public bool IsSkipped()
				{
					return m_IsSkipped;
				}
				//=====================================================
				// コールバック.
				//=====================================================
				public void OnClick()
				{
					// Hide, In and Idle come before Out in the enum, so a tap starts the fade-out
					// only if it hasn't started yet; during Out or End the running sequence
					// carries on.
					if(m_LogoStep <= eLogoStep.Idle){
						PlayOutLogo();
					}
					
					m_IsEnd = true;
					m_IsSkipped = true;

					// 音声リクエストがあったらキャンセルしておく
					if(m_VoiceCtrlReqID != -1){
						GameSystem.Inst.VoiceCtrl.StopRequest(m_VoiceCtrlReqID);
						m_VoiceCtrlReqID = -1;
					}
				}

				//=====================================================
				// HELPER.
				//=====================================================
				//----------------------------------------
				// ロゴの再生ステップ.
				//----------------------------------------
				private enum eLogoStep
				{
					Hide = 0,
					In,
					Idle,
					Out,
					End
				}
			}
		}
	}
}
