using UnityEngine;

/// <summary>
/// Play関数を持つアクションの基底クラス。
/// </summary>
public abstract class PlayInterfaceMonoBehaviour : MonoBehaviour
{
	public abstract void Play();
	public abstract void Stop();
}

/// <summary>
/// Play関数を持つアクションを動かせるアダプタークラス。
/// </summary>
[System.Serializable]
[AddComponentMenu("ActionAggregation/PlayInterface")]
public class ActionAggregationChildPlayInterfaceActionAdapter : ActionAggregationChildActionAdapter
{
	[SerializeField]
	[Tooltip("Play関数を持つシーン内オブジェクト.")]
	private PlayInterfaceMonoBehaviour m_PlayInterface = null;


	/// <summary>
	/// 更新処理。
	/// </summary>
	public override void Update()
	{
		// 自動で終了状態にしないために上書き
	}

	/// <summary>
	/// 再生開始処理。
	/// </summary>
	public override void PlayStartExtendProcess()
	{
		if (m_PlayInterface != null )
		{
			m_PlayInterface.Play();
		}
	}

	/// <summary>
	/// 再生を飛ばす処理。
	/// </summary>
	public override void Skip()
	{
		if (m_PlayInterface != null )
		{
			// Skip stops playback, then the base class moves the state on.
			m_PlayInterface.Stop();
		}
		base.Skip();
	}

	/// <summary>
	/// 終了した(Finish)状態から待機(Wait)状態へ戻すゲッター。
	/// </summary>
	public override void RecoveryFinishToWaitExtendProcess()
	{
		if( m_PlayInterface != null )
		{
			m_PlayInterface.Stop();
		}
	}
}
