/*
 * Plays a title-call voice when started. If signup is still needed, it forces cue sheet 0 with no
 * named index. If either stored index is set, it requests that voice; otherwise it requests one
 * and stores the indices returned. Update does nothing, so the adapter stays in Play until Skip
 * sets Finish. The stored indices can be read or preset.
 */
using UnityEngine;
using Star;

/// <summary>
/// 音声ファイルを再生するアダプタークラス。
/// </summary>
[System.Serializable]
[AddComponentMenu( "ActionAggregation/Voice" )]
public class ActionAggregationChildVoiceActionAdapter : ActionAggregationChildActionAdapter
{
	[SerializeField]
	[Tooltip( "タイトルボイス：リクエストしたパラメータ" )]
	private int m_RequestCueSheetIndex = -1;
	[SerializeField]
	[Tooltip( "タイトルボイス：リクエストしたパラメータ" )]
	private int m_RequestNamedIndex = -1;

	/// <summary>
	/// 更新処理。
	/// </summary>
	public override void Update()
	{
		// 何も処理を行わない
	}

	/// <summary>
	/// 再生開始処理。
	/// </summary>
	public override void PlayStartExtendProcess()
	{
		// This override replaces any indices set earlier through SetRequestData.
		if( APIUtility.IsNeedSignup() )
		{
			m_RequestCueSheetIndex = 0;
			m_RequestNamedIndex = -1;
		}

		// Both out values go into this discard variable, so the stored indices stay unchanged.
		int valueCache;
		if(m_RequestCueSheetIndex != -1 || m_RequestNamedIndex != -1)
		{
			GameSystem.Inst.VoiceCtrl.Request( eSoundVoiceControllListDB.TitleCall, 
										out valueCache, 
										out valueCache,
										m_RequestCueSheetIndex,
										m_RequestNamedIndex );
		}
		else
		{
			// If these come back other than -1, later plays take the first branch and repeat the
			// same voice.
			GameSystem.Inst.VoiceCtrl.Request( eSoundVoiceControllListDB.TitleCall,
										out m_RequestCueSheetIndex,
										out m_RequestNamedIndex);
		}		
	}

	/// <summary>
	/// 再生を飛ばす処理。
	/// </summary>
	public override void Skip()
	{
		// Only the state changes. The requested voice is not stopped.
		this.SetState(eActionAggregationState.Finish);
	}

	/// <summary>
	/// Passing -1 for both lets the next play choose a voice again.
	/// </summary>
	public void SetRequestData(int requestCueSheetIndex,int requestNamedIndex)
	{
		m_RequestCueSheetIndex = requestCueSheetIndex;
		m_RequestNamedIndex = requestNamedIndex;
	}

	public int GetRequestCueSheetIndex()
	{
		return m_RequestCueSheetIndex;
	}

	public int GetRequestNamedIndex()
	{
		return m_RequestNamedIndex;
	}
}
