/*
 * Drives an AnimUIPlayer as an aggregation child. Starting plays its in-animation, and Update
 * finishes once the player's State is STATE_WAIT again. Skip shows the element at once without
 * animating. Recovery to Wait hides it, so a replay starts from hidden.
 */
using Star.UI;
using UnityEngine;

namespace Star{
	/// <summary>
	/// AnimUIPlayerを動かせるようにするアダプタクラス。
	/// </summary>
	[System.Serializable]
	[RequireComponent( typeof( AnimUIPlayer ) )]
	[AddComponentMenu("ActionAggregation/ChildChildAnimUIPlayer")]
	public class ActionAggregationChildAnimUIPlayerActionAdapter : ActionAggregationChildActionAdapterExGen<AnimUIPlayer>
	{
		/// <summary>
		/// 更新処理。
		/// </summary>
		public override void Update()
		{
			// Checked only while this adapter is in Play, so the player's state before PlayStart
			// has no effect.
			if( this.GetState() == eActionAggregationState.Play
				&& this.m_Action.State == AnimUIPlayer.STATE_WAIT )
			{
				this.SetState( eActionAggregationState.Finish );
			}
		}

		/// <summary>
		/// 再生開始処理。
		/// </summary>
		public override void PlayStartExtendProcess()
		{
			this.m_Action.PlayIn();
		}

		/// <summary>
		/// 再生を飛ばす処理。
		/// </summary>
		public override void Skip()
		{
			// Shows the element directly instead of running the in-animation, then finishes.
			this.m_Action.Show();
			this.SetState( eActionAggregationState.Finish );
		}

		/// <summary>
		/// 終了した(Finish)状態から待機(Wait)状態へ戻すゲッター。
		/// </summary>
		public override void RecoveryFinishToWaitExtendProcess()
		{
			this.m_Action.Hide();
		}
	}
}
