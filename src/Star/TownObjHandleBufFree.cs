/*
 * Handles one free "buf" or "content" point created by the area handler. SetupLink gives it no
 * object or manage ID (both -1), its build point ID and its hit node, and makes it available.
 * StepOut hides the hit node and sets Sleep. The next Update then switches off any TownPartsMaker,
 * goes back to Main and disables the component. StepIn sets WakeUp and re-enables the component,
 * and the next Update shows the hit node again. A finished touch queues the FreeBuf UI for this
 * point and plays a decision sound.
 */
using UnityEngine;

namespace Star
{
	//------------------------------------------------------
	// おかぬし家ハンドルオブジェクト
	//------------------------------------------------------
	public class TownObjHandleBufFree : ITownObjectHandler
	{
		/// <summary>
		/// EndStart waits one frame before End, and End destroys the object. Sleep and WakeUp are
		/// both one-shot states that return to Main.
		/// </summary>
		public enum eState
		{
			Init,
			Main,
			Sleep,
			WakeUp,

			EndStart,
			End,
		}
		
		GameObject m_HitNode;
		public eState m_State;

		/// <summary>
		/// ハンドルのリンクセットアップ
		/// </summary>
		public void SetupLink( int buildPointIndex, GameObject phitnode )
		{
			m_ObjID = -1;
			m_ManageID = -1L;
			m_BuildAccessID = buildPointIndex;
			m_HitNode = phitnode;
			// The hit node is linked before the handle is marked available.
			LinkHitToNode(m_HitNode);
			m_IsAvailable = true;
		}

		void Update()
		{
			switch(m_State){
			case eState.Init:
				m_State = eState.Main;
				break;
			case eState.Main:
				break;
			case eState.Sleep:
				m_State = eState.Main;
				// The running maker is found by its type and only deactivated. Disabling the
				// component below stops Update until StepIn re-enables it, though PakageUpdate
				// still runs on this frame.
				ITownPartsAction tmpaction = m_Action.GetAction( typeof(TownPartsMaker) );
				if( tmpaction != null ){
					tmpaction.m_Active = false;
				}
				this.enabled = false;
				break;
			case eState.WakeUp:
				m_HitNode.SetActive(true);
				m_State = eState.Main;
				break;
			case eState.EndStart:
				m_State = eState.End;
				break;
			case eState.End:
				Destroy();
				break;
			}
			m_Action.PakageUpdate();
		}

		/// <summary>
		/// オブジェクトの削除
		/// </summary>
		public override void DestroyRequest()
		{
			m_State = eState.EndStart;
			// The hit node is hidden at once, while the object is destroyed two Updates later.
			m_HitNode.SetActive(false);
		}

		/// <summary>
		/// おかぬし家へのイベント
		/// </summary>
		/// <param name="pact"></param>
		public override bool RecvEvent(ITownHandleAction pact)
		{
			switch(pact.m_Type){
			case eTownEventAct.CompleteOpen:	// 建築と解除準備伝達
				break;

			case eTownEventAct.OpenSelectUI: // 選択UIの選択時アクション
				{
					TownPartsMaker tmpclass = new TownPartsMaker( m_Builder, m_Transform, m_HitNode, m_LayerID + 10 );
					m_Action.EntryAction(tmpclass, 0);
				}
				break;
			case eTownEventAct.CloseSelectUI: // 選択UIの閉じるアクション
				{
					ITownPartsAction tmppts = m_Action.GetAction(typeof(TownPartsMaker));
					if( tmppts != null){
						TownPartsMaker tmpmm = (TownPartsMaker)tmppts;
						tmpmm.SetEndMark();
					}
				}break;
			case eTownEventAct.StepIn:	// カメラ補間動作
				m_State = eState.WakeUp;
				this.enabled = true;
				break;
			case eTownEventAct.StepOut:	// カメラ補間動作
				m_State = eState.Sleep;
				m_HitNode.SetActive(false);
				break;
			// StateChange hides the hit node but leaves the state unchanged.
			case eTownEventAct.StateChange:
				m_HitNode.SetActive(false);
				break;

			default:
				break;
			}
			// Returns false for every event.
			return false;
		}

		/// <summary>
		/// おかぬし家のタッチイベント
		/// </summary>
		/// <param name="pself"></param>
		public override bool CalcTouchEvent(eTouchState fstate, TownBuilder pbuilder)
		{
			if( fstate == eTouchState.End ){
				TownComUI tmpui = new TownComUI(true);
				tmpui.m_SelectHandle = this;
				tmpui.m_OpenUI = eTownUICategory.FreeBuf;
				tmpui.m_BuildPoint = m_BuildAccessID;
				pbuilder.StackEventQue(tmpui);
				// The sound plays only when a touch ends, together with queuing the UI.
				SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.SYS_DECISION_1, 1.0f, 0, -1, -1 );

			}

			return true;
		} 
	}
}
