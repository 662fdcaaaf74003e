/*
 * Handles a menu facility placed on a build point. SetupHandle reads placement values from
 * TownObjListDB, marks the matching build-tree node as building, and binds the character icon
 * controller. Update retries PrepareMain in Init until it succeeds. In Main it moves the icons
 * after a ReFlesh event and runs any menu task. EndStart leads to End, which tears down once no
 * actions remain. A finished touch queues a UI request whose category depends on the menu type.
 */
using UnityEngine;

namespace Star
{
/// <summary>
/// 建築物配置したメニュー施設
/// 施設構築後に初期設置を行い、以降オブジェクトの管理
/// を行う.
/// </summary>
public class TownObjHandleMenu : TownObjModelHandle
{
	public enum eState
	{
		Init,
		Main,
		Sleep,
		EndStart,
		End,
	};

	// Fields...
	public float m_MakerPos;
	private float m_BaseSize;
	private Vector3 m_Offset;
	public bool m_EventActive;			//イベント期間中フラグ
	private BindTownCharaMap m_BindCtrl;	//マップ上の座標キャラアイコン管理
	private bool m_BindPos;
	private ITownMenuAct m_MenuOptionTask;
	public eState m_State;



	/// <summary>
	/// Setups the handle.
	/// </summary>
	/// <returns>The handle.</returns>
	/// <param name="objID">Object I.</param>
	/// <param name="finitbuild">If set to <c>true</c> finitbuild.</param>
	public override void SetupHandle(int objID, int buildPointIndex, long fmanageid, int sortingOrder, byte ftimekey, bool finitbuild)
	{
		int i;
		TownObjectListDB_Param prm;

		// The first table entry is used when no resource ID matches objID.
		prm = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB.m_Params[0];
		for(i=0;i<SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB.m_Params.Length;i++)
		{
			if (SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB.m_Params[i].m_ResourceID==objID)
			{
				prm = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB.m_Params[i];
				break;
			}
		}
		m_MakerPos = prm.m_MarkerPos;
		m_BaseSize = prm.m_BaseSize;
		m_Offset.x = prm.m_OffsetX;
		m_Offset.y = prm.m_OffsetY;
		m_Offset.z = 1.0f;

		// The resource ID is scaled by 100, so ID 12 becomes 1200.
		m_ResourceID = prm.m_ResourceID * 100;
		// Always true here, so PrepareMain skips SetModelToNoActive unless the public flag is
		// cleared before preparation.
		m_EventActive = true;

		TownBuildLinkPoint ref_point;
		ref_point = m_Builder.GetBuildTree().GetBuildMngIDTreeNode(fmanageid, -1);
		if (ref_point != null)
		{
			ref_point.SetBuilding(true);
		}

		// Placement fields are set before base.SetupHandle runs. The icon binding is fetched after
		// it.
		base.SetupHandle(objID, buildPointIndex, fmanageid, sortingOrder, ftimekey, finitbuild);

		m_BindCtrl = m_Builder.GetCharaBind(m_ManageID, true);
		m_BindCtrl.SetLinkBindKey(this.m_Transform, m_LayerID, m_MakerPos);
	}



	/// <summary>
	/// メインのオブジェクト生成.
	/// </summary>
	protected override bool PrepareMain()
	{
		GameObject ref_eff;
		GameObject ref_prefab;

		if ( ! base.PrepareMain())
		{
			return false;
		}

		// The offset's z is fixed at 1. A base size of 1.5 gives a scale of (1.5, 1.5, 1.5).
		m_Obj.transform.localPosition = m_Offset;
		m_Obj.transform.localScale = Vector3.one * m_BaseSize;

		//ヒットコライダ生成
		MakeColliderLink(m_Obj);

		if (m_EventActive == false)
		{
			SetModelToNoActive();
		}

		// Training gets an icon prefab placed m_MakerPos above the handler and parented with its
		// world position kept, and it gets no menu task. Every other type gets a task from
		// TownMenuActCreate.
		if(TownUtility.GetMenuPointEnum(m_BuildAccessID) == eTownMenuType.Traning)
		{
			ref_prefab = m_Builder.GetMenuIcon(eTownMenuType.Traning);
			if (ref_prefab != null)
			{
				ref_eff = GameObject.Instantiate(ref_prefab) as GameObject;
				ref_eff.transform.position = m_Transform.position + Vector3.up*m_MakerPos;
				ref_eff.transform.SetParent(m_Transform,true);
			}
		}
		else
		{
			//メニュー毎の処理機能を生成
			m_MenuOptionTask = TownMenuActCreate.Create(TownUtility.GetMenuPointEnum(m_BuildAccessID), m_Builder);
		}
		return true;
	}


	/// <summary>
	/// 初期構築イベントチェック.
	/// </summary>
	/// <returns><c>true</c>, if build evt was iscompleted, <c>false</c> otherwise.</returns>
	public bool IsCompleteBuildEvt()
	{
		// Always returns false.
		return false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		switch(m_State)
		{
		case eState.Init:
			if(m_IsPreparing)
			{
				// Retried every frame while preparing, until it returns true.
				if (PrepareMain())
				{
					m_State = eState.Main;
				}
			}
			break;

		case eState.Main:
			// Set by ReFlesh, so icon positions are recalculated once per event.
			if (m_BindPos)
			{
				m_BindCtrl.CalcCharaPopIconPos(m_ManageID, m_LayerID, m_MakerPos);
				m_BindPos = false;
			}
			if(m_MenuOptionTask != null)
			{
				m_MenuOptionTask.UpdateMenu(this);
			}
			break;

		case eState.Sleep:
			break;

		case eState.EndStart:
			// EndStart only delays teardown by one frame.
			m_State = eState.End;
			break;

		case eState.End:
			if(m_Action.IsEmpty())
			{
				// base.Destroy is called directly instead of the override, so m_Action is kept and
				// the PakageUpdate call below still has a target.
				base.Destroy();
			}
			break;
		}

		m_Action.PakageUpdate();
	}


	/// <summary>
	/// 破棄処理.
	/// </summary>
	public override void Destroy()
	{
		// m_Action is dropped before base teardown.
		m_Action = null;
		base.Destroy();
	}



	/// <summary>
	/// イベント受信処理.
	/// </summary>
	/// <param name="pact">Pact.</param>
	public override bool RecvEvent(ITownHandleAction pact)
	{
		bool ret = false;
		TownHandleActionMenuMode ref_menu;
		switch (pact.m_Type)
		{
		case eTownEventAct.ReFlesh:
			//Entry Key 情報から座標割り出し
			m_BindPos = true;
			break;

		case eTownEventAct.MenuMode:
			ref_menu = (TownHandleActionMenuMode)pact;
			m_BindCtrl.SetViewActive(ref_menu.m_Mode);
			break;
		}
		// Every event path returns false.
		return ret;
	}

	/// <summary>
	/// イベント未開催のメニュー用の制御.
	/// モデルを非活性で表示する.
	/// 強調色なし
	/// </summary>
	private void SetModelToNoActive()
	{
		MsbHandler[] ref_msb = m_Obj.GetComponentsInChildren<MsbHandler>();
		Color cl = Color.white;
		// Mid grey (0.5, 0.5, 0.5) with alpha 1, applied to every MsbObjectHandler under the
		// model.
		cl.r = cl.g = cl.b = 0.5f;
		for(int i = 0; i < ref_msb.Length; i++)
		{
			int loop = ref_msb[i].GetMsbObjectHandlerNum();
			for (int k = 0; k < loop; k++)
			{
				MsbObjectHandler mhs = ref_msb[i].GetMsbObjectHandler(k);
				mhs.GetWork().m_MeshColor = cl;
			}
		}
	}

	/// <summary>
	/// タッチ判定..
	/// </summary>
	public override bool CalcTouchEvent(eTouchState fstate, TownBuilder pbuilder)
	{
		if (fstate == eTouchState.End)
		{
			TownComUI ptl = new TownComUI(true);
			ptl.m_SelectHandle = this;
			// FreeBuf remains the category for any menu type the switch does not list.
			ptl.m_OpenUI = eTownUICategory.FreeBuf;
			ptl.m_BuildPoint = m_BuildAccessID;

			switch(TownUtility.GetMenuPointEnum(m_BuildAccessID))
			{
			case eTownMenuType.Shop: ptl.m_OpenUI = eTownUICategory.ShopView; break;
			case eTownMenuType.Gacha: ptl.m_OpenUI = eTownUICategory.SummonView; break;
			case eTownMenuType.Quest: ptl.m_OpenUI = eTownUICategory.QuestView; break;
			case eTownMenuType.Edit: ptl.m_OpenUI = eTownUICategory.EditView; break;
			case eTownMenuType.Traning: ptl.m_OpenUI = eTownUICategory.TraningView; break;
			case eTownMenuType.Mission: ptl.m_OpenUI = eTownUICategory.MissionView; break;
			}
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_DECISION_1,1,0);


			pbuilder.StackEventQue(ptl);
		}
	
		return true;
	}
}
}
