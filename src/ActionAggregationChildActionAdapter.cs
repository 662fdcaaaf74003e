using UnityEngine;

/// <summary>
/// ActionAggregation構成要素の基底クラス。
/// シリアライズもしたいので継承先はSerializableを付ける。
/// </summary>
[System.Serializable]
public class ActionAggregationChildActionAdapter : MonoBehaviour
{
	/// <summary>
	/// コンポーネントの状態。
	/// </summary>
	private eActionAggregationState m_State = eActionAggregationState.Wait;

	/// <summary>
	/// 初期化一回目の処理。
	/// </summary>
	public virtual void Setup()
	{
		this.SetState( eActionAggregationState.Wait );
	}

	/// <summary>
	/// 更新処理。
	/// </summary>
	public virtual void Update()
	{
		// 継承先で終了状態を無効にしている場合は処理をしない
		if( this.GetState() == eActionAggregationState.Play )
		{
			this.SetState( eActionAggregationState.Finish );
		}
	}

	/// <summary>
	/// 再生開始処理。
	/// </summary>
	public virtual void PlayStart()
	{
		if( this.GetState() == eActionAggregationState.Wait )
		{
			// The extend hook runs before the state becomes Play, so it sees the Wait state.
			this.PlayStartExtendProcess();
			this.SetState(eActionAggregationState.Play);
		}
	}

	/// <summary>
	/// 再生開始ゲッター。
	/// </summary>
	public virtual void PlayStartExtendProcess()
	{
	}

	/// <summary>
	/// 再生を飛ばす処理。
	/// </summary>
	public virtual void Skip()
	{
		this.SetState( eActionAggregationState.Finish );
	}

	/// <summary>
	/// 終了した(Finish)状態から待機(Wait)状態へ戻す。
	/// </summary>
	public virtual void RecoveryFinishToWait()
	{
		if( this.GetState() == eActionAggregationState.Finish )
		{
			this.RecoveryFinishToWaitExtendProcess();
			this.SetState(eActionAggregationState.Wait);
		}
	}

	/// <summary>
	/// 強制的に終了した(Finish)状態から待機(Wait)状態へ戻す。
	/// </summary>
	public virtual void ForceRecoveryFinishToWait()
	{
		// Unlike RecoveryFinishToWait this resets from any state, including Play.
		this.ForceRecoveryFinishToWaitExtendProcess();
		this.SetState( eActionAggregationState.Wait );
	}

	/// <summary>
	/// 終了した(Finish)状態から待機(Wait)状態へ戻すゲッター。
	/// </summary>
	public virtual void RecoveryFinishToWaitExtendProcess()
	{
	}

	/// <summary>
	/// 強制的に終了した(Finish)状態から待機(Wait)状態へ戻すゲッター。
	/// </summary>
	public virtual void ForceRecoveryFinishToWaitExtendProcess()
	{
	}

	/// <summary>
	/// 状態を取得する。
	/// </summary>
	public eActionAggregationState GetState()
	{
		return m_State;
	}

	/// <summary>
	/// 状態をセットする。
	/// </summary>
	protected void SetState( eActionAggregationState state )
	{
		m_State = state;
	}

	/// <summary>
	/// 終了しているか。
	/// </summary>
	public virtual bool IsFinished()
	{
		// Always true; callers use GetState to learn real progress.
		return true;
	}
}
