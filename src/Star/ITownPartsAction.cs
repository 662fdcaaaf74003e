/*
 * Base parts action with an ID and an active flag; by default update returns false and cancel does
 * nothing.
 */
namespace Star
{
	/// <summary>
	/// 町のオブジェクトに付く部品アクションの基底. PartsUpdateがfalseを返すと外れる
	/// </summary>
	public class ITownPartsAction
	{
		public int m_UID;
		public bool m_Active;

		public virtual bool PartsUpdate()
		{
			return false;
		}

		public virtual void PartsCancel()
		{
		}
	}
}
