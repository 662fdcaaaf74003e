namespace Galvitia
{
	/// <summary>
	/// Runs queued jobs (file reads, MD5, decryption) in the order they are queued; here each
	/// job runs when it is queued, so the frame loop stays repeatable.
	/// </summary>
	public static class JobQueue
	{
		public static void Create()
		{
		}

		public static void Release()
		{
		}

		public static void Enqueue(Job job)
		{
			job.Execute();
		}
	}
}
