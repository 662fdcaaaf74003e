/*
 * Indexes the rows by enum value, so they must be stored in enum order.
 */
namespace Star
{
	public static class SceneInfoListDB_Ext
	{
		public static SceneInfoListDB_Param GetParam(this SceneInfoListDB db, eSceneInfo sceneInfo)
		{
			return db.m_Params[(int)sceneInfo];
		}
	}
}
