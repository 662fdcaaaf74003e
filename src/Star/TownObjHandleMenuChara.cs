/*
 * Drives a character model linked to a menu facility. SetUpChara takes a general character object,
 * adds a TownCharaModel at 0.75 times the given size, parents it, prepares and plays motion 0.
 * DestroyRequest detaches the handler and starts the end sequence. That sequence plays motion 2
 * and destroys the object once the motion finishes. MovePos events move the character and raise
 * its layer by ten, and a finished touch on a Traning character queues the training view.
 */
using UnityEngine;

namespace Star
{
/// <summary>
/// メニュー施設に連動して動作するキャラハンドラ.
/// 光やエフェクトを用いる.
/// </summary>
public class TownObjHandleMenuChara : ITownObjectHandler 
{
	/// <summary>
	/// メニュー施設と連動するタイプ.
	/// </summary>
	public enum eMenuType
	{
		Non,
		Traning,
	};

	private enum eState
	{
		Init,
		Main,
		Sleep,
		EndStart,
		End,
	};

	//Field...
	private TownCharaModel m_CharaIcons;
	private GameObject m_RenderObject;
	private eMenuType m_MenuType;


	private eState m_State;


	public TownCharaModel GetModel()
	{
		return m_CharaIcons;
	}

	/// <summary>
	/// 設置時の処理.
	/// </summary>
	public void SetUpChara(long fmngid,float fsize, eMenuType ftype)
	{
		m_State = eState.Init;
		m_ManageID = fmngid;
		m_MenuType = ftype;

		m_RenderObject = m_Builder.GetGeneralObj(eTownObjectType.CHARA_MODEL);
		m_CharaIcons = m_RenderObject.AddComponent<TownCharaModel>();
		// A size of 2 gives a model scale factor of 1.5.
		m_CharaIcons.SetCharaModel(this, m_ManageID, 0.75f*fsize, Vector3.zero);
		m_RenderObject.transform.SetParent(m_Transform,false);

		// PrepareMain moves Init to Main only when base preparation succeeds.
		Prepare();
		m_CharaIcons.PlayMotion(0);

		m_RenderObject.SetActive(true);
	}


	protected override bool PrepareMain()
	{
		bool ret = false;
		if (base.PrepareMain())
		{
			ret = true;
			m_State = eState.Main;
		}
		return ret;
	}

	public override void DestroyRequest()
	{
		// The world position is saved and reapplied around the unparenting, so the character stays
		// where it was.
		Vector3 ps = m_Transform.position;
		m_Transform.SetParent(null, true);
		m_Transform.position = ps;
		m_State = eState.EndStart;
	}


	public override void Destroy()
	{
		if(m_RenderObject!=null)
		{
			m_Builder.ReleaseCharaMarker(m_RenderObject);
			m_RenderObject = null;
		}
		base.Destroy();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		
		// Actions are updated before the state switch every frame.
		m_Action.PakageUpdate();

		switch(m_State)
		{
		case eState.Init:
			if(m_IsPreparing)
			{
				PrepareMain();
			}
			break;
		case eState.Main:
			break;

		case eState.Sleep:
			break;

		case eState.EndStart:
			m_CharaIcons.PlayMotion(2);
			m_State = eState.End;
			break;

		case eState.End:
			// Waits until motion 2 ends. It then releases the marker and removes the GameObject.
			if ( ! m_CharaIcons.IsPlaying(2))
			{
				Destroy();
				GameObject.Destroy(this.gameObject);
			}
			break;
		}
	}

	/// <summary>
	/// Recvs the event.
	/// イベント受信処理.
	/// </summary>
	/// <returns><c>true</c>, if event was recved, <c>false</c> otherwise.</returns>
	/// <param name="pact">Pact.</param>
	public override bool RecvEvent(ITownHandleAction pact)
	{
		bool ret = false;
		TownHandleActionMovePos ref_pact;

		switch (pact.m_Type)
		{
		case eTownEventAct.MovePos:
			ref_pact = (TownHandleActionMovePos)pact;
			MovePosition(ref_pact.m_MovePos, ref_pact.m_LayerID);
			break;
		}
		// Every event path returns false.
		return ret;
	}


	/// <summary>
	/// Moves the position.
	/// </summary>
	/// <param name="ftarget">Ftarget.</param>
	private void MovePosition(Vector3 ftarget, int flayerid)
	{
		// If a position tween is running, it is redirected with 0.01. Otherwise the handler jumps
		// straight to the target.
		TownPartsTweenPos ref_move =  (TownPartsTweenPos)m_Action.GetAction(typeof(TownPartsTweenPos));
		if(ref_move != null)
		{
			ref_move.ChangePos(ftarget, 0.01f);
		}
		else
		{
			m_Transform.localPosition = ftarget;
		}
		m_CharaIcons.ChangeLayer(flayerid + 10);
	}

	/// <summary>
	/// Binds the fade.
	/// </summary>
	/// <param name="parent">Parent.</param>
	private void BindFade(Transform parent, int flayerid)
	{
		// A null parent detaches the character, plays motion 2 and enters Sleep, which Update
		// leaves unchanged. A non-null parent only updates the layer.
		if(parent == null)
		{
			m_Transform.SetParent(null, true);
			m_CharaIcons.PlayMotion(2);
			m_State = eState.Sleep;
		}
		m_CharaIcons.ChangeLayer(flayerid + 10);
	}

	/// <summary>
	/// タッチ判定..
	/// </summary>
	public override bool CalcTouchEvent(eTouchState fstate, TownBuilder pbuilder)
	{
		if (fstate == eTouchState.End)
		{
			// Only the Traning type opens a UI. Every path returns true.
			switch(m_MenuType)
			{
			case eMenuType.Traning:
				{
					TownComUI ptl = new TownComUI(true);
					ptl.m_SelectHandle = this;
					ptl.m_OpenUI = eTownUICategory.CharaTraningView;
					pbuilder.StackEventQue(ptl);
				}
				break;
			}
		}
	
		return true;
	}

}
}
