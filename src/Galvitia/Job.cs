namespace Galvitia
{
	/// <summary>
	/// One unit of work for JobQueue: a function and its argument, and whether it ran or threw.
	/// </summary>
	public class Job
	{
		public delegate void Function(System.Object obj);

		private Function m_Function;
		private System.Object m_Arg;
		private bool m_IsDone;
		private bool m_IsError;

		public void SetFunction(Function function, System.Object arg)
		{
			m_Function = function;
			m_Arg = arg;
		}

		public void Execute()
		{
			try
			{
				m_Function(m_Arg);
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogWarning("Job Exception : " + e.ToString());
				m_IsError = true;
			}
			m_IsDone = true;
		}

		public bool IsDone()
		{
			return m_IsDone;
		}

		public bool IsError()
		{
			return m_IsError;
		}
	}
}
