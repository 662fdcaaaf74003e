/*
 * Builds action records that pair a town event type with an optional target handle;
 * CreateHandleAction reuses CreateAction and then sets the handle.
 */
namespace Star
{
	/// <summary>
	/// 町のオブジェクトハンドルに送るアクション(ITownObjectHandler.RecvEvent)
	/// </summary>
	public class ITownHandleAction
	{
		public eTownEventAct m_Type;
		public ITownObjectHandler m_Handle;

		public static ITownHandleAction CreateAction(eTownEventAct ftype)
		{
			ITownHandleAction pact = new ITownHandleAction();
			// m_Handle stays null here.
			pact.m_Type = ftype;
			return pact;
		}

		public static ITownHandleAction CreateHandleAction(ITownObjectHandler phandle, eTownEventAct ftype)
		{
			ITownHandleAction pact = CreateAction(ftype);
			pact.m_Handle = phandle;
			return pact;
		}
	}
}
