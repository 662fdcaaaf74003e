/*
 * Plays a timed set of child actions. PlayStart records a real-time start, returns finished
 * children to Wait, and runs UpdateChildren once at once. Update then runs UpdateChildren every
 * frame: it turns elapsed real seconds into a frame count and calls PlayStart on each child whose
 * start frame has been reached. The aggregate finishes only when that frame count reaches
 * m_FinishFrame, whatever the children's state. Skip finishes it at once, starting waiting
 * children flagged to run even on skip and skipping the rest.
 */
using UnityEngine;

/// <summary>
/// 複数のアクションをまとめるクラス。
/// </summary>
public class ActionAggregation : MonoBehaviour
{
	//////////////////////////////////////////////////////////
	////Public Property
	//////////////////////////////////////////////////////////

	[SerializeField]
	[Tooltip( "再生終了扱いになるフレーム.現状子の再生状況に関わらず一意に時間で終了判定を取る." )]
	int m_FinishFrame;

	//////////////////////////////////////////////////////////
	////Private Property
	//////////////////////////////////////////////////////////

	[SerializeField] ActionAggregationChildAction[] m_ChildActions;

	/// <summary>
	/// Wait until PlayStart, Play while the frame count advances, Finish once m_FinishFrame is
	/// reached or Skip is called.
	/// </summary>
	eActionAggregationState m_State = eActionAggregationState.Wait;

	/// <summary>
	/// Taken from Time.realtimeSinceStartup, so the timeline follows real time and is not scaled by
	/// Time.timeScale.
	/// </summary>
	double m_PlayStartTime;

	/// <summary>
	/// Turns elapsed seconds into frames; at 30, 2.5 seconds elapsed gives frame 75.
	/// </summary>
	[SerializeField] int m_FrameParSecond = 30;

	/// <summary>
	/// 初期化一回目の処理。
	/// </summary>
	public void Setup()
	{
		m_State = eActionAggregationState.Wait;
	}

	void Update()
	{
		UpdateChildren();
	}

	protected void UpdateChildren()
	{
		if( m_State == eActionAggregationState.Play )
		{
			// The cast truncates: 0.05 seconds at 30 gives 1.5, so frame 1. A child with start
			// frame 0 therefore triggers on the first call.
			int frame = (int)( ( Time.realtimeSinceStartup - m_PlayStartTime ) * m_FrameParSecond );

			if( m_ChildActions != null )
			{
				for( int i = 0; i < m_ChildActions.Length; i++ )
				{

					// A child is called again every frame after its start frame, so it relies on
					// its adapter ignoring PlayStart once it has left Wait.
					if( m_ChildActions[i] != null
						&& m_ChildActions[i].GetPlayStartFrame() <= frame )
					{
						m_ChildActions[i].PlayStart();
					}
				}
			}

			// A finish frame of 0 or less finishes the aggregate on the same call that PlayStart
			// makes.
			if( m_FinishFrame <= frame )
			{
				m_State = eActionAggregationState.Finish;
			}
		}
	}

	/// <summary>
	/// 再生開始処理。
	/// </summary>
	public void PlayStart()
	{
		// A call while already playing does nothing, and a call from Finish restarts the timeline.
		if( m_State == eActionAggregationState.Wait
			|| m_State == eActionAggregationState.Finish )
		{
			m_State = eActionAggregationState.Play;
			this.m_PlayStartTime = Time.realtimeSinceStartup;

			// Only finished children go back to Wait so they can start again. Children still
			// playing are left as they are.
			this.RecoveryChildFinishToWait();

			// This immediate pass starts frame-0 children in the same frame as PlayStart, not on
			// the next Update.
			this.UpdateChildren();
		}
	}

	/// <summary>
	/// 再生を飛ばす処理。
	/// </summary>
	public void Skip()
	{
		if( m_ChildActions != null )
		{
			for( int i = 0; i < m_ChildActions.Length; i++ )
			{
				if( m_ChildActions[i] != null )
				{
					bool isNotExecute = true;	// skip対象外か

					// 飛ばした際にも必ず実行するものは最優先で実行する
					if( m_ChildActions[i].IsExecuteEvenIfSkip() )
					{
						isNotExecute = false;
						// A flagged child that is already playing is left to run on. It is neither
						// restarted nor skipped.
						if( m_ChildActions[i].GetState() == eActionAggregationState.Wait )
						{
							m_ChildActions[i].PlayStart();
						}
					}

					if( true == isNotExecute )
					{
						m_ChildActions[i].Skip();
					}
				}
			}
		}
		// Set whatever state the children are in, so IsFinished is true right after Skip.
		m_State = eActionAggregationState.Finish;
	}

	/// <summary>
	/// 終了した(Finish)状態から待機(Wait)状態へ戻す。
	/// </summary>
	public virtual void RecoveryChildFinishToWait()
	{
		if( this.m_ChildActions != null )
		{
			for( int i = 0; i < this.m_ChildActions.Length; i++ )
			{
				if( this.m_ChildActions[i] != null )
				{
					this.m_ChildActions[i].RecoveryFinishToWait();
				}
			}
		}
	}

	/// <summary>
	/// 強制的に終了した(Finish)状態から待機(Wait)状態へ戻す。
	/// </summary>
	public virtual void ForceRecoveryChildFinishToWait()
	{
		// Unlike the normal recovery, this resets every child to Wait whatever its state.
		if( this.m_ChildActions != null )
		{
			for( int i = 0; i < this.m_ChildActions.Length; i++ )
			{
				if( this.m_ChildActions[i] != null )
				{
					this.m_ChildActions[i].ForceRecoveryFinishToWait();
				}
			}
		}
	}

	/// <summary>
	/// 状態を取得する。
	/// </summary>
	protected eActionAggregationState GetState()
	{
		return m_State;
	}

	/// <summary>
	/// 終了しているか。
	/// </summary>
	public bool IsFinished()
	{
		// Only the aggregate's own frame timer and Skip decide this. Children's states are not
		// checked.
		return m_State == eActionAggregationState.Finish;
	}
}
