using UnityEngine;

/// <summary>
/// ActionAggregation構成要素の基底クラス。
/// シリアライズもしたいので継承先はSerializableを付ける。
/// </summary>
[System.Serializable]
public class ActionAggregationChildAction
{
	/// <summary>
	/// 実行するするアクション
	/// </summary>
	[SerializeField]
	[Tooltip("実行するするアクション.")]
	private ActionAggregationChildActionAdapter m_ChildActionAdapter = null;

	/// <summary>
	/// アニメーションの再生を開始するフレーム
	/// </summary>
	[SerializeField]
	[Tooltip("アニメーションの再生を開始するフレーム.")]
	private int m_PlayStartFrame = 0;

	/// <summary>
	/// スキップした際にも必ず実行するかどうか
	/// </summary>
	[SerializeField]
	[Tooltip("スキップした際にも必ず実行するかどうか.")]
	private bool m_IsExecuteEvenIfSkip = false;

	/// <summary>
	/// 初期化一回目の処理。
	/// </summary>
	public virtual void Setup()
	{
		// Setup, Update, PlayStart, Skip, ForceRecoveryFinishToWait and GetState require an
		// adapter; only RecoveryFinishToWait tolerates null.
		this.m_ChildActionAdapter.Setup();
	}

	/// <summary>
	/// 更新処理。
	/// </summary>
	public virtual void Update()
	{
		this.m_ChildActionAdapter.Update();
	}

	/// <summary>
	/// 再生開始処理。
	/// </summary>
	public virtual void PlayStart()
	{
		this.m_ChildActionAdapter.PlayStart();
	}

	/// <summary>
	/// 再生を飛ばす処理。
	/// </summary>
	public virtual void Skip()
	{
		this.m_ChildActionAdapter.Skip();
	}

	/// <summary>
	/// 終了した(Finish)状態から待機(Wait)状態へ戻す。
	/// </summary>
	public virtual void RecoveryFinishToWait()
	{
		if( null == this.m_ChildActionAdapter )
		{
			return;
		}

		this.m_ChildActionAdapter.RecoveryFinishToWait();
	}

	/// <summary>
	/// 強制的に終了した(Finish)状態から待機(Wait)状態へ戻す。
	/// </summary>
	public virtual void ForceRecoveryFinishToWait()
	{
		this.m_ChildActionAdapter.ForceRecoveryFinishToWait();
	}

	/// <summary>
	/// 状態を取得する。
	/// </summary>
	public eActionAggregationState GetState()
	{
		return this.m_ChildActionAdapter.GetState();
	}

	/// <summary>
	/// 再生を開始する時間のフレームを返す。
	/// </summary>
	public int GetPlayStartFrame()
	{
		return m_PlayStartFrame;
	}

	/// <summary>
	/// スキップした際にも必ず実行するか。
	/// </summary>
	public bool IsExecuteEvenIfSkip()
	{
		return m_IsExecuteEvenIfSkip;
	}

	/// <summary>
	/// 終了しているかどうか。
	/// </summary>
	public bool IsFinished()
	{
		// Always reports finished regardless of the adapter state.
		return true;
	}
}
