/*
 * Walks a terrain model's transform tree to a fixed depth and looks up each node's name in the
 * build-point table. Matching nodes are sorted into build groups, menu points and hit or effect
 * locators, all gathered in one CFieldPointSetUp. PrepareMain runs that walk once base preparation
 * succeeds. For each group it then creates a free-area handler on the group's Area root, gives
 * that root a TownHitNodeState filled with the group's hit and locator entries, and hides roots
 * whose wake-up key exceeds the scene level. Menu points go into the build tree at once, and area
 * points are added later through CallBackFreeArea. OpenArea shows hidden roots again once the
 * scene level reaches their key.
 */
using UnityEngine;
using System.Collections.Generic;
using Star;

namespace Star
{
/// <summary>
/// 地形ハンドラ
/// 配置物の設置点を検知する.
/// </summary>
public class TownObjHandleField : TownObjModelHandle
{
	public enum eBuildType
	{
		Area,
		Menu,
		Home,
	};


	/// <summary>
	/// A node from the walk that received a TownBuildPakage. The constructor never sets m_No, so it
	/// stays 0. PrepareMain and OpenArea compare m_WakeUpKey with the scene level to decide whether
	/// the node is shown.
	/// </summary>
	public class CFieldBuildUpKey
	{
		public GameObject m_Object;
		public TownBuildPakage m_Pakage;
		public int m_No;
		public eTownOption m_Type;
		public int m_WakeUpKey;

		public CFieldBuildUpKey(GameObject pobj, TownBuildPakage pakage, eTownOption ftype, int fkey)
		{
			m_Object = pobj;
			m_Pakage = pakage;
			m_Type = ftype;
			m_WakeUpKey = fkey;
		}
	};

	/// <summary>
	/// Pairs a hit node and a hit model that share an access key inside one group. Either side may
	/// create the entry first, depending on walk order. When only the node side has been seen,
	/// m_Type keeps its default value.
	/// </summary>
	public class CFieldBuildHitKey
	{
		public GameObject m_Node;
		public GameObject m_Model;
		public eTownOption m_Type;
		public int m_AccessKey;

		public CFieldBuildHitKey(eTownOption ftype, int fkey)
		{
			m_Type = ftype;
			m_AccessKey = fkey;
		}

		public CFieldBuildHitKey(int fkey)
		{
			m_AccessKey = fkey;
		}
	};

	public class CFieldLocatorKey
	{
		public Transform m_Trs;
		public eTownOption m_Type;
		public int m_AccessKey;

		public CFieldLocatorKey(Transform pobj, eTownOption ftype, int fkey)
		{
			m_Trs = pobj;
			m_Type = ftype;
			m_AccessKey = fkey;
		}
	};

	/// <summary>
	/// Collects every point that shares one build group number: build nodes, hit pairs and effect
	/// locators.
	/// </summary>
	public class CFieldBuildGroup
	{
		public int m_GroupNo;
		public List<CFieldBuildUpKey> m_Node;
		public List<CFieldBuildHitKey> m_Hit;
		public List<CFieldLocatorKey> m_Loc;

		/// <summary>
		/// カンストラクタ.
		/// </summary>
		/// <param name="fgroupno">Fgroupno.</param>
		public CFieldBuildGroup(int fgroupno)
		{
			m_GroupNo = fgroupno;
			m_Node = new List<CFieldBuildUpKey>();
			m_Hit = new List<CFieldBuildHitKey>();
			m_Loc = new List<CFieldLocatorKey>();
		}

		/// <summary>
		/// Returns the first node of type Area in insertion order, or null when there is none. A
		/// group created only through AddHitNode, AddHitModel or AddGroupEffectPoint has no Area
		/// node.
		/// </summary>
		public CFieldBuildUpKey GetRootNode()
		{
			int i;
			for(i=0;i<m_Node.Count;i++)
			{
				if(m_Node[i].m_Type==eTownOption.Area)
				{
					return m_Node[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Fills the node side of the first hit entry with the same access key, or appends a new
		/// entry with only the node set. For example, if a model with key 3 was recorded first, a
		/// later node with key 3 completes that same entry.
		/// </summary>
		public void CheckLinkHitNode(Transform ptrs, int fkey)
		{
			int i;
			bool flg;

			flg = false;

			for (i=0;i<m_Hit.Count;i++)
			{
				if (m_Hit[i].m_AccessKey==fkey)
				{
					m_Hit[i].m_Node = ptrs.gameObject;
					flg = true;
					break;
				}
			}

			if(flg==false)
			{
				CFieldBuildHitKey p;
				p = new CFieldBuildHitKey(fkey);
				p.m_Node = ptrs.gameObject;
				m_Hit.Add(p);
			}
		}

		/// <summary>
		/// Mirror of CheckLinkHitNode for the model side. It also records the type, which the node
		/// side cannot supply.
		/// </summary>
		public void CheckLinkHitModel(Transform ptrs, eTownOption ftype, int fkey)
		{
			int i;
			bool flg;

			flg = false;

			for (i=0;i<m_Hit.Count;i++)
			{
				if (m_Hit[i].m_AccessKey==fkey)
				{
					m_Hit[i].m_Model = ptrs.gameObject;
					m_Hit[i].m_Type = ftype;
					flg = true;
					break;
				}
			}

			if(flg==false)
			{
				CFieldBuildHitKey p;
				p = new CFieldBuildHitKey(ftype,fkey);
				p.m_Model = ptrs.gameObject;
				m_Hit.Add(p);
			}
		}

		/// <summary>
		/// エフェクトポイントを保持しておく.
		/// </summary>
		/// <param name="ptrs">Ptrs.</param>
		/// <param name="ftype">Ftype.</param>
		/// <param name="fkey">Fkey.</param>
		public void EntryLocaterNode(Transform ptrs, eTownOption ftype, int fkey)
		{
			CFieldLocatorKey p;

			// There is no duplicate check, so two locators with the same key are both kept.
			p = new CFieldLocatorKey(ptrs,ftype,fkey);
			m_Loc.Add(p);
		}
	};


	/// <summary>
	/// Scratch collection that MakeBuildPoint fills. Groups are found by linear search on
	/// m_GroupNo.
	/// </summary>
	public class CFieldPointSetUp
	{
		public List<CFieldBuildGroup> m_BuildNode;
		public List<CFieldBuildUpKey> m_MenuNode;
		public List<CFieldLocatorKey> m_LocNode;

		public CFieldPointSetUp()
		{
			m_BuildNode = new List<CFieldBuildGroup>();
			m_MenuNode = new List<CFieldBuildUpKey>();
			m_LocNode = new List<CFieldLocatorKey>();
		}

		/// <summary>
		/// Clears and drops all three lists. Any later Add or Get call would dereference a null
		/// list, so Release is only called from the handler's Destroy.
		/// </summary>
		public void Release()
		{
			if(m_BuildNode!=null)
			{
				m_BuildNode.Clear();
				m_BuildNode = null;
			}
			if(m_MenuNode!= null)
			{
				m_MenuNode.Clear();
				m_MenuNode = null;
			}
			if(m_LocNode!=null)
			{
				m_LocNode.Clear();
				m_LocNode = null;
			}
		}

		public int GetBuildNum()
		{
			return m_BuildNode.Count;
		}

		/// <summary>
		/// Appends the point to the group with the matching number, or creates that group at the
		/// end of m_BuildNode. Groups therefore appear in the order their first member is met
		/// during the walk.
		/// </summary>
		public void AddBuildPoint(CFieldBuildUpKey ppoint, int fgroupno)
		{
			int i;
			bool flg = false;

			for(i=0;i<m_BuildNode.Count;i++)
			{
				if (m_BuildNode[i].m_GroupNo==fgroupno)
				{
					flg = true;
					m_BuildNode[i].m_Node.Add(ppoint);
					break;
				}
			}

			if(flg==false)
			{
				CFieldBuildGroup p;
				p = new CFieldBuildGroup(fgroupno);
				p.m_Node.Add(ppoint);
				m_BuildNode.Add(p);
			}
		}

		public CFieldBuildGroup GetBuildPoint(int findex)
		{
			// findex is a position in the list, not a group number.
			return m_BuildNode[findex];
		}

		public int GetMenuNum()
		{
			return m_MenuNode.Count;
		}

		public void AddMenuPoint(CFieldBuildUpKey ppoint)
		{
			m_MenuNode.Add(ppoint);
		}

		public CFieldBuildUpKey GetMenuPoint(int findex)
		{
			return m_MenuNode[findex];
		}

		/// <summary>
		/// Uses the same find-or-create search as AddBuildPoint, then hands the hit node to
		/// CheckLinkHitNode.
		/// </summary>
		public void AddHitNode(Transform ptrs, int fgroupno, int flinkid)
		{
			int i;
			bool flg = false;

			for(i=0;i<m_BuildNode.Count;i++)
			{
				if (m_BuildNode[i].m_GroupNo==fgroupno)
				{
					flg = true;
					m_BuildNode[i].CheckLinkHitNode(ptrs,flinkid);
					break;
				}
			}

			if(flg==false)
			{
				CFieldBuildGroup p;
				p = new CFieldBuildGroup(fgroupno);
				p.CheckLinkHitNode(ptrs,flinkid);
				m_BuildNode.Add(p);
			}
		}

		/// <summary>
		/// Uses the same find-or-create search, then hands the hit model and its type to
		/// CheckLinkHitModel.
		/// </summary>
		public void AddHitModel(Transform ptrs, eTownOption ftype, int fgroupno, int flinkid)
		{
			int i;
			bool flg = false;

			for(i=0;i<m_BuildNode.Count;i++)
			{
				if (m_BuildNode[i].m_GroupNo==fgroupno)
				{
					flg = true;
					m_BuildNode[i].CheckLinkHitModel(ptrs,ftype,flinkid);
					break;
				}
			}

			if(flg==false)
			{
				CFieldBuildGroup p;
				p = new CFieldBuildGroup(fgroupno);
				p.CheckLinkHitModel(ptrs,ftype,flinkid);
				m_BuildNode.Add(p);
			}
		}

		/// <summary>
		/// エフェクトポイントを保持しておく.
		/// </summary>
		/// <param name="ptrs">Ptrs.</param>
		/// <param name="ftype">Ftype.</param>
		/// <param name="fgroupno">Fgroupno.</param>
		/// <param name="flinkid">Flinkid.</param>
		public void AddGroupEffectPoint(Transform ptrs, eTownOption ftype, int fgroupno, int flinkid)
		{
			int i;
			bool flg = false;

			// The locator is stored inside its group, so PrepareMain passes it to that group's
			// TownHitNodeState.
			for (i=0;i<m_BuildNode.Count;i++)
			{
				if (m_BuildNode[i].m_GroupNo==fgroupno)
				{
					flg = true;
					m_BuildNode[i].EntryLocaterNode(ptrs,ftype,flinkid);
					break;
				}
			}

			if(flg==false)
			{
				CFieldBuildGroup p;
				p = new CFieldBuildGroup(fgroupno);
				p.EntryLocaterNode(ptrs,ftype,flinkid);
				m_BuildNode.Add(p);
			}
		}

		/// <summary>
		/// エフェクトポイントを保持しておく.
		/// </summary>
		/// <param name="ptrs">Ptrs.</param>
		/// <param name="ftype">Ftype.</param>
		/// <param name="fgroupno">Fgroupno.</param>
		/// <param name="flinkid">Flinkid.</param>
		public void AddEffectPoint(Transform ptrs, eTownOption ftype, int fgroupno, int flinkid)
		{
			CFieldLocatorKey p;

			// Unlike AddGroupEffectPoint, the point goes to the flat m_LocNode list, and fgroupno
			// has no effect on where it is stored.
			p = new CFieldLocatorKey(ptrs,ftype,flinkid);
			m_LocNode.Add(p);
		}
	};

	/// <summary>
	/// 構築ポイント階層構造を処理下ろし処理.
	/// </summary>
	/// <param name="ptrs">Ptrs.</param>
	public static void MakeBuildPoint(Transform ptrs, CFieldPointSetUp pup, int fcnt)
	{
		int i;
		int nm;
		int dbidx;
		TownBuildPakage kpt;

		// fcnt is the remaining depth. With PrepareMain's value of 6, the root is processed at 6
		// and its descendants at 5 down to 0. Children of a depth-0 node get -1 and return at
		// once, so the root plus six levels below it are scanned.
		if (fcnt >= 0)
		{
			/*
			 * 検索キーワードがマッチしない場合は、単なるオブジェクトとして認識するものとする
			 */
			dbidx = TownBuildPointUtil.SearchBuildPointDB(ptrs.name);
			// A negative index means no table entry. The node itself is skipped, but its children
			// are still walked.
			if(dbidx >= 0)
			{
				TownBuildPointDB_Param prm;
				TownBuildPointUtil.GetBuildPointDB(out prm, dbidx);
				// Attach types 0 to 7 are handled. Any other value adds nothing.
				switch(prm.m_AttachType)
				{
				case 0: //設置判定エリア
					kpt = ptrs.gameObject.AddComponent<TownBuildPakage>();
					// Area ID (0,0) is used whatever the access key is. The point is stored as a
					// menu point of type Non, so PrepareMain registers it as a Menu link point,
					// not as an area group. The layer is scaled by ten, so layer 3 gives sorting
					// 30.
					kpt.m_Index = TownUtility.MakeBuildAreaID(0,0);
					kpt.m_Layer = prm.m_Layer * 10;
					// prm is passed by ref and m_WakeUpKey is read afterwards, so the stored key
					// is the value after RepointBuildKey runs.
					TownBuildPointUtil.RepointBuildKey(ref prm, ptrs);
					pup.AddMenuPoint(new CFieldBuildUpKey(ptrs.gameObject,kpt, eTownOption.Non, prm.m_WakeUpKey));
					break;

				case 1: //メニュー用
					kpt = ptrs.gameObject.AddComponent<TownBuildPakage>();
					kpt.m_Index = TownUtility.MakeMenuPointID(prm.m_AccessKey);
					kpt.m_Layer = prm.m_Layer * 10;
					TownBuildPointUtil.RepointBuildKey(ref prm, ptrs);
					pup.AddMenuPoint(new CFieldBuildUpKey(ptrs.gameObject,kpt, eTownOption.System, prm.m_WakeUpKey));
					break;
	
				case 2: //設置用コンポーネント
					kpt = ptrs.gameObject.AddComponent<TownBuildPakage>();
					kpt.m_Index = TownUtility.MakeBuildAreaID(prm.m_AccessKey,0);
					kpt.m_Layer = prm.m_Layer * 10;
					TownBuildPointUtil.RepointBuildKey(ref prm, ptrs);
					// This is the only case that creates a node of type Area, which is what
					// GetRootNode looks for when finding a group's root.
					pup.AddBuildPoint(new CFieldBuildUpKey(ptrs.gameObject, kpt, eTownOption.Area, prm.m_WakeUpKey), prm.m_Group);
					break;

				case 3:
				case 4:
					// Records the hit node by group and access key. The attach type is not kept
					// for 3 or 4.
					pup.AddHitNode(ptrs,prm.m_Group,prm.m_AccessKey);
					break;

				case 5:
				case 6:
					ITownObjectHandler.LinkHitMesh(ptrs);
					// The numeric attach type is cast to eTownOption and stored as the hit entry's
					// type.
					pup.AddHitModel(ptrs, (eTownOption)prm.m_AttachType, prm.m_Group,prm.m_AccessKey);
					break;

				case 7:
					pup.AddGroupEffectPoint(ptrs, (eTownOption)prm.m_AttachType, prm.m_Group, prm.m_AccessKey);
					break;

				}
			}

			// Children are walked after the node itself, in child-index order, so a parent's
			// entries come before its descendants'.
			nm = ptrs.childCount;
			
			for(i=0;i<nm;i++)
			{
				MakeBuildPoint(ptrs.GetChild(i), pup, fcnt-1);
			}
		}
	}


	// Fields...
	private CFieldPointSetUp m_BuildKey;



	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// While m_IsPreparing is set, the only per-frame work is preparation. The result of
		// PrepareMain is not checked here.
		if (m_IsPreparing)
		{
			PrepareMain();
			return;
		}
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public override void Destroy()
	{
		// Clears the collected point lists before base teardown. OnDestroy below only drops the
		// reference.
		if (m_BuildKey!=null)
		{
			m_BuildKey.Release();
			m_BuildKey = null;	
		}
		base.Destroy();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		m_BuildKey = null;	
	}

	/// <summary>
	/// Prepares the main.
	/// メインのオブジェクト生成
	/// </summary>
	protected override bool PrepareMain()
	{
		int i;
		int j;
		int nm;

		TownBuildLinkPoint prt;
		TownBuildPakage ptr;
		CFieldBuildUpKey pt;
		TownObjHandleFree ref_free;
		TownHitNodeState ref_nodestat;
		CFieldBuildGroup ref_grp;

		if ( ! base.PrepareMain())
		{
			return false;
		}

		/*
		 * 建物配置場所をツリー構造に置き換え
		 */
		TownBuildTree mng = m_Builder.GetBuildTree();

		// A fresh set is built on each successful run, and the walk starts at this handler's own
		// transform.
		m_BuildKey = new CFieldPointSetUp();
		MakeBuildPoint(m_Transform,m_BuildKey,6);

		/*
		 * リンクしたハンドラを管理対象にする
		 */

		//建築物設置エリア設定
		int scenelevel = m_Builder.GetSceneLevel();
		nm = m_BuildKey.GetBuildNum();
		for(i=0;i<nm;i++)
		{
			ref_grp = m_BuildKey.GetBuildPoint(i);
			pt = ref_grp.GetRootNode();
			// The root package supplies the build index and layer for the new handler.
			ptr = pt.m_Pakage;
			ref_free = (TownObjHandleFree)ITownObjectHandler.CreateHandler(pt.m_Object,
			                                                               TownUtility.eResCategory.AreaFree,m_Builder);
			// Arguments in order: object ID 0, build point index taken from the package, manage ID
			// -1, sorting order from the package layer, this handler's time key, and initial build
			// set to true.
			ref_free.SetupHandle(0,ptr.m_Index,-1,ptr.m_Layer,m_TimeKey, true);
			// The callback is registered before Prepare. When the free handler's ModelSetUp runs,
			// it passes ptr to CallBackFreeArea.
			ref_free.SetBuildUpCallBack(this.CallBackFreeArea,ptr);
			ref_free.Prepare();
			ptr.SetLinkHandle(ref_free);

			// For example, with wake-up key 3 and scene level 2 the root stays hidden until
			// OpenArea runs at level 3 or above.
			if (pt.m_WakeUpKey > scenelevel)
			{
				pt.m_Object.SetActive(false);
			}

			// The table is sized to the group's hit count. TownObjHandleFree later reads the
			// HitContent entry from this component.
			ref_nodestat = pt.m_Object.AddComponent<TownHitNodeState>();
			ref_nodestat.CreateHitTable(ref_grp.m_Hit.Count);
			for(j=0;j<ref_grp.m_Hit.Count;j++)
			{
				ref_nodestat.AddHitNode(ref_grp.m_Hit[j].m_Model,
				                        ref_grp.m_Hit[j].m_Node,
				                        ref_grp.m_Hit[j].m_Type,
				                        ref_grp.m_Hit[j].m_AccessKey);
			}

			for(j=0;j<ref_grp.m_Loc.Count;j++)
			{
				ref_nodestat.AddLocNode(ref_grp.m_Loc[j].m_Trs,
				                        ref_grp.m_Loc[j].m_Type, 
				                        ref_grp.m_Loc[j].m_AccessKey);
			}
		}


		//メニュー設定
		nm = m_BuildKey.GetMenuNum();
		for(i=0;i<nm;i++)
		{
			pt = m_BuildKey.GetMenuPoint(i);
			ptr = pt.m_Pakage;
			prt = new TownBuildLinkPoint(eBuildPointCategory.Menu);
			prt.m_Object = pt.m_Object;
			prt.m_Pakage = pt.m_Pakage;
			// Menu points are registered immediately as Menu link points, with the package index
			// as their access ID.
			prt.m_AccessID = ptr.m_Index;

			mng.AddBuildPoint(prt);
		}
		
		return true;
	}
	


	/// <summary>
	/// フリーエリア生成時のコールバック.
	/// </summary>
	private void CallBackFreeArea(TownBuildPakage pakage)
	{
		// TownObjHandleFree.ModelSetUp calls this once per free area. It adds that area to the
		// build tree as an Area link point.
		TownBuildLinkPoint prt;

		TownBuildTree mng = m_Builder.GetBuildTree();
		prt = new TownBuildLinkPoint(eBuildPointCategory.Area);
		prt.m_Object = pakage.gameObject;
		prt.m_Pakage = pakage;
		prt.m_AccessID = pakage.m_Index;
		mng.AddBuildPoint(prt);
	}

	/// <summary>
	/// オープン掲示.
	/// </summary>
	public void OpenArea()
	{
		int i;
		int nm;
		CFieldBuildUpKey key;
		CFieldBuildGroup ref_grp;

		int scenelevel = m_Builder.GetSceneLevel();

		//建築物設置エリア設定
		nm = m_BuildKey.GetBuildNum();
		// Only activates roots whose key is at or below the current scene level. It never hides
		// any. m_BuildKey must already have been built by PrepareMain.
		for(i=0;i<nm;i++)
		{
			ref_grp = m_BuildKey.GetBuildPoint(i);
			key = ref_grp.GetRootNode();
			if (key.m_WakeUpKey <= scenelevel)
			{
				key.m_Object.SetActive(true);
			}
		}
	}

}
}
