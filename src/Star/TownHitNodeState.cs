/*
 * Holds a town object's hit entries: model and hit-node pairs tagged with an option type and a
 * key, plus location nodes tagged the same way. CreateHitTable must run before any Add call, since
 * it allocates both tables. AddHitNode writes into a fixed array of the given size, while location
 * nodes go into a growing list. Each lookup scans in insertion order and returns the first match,
 * or null when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
	public class TownHitNodeState : MonoBehaviour
	{	//タウンで使うヒット
		[System.Serializable]
		public class HitState
		{
			public GameObject	m_Model;	//もでるの位置
			public GameObject	m_Node;		//ヒットの位置
			public eTownOption	m_Type;		//何のモデルか
			public int			m_HitKey;	//何の種類のモデルかauto~というデータの対応のため
		}

		public HitState[]					m_Table;	//情報table
		public int							m_TableNum;	//個数
		public List<LocState>				m_LocTable;	//場所によって与える

		public class LocState
		{
			public Transform	m_Node;		//場所の位置
			public eTownOption	m_Type;		//どこの場所か
			public int			m_Key;		//auto~というデータとの対応
		}

		//テーブルを作成
		public void CreateHitTable(int fmax)
		{
			m_Table = new HitState[fmax];
			m_TableNum = 0;
			m_LocTable = new List<LocState>();
		}
		//なんでこのモデルがひっかかるか登録
		public void AddHitNode(GameObject pmodel, GameObject ptrs, eTownOption ftype, int fkey)
		{

			// Callers must stay within the fmax given to CreateHitTable, because m_TableNum is
			// used directly as the next slot.
			m_Table[m_TableNum] = new HitState();
			m_Table[m_TableNum].m_Model = pmodel;
			m_Table[m_TableNum].m_Node = ptrs;
			m_Table[m_TableNum].m_Type = ftype;
			m_Table[m_TableNum].m_HitKey = fkey;
			m_TableNum++;

		}
		//場所と対応する処理があれば、登録
		public void AddLocNode(Transform ptrs, eTownOption ftype, int fkey)
		{
			LocState zp = new LocState();
			zp.m_Node = ptrs;
			zp.m_Type = ftype;
			zp.m_Key = fkey;

			m_LocTable.Add(zp);
		}
		//キーの対応した、モデルの取得
		public GameObject GetHitNode(int fkey)
		{
			int zi;
			for (zi = 0; zi < m_TableNum; zi++)
			{
				//対応するのをみつける
				if (m_Table[zi].m_HitKey == fkey)
				{
					return m_Table[zi].m_Model;
				}
			}
			return null;
		}
		//指定桑のHitStateの取得
		public HitState GetHitType(eTownOption ftype)
		{
			int zi;
			for (zi = 0; zi < m_TableNum; zi++)
			{
				if (m_Table[zi].m_Type == ftype)
				{
					return m_Table[zi];
				}
			}
			return null;
		}
		//指定したのをアクティブにする
		public void SetHitActive(eTownOption ftype, bool factive)
		{
			int zi;
			// Unlike the Get methods, this changes every entry with the given type, not just the
			// first one.
			for (zi = 0; zi < m_TableNum; zi++)
			{
				if (m_Table[zi].m_Type == ftype)
				{
					m_Table[zi].m_Model.SetActive(factive);
				}
			}
		}

		//場所の位置を変えるときに呼ぶ
		public Transform GetLocNode(int fkey)
		{
			int zi;
			for (zi = 0; zi < m_LocTable.Count; zi++)
			{
				if (m_LocTable[zi].m_Key == fkey)
				{
					return m_LocTable[zi].m_Node;
				}
			}
			return null;
		}
	}
}
