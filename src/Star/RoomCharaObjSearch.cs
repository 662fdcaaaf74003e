/*
 * From the objects active on a floor, collects those next to the character that want an action and
 * pass its check, then picks one at random. The fixed table of fblock slots is reused and cleared
 * at the start of each search.
 */
using UnityEngine;

using System;

namespace Star
{
	//キャラクターが移動し、その後にオブジェクトイベントをするために必要な捜索ルーチンによって必要になるオブジェクト情報.
	public class RoomCharaObjSearch
	{
		public struct SearchObjectHandle
		{
			public IRoomObjectControll	m_Handle;
		}

		private SearchObjectHandle[]	m_SearchTable;
		private int						m_SearchIndex;
		private int						m_SearchNum;
		private int						m_SearchMax;

		public RoomCharaObjSearch( int fblock )
		{
			m_SearchNum = 0;
			m_SearchMax = fblock;
			m_SearchTable = new SearchObjectHandle[m_SearchMax];
			m_SearchIndex = 0;
		}
		
		//情報を削除する.
		public void ClearSearchInfo()
		{
			for( int i = 0 ; i < m_SearchNum; i++ )
			{
				m_SearchTable[i].m_Handle = null;
			}
			m_SearchNum = 0;
			m_SearchIndex = 0;
		}

		public IRoomObjectControll CalcObjectEventFromCurrentPos( RoomBuilder pbuilder ,RoomObjectCtrlChara pbase,int floorid )
		{
			ClearSearchInfo();

			int objnum = pbuilder.GetActiveObjectNum(floorid);
			for( int i = 0; i < objnum; i++ )
			{
				IRoomObjectControll ptarget = pbuilder.GetActiveObjectAt(floorid,i);
				if( ptarget != null )
				{
					//現在のキャラクターポジションからのオブジェクト方向をチェック.
					for( int j = 0 ; j < RoomDefine.ROOM_SEARCH_SIZE ;j++ )
					{
						// Each search direction offset is added to the character's space position;
						// for each object only the first direction whose cell is in range counts.
						int startX = (int)(pbase.BlockData.PosSpaceX+RoomDefine.ROOM_SEARCH_DIR[j].x);
						int startY = (int)(pbase.BlockData.PosSpaceY+RoomDefine.ROOM_SEARCH_DIR[j].y);

						if( ptarget.IsInRange( startX, startY ,j ) )
						{
							//準備中は対象にしない
							//アクションの必要が無い対象は対象にしない
							//チェック条件に入らないのを弾く.
							if( !ptarget.IsPreparing() && ptarget.IsAction() && ptarget.IsCharaCheck(pbase) && m_SearchNum < m_SearchMax  )
							{
								// Once the table is full, further matches are dropped.
								m_SearchTable[m_SearchNum].m_Handle = ptarget;
								m_SearchNum ++;
							}
							// The loop breaks whether or not the object was added, so an object is
							// recorded at most once.
							break;
						}
					}
				}
			}
			if( m_SearchNum > 0 )
			{
				// Integer Random.Range excludes the upper bound, so the index runs from 0 to
				// m_SearchNum - 1.
				m_SearchIndex = UnityEngine.Random.Range(0,m_SearchNum);
				return m_SearchTable[m_SearchIndex].m_Handle;
			}
			return null;
		}
	}
}
