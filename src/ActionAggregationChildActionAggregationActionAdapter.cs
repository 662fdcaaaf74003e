/*
 * Lets an ActionAggregation act as a child of another one. Starting this adapter starts the nested
 * aggregation, and each Update moves to Finish only once that aggregation reports IsFinished. Skip
 * is passed down into the nested aggregation, and forced recovery resets its children.
 */
using UnityEngine;

/// <summary>
/// ActionAggregationの子にActionAggregationを指定できるようにするアダプタクラス。
/// </summary>
[System.Serializable]
[RequireComponent(typeof(ActionAggregation))]
[AddComponentMenu( "ActionAggregation/ChildActionAggregation" )]
public class ActionAggregationChildActionAggregationActionAdapter : ActionAggregationChildActionAdapterExGen<ActionAggregation>
{
	/// <summary>
	/// 更新処理。
	/// </summary>
	public override void Update()
	{
		// Finishing waits on the nested aggregation's own finish frame or Skip, not on its
		// children.
		if( this.GetState() == eActionAggregationState.Play
			&& this.m_Action.IsFinished() )
		{
			this.SetState( eActionAggregationState.Finish );
		}
	}

	/// <summary>
	/// 再生開始処理。
	/// </summary>
	public override void PlayStartExtendProcess()
	{
		// The nested aggregation records its own start time here, so its child frames count from
		// when this adapter starts.
		this.m_Action.PlayStart();
	}

	/// <summary>
	/// 再生を飛ばす処理。
	/// </summary>
	public override void Skip()
	{
		this.m_Action.Skip();
		this.SetState( eActionAggregationState.Finish );
	}

	/// <summary>
	/// 終了した(Finish)状態から待機(Wait)状態へ戻すゲッター。
	/// </summary>
	public override void RecoveryFinishToWaitExtendProcess()
	{
		// ActionAggregationの子要素にActionAggregationを指定できるのでIsFinishedで終了状態を判定している。
		// 終了状態を待機へ戻す際にRecoveryChildFinishToWaitを呼ばないこと。
	}

	/// <summary>
	/// 強制的に終了した(Finish)状態から待機(Wait)状態へ戻すゲッター。
	/// </summary>
	public override void ForceRecoveryFinishToWaitExtendProcess()
	{
		// The nested aggregation's own state is not reset here. Its PlayStart accepts Finish, so
		// it can still be restarted.
		this.m_Action.ForceRecoveryChildFinishToWait();
	}
}
