/*
 * Holds one shared DefaultObjectListDB that is loaded through the resource manager. DatabaseSetUp
 * creates the holder once and queues the load, and SetUpResource later receives the loaded object.
 * IsSetUp and GetDB read the static holder, so DatabaseSetUp must run first, and GetDB stays null
 * until the asset arrives.
 */
using UnityEngine;

namespace Star
{
	public class FldDefaultObjectUtil : IDataBaseResource
	{
		public static FldDefaultObjectUtil	ms_FldDefaultObjDB;
		private DefaultObjectListDB	m_DB = null;

		public FldDefaultObjectUtil()
		{
		}

		public override void SetUpResource( UnityEngine.Object pdataobj )
		{
			m_DB = pdataobj as DefaultObjectListDB;
		}

		public static void DatabaseSetUp() 
		{
			if( ms_FldDefaultObjDB == null )
			{
				ms_FldDefaultObjDB = new FldDefaultObjectUtil();
				ms_FldDefaultObjDB.LoadResInManager( "Prefab/FldDB/DefaultObjectList" , ".asset" );
			}
		}

		public static bool IsSetUp()
		{
			return	ms_FldDefaultObjDB.m_Active;
		}

		public static void DatabaseRelease()
		{
			if( ms_FldDefaultObjDB != null )
			{
				ms_FldDefaultObjDB.Release();
			}
			ms_FldDefaultObjDB = null;
		}

		public static DefaultObjectListDB GetDB()
		{
			return	ms_FldDefaultObjDB.m_DB;
		}
	}
}
