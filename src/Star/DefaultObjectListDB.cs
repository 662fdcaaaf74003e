/*
 * Unity ScriptableObject asset holding DefaultObjectListDB_Param rows as serialized data.
 */
using UnityEngine;

namespace Star {
	public class DefaultObjectListDB : ScriptableObject 
	{
		//=======================================================================
		// 配置ルート初期配置
		//=======================================================================
		public DefaultObjectListDB_Param[]	m_Params;
	};
}
