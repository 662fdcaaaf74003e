/*
 * Shows an NPC illustration with surrounding animated UI as a step machine driven from Update:
 * PlayIn or PlayInNpc enters In, PlayOut enters Out, and the steps then advance to Idle and End on
 * their own. In In, Update waits for the illustration to load, starts its in-animation and any
 * voice reserved by PlayInVoice, then fires the callback from SetCompletePlayInCallBack once the
 * illustration reaches its wait state. In Out, it waits until no UI player is still playing out,
 * stops the voice and reaches End, which IsMenuEnd reports. Because of this, the voice and the
 * callback must be registered before the illustration settles.
 */
using UnityEngine;

namespace Star.UI {
	/// <summary>
	/// キャラ表示UI
	/// </summary>
	public class NPCCharaDisplayUI : MenuUIBase {
		/// <summary>
		/// ステップ
		/// </summary>
		private enum eStep {
			Hide = 0,
			In,
			Idle,
			Out,
			End,
		}

		//ステップ
		private eStep m_Step;
		[SerializeField]private AnimUIPlayer[] m_AnimUIPlayerArray;
		[SerializeField]private RectTransform m_OffsetObj;
		[SerializeField]private NpcIllust m_NPCIllust;
		/// <summary>
		/// Holds the last NPC requested through PlayInNpc; PlayOut resets it to None so the same
		/// NPC can be shown again.
		/// </summary>
		private NpcIllust.eNpc m_Current;

		//ポジションリスト * NpcIllust.eNpcと順序一緒にしておく
		private readonly Vector2[] POSITIONS = new Vector2[] {
			new Vector2(0f,0f),
			new Vector2(0f,0f),
			new Vector2(262f, -583f),
			new Vector2(259f, -897f),
			new Vector2(236f, -600f),
			new Vector2(201f, -752f),
			new Vector2(306f, -651f),//17_0_2
			new Vector2(0f,0f),
		};

		//演出終了後のコールバック
		private System.Action m_OnCompletePlayIn;
		
		//開始時にボイスを再生するか
		private bool m_IsReserveVocieCtrl;

		//ボイスコントロール
		private eSoundVoiceControllListDB m_VoiceCtrl;
		/// <summary>
		/// A value of -1 means no voice request has been made; otherwise this holds the handle from
		/// VoiceCtrl.Request so the voice can be stopped.
		/// </summary>
		private int m_VoiceReq = -1;

		/// <summary>
		/// 終了時のコールバック登録
		/// </summary>
		/// <param name="action">再生終了後のコールバック</param>
		public void SetCompletePlayInCallBack(System.Action action){
			m_OnCompletePlayIn = action;
		}

		/// <summary>
		/// 演出開始時に再生するボイスを登録
		/// </summary>
		/// <param name="voiceCtrl">記録したいvoice名</param>
		public void PlayInVoice(eSoundVoiceControllListDB voiceCtrl){
			// Only reserves the voice; the In step plays it when the illustration starts animating
			// in, then clears the reservation.
			m_IsReserveVocieCtrl = true;
			m_VoiceCtrl = voiceCtrl;
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup() {
			// ゲームシステムが利用可能か確認
			if(SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable()) {
				// Only logs and returns; no other setup follows.
				Debug.LogError("GameSystem is failed.");
				return;
			}			
		}

		/// <summary>
		/// SortOrder系の登録
		/// </summary>
		/// <param name="sortOrder">登録するソートオーダーの番号Id(UIDefine.cs参照)</param>
		/// <param name="offset">登録するソートオーダーを引いた差分値</param>
		public void SetSortOrder(UIDefine.eSortOrderTypeID sortOrder, int offset) {
			// Needs a FixSortOrder component on the same object.
			GetComponent<FixSortOrder>().SetSortOrder(sortOrder, offset);
		}

		/// <summary>
		/// 更新
		/// </summary>
		void Update() {
			// m_Step starts at Hide, the enum's zero value, so nothing happens until PlayIn moves
			// the display to In.
			switch(m_Step) {
				case eStep.Hide: {
					//必要無し
				}
				break;

				case eStep.In: {
					//立ち絵の準備完了とともに再生させる、同時にボイス再生も必要なら

					//立ち絵の作成が完了次第再生させる
					if( m_NPCIllust.IsDoneLoad() == true ){
						//立ち絵のプレイヤー
						AnimUIPlayer l_IllustPlayer = m_NPCIllust.GetComponent<AnimUIPlayer>();
						//立ち絵のプレイヤーのステートがHideかOutなら演出開始
						if( l_IllustPlayer.State == AnimUIPlayer.STATE_HIDE ||  l_IllustPlayer.State == AnimUIPlayer.STATE_OUT){
							l_IllustPlayer.PlayIn();

							//ボイスを再生させるか
							if( m_IsReserveVocieCtrl == true ){
								//既にボイスが再生されてた場合は停止させる
								if( m_VoiceReq != -1 ){
									// A voice from an earlier show is stopped first, so the old
									// and new voices do not overlap.
									SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.StopRequest( m_VoiceReq );
								}
								
								m_VoiceReq = SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request( m_VoiceCtrl, true );
								m_IsReserveVocieCtrl = false;
							}
						}

						if( l_IllustPlayer.State == AnimUIPlayer.STATE_WAIT ){
							// The callback runs before the step leaves In, so it fires on the
							// first frame the illustration reaches its wait state.
							m_OnCompletePlayIn.Call();
							
							// 遷移する
							ChangeStep(eStep.Idle);
						}
					}
				}
				break;

				case eStep.Idle: {
					//必要無し
				}
				break;

				case eStep.Out: {
					// 終了チェック
					bool l_isEnd = true;
					// The step ends when no UI player in the array is still in STATE_OUT; the
					// illustration's own player is not checked here.
					for( int i = 0; i < m_AnimUIPlayerArray.Length; ++ i) {
						if(m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT) {
							l_isEnd = false;
							break;
						}
					}

					if(l_isEnd) {
						// ボイスを停止する
						if( m_VoiceReq != -1 ){
							SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.StopRequest( m_VoiceReq );
						}

						// Clears any voice that was reserved but never played, so it does not
						// carry over into the next show.
						m_IsReserveVocieCtrl = false;

						// 遷移する
						ChangeStep(eStep.End);
					}
				}
				break;
					
				case eStep.End: {
					//必要無し
				}
				break;
			}
		}

		/// <summary>
		/// ステップ切り替え
		/// </summary>
		/// <param name="step">遷移したいステップ</param>
		private void ChangeStep(eStep step) {
			m_Step = step;

			switch(m_Step) {
				case eStep.Hide: {
					SetEnableInput(false);
					// Hide also deactivates the object, while End leaves it active with input off.
					gameObject.SetActive(false);
				}
				break;

				case eStep.In: {
					gameObject.SetActive(true);
					SetEnableInput(false);
				}
				break;
					
				case eStep.Idle: {
					gameObject.SetActive(true);
					// Idle is the only step that enables input.
					SetEnableInput(true);
				}
				break;

				case eStep.Out: {
					gameObject.SetActive(true);
					SetEnableInput(false);
				}
				break;
			
				case eStep.End: {
					SetEnableInput(false);
				}
				break;
			}
		}
		
		/// <summary>
		/// 演出開始
		/// </summary>
		public override void PlayIn() {
			ChangeStep(eStep.In);
			
			for(int i = 0; i < m_AnimUIPlayerArray.Length; ++ i) {
                m_AnimUIPlayerArray[i].PlayIn();
			}
		}

		/// <summary>
		/// キャラを設定
		/// それぞれに当てはまる立ち絵の立ち位置を登録しています
		/// </summary>
		/// <param name="npc">キャラ</param>
		public void PlayInNpc(NpcIllust.eNpc npc) {
			if(m_Current == npc) {
				return;
			}
			
			m_Current = npc;
			// The old illustration is destroyed and its player hidden, so the In step finds
			// STATE_HIDE and plays the new one in once it loads.
			m_NPCIllust.Destroy();
			m_NPCIllust.GetComponent<AnimUIPlayer>().Hide();
			m_NPCIllust.Apply(npc);
			m_NPCIllust.GetComponent<RectTransform>().localScale = Vector3.one;

			// 座標を指定
			if(POSITIONS[(int)npc].x != 0f){
				// An x of zero marks an NPC without a fixed position, and for it the offset keeps
				// its previous position; for example, index 2 moves the offset to (262, -583).
				m_OffsetObj.anchoredPosition = GetFixedPosition(npc);
			}

			PlayIn();
		}

		/// <summary>
		/// 立ち絵個別の立ち位置をリターン
		/// </summary>
		/// <param name="npc">欲しい立ち絵</param>
		/// <returns>要求した立ち絵の立ち位置</returns>
		public Vector2 GetFixedPosition( NpcIllust.eNpc npc ){
			return POSITIONS[(int)npc];
		}

		/// <summary>
		/// 演出終了
		/// </summary>
		public override void PlayOut() {
			m_Current = NpcIllust.eNpc.None;
			ChangeStep(eStep.Out);
			
			for(int i = 0; i < m_AnimUIPlayerArray.Length; ++ i) {
                m_AnimUIPlayerArray[i].PlayOut();
			}
			
			m_NPCIllust.GetComponent<AnimUIPlayer>().PlayOut();
		}

		/// <summary>
		/// メニューが終了したか(外部使用)
		/// </summary>
		/// <returns></returns>
		public override bool IsMenuEnd() {
			return (m_Step == eStep.End);
		}

		/// <summary>
		/// メニューが待機か(外部使用)
		/// </summary>
		/// <returns></returns>
		public bool IsIdle() {
			return (m_Step == eStep.Idle);
		}
	}
}
