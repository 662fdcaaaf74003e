/*
 * Spins a RectTransform around Z for a set number of seconds. PlayStart activates the object and
 * resets the timer. Each Update adds deltaTime times the per-second rate to the current Z angle.
 * Once m_PlaySecond has elapsed, the object is deactivated and the adapter finishes. Skip hides
 * the object and finishes at once.
 */
using UnityEngine;

/// <summary>
/// 単純なZ軸の回転を動かせるアダプタークラス。
/// </summary>
[System.Serializable]
[AddComponentMenu("ActionAggregation/ChildRotateZ")]
public class ActionAggregationChildRotateZActionAdapter : ActionAggregationChildActionAdapter
{
	[SerializeField]
	private float m_PlaySecond;
	[SerializeField]
	private float m_RotateZPerSecond;

	/// <summary>
	/// Looked up in PlayStartExtendProcess, so Update relies on PlayStart having run first.
	/// </summary>
	private RectTransform m_RectTransform;
	private float m_BaseRotateZ;
	private float m_ElapsedTime;
	
	/// <summary>
	/// 更新処理。
	/// </summary>
	public override void Update()
	{
		// 継承先で終了状態を無効にしている場合は処理をしない
		if( this.GetState() == eActionAggregationState.Play )
		{
			float deltaTime = Time.deltaTime;
			m_ElapsedTime += deltaTime;

			// The rotation builds on the current angle each frame. For example, 90 per second with
			// a deltaTime of 0.02 adds 1.8 degrees.
			this.m_RectTransform.eulerAngles = new Vector3(	this.m_RectTransform.eulerAngles.x,
															this.m_RectTransform.eulerAngles.y,
															m_BaseRotateZ + this.m_RectTransform.eulerAngles.z + deltaTime * m_RotateZPerSecond);

			// With m_PlaySecond at 0, the adapter finishes after its first played frame.
			if( m_PlaySecond <= m_ElapsedTime )
			{
				// The object is hidden when the spin ends, so PlayStart has to show it again.
				this.gameObject.SetActive( false );
				this.SetState( eActionAggregationState.Finish );
			}
		}
	}

	/// <summary>
	/// 再生開始処理。
	/// </summary>
	public override void PlayStartExtendProcess()
	{
		this.gameObject.SetActive( true );
		this.m_RectTransform = this.GetComponent<RectTransform>();
		m_ElapsedTime = 0.0f;
	}

	/// <summary>
	/// 再生を飛ばす処理。
	/// </summary>
	public override void Skip()
	{
		this.gameObject.SetActive( false );
		this.SetState(eActionAggregationState.Finish);
	}
}
