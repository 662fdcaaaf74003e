using UnityEngine;

/// <summary>
/// One animation clip in the Galvitia format with its node curves and timed events.
/// </summary>
[System.Serializable]
public class MabHandler
{
	public string m_Name;
	public int m_NumOfKeyframe;
	public int m_BaseFPS; // ベースとなるフレームレート
	public float m_AnimTimeBySec;
	public MabAnimNodeHandler[] m_AnimNodeHandlerArray;	// ノードごとの情報へのアクセスを提供する

	// イベント用
	[System.Serializable]
	public class MabAnimEvent
	{
		/// <summary>
		/// This is in keyframe units; LateUpdate divides it by m_NumOfKeyframe - 1.
		/// </summary>
		public float m_Frame;					// イベントを実行するフレーム番号
		public int[] m_iParam = new int[4];	// イベントに与えるパラメータ
	}
	public MabAnimEvent[] m_AnimEvArray;
}
