/*
 * Drives a free building area that the field handler creates. SetupHandle sets the state to Init.
 * The first Update moves to Main, marks the handler available and runs ModelSetUp, which fires the
 * one-shot build callback and takes the HitContent node and model from TownHitNodeState. StepOut
 * and StepIn events turn the HitContent colliders off and back on, passing through Sleep and
 * WakeUp. OpenSelectUI and CloseSelectUI start and end a TownPartsModelMaker action, and a
 * finished touch queues a FreeArea UI request.
 */
using UnityEngine;

namespace Star
{
/// <summary>
/// 建築物配置して利用する自由施設.
/// </summary>
public class TownObjHandleFree : ITownObjectHandler 
{
	public delegate void CallbackBuildUp(TownBuildPakage ppakage);

	/// <summary>
	/// State.
	/// </summary>
	public enum eState
	{
		Init,
		Main,
		Sleep,		//非表示なのでコライダもオフ
		WakeUp,
		EndStart,
		End,
	};

	// Fields...
	public eState m_State;
	public CallbackBuildUp m_CallbackUp;
	/// <summary>
	/// Package handed back to m_CallbackUp. It is cleared once the callback has run.
	/// </summary>
	public TownBuildPakage m_CallBackLine;
	public GameObject m_HitNode;
	public GameObject m_HitModel;


	/// <summary>
	/// Setup the handle.
	/// </summary>
	/// <returns>The handle.</returns>
	/// <param name="objID">Object I.</param>
	/// <param name="finitbuild">If set to <c>true</c> finitbuild.</param>
	public override void SetupHandle(int objID, int buildPointIndex, long fmanageid, int sortingOrder, byte ftimekey, bool finitbuild)
	{
		base.SetupHandle (objID, buildPointIndex, fmanageid, sortingOrder, ftimekey, finitbuild);

		// Init makes the next Update run ModelSetUp.
		m_State = eState.Init;
	}

	

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		switch(m_State)
		{
		case eState.Init:
			m_State = eState.Main;
			m_IsAvailable = true;

			ModelSetUp();
			break;

		case eState.Main:
			break;

		// Sleep returns to Main on the next frame. The colliders stay off because only WakeUp
		// turns them back on.
		case eState.Sleep:
			m_State = eState.Main;
			break;

		case eState.WakeUp:
			m_State = eState.Main;
			ChangeColliderActive(true);
			break;

		case eState.EndStart:
			break;

		case eState.End:
			break;
		}
		// The action package is updated every frame, whatever the state.
		m_Action.PakageUpdate();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		m_HitNode = null;
		m_HitModel = null;
	}



	/// <summary>
	/// Recvs the event.
	/// イベント受信処理.
	/// </summary>
	/// <returns><c>true</c>, if event was recved, <c>false</c> otherwise.</returns>
	/// <param name="pact">Pact.</param>
	public override bool RecvEvent(ITownHandleAction pact)
	{
		ITownPartsAction ref_action;
		switch(pact.m_Type)
		{
		case eTownEventAct.CompleteOpen:
			break;

		case eTownEventAct.OpenSelectUI:
			{
					// Uses the hit node and model that ModelSetUp took from TownHitNodeState,
					// drawn ten above this handler's layer.
					TownPartsModelMaker pp = new TownPartsModelMaker(m_Builder,m_HitNode.transform,m_HitModel, m_LayerID + 10);
					m_Action.EntryAction(pp,0);
			}
			break;

		case eTownEventAct.CloseSelectUI:
			// Marks the running model maker to end. Nothing happens if none is running.
			ref_action = m_Action.GetAction(typeof(TownPartsModelMaker));
			if (ref_action!=null)
			{
				TownPartsModelMaker pp = (TownPartsModelMaker)ref_action;
				pp.SetEndMark();
			}
			break;

		case eTownEventAct.StepIn:
			// Re-enables the component so Update runs. The WakeUp case then restores the
			// colliders.
			m_State = eState.WakeUp;
			this.enabled = true;
			break;

		case eTownEventAct.StepOut:
			m_State = eState.Sleep;
			//コライダを無効にする
			ChangeColliderActive(false);
			break;

		case eTownEventAct.StateChange:
			break;
		}

		// Every event path returns false.
		return false;
	}

	/// <summary>
	/// Changes the collider active.
	/// コライダの非活性化(マスは残す).
	/// </summary>
	/// <param name="factive">If set to <c>true</c> factive.</param>
	private void ChangeColliderActive(bool factive)
	{
		TownHitNodeState ref_state;
		ref_state = this.gameObject.GetComponent<TownHitNodeState>();
		if(ref_state != null)
		{
			// Only HitContent colliders are switched. On reactivation the hit model is linked to
			// the node again.
			ref_state.SetHitActive(eTownOption.HitContent, factive);
			if (factive==true)
			{
				LinkHitToNode(m_HitModel);
			}
		}
	}

	public void SetBuildUpCallBack(CallbackBuildUp pcallback, TownBuildPakage ppakage)
	{
		m_CallbackUp = pcallback;
		m_CallBackLine = ppakage;
	}

	/// <summary>
	/// モデル構築処理.
	/// </summary>
	private void ModelSetUp()
	{
		TownHitNodeState ref_state;

		/*
		 * 構築が完了したらコールバック実行
		 */
		if (m_CallbackUp != null)
		{
			m_CallbackUp(m_CallBackLine);
			m_CallBackLine = null;
			// Both fields are cleared after the call, so the callback fires at most once.
			m_CallbackUp = null;
		}

		ref_state = this.gameObject.GetComponent<TownHitNodeState>();
		if(ref_state != null)
		{
			TownHitNodeState.HitState ref_hit = ref_state.GetHitType(eTownOption.HitContent);
			if(ref_hit != null)
			{
				m_HitNode = ref_hit.m_Node;
				m_HitModel = ref_hit.m_Model;

				LinkHitToNode(m_HitModel);
			}
			// HitContent is switched on and HitBuf off even when no HitContent entry was found.
			ref_state.SetHitActive(eTownOption.HitContent, true);
			ref_state.SetHitActive(eTownOption.HitBuf, false);
		}
	}


	/// <summary>
	/// タッチ判定..
	/// </summary>
	public override bool CalcTouchEvent(eTouchState fstate, TownBuilder pbuilder)
	{
		// Only a finished touch opens the UI and plays the sound. Every state returns true.
		if (fstate == eTouchState.End)
		{
			TownComUI ptl = new TownComUI(true);
			ptl.m_SelectHandle = this;
			ptl.m_OpenUI = eTownUICategory.FreeArea;
			ptl.m_BuildPoint = m_BuildAccessID;
			pbuilder.StackEventQue(ptl);
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_DECISION_1,1,0);
		}
	
		return true;
	}
}
}
