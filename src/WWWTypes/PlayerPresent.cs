/*
 * Data-only present with text, object and amount, three DateTime fields and a bool deadline flag.
 */
using System;

namespace WWWTypes
{
	/// <summary>
	/// プレゼント
	/// </summary>
	public class PlayerPresent
	{
		public long managedPresentId;
		public string title;
		public string message;
		public int type;
		public int objectId;
		public int amount;
		public string options;
		public DateTime createdAt;
		public DateTime deadlineAt;
		public DateTime receivedAt;
		public bool deadlineFlag;
	}
}
