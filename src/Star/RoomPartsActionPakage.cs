/*
 * Holds up to eight running room-part actions, at most one per concrete type, and drives them each
 * frame. PakageUpdate calls PartsUpdate on every entry, drops those that return false, and shifts
 * the rest down so slots 0 to m_Num-1 stay filled in entry order. CancelAction and Release stop
 * the actions through PartsCancel; Release also discards the table.
 */
using UnityEngine;

namespace Star
{
public class RoomPartsActionPakage
{
	const int	cMax = 8;
	public int	m_Num;
	public IRoomPartsAction[]	m_Table;

	public RoomPartsActionPakage()
	{
		m_Table = new IRoomPartsAction[ cMax ];
	}

	/// <summary>
	/// An action whose type is already present replaces the old one in its slot, and fuid is not
	/// assigned to it. An action of a new type is appended with fuid only while fewer than eight
	/// are held; otherwise it is dropped.
	/// </summary>
	public void EntryAction( IRoomPartsAction paction, uint fuid=0 )
	{
		bool	bflag;

		System.Type	stype = paction.GetType();

		bflag = false;
		for( int i=0;i<m_Num;i++ ) {
			if ( m_Table[i].GetType() == stype ) {
				m_Table[i] = null;
				m_Table[i] = paction;
				bflag = true;
				break;
			}
		}
		if ( bflag == false ) { //	新規エントリー:最大数を超えてるときはエントリーしない
			if ( m_Num < cMax ) {
				m_Table[m_Num] = paction;
				paction.m_UID = fuid;
				m_Num++;
			}
			else {
				paction = null;
			}
		}
	}

	//	uidで検索
	public IRoomPartsAction GetAction( uint fuid )
	{
		IRoomPartsAction	paction=null;
		for( int i=0;i<m_Num;i++ ) {
			if ( m_Table[i].m_UID == fuid ) {
				paction = m_Table[i];
				break;
			}
		}
		return paction;
	}
	//	Executersの型！
	public IRoomPartsAction GetAction( System.Type ftype )
	{
		IRoomPartsAction	paction=null;
		for( int i=0;i<m_Num;i++ ) {
			if ( m_Table[i].GetType() == ftype ) {
				paction = m_Table[i];
				break;
			}
		}
		return paction;
	}

	//	実行状況をテーブルに反映
	public void PakageUpdate()
	{
		int	ni,count;
		int	spos;
		spos = 0;

		for( ni=0;ni<m_Num;ni++ ) {
			//	削除
			if ( m_Table[ni].PartsUpdate() == false ) {
				m_Table[ni] = null;
				spos++;
			}
		}

		//	アクティブじゃないのを詰める
		if ( spos != 0 ) {
			ni = 0;
			// Each hole pulls all later entries down one slot, and ni stays put so the entry moved
			// into it is checked next.
			while( ni < m_Num ) {
				if ( m_Table[ni] == null ) {
					for( count=ni+1;count < m_Num;count++ ) {
						m_Table[count-1] = m_Table[count];
					}
					m_Num--;
					m_Table[m_Num] = null;
				}
				else {
					ni++;
				}
			}
		}
	}

	//	アクションを停止させる
	public void CancelAction()
	{
		for( int i=0;i<m_Num;i++ ) {
			m_Table[i].m_Active = false;
			m_Table[i].PartsCancel();
			m_Table[i] = null;
		}
		m_Num = 0;
	}
	//	最後にポインタをクリア
	public void Release()
	{
		for( int i=0;i<cMax;i++ ) {
			if ( m_Table[i] != null ) {
				m_Table[i].PartsCancel();
			}
			m_Table[i] = null;
		}
		m_Table = null;
	}
}
}
