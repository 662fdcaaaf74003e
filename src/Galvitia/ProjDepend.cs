/*
 * Holds engine-wide constants and settable static state. It has the API base URL that
 * NetworkQueueManager puts before each API path, two asset bundle concurrency limits, and five
 * byte arrays kept through setters.
 */
namespace Galvitia
{
	/// <summary>
	/// Project-dependent settings of the engine layer.
	/// </summary>
	public static class ProjDepend
	{
		// 描画キュー(GalvitiaUtility.RenderStageToRenderQueue が eRenderStage * 125 + 描画順序 から作る)
		public enum eRenderQueue
		{
		}

		public const int ASSETBUNDLE_MAX_LOADING_COUNT = 4;
		public const int ASSETBUNDLE_MAX_DOWNLOADING_COUNT = 4;

		// APIサーバーのURL(末尾は'/')。起動時に設定できる
		public static string SERVER_URL = "http://127.0.0.1:8080/";

		private static byte[] m_RHKBinary;
		private static byte[] m_SIKBinary;
		private static byte[] m_RKBinary;
		private static byte[] m_ABKBinary;
		private static byte[] m_ACIVBinary;

		/// <summary>
		/// Each setter keeps the caller's array reference without copying it, so later changes to
		/// that array show here.
		/// </summary>
		public static void SetRHKBinary(byte[] binary)
		{
			m_RHKBinary = binary;
		}

		public static void SetSIKBinary(byte[] binary)
		{
			m_SIKBinary = binary;
		}

		public static void SetRKBinary(byte[] binary)
		{
			m_RKBinary = binary;
		}

		public static void SetABKBinary(byte[] binary)
		{
			m_ABKBinary = binary;
		}

		public static void SetACIVBinary(byte[] binary)
		{
			m_ACIVBinary = binary;
		}
	}
}
