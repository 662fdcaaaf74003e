// Stand-in for UnityEngine.AsyncOperation: a background operation that a coroutine can wait for.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		private bool m_Done;
		private float m_Progress;

		public virtual bool isDone
		{
			get { return m_Done; }
		}

		public virtual float progress
		{
			get { return m_Done ? 1f : m_Progress; }
		}

		public bool allowSceneActivation { get; set; } = true;

		internal void SetProgress(float value)
		{
			m_Progress = value;
		}

		internal void SetDone()
		{
			m_Done = true;
		}
	}
}
