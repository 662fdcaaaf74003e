/*
 * Singleton that turns Unity's frame time into game-frame units at a target frame rate. Create
 * builds the instance and runs Init, which must happen before FrameToSecond or SecondToFrame
 * because both use the cached rate. Each frame, Update refreshes the update delta, and LateUpdate
 * refreshes the real and working deltas and the fps.
 */
using UnityEngine;

///////////////////////////////////
/// FPS計測クラス
sealed public class Frame {

	//////////////////////////////////////
	static Frame	m_Instance = null;
	// インスタンスを取得する
	//////////////////////////////////////
	static public Frame Instance
	{
		get { return m_Instance; }
	}

	// 生成
	//////////////////////////////////////
	static public void Create()
	{
		// Calling Create again keeps the same instance but reruns Init, which reads the target
		// rate again.
		if( m_Instance == null )
		{
			m_Instance = new Frame();
		}

		// 初期化
		m_Instance.Init();
	}

	// フレームレート
	int		m_GameFps;

	// フレーム飛ばし最大数
	int		m_MaxSkip;

	// fps
	float	m_Fps;
	
	// 実フレーム数
	float	m_DeltaOrg;
	
	// 実秒
	float	m_DeltaSecOrg;
	
	// フレーム
	float	m_Delta;
	
	// 秒
	float	m_DeltaSec;

	// アップデート間隔
	float	m_UpdateDelta;

	private int					mNowFrameRate;

	//////////////////////////////////////
	/// コンストラクタ
	private Frame()
	{
	}

	///////////////////////////////////
	/// 初期化
	public void Init()
	{
		// 初期化
		m_DeltaOrg		= 0f;
		m_Fps			= 0f;

		// A target rate of zero or less falls back to 30.
		m_GameFps		= (Application.targetFrameRate<=0)? 30: Application.targetFrameRate;
		// This caps deltas in game frames: a maximumDeltaTime of 0.25 gives 4.
		m_MaxSkip		= Mathf.RoundToInt(1f / Time.maximumDeltaTime);
	}

	///////////////////////////////////
	/// 実フレーム数
	public float deltaOrg		{ get { return m_DeltaOrg; } }

	///////////////////////////////////
	/// アップデートのフレーム
	public float updateDelta	{ get { return m_UpdateDelta; } }

	///////////////////////////////////
	/// フレーム数
	public float delta			{ get { return m_Delta; } }

	///////////////////////////////////
	/// 実秒数
	public float deltaSecOrg	{ get { return m_DeltaSecOrg; } }

	///////////////////////////////////
	/// 秒数
	public float deltaSec		{ get { return m_DeltaSec; } }

	///////////////////////////////////
	/// フレームレート
	public float fps			{ get { return m_Fps; } }
	
	//////////////////////////////////////
	public int GetFps()
	{
		return	mNowFrameRate;
	}

	public float FrameToSecond( float frame )
	{
		return frame / m_GameFps;
	}

	public int SecondToFrame(float sec)
	{
		return (int)(sec * m_GameFps);
	}

	///////////////////////////////////
	/// 更新開始
	public void Update()
	{
		float delta = Time.deltaTime;
		// With a target of 60, a 1/30 s frame gives 2 game frames, clamped to m_MaxSkip.
		m_UpdateDelta = Mathf.Min(delta * m_GameFps, m_MaxSkip);
	}

	///////////////////////////////////
	/// 更新終了
	public void LateUpdate()
	{
		float delta = Time.deltaTime;
		m_DeltaOrg		= Mathf.Min(delta * m_GameFps, m_MaxSkip);
		m_DeltaSecOrg	= FrameToSecond(m_DeltaOrg);

		// The clamp puts a floor under this value: with a target of 30 and m_MaxSkip 4, it never
		// drops below 7.5.
		m_Fps = 1 / m_DeltaSecOrg;

		// スローは考慮しない
		m_Delta		= m_DeltaOrg;
		m_DeltaSec	= m_DeltaSecOrg;
	}
}
