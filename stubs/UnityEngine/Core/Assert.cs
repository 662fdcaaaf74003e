// Stand-in for UnityEngine.Assertions.Assert: a failed check is logged as an error, as Unity does by default.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition)
		{
			if (!condition)
			{
				Debug.LogError("Assertion failed. Value was False");
			}
		}
	}
}
