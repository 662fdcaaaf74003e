/*
 * Plays named groups of clips on MsbHandler targets, driving Unity AnimationClips and Galvitia
 * clips from one clock. Setup runs Open, then AddClip for each holder, then Close, which sizes the
 * shared TargetInstance cache. Play binds each Galvitia node of the chosen group to a cache slot.
 * Each frame Update advances the play time and calls UpdateAnimation, which samples Unity states
 * and Galvitia curves at that time, and LateUpdate fires the Galvitia events whose frame was
 * crossed. With manual update on, the caller drives UpdateAnimation itself.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class GalvitiaAnimCtrl : MonoBehaviour
{
	/// <summary>
	/// GetPlayState reports ePlaySteta_Manual whenever manual update is on, whatever the stored
	/// state is.
	/// </summary>
	public enum ePlayState
	{
		ePlayState_Invalid = -1,
		ePlayState_Play,
		ePlayState_Pause,
		ePlaySteta_Manual,
	};

	[System.Serializable]
	public class ClipTargetHandler
	{
		public GalvitiaAnimClipHolder m_Clip;
		public MsbHandler m_Target;
	}

	[System.Serializable]
	public class ReferenceAnimHandler
	{
		public string m_ClipName;
		public float m_AnimationTime;
		public List<ClipTargetHandler> m_ClipTargetHandlerList;

		/// <summary>
		/// Totals the nodes of every clip's Galvitia clip in the group, which is the number of
		/// cache slots Play and UpdateAnimation walk for it.
		/// </summary>
		public int CalcNumOfMabAnimNode()
		{
			int sum = 0;
			for (int i = 0; i < m_ClipTargetHandlerList.Count; i++)
			{
				sum += m_ClipTargetHandlerList[i].m_Clip.m_GalvitiaAnimClip.m_AnimNodeHandlerArray.Length;
			}
			return sum;
		}
	}

	/// <summary>
	/// All fields share offset 0, so the slot holds one object reference at a time: Setup stores
	/// the one that fits the node's target type, and writing any field replaces what the others
	/// hold.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct TargetInstance
	{
		[FieldOffset(0)]
		public Object m_Reference;

		[FieldOffset(0)]
		public MsbObjectHandler.MsbObjectParam m_MsbObjWork;

		[FieldOffset(0)]
		public MsbMaterialHandler.MsbMaterialParam m_MsbMatWork;

		[FieldOffset(0)]
		public MsbMaterialHandler.MsbTextureParam m_MsbTextureWork;

		[FieldOffset(0)]
		public Galvitia.GalvitiaParticleEmitter m_GalvitiaParticleEmitterWork;

		[FieldOffset(0)]
		public MsbCameraHandler.MsbCameraParam m_MsbCameraWork;

		//-------------------
		public void Init()
		{
			// Clearing the shared reference empties every field at once.
			m_Reference = null;
		}
	};


	//--------------------------------------
	// 再生制御
	//--------------------------------------
	public bool m_bManualUpdate;
	/// <summary>
	/// Seconds since Play; UpdateAnimation maps it onto the group length according to m_WrapMode.
	/// </summary>
	public float m_AnimationPlayTime;
	/// <summary>
	/// Wrapped position in the group, from 0 to 1; Play sets it to -0.1 so an event at frame 0
	/// counts as crossed on the first frame.
	/// </summary>
	public float m_NormalizedPlayTime;
	public bool m_bFixedDeltaTime;
	public float m_AnimationPlaySpeed = 1.0f;
	public WrapMode m_WrapMode = WrapMode.Loop;

	private ePlayState m_PlayState = ePlayState.ePlayState_Invalid;

	//--------------------------------------
	// member variable
	//--------------------------------------
	public List<ReferenceAnimHandler> m_ReferenceAnimHandlerList; // Clipは同じ名前ごとにまとめる。
	private float m_OldNormalizedPlayTime;
	private Dictionary<string, ReferenceAnimHandler> m_ReferenceAnimHandlerDic;
	private TargetInstance [] m_TargetInstanceCache;	//!< 実行時オブジェクトキャッシュ。

	//--------------------------------------
	// current clip
	//--------------------------------------
	private ReferenceAnimHandler m_CurAnim;

	//--------------------------------------
	// member function
	//--------------------------------------
	public void			Init() {
		// The dictionary is set to null here, so Open must run again before AddClip or
		// GetReferenceAnimHandler.
		m_AnimationPlayTime		= 0;
		m_PlayState				= ePlayState.ePlayState_Invalid;

		m_TargetInstanceCache	= null;
		m_CurAnim				= null;
		m_ReferenceAnimHandlerDic = null;
	}

	//! 指定したクリップ群から1つを取得する。
	public ReferenceAnimHandler		GetReferenceAnimHandler(string clipName) {
		ReferenceAnimHandler refAnimHndl = null;
		if (m_ReferenceAnimHandlerDic.TryGetValue(clipName, out refAnimHndl)) {
			return refAnimHndl;
		}
		return null;
	}

	//! 手動更新状態を設定する。
	public void			EnableManualUpdate(bool b) {
		m_bManualUpdate = b;
	}

	//! 再生倍率を設定する。
	public void			SetAnimationPlaySpeed(float spd) {
		m_AnimationPlaySpeed = spd;
	}

	//! 再生状態を返す。
	public ePlayState	GetPlayState() {
		if (m_bManualUpdate) {
			return ePlayState.ePlaySteta_Manual;
		}
		return (m_PlayState);
	}

	public void Open() {
		m_ReferenceAnimHandlerList		= new List<ReferenceAnimHandler>();
		m_ReferenceAnimHandlerDic		= new Dictionary<string, ReferenceAnimHandler>();

		m_TargetInstanceCache	= null;
		m_CurAnim				= null;

		m_PlayState				= ePlayState.ePlayState_Invalid;
	}

	//! アニメーションデータを追加する。
	//! クリップの名前をつける手段がなかったので、任意のクリップ名群@参照名 という名前にした。
	//! 先頭の文字列でクリップを、後続の参照名でターゲットを指定する。
	//! 参照名はClipとTargetのどちらにつけても構わない。
	public bool	AddClip(MsbHandler targetMsb, GalvitiaAnimClipHolder clipHolder) {
		if (targetMsb == null) { return(false); }
		if (clipHolder == null) { return(false); }

		string [] names;
		// The group key comes from the Galvitia clip name, or from the Unity clip name when the
		// Galvitia clip is missing or unnamed.
		if (clipHolder.m_GalvitiaAnimClip == null || string.IsNullOrEmpty(clipHolder.m_GalvitiaAnimClip.m_Name) == true) {
			names				= clipHolder.m_UnityAnimClip.name.Split("@".ToCharArray());
		} else {
			names				= clipHolder.m_GalvitiaAnimClip.m_Name.Split("@".ToCharArray());
		}
		// The text after the first '@' is the group key: walk@Hero gives Hero. A name without '@'
		// gives an empty key, so all such clips share one group.
		string targetName		= ((names != null) && (1 < names.Length)) ? names[1] : string.Empty;

		ReferenceAnimHandler refAnimHndl;
		if (m_ReferenceAnimHandlerDic.TryGetValue(targetName, out refAnimHndl) == false) {
			refAnimHndl					= new ReferenceAnimHandler();
			refAnimHndl.m_ClipName		= targetName;
			refAnimHndl.m_AnimationTime = 0f;

			m_ReferenceAnimHandlerList.Add(refAnimHndl);
			m_ReferenceAnimHandlerDic.Add(targetName, refAnimHndl);
			refAnimHndl.m_ClipTargetHandlerList		= new List<ClipTargetHandler>();
		}
		ClipTargetHandler clipAnimHndl	= new ClipTargetHandler();
		clipAnimHndl.m_Target		= targetMsb;
		clipAnimHndl.m_Clip			= clipHolder;
		if (clipHolder.m_GalvitiaAnimClip != null) {
			// The group lasts as long as its longest clip, Unity or Galvitia.
			refAnimHndl.m_AnimationTime	= Mathf.Max(refAnimHndl.m_AnimationTime, clipHolder.m_GalvitiaAnimClip.m_AnimTimeBySec);
		}
		if (clipHolder.m_UnityAnimClip != null) {
			refAnimHndl.m_AnimationTime	= Mathf.Max(refAnimHndl.m_AnimationTime, clipHolder.m_UnityAnimClip.length);
			// The Unity clip is added to the target's Animation under its own name, and Play and
			// UpdateAnimation look its state up by that name.
			Animation unityAnim			= targetMsb.GetAnimationTarget();
			if (unityAnim != null) {
				unityAnim.AddClip(clipHolder.m_UnityAnimClip, clipHolder.m_UnityAnimClip.name);
			}
		}
		refAnimHndl.m_ClipTargetHandlerList.Add(clipAnimHndl);
		return(true);
	}

	//! クリップの読み込みが終わったら実行します。
	public void	Close() {
		int numOfTargets	= 0;
		for (int i = 0; i < m_ReferenceAnimHandlerList.Count; i++) {
			// The cache is sized for the largest group, not the total, because only one group
			// plays at a time and Play fills slots from index 0.
			numOfTargets	= Mathf.Max(numOfTargets, m_ReferenceAnimHandlerList[i].CalcNumOfMabAnimNode());
		}

		m_TargetInstanceCache	= new TargetInstance[numOfTargets];
	}

	//! アニメーション再生指示（ループ指定はWrapModeが機能します
	public void Play(string clipName, float blendSec, WrapMode wrap)
	{
		if (wrap == WrapMode.Default)
		{
			wrap = WrapMode.Loop;
		}

		// The dictionary indexer throws KeyNotFoundException for a name that was never added.
		ReferenceAnimHandler refAnimHndl	= m_ReferenceAnimHandlerDic[clipName];
		m_CurAnim							= refAnimHndl;

		int cacheKeyIndex = 0;

		// Clipに登録されているそれぞれのアニメーションを再生する
		for (int i = 0; i < m_CurAnim.m_ClipTargetHandlerList.Count; ++i)
		{
			ClipTargetHandler		clipTgtCache	= m_CurAnim.m_ClipTargetHandlerList[i];
			Animation				animTgt			= clipTgtCache.m_Target.GetAnimationTarget();

			// Targets with no Unity clip in this group have their Animation stopped, so a clip
			// from the previous group does not keep running.
			if (animTgt != null && clipTgtCache.m_Clip.m_UnityAnimClip)
			{
				Helper.InterpolateAnimation(animTgt, clipTgtCache.m_Clip.m_UnityAnimClip.name, blendSec, wrap);
			}
			else if (animTgt != null)
			{
				animTgt.Stop();
			}

			GalvitiaAnimEventNotifier evtNotifier	= clipTgtCache.m_Target.GetAnimEventNotifier();
			if (evtNotifier != null) {
				evtNotifier.UpdateAnimClip(clipTgtCache.m_Clip.m_GalvitiaAnimClip);
			}

			// Slots are assigned in clip order, then node order. UpdateAnimation walks the same
			// order, so each node reads the slot it was bound to here.
			for (int j = 0; j < clipTgtCache.m_Clip.m_GalvitiaAnimClip.m_AnimNodeHandlerArray.Length; ++j)
			{
				MabAnimNodeHandler		nodeHndl		= clipTgtCache.m_Clip.m_GalvitiaAnimClip.m_AnimNodeHandlerArray[j];
				nodeHndl.Setup(ref m_TargetInstanceCache[cacheKeyIndex], clipTgtCache.m_Target);
				++cacheKeyIndex;
			}
		}
		m_AnimationPlayTime		= 0f;
		m_NormalizedPlayTime	= -0.1f;
		m_OldNormalizedPlayTime	= -0.1f;
		m_WrapMode				= wrap;

		m_PlayState				= ePlayState.ePlayState_Play;
	}

	//! 指定したアニメーションで停止。
	public void Pause()
	{
		if (m_CurAnim == null) return;

		m_PlayState				= ePlayState.ePlayState_Pause;
	}

	//! 指定した時間にする。
	public void UpdateAnimation(float sec)
	{
		int cacheKeyIndex = 0;
		m_OldNormalizedPlayTime	= m_NormalizedPlayTime;
		// With a 2 s group and sec 2.5 the ratio is 1.25: ClampForever makes it 1, Loop 0.25, Once
		// 0 and PingPong 0.75; other modes leave 1.25.
		m_NormalizedPlayTime	= sec / m_CurAnim.m_AnimationTime; // 正規化時間
		switch (m_WrapMode)
		{
			case WrapMode.ClampForever:
				m_NormalizedPlayTime	= Mathf.Min(1.0f, m_NormalizedPlayTime);
				break;
			case WrapMode.Loop:
				m_NormalizedPlayTime	= Mathf.Repeat(m_NormalizedPlayTime, 1.0f);
				break;
			case WrapMode.Once:
				m_NormalizedPlayTime	= (m_NormalizedPlayTime > 1.0f) ? 0 : m_NormalizedPlayTime;
				break;
			case WrapMode.PingPong:
				m_NormalizedPlayTime	= Mathf.PingPong(m_NormalizedPlayTime, 1.0f);
				break;
		}

		// When time goes backwards, as after a loop, the old time is reset below zero so that
		// events from the start of the clip can fire again.
		if (m_OldNormalizedPlayTime > m_NormalizedPlayTime)
		{
			m_OldNormalizedPlayTime = -0.1f;
		}

		float sec2		= m_CurAnim.m_AnimationTime * m_NormalizedPlayTime;

		// Clipに登録されているそれぞれのアニメーションを再生する
		for (int i = 0; i < m_CurAnim.m_ClipTargetHandlerList.Count; ++i)
		{
			ClipTargetHandler		clipTgtCache	= m_CurAnim.m_ClipTargetHandlerList[i];
			float					normalizedTime	= -1.0f;

			if (clipTgtCache.m_Clip.m_UnityAnimClip != null && clipTgtCache.m_Target.GetAnimationTarget() != null)
			{
				Animation unityAnimTgt		= clipTgtCache.m_Target.GetAnimationTarget();

				AnimationState animState	= unityAnimTgt[clipTgtCache.m_Clip.m_UnityAnimClip.name];
				// Speed 0 stops Unity from advancing the state on its own. The time is clamped to
				// the clip length, so a shorter Unity clip holds its last pose.
				animState.time				= Mathf.Clamp(sec2, 0f, animState.length);
				animState.speed				= 0;
			}

			if (clipTgtCache.m_Clip.m_GalvitiaAnimClip != null)
			{
				MabHandler galvitiaAnimClip	= clipTgtCache.m_Clip.m_GalvitiaAnimClip;
				if (normalizedTime < 0.0f) {
					// Each Galvitia clip is sampled on its own length: 0.5 s in a 1 s clip gives
					// 0.5, and with 31 keyframes that is frame 15.
					normalizedTime					= Mathf.Clamp(sec2 / galvitiaAnimClip.m_AnimTimeBySec, 0.0f, 1.0f);
				}
				float frame						= normalizedTime * (galvitiaAnimClip.m_NumOfKeyframe-1);

				for (int j = 0; j < clipTgtCache.m_Clip.m_GalvitiaAnimClip.m_AnimNodeHandlerArray.Length; ++j)
				{
					MabAnimNodeHandler nodeHndl = galvitiaAnimClip.m_AnimNodeHandlerArray[j];
					nodeHndl.Animate(ref m_TargetInstanceCache[cacheKeyIndex], frame);

					++cacheKeyIndex;
				}
			}
		}
	}

	void Update()
	{
		// まだAnimDataを登録していない。
		if (m_CurAnim == null) { return; }

		// まだキャッシュを登録していない。
		if (m_TargetInstanceCache == null) { return; }

		// manualUpdate だったら、クリップを止めて処理を終了
		if (m_bManualUpdate || m_PlayState == ePlayState.ePlayState_Pause)
		{
			// While paused or in manual mode the Unity states are frozen at speed 0, at the time
			// UpdateAnimation last set.
			for (int i = 0; i < m_CurAnim.m_ClipTargetHandlerList.Count; ++i)
			{
				ClipTargetHandler clp	= m_CurAnim.m_ClipTargetHandlerList[i];
				if (clp.m_Clip.m_UnityAnimClip != null && clp.m_Target.m_AnimationTarget != null && clp.m_Target.m_AnimationTarget[clp.m_Clip.m_UnityAnimClip.name] != null)
				{
					clp.m_Target.m_AnimationTarget[clp.m_Clip.m_UnityAnimClip.name].speed = 0;
				}
			}
			return;
		}

		if (m_PlayState == ePlayState.ePlayState_Play)
		{
			// The clip is sampled before time advances, so the first frame after Play shows time
			// 0.
			UpdateAnimation(m_AnimationPlayTime);

			// 時間を進める
			if (m_bFixedDeltaTime)
			{
				// The fixed step ignores m_AnimationPlaySpeed. Both branches add 1e-06 s, so time
				// still creeps forward when the speed is 0.
				m_AnimationPlayTime += Time.fixedDeltaTime + 1e-06f;
			}
			else
			{
				m_AnimationPlayTime += Time.deltaTime * m_AnimationPlaySpeed + 1e-06f;
			}
		}
	}

	void LateUpdate()
	{
		// まだAnimDataを登録していない。
		if (m_CurAnim == null) { return; }

		// まだキャッシュを登録していない。
		if (m_TargetInstanceCache == null) { return; }

		// Events are checked only while playing or in manual mode.
		if (!m_bManualUpdate && m_PlayState != ePlayState.ePlayState_Play) { return; }

		for (int i = 0; i < m_CurAnim.m_ClipTargetHandlerList.Count; ++i)
		{
			ClipTargetHandler clipTgtCache = m_CurAnim.m_ClipTargetHandlerList[i];

			// 通知クラスが登録されていなければ無視
			GalvitiaAnimEventNotifier evtNotifier	= clipTgtCache.m_Target.GetAnimEventNotifier();
			if (evtNotifier == null) { continue; }

			MabHandler anim	= clipTgtCache.m_Clip.m_GalvitiaAnimClip;
			if (anim == null) { continue; }
			if (anim.m_AnimEvArray == null) { continue; }

			for (int j = 0; j < anim.m_AnimEvArray.Length; ++j)
			{
				MabHandler.MabAnimEvent evt		= anim.m_AnimEvArray[j];
				// Event frames are turned into normalized time to compare with the play time:
				// frame 15 in a 31-keyframe clip is 0.5.
				float evtFrame					= evt.m_Frame / (anim.m_NumOfKeyframe - 1); // (－1)はエラー回避

				// タイムを追い越したら通知
				if (m_OldNormalizedPlayTime < evtFrame && m_NormalizedPlayTime >= evtFrame)
				{
					evtNotifier.Notify_GalvitiaAnimEvent(j);
				}
			}
		}
		// Storing the time here stops an event from firing twice when the next check runs with no
		// change in time.
		m_OldNormalizedPlayTime	= m_NormalizedPlayTime;
	}
}
