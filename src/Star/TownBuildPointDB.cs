/*
 * Holds build point rows in a ScriptableObject asset and reaches them through one static
 * TownBuildPointUtil instance. DatabaseSetUp must run before the static lookups, which all read
 * ms_BuildPointDB without checking it; DatabaseRelease drops the instance so setup can run again.
 */
using System;
using UnityEngine;
using Star.UI.Town;

namespace Star
{
	public class TownBuildPointDB: ScriptableObject
	{
		public TownBuildPointDB_Param[] m_Params;
	}

	public class TownBuildPointUtil : IDataBaseResource
	{
		private TownBuildPointDB m_DB;

		/// <summary>
		/// 建築ポイントのデータベース
		/// </summary>
		public static TownBuildPointUtil ms_BuildPointDB = null;

		/// <summary>
		/// 接続処理
		/// </summary>
		/// <param name="pdataobj"></param>
		public override void SetUpResource(UnityEngine.Object pdataobj)
		{
			// If the loaded object is not a TownBuildPointDB, m_DB ends up null.
			m_DB = pdataobj as TownBuildPointDB;
		}
			
		/// <summary>
		/// データベースのセットアップ
		/// </summary>
		public static void DatabaseSetUp()
		{
			if( ms_BuildPointDB == null )
			{
				ms_BuildPointDB = new TownBuildPointUtil();
				ms_BuildPointDB.LoadResInManager("Prefab/Town/Option/TownBuildPointDB", ".asset");
			}
		}

		/// <summary>
		/// データベースがロードされているか
		/// </summary>
		public static bool IsSetUp()
		{
			return ms_BuildPointDB.m_Active;
		}

		/// <summary>
		/// データベースの解放
		/// </summary>
		public static void DatabaseRelease()
		{
			if( ms_BuildPointDB != null )
			{	
				ms_BuildPointDB.Release();
			}

			ms_BuildPointDB = null;
		}

		/// <summary>
		/// ID検索
		/// </summary>
		/// <param name="fname"></param>
		/// <returns></returns>
		public static int SearchBuildPointDB( string fname ){
			// Linear search by m_MakeID; the first match wins, and -1 means no row has that ID.
			for( int i=0; i<ms_BuildPointDB.m_DB.m_Params.Length; i++)
			{
				if( ms_BuildPointDB.m_DB.m_Params[i].m_MakeID == fname ){
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// ビルド用の建築ポイントデータの取得
		/// </summary>
		/// <param name="param"></param>
		/// <param name="findex"></param>
		public static void GetBuildPointDB( out TownBuildPointDB_Param param, int findex )
		{
			param = ms_BuildPointDB.m_DB.m_Params[findex];
		}

		/// <summary>
		/// 紐付けし直し
		/// </summary>
		/// <param name="param"></param>
		/// <param name="ptrs"></param>
		public static void RepointBuildKey(ref TownBuildPointDB_Param param,Transform	ptrs )
		{
			Vector3 ppoint = ptrs.localPosition;
			// The layer goes into z; the offsets replace x and y only when non-zero. Example:
			// local position (3, 4, 0) with layer 2 and offsets (0, 5) becomes (3, 5, 2).
			ppoint.z = param.m_Layer;
			
			if( param.m_ObjOffsetX != 0 ){
				ppoint.x = param.m_ObjOffsetX;
			}
			if( param.m_ObjOffsetY != 0 ){
				ppoint.y = param.m_ObjOffsetY;
			}
			ptrs.localPosition = ppoint;
		}
	}
}
