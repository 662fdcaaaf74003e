/*
 * Maps an animation kind, step and facing to a clip name. Each RoomAnimAccessKey in m_BodyMap
 * carries a hashed access key and a name array indexed as step*2 plus direction. SetMarkingGroup
 * chooses the entry that GetAnimeGroup reads, and falls back to entry 0.
 */
using UnityEngine;

namespace Star
{
	public class IRoomPartsAction
	{
		public eRoomPartsAction			m_Type;
		public uint		m_UID;
		public bool		m_Active;

		public IRoomPartsAction()
		{}

		/// <summary>
		/// パーツアニメーション時の更新計算
		/// </summary>
		public virtual bool PartsUpdate()
		{
			return false;
		}

		/// <summary>
		/// パーツアニメーション時の強制キャンセル
		/// </summary>
		public virtual void PartsCancel()
		{}
	}

	/// <summary>
	/// アクセスキャラテーブル
	/// </summary>
	public class RoomAnimAccessMap
	{
		public RoomAnimAccessKey[]	m_BodyMap;
		public int					m_MarkingID;

		public RoomAnimAccessMap()
		{}

		/// <summary>
		/// 汎用検索
		/// </summary>
		public string GetAnimeKey(RoomDefine.eAnim fanim , CharacterDefine.eDir fdir )
		{
			if(fanim < RoomDefine.eAnim.Max )
			{
				return m_BodyMap[(int)fanim].m_KeyName[ (int)fdir ];
			}
			return m_BodyMap[0].m_KeyName[ (int)fdir ];
		}

		/// <summary>
		/// ステップ検索
		/// </summary>
		public string GetAnimeStep(RoomDefine.eAnim fanim , int fstep, CharacterDefine.eDir fdir )
		{
			if(fanim < RoomDefine.eAnim.Max )
			{
				return m_BodyMap[(int)fanim].m_KeyName[ fstep * 2 + (int)fdir ];
			}
			return m_BodyMap[0].m_KeyName[ fstep * 2 + (int)fdir ];
		}

		/// <summary>
		/// グループキー検索
		/// </summary>
		public string GetAnimeGroup( int fstep, CharacterDefine.eDir fdir )
		{
			int cnt = fstep * 2 + (int)fdir;
			// Short tables fall back to slot 0. In a two-slot entry, step 1 gives index 2 or 3,
			// which is out of range, so the first name is returned.
			if(m_BodyMap[ m_MarkingID].m_KeyName.Length <= cnt)
			{
				cnt = 0;
			}
			return m_BodyMap[ m_MarkingID ].m_KeyName[ cnt ];
		}

		/// <summary>
		/// 設定用
		/// </summary>
		public void SetMarkingGroup( RoomDefine.eAnim fanim )
		{
			m_MarkingID = 0;
			// The enum's name is hashed with the same CRC32 that is applied to the tag sheet's row
			// names, so it matches only a row that carries that exact name; with no match the
			// marking stays at entry 0.
			uint humming = CRC32.Calc(fanim.ToString());
			int cnt;
			for( cnt = 0;cnt < m_BodyMap.Length;cnt++)
			{
				if(m_BodyMap[cnt].m_AccessKey == humming )
				{
					m_MarkingID = cnt;
					break;
				}
			}
		}

		public void SetMarkingGroup( uint fgroup )
		{
			m_MarkingID = 0;
			for( int cnt = 0;cnt < m_BodyMap.Length;cnt++)
			{
				if(m_BodyMap[cnt].m_AccessKey == fgroup )
				{
					m_MarkingID = cnt;
					break;
				}
			}
		}
	}

	/// <summary>
	/// アクションキーデータの定義
	/// </summary>
	public class RoomAcitionWakeUp
	{
		public RoomCharaActMode.eMode	m_Key;
		public RoomWakeUpKey[]	m_Table;
		public RoomAcitionWakeUp(){}
	}

}
