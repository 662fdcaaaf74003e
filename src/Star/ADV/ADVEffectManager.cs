/*
 * Plays, tracks and chains visual effects for the ADV player, and leaves loading and spawning to
 * the global EffectMng. Each started effect is wrapped with a play type, a unique id and a state
 * (Play, PlayLoop or Done), then stored in m_EffectHandlerList. Update marks wrappers Done once
 * their handler stops playing, but only the ReleaseRemoved methods take them out of the list.
 * Queued follow-up effects in m_WaitInfoList start once their preceding effect is Done, and one
 * preset plays a start, loop and end effect in turn. Prepare must run before any other call,
 * because it creates the lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.ADV
{
	public class ADVEffectManager : MonoBehaviour
	{
		/// <summary>
		/// Normal and Emo effects keep the scale they spawn with, while PlayProcess gives Screen
		/// effects a fixed uniform scale.
		/// </summary>
		public enum ePlayType
		{
			Error,
			Normal,
			Screen,
			Emo,
		}

		/// <summary>
		/// None is what GetEffectPlayState returns for an id that is not in the list. PlayLoop
		/// marks effects spawned with WrapMode.Loop, and Update's preset stepping does not treat
		/// those as finished.
		/// </summary>
		public enum eEffectPlayState
		{
			Error,
			None,
			Play,
			PlayLoop,
			Done,
		}
		
		/// <summary>
		/// Pairs a spawned EffectHandler with its play type, unique id and its own play state. The
		/// state only moves from Play or PlayLoop to Done, except that LoopEnd turns PlayLoop into
		/// Play.
		/// </summary>
		public class ADVEffectHandlerWrapper
		{
			private ePlayType m_PlayType;
			private int m_UniqueId;
			private eEffectPlayState m_PlayState;
			
			private EffectHandler m_EffectHandler;

			public ADVEffectHandlerWrapper(ePlayType playType, int uniqueId, EffectHandler effectHandler)
			{
				m_PlayType = playType;
				m_UniqueId = uniqueId;

				m_EffectHandler = effectHandler;

				// The initial state comes from the handler's animation wrap mode: WrapMode.Loop
				// starts as PlayLoop and any other mode starts as Play.
				m_PlayState = (m_EffectHandler.m_GalvitiaAnimCtrl.m_WrapMode == WrapMode.Loop ? eEffectPlayState.PlayLoop : eEffectPlayState.Play);
			}

			/// <summary>
			/// The early return on Done stops a handler from going back to the cache twice when
			/// Stop, StopAllEffect and Update all reach the same wrapper.
			/// </summary>
			public void Remove()
			{
				if (m_PlayState == eEffectPlayState.Done)
				{
					return;
				}

				DestroyEffectHandler();

				m_PlayState = eEffectPlayState.Done;
			}

			/// <summary>
			/// Returns the handler to EffectMng's cache without changing the play state; only
			/// Remove also marks the wrapper Done.
			/// </summary>
			public void DestroyEffectHandler()
			{
				SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.DestroyToCache(m_EffectHandler);
			}

			public ePlayType GetPlayType()
			{
				return m_PlayType;
			}

			public int GetUniqueId()
			{
				return m_UniqueId;
			}

			public string GetEffectId()
			{
				return m_EffectHandler.EffectID;
			}

			public EffectHandler GetEffectHandler()
			{
				return m_EffectHandler;
			}
			public Transform GetEffectTransform()
			{
				return m_EffectHandler.gameObject.GetComponent<Transform>();
			}

			public bool IsEffectPlaying()
			{
				return m_EffectHandler.IsPlaying();
			}

			public eEffectPlayState GetPlayState()
			{
				return m_PlayState;
			}

			/// <summary>
			/// Keeps the current position as an absolute time, GetMaxSec times the normalized time,
			/// and switches to ClampForever so the animation no longer wraps. For example, a 2 s
			/// maximum at normalized 0.25 gives 0.5 s. Dropping PlayLoop to Play lets the preset
			/// pass in Update see this effect end.
			/// </summary>
			public void LoopEnd()
			{
				this.GetEffectHandler().m_GalvitiaAnimCtrl.m_AnimationPlayTime = this.GetEffectHandler().GetMaxSec() * this.GetEffectHandler().m_GalvitiaAnimCtrl.m_NormalizedPlayTime;
				this.GetEffectHandler().m_GalvitiaAnimCtrl.m_WrapMode = WrapMode.ClampForever;
				if (this.GetPlayState() == eEffectPlayState.PlayLoop)
				{
					m_PlayState = eEffectPlayState.Play;
				}
			}
		}

		/// <summary>
		/// A queued effect start: the effect's parameters plus what it waits on, which is a wrapper
		/// instance, a preceding unique id, or both.
		/// </summary>
		public class WaitPrecedingEffectInformation
		{
			private ADVEffectHandlerWrapper m_PrecedingInstance;
			private int m_PrecedingUniqueId;

			private ePlayType m_PlayType;
			private int m_EffectUniqueId;
			private string m_EffectID;
			private Vector3 m_Position;
			private Quaternion m_Rotation;
			private WrapMode m_PlayMode;

			public WaitPrecedingEffectInformation(ADVEffectHandlerWrapper precedingInstance, int precedingUniqueId, ePlayType playType, int effectUniqueId, string effectID, Vector3 position, Quaternion rotation, WrapMode playMode = WrapMode.ClampForever)
			{
				m_PrecedingInstance = precedingInstance;
				m_PrecedingUniqueId = precedingUniqueId;

				m_PlayType = playType;
				m_EffectUniqueId = effectUniqueId;
				m_EffectID = effectID;
				m_Position = position;
				m_Rotation = rotation;
				m_PlayMode = playMode;
			}

			public WaitPrecedingEffectInformation(ADVEffectHandlerWrapper precedingInstance, int precedingUniqueId, PlayProcessArgument argument)
			{
				m_PrecedingInstance = precedingInstance;
				m_PrecedingUniqueId = precedingUniqueId;

				m_PlayType = argument.GetPlayType();
				m_EffectUniqueId = argument.GetEffectUniqueId();
				m_EffectID = argument.GetEffectID();
				m_Position = argument.GetPosition();
				m_Rotation = argument.GetRotation();
				m_PlayMode = argument.GetPlayMode();
			}

			/// <summary>
			/// A null preceding instance counts as Done, so an entry built without an instance
			/// waits only on its preceding unique id.
			/// </summary>
			public eEffectPlayState GetPrecedingEffectState()
			{
				return (m_PrecedingInstance != null ? m_PrecedingInstance.GetPlayState() : eEffectPlayState.Done);
			}

			public int GetPrecedingUniqueId()
			{
				return m_PrecedingUniqueId;
			}

			public ePlayType GetPlayType()
			{
				return m_PlayType;
			}

			public int GetEffectUniqueId()
			{
				return m_EffectUniqueId;
			}

			public string GetEffectID()
			{
				return m_EffectID;
			}

			public Vector3 GetPosition()
			{
				return m_Position;
			}

			public Quaternion GetRotation()
			{
				return m_Rotation;
			}

			public WrapMode GetPlayMode()
			{
				return m_PlayMode;
			}
		}

		/// <summary>
		/// Bundles the parameters of one effect start so the PlayProcess overloads and the queued
		/// entries can pass them as a single value.
		/// </summary>
		public class PlayProcessArgument
		{
			private ePlayType m_PlayType;
			private int m_EffectUniqueId;
			private string m_EffectID;
			private Vector3 m_Position;
			private Quaternion m_Rotation;
			private WrapMode m_PlayMode;

			public PlayProcessArgument(ePlayType playType, int effectUniqueId, string effectID, Vector3 position, Quaternion rotation, WrapMode playMode = WrapMode.ClampForever)
			{
				m_PlayType = playType;
				m_EffectUniqueId = effectUniqueId;
				m_EffectID = effectID;
				m_Position = position;
				m_Rotation = rotation;
				m_PlayMode = playMode;
			}

			public ePlayType GetPlayType()
			{
				return m_PlayType;
			}

			public int GetEffectUniqueId()
			{
				return m_EffectUniqueId;
			}

			public string GetEffectID()
			{
				return m_EffectID;
			}

			public Vector3 GetPosition()
			{
				return m_Position;
			}

			public Quaternion GetRotation()
			{
				return m_Rotation;
			}

			public WrapMode GetPlayMode()
			{
				return m_PlayMode;
			}
		}
		
		/// <summary>
		/// St, lp and ed are effect ids played in turn. M_Step counts hand-offs: 0 waits on st, 1
		/// waits on lp, and 2 is finished. IsLoop decides whether lp loops, and m_ignoreParticle
		/// decides how Update detects the end of a stage.
		/// </summary>
		public class EffectPreset
		{
			public string st;
			public string lp;
			public string ed;
			public bool m_ignoreParticle;
			public Vector3 pos;
			public Quaternion rot;
			public bool isLoop;
			public int m_Step;
		}

		private const float SCREENEFFECT_SIZE = 1334f;
		private const float CAMERA_ORTHOGRAPHIC_SIZE = 0.5f;

		/// <summary>
		/// Effects started with this id are untracked and never replace an earlier effect in
		/// PlayProcess. A wait entry with this as its preceding id waits only on its instance.
		/// </summary>
		public const int DEFAULT_UNIQUE_EFFECT_ID = -1;
		private ADVPlayer m_Player;
		/// <summary>
		/// M_NeedList holds the effect ids wanted next. M_LoadedList holds ids this manager loaded
		/// successfully, with no duplicates because LoadEffect checks it first.
		/// </summary>
		private List<string> m_NeedList;
		private List<string> m_LoadedList;
		private List<ADVEffectHandlerWrapper> m_EffectHandlerList;
		private List<WaitPrecedingEffectInformation> m_WaitInfoList;
		private EffectPreset m_Preset = null;

		/// <summary>
		/// Read only at the moment an effect is started, when it is passed to PlayUnManaged.
		/// </summary>
		private bool m_IsPlaySE = true;

		public void SetEnablePlaySE(bool flg)
		{
			m_IsPlaySE = flg;
		}

		public void Prepare(ADVPlayer player)
		{
			m_NeedList = new List<string>();
			m_LoadedList = new List<string>();
			m_Player = player;

			m_EffectHandlerList = new List<ADVEffectHandlerWrapper>();
			m_WaitInfoList = new List<WaitPrecedingEffectInformation>();
		}

		/// <summary>
		/// Reports ready only when the global EffectMng has no load pending at all, so loads
		/// started elsewhere also delay it.
		/// </summary>
		public bool IsDonePrepare()
		{
			if (SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.IsLoadingAny() == true)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Runs three passes in order: mark stopped wrappers Done, start queued effects whose
		/// predecessor is Done, then advance the preset. The first pass comes first so an effect
		/// that stopped this frame is already Done when the later passes check it.
		/// </summary>
		private void Update()
		{
			if (m_EffectHandlerList != null)
			{
				for (int i = 0; i < m_EffectHandlerList.Count; i++)
				{
					// Done wrappers are skipped, so this loop calls Remove on each wrapper at most
					// once.
					if (m_EffectHandlerList[i].GetPlayState() == eEffectPlayState.Play
					|| m_EffectHandlerList[i].GetPlayState() == eEffectPlayState.PlayLoop)
					{
						if (m_EffectHandlerList[i].IsEffectPlaying() == false)
						{
							m_EffectHandlerList[i].Remove();
						}
					}
				}
			}

			if (m_WaitInfoList != null)
			{
				for (int i = 0; i < m_WaitInfoList.Count; i++)
				{
					// Both checks must pass: the preceding instance (or null) is Done, and the
					// preceding id is DEFAULT_UNIQUE_EFFECT_ID or a tracked effect that is Done.
					// An id that is not in the list gives None, so that entry stays queued.
					if (m_WaitInfoList[i].GetPrecedingEffectState() == eEffectPlayState.Done)
					{
						if (m_WaitInfoList[i].GetPrecedingUniqueId() == DEFAULT_UNIQUE_EFFECT_ID
							|| GetEffectPlayState(m_WaitInfoList[i].GetPrecedingUniqueId()) == eEffectPlayState.Done)
						{
							PlayProcess(m_WaitInfoList[i].GetPlayType()
							, m_WaitInfoList[i].GetEffectUniqueId(), m_WaitInfoList[i].GetEffectID()
							, m_WaitInfoList[i].GetPosition(), m_WaitInfoList[i].GetRotation(), m_WaitInfoList[i].GetPlayMode());
							
							// Stepping i back after RemoveAt keeps the next entry from being
							// skipped.
							m_WaitInfoList.RemoveAt(i);
							i--;
						}
					}
				}
			}

			// Preset stepping stops once m_Step reaches 2, after the end effect has started.
			if(m_Preset != null && m_Preset.m_Step < 2)
			{
				if (m_EffectHandlerList != null)
				{
					for (int i = 0; i < m_EffectHandlerList.Count; i++)
					{
						// PlayLoop wrappers are left out, so a looping lp stage only hands over to
						// ed after LoopEnd turns it into Play.
						if (m_EffectHandlerList[i].GetPlayState() == eEffectPlayState.Play
							 || m_EffectHandlerList[i].GetPlayState() == eEffectPlayState.Done)
						{
							// With m_ignoreParticle set, a stage ends when its playing time
							// reaches GetMaxSec (for example 1.5 s of 1.5 s). Otherwise it ends
							// when the handler stops playing or the wrapper is Done.
							if (m_Preset.m_ignoreParticle)
							{
								if (m_EffectHandlerList[i].GetEffectHandler().GetPlayingSec() >= m_EffectHandlerList[i].GetEffectHandler().GetMaxSec())
								{
									if (m_Preset.m_Step == 0 && m_EffectHandlerList[i].GetEffectId() == m_Preset.st)
									{
										// DisableOtherThanParticles(0f) is called on the finished
										// stage before the next stage starts. The next stage
										// reuses this wrapper's play type, so a screen preset
										// stays a screen effect.
										m_EffectHandlerList[i].GetEffectHandler().DisableOtherThanParticles(0f);
										PlayProcess(m_EffectHandlerList[i].GetPlayType(), m_Preset.lp, m_Preset.pos, m_Preset.rot, m_Preset.isLoop);
										m_Preset.m_Step++;
									}
									else if (m_Preset.m_Step == 1 && m_EffectHandlerList[i].GetEffectId() == m_Preset.lp)
									{
										m_EffectHandlerList[i].GetEffectHandler().DisableOtherThanParticles(0f);
										// The end effect is always played without looping.
										PlayProcess(m_EffectHandlerList[i].GetPlayType(), m_Preset.ed, m_Preset.pos, m_Preset.rot, false);
										m_Preset.m_Step++;
									}
								}
							}
							else
							{
								if (m_EffectHandlerList[i].IsEffectPlaying() == false
									|| m_EffectHandlerList[i].GetPlayState() == eEffectPlayState.Done)
								{
									if (m_Preset.m_Step == 0 && m_EffectHandlerList[i].GetEffectId() == m_Preset.st)
									{
										m_EffectHandlerList[i].GetEffectHandler().DisableOtherThanParticles(0f);
										PlayProcess(m_EffectHandlerList[i].GetPlayType(), m_Preset.lp, m_Preset.pos, m_Preset.rot, m_Preset.isLoop);
										m_Preset.m_Step++;
									}
									else if (m_Preset.m_Step == 1 && m_EffectHandlerList[i].GetEffectId() == m_Preset.lp)
									{
										m_EffectHandlerList[i].GetEffectHandler().DisableOtherThanParticles(0f);
										PlayProcess(m_EffectHandlerList[i].GetPlayType(), m_Preset.ed, m_Preset.pos, m_Preset.rot, false);
										m_Preset.m_Step++;
									}
								}
							}
						}
					}
				}
			}
		}

		private void LateUpdate()
		{
		}

		/// <summary>
		/// Starts a new need list; nothing is loaded or unloaded until UnloadAllNotNeedEffect and
		/// LoadAllNeedEffect run.
		/// </summary>
		public void ClearNeedList()
		{
			m_NeedList.Clear();
		}

		public void AddNeedList(string effectID)
		{
			m_NeedList.Add(effectID);
		}

		/// <summary>
		/// Stores the effect id mapped from the emotion through the player's emotion params, so
		/// Prepare must have set m_Player first.
		/// </summary>
		public void AddNeedListByEmotionID(string emotionID)
		{
			m_NeedList.Add(GetEffectIDByEmotionID(emotionID));
		}

		/// <summary>
		/// Stops every effect, then unloads each loaded id that is not in the need list. Removals
		/// are collected and applied after the scan so the index loop is not disturbed. For
		/// example, loaded {a, b} with need {b, c} unloads a and leaves {b}.
		/// </summary>
		public void UnloadAllNotNeedEffect()
		{
			StopAllEffect();

			EffectManager effectManager = SingletonMonoBehaviour<GameSystem>.Inst.EffectMng;

			List<string> unloadList = new List<string>();
			unloadList.Clear();
			for (int i = 0; i < m_LoadedList.Count; i++)
			{
				bool isNeed = false;
				for (int j = 0; j < m_NeedList.Count; j++)
				{
					if(m_LoadedList[i] == m_NeedList[j])
					{
						isNeed = true;
						break;
					}
				}

				if (isNeed == false)
				{
					effectManager.UnloadSingleEffect(m_LoadedList[i]);
					unloadList.Add(m_LoadedList[i]);
				}
			}

			for (int i = 0; i < unloadList.Count; i++)
			{
				m_LoadedList.Remove(unloadList[i]);
			}
			unloadList.Clear();
		}

		public void LoadAllNeedEffect()
		{
			for (int i = 0; i < m_NeedList.Count; i++)
			{
				LoadEffect(m_NeedList[i]);
			}
		}

		/// <summary>
		/// Does nothing for an id already in m_LoadedList. The id is recorded only when
		/// LoadSingleEffect returns true, so a failed load can be tried again.
		/// </summary>
		public void LoadEffect(string effectID)
		{
			for (int i = 0; i < m_LoadedList.Count; i++)
			{
				if (m_LoadedList[i] == effectID)
				{
					return;
				}
			}

			if (SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.LoadSingleEffect(effectID, true))
			{
				m_LoadedList.Add(effectID);
			}
		}
		
		/// <summary>
		/// Stops everything, unloads every id this manager loaded, then unloads the emotion effect
		/// pack by name.
		/// </summary>
		public void DestroyAllEffect()
		{
			StopAllEffect();

			EffectManager effectManager = SingletonMonoBehaviour<GameSystem>.Inst.EffectMng;

			for (int i = 0; i < m_LoadedList.Count; i++)
			{
				effectManager.UnloadSingleEffect(m_LoadedList[i]);
			}

			effectManager.UnloadPack("ef_ADV_emo");
		}

		private string GetEffectIDByEmotionID(string emotionID)
		{
			return m_Player.GetADVEmotionParam(emotionID).m_EffectID;
		}

		/// <summary>
		/// Play, PlayScreen and PlayEmo start untracked effects with id DEFAULT_UNIQUE_EFFECT_ID;
		/// loop selects WrapMode.Loop, otherwise ClampForever.
		/// </summary>
		public void Play(string effectID, Vector3 position, Quaternion rotation, bool loop = false)
		{
			PlayProcess(ePlayType.Normal, effectID, position, rotation, loop);
		}

		public void PlayScreen(string effectID, Vector3 position, Quaternion rotation, bool loop = false)
		{
			PlayProcess(ePlayType.Screen, effectID, position, rotation, loop);
		}

		public void PlayEmo(string emotionID, Vector3 position, Quaternion rotation, bool loop = false)
		{
			PlayProcess(ePlayType.Emo, GetEffectIDByEmotionID(emotionID), position, rotation, loop);
		}

		/// <summary>
		/// The overloads all lead into the PlayProcessArgument version: the bool loop becomes a
		/// wrap mode, and a missing unique id becomes DEFAULT_UNIQUE_EFFECT_ID.
		/// </summary>
		private ADVEffectHandlerWrapper PlayProcess(ePlayType playType, string effectID, Vector3 position, Quaternion rotation, bool loop = false)
		{
			if (loop == true)
			{
				return PlayLoopProcess(playType, effectID, position, rotation);
			}
			return PlayNormalProcess(playType, effectID, position, rotation);
		}

		private ADVEffectHandlerWrapper PlayNormalProcess(ePlayType playType, string effectID, Vector3 position, Quaternion rotation)
		{
			return PlayProcess(playType, effectID, position, rotation, WrapMode.ClampForever);
		}

		private ADVEffectHandlerWrapper PlayLoopProcess(ePlayType playType, string effectID, Vector3 position, Quaternion rotation)
		{
			return PlayProcess(playType, effectID, position, rotation, WrapMode.Loop);
		}

		private ADVEffectHandlerWrapper PlayProcess(ePlayType playType, string effectID, Vector3 position, Quaternion rotation, WrapMode playMode = WrapMode.ClampForever)
		{
			return PlayProcess(playType, DEFAULT_UNIQUE_EFFECT_ID, effectID, position, rotation, playMode);
		}

		/// <summary>
		/// The follow-up effect reuses the first effect's position and rotation and is also
		/// untracked.
		/// </summary>
		public void PlayAndReserveNextEffect(ePlayType playType, string effectID, Vector3 position, Quaternion rotation, WrapMode playMode
		, ePlayType nextPlayType, string nextEffectID, WrapMode nextPlayMode)
		{
			PlayAndReserveNextEffect(
				new PlayProcessArgument(playType, DEFAULT_UNIQUE_EFFECT_ID, effectID, position, rotation, playMode)
				, new PlayProcessArgument(nextPlayType, DEFAULT_UNIQUE_EFFECT_ID, nextEffectID, position, rotation, nextPlayMode)
			);
		}

		/// <summary>
		/// Plays the first effect now and queues the second with the returned wrapper as its
		/// predecessor, so Update starts the second once that wrapper is Done.
		/// </summary>
		public void PlayAndReserveNextEffect(PlayProcessArgument argument, PlayProcessArgument nextEffectArgument)
		{
			AddWaitPrecedingEffectInformation(new WaitPrecedingEffectInformation(PlayProcess(argument), DEFAULT_UNIQUE_EFFECT_ID, nextEffectArgument));
		}

		private ADVEffectHandlerWrapper PlayProcess(ePlayType playType, int effectUniqueId, string effectID, Vector3 position, Quaternion rotation, WrapMode playMode = WrapMode.ClampForever)
		{
			return PlayProcess(new PlayProcessArgument(playType, effectUniqueId, effectID, position, rotation, playMode));
		}

		private ADVEffectHandlerWrapper PlayProcess(PlayProcessArgument argument)
		{
			eEffectPlayState effectPlayState = eEffectPlayState.None;

			// Only ids of 0 or more are tracked. For those, an existing effect with the same id is
			// stopped and its Done wrappers are released before the new one starts.
			if (DEFAULT_UNIQUE_EFFECT_ID < argument.GetEffectUniqueId())
			{
				effectPlayState = GetEffectPlayState(argument.GetEffectUniqueId());
			}

			if (effectPlayState != eEffectPlayState.None)
			{
				if (effectPlayState == eEffectPlayState.Play
				|| effectPlayState == eEffectPlayState.PlayLoop)
				{
					// Stop matches by effect id, so any other wrapper playing the same effect is
					// stopped too, tracked or not.
					Stop(this.GetEffect(argument.GetEffectUniqueId()).GetEffectId());
					ReleaseRemovedEffect(argument.GetEffectUniqueId());
				}

				if (effectPlayState == eEffectPlayState.Done)
				{
					ReleaseRemovedEffect(argument.GetEffectUniqueId());
				}
			}
			
			Vector3 position = argument.GetPosition();

			// X and y are divided by this object's local scale and z is left as given; for
			// example, x 300 with scale.x 2 becomes 150.
			position.x *= 1.0f / transform.localScale.x;
			position.y *= 1.0f / transform.localScale.y;
			
			// The effect is spawned under this transform with the chosen wrap mode and the current
			// SE flag.
			ADVEffectHandlerWrapper instance = new ADVEffectHandlerWrapper(argument.GetPlayType(), argument.GetEffectUniqueId()
					, SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.PlayUnManaged(argument.GetEffectID(), position, argument.GetRotation(), transform, true, argument.GetPlayMode(), 1, 1.0f, m_IsPlaySE));
			
			m_EffectHandlerList.Add(instance);

			// Screen effects get a fixed uniform scale after spawning.
			if (argument.GetPlayType() == ePlayType.Screen)
			{
				float scale = 0.18740629f;
				instance.GetEffectTransform().localScale = new Vector3(scale, scale, scale);
			}

			return instance;
		}

		/// <summary>
		/// Removes every wrapper with this effect id but leaves them in the list as Done until
		/// ReleaseRemovedEffect or ReleaseRemovedEffectAll drops them.
		/// </summary>
		public void Stop(string effectID)
		{
			for (int i = 0, n = m_EffectHandlerList.Count; i < n; i++)
			{
				if (m_EffectHandlerList[i].GetEffectId() == effectID)
				{
					m_EffectHandlerList[i].Remove();
				}
			}
		}

		public void StopEmo(string emotionID)
		{
			Stop(GetEffectIDByEmotionID(emotionID));
		}

		/// <summary>
		/// Ends looping on every wrapper with this effect id. If the id is the preset's loop stage,
		/// isLoop is also cleared, so an lp stage that has not started yet plays once.
		/// </summary>
		public void LoopEnd(string effectID)
		{
			for (int i = 0, n = m_EffectHandlerList.Count; i < n; i++)
			{
				if (m_EffectHandlerList[i].GetEffectId() == effectID)
				{
					m_EffectHandlerList[i].LoopEnd();
				}
			}

			if (m_Preset != null && m_Preset.lp == effectID)
			{
				m_Preset.isLoop = false;
			}
		}

		public void StopAllEffect()
		{
			for (int i = 0, n = m_EffectHandlerList.Count; i < n; i++)
			{
				m_EffectHandlerList[i].Remove();
			}
		}

		/// <summary>
		/// Drops only the Done wrappers with this id; stepping i back after RemoveAt keeps the next
		/// wrapper from being skipped.
		/// </summary>
		public void ReleaseRemovedEffect(int effectUniqueId)
		{
			for (int i = 0; i < m_EffectHandlerList.Count; i++)
			{
				if (m_EffectHandlerList[i].GetUniqueId() == effectUniqueId
				&& m_EffectHandlerList[i].GetPlayState() == eEffectPlayState.Done)
				{
					m_EffectHandlerList.RemoveAt(i);
					i--;
				}
			}
		}

		public void ReleaseRemovedEffectAll()
		{
			for (int i = 0; i < m_EffectHandlerList.Count; i++)
			{
				if (m_EffectHandlerList[i].GetPlayState() == eEffectPlayState.Done)
				{
					m_EffectHandlerList.RemoveAt(i);
					i--;
				}
			}
		}
		
		/// <summary>
		/// Collects into a new list the wrappers that match both the effect id and the exact state.
		/// </summary>
		private List<ADVEffectHandlerWrapper> FilterEffects(eEffectPlayState playState, string effectID)
		{
			List<ADVEffectHandlerWrapper> list = new List<ADVEffectHandlerWrapper>();

			for (int i = 0; i < m_EffectHandlerList.Count; i++)
			{
				if (m_EffectHandlerList[i].GetEffectId() == effectID
				&& m_EffectHandlerList[i].GetPlayState() == playState)
				{
					list.Add(m_EffectHandlerList[i]);
				}
			}

			return list;
		}

		/// <summary>
		/// Queues an effect with no preceding instance, so only precedingUniqueId holds it back;
		/// DEFAULT_UNIQUE_EFFECT_ID lets it start on the next Update.
		/// </summary>
		public void AddWaitPrecedingEffectInformation(int precedingUniqueId, ePlayType playType, int effectUniqueId, string effectID, Vector3 position, Quaternion rotation, WrapMode playMode = WrapMode.ClampForever)
		{
			AddWaitPrecedingEffectInformation(new WaitPrecedingEffectInformation(null, precedingUniqueId, playType, effectUniqueId, effectID, position, rotation, playMode));
		}

		protected void AddWaitPrecedingEffectInformation(WaitPrecedingEffectInformation waitPrecedingEffectInfo)
		{
			m_WaitInfoList.Add(waitPrecedingEffectInfo);
		}

		/// <summary>
		/// Returns the first wrapper with this id, Done ones included, or null if there is none.
		/// </summary>
		public ADVEffectHandlerWrapper GetEffect(int effectUniqueId)
		{
			for (int i = 0; i < m_EffectHandlerList.Count; i++)
			{
				if (m_EffectHandlerList[i].GetUniqueId() == effectUniqueId)
				{
					return m_EffectHandlerList[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Gives None for an id that is not in the list; Done wrappers stay until released, so a
		/// finished effect keeps reporting Done.
		/// </summary>
		public eEffectPlayState GetEffectPlayState(int effectUniqueId)
		{
			for (int i = 0; i < m_EffectHandlerList.Count; i++)
			{
				if (m_EffectHandlerList[i].GetUniqueId() == effectUniqueId)
				{
					return m_EffectHandlerList[i].GetPlayState();
				}
			}

			return eEffectPlayState.None;
		}

		public bool IsDonePlaying(int effectUniqueId)
		{
			return (GetEffectPlayState(effectUniqueId) == eEffectPlayState.Done);
		}

		/// <summary>
		/// Any Play wrapper gives false; otherwise any Done wrapper gives true. PlayLoop wrappers
		/// are ignored, and an id with no wrappers gives false.
		/// </summary>
		public bool IsDonePlayingAllFromEffectIdIgnoreLoop(string effectID)
		{
			int listCount = 0;

			listCount = FilterEffects(eEffectPlayState.Play, effectID).Count;
			if (listCount > 0)
			{
				return false;
			}

			listCount = FilterEffects(eEffectPlayState.Done, effectID).Count;
			if (listCount > 0)
			{
				return true;
			}

			return false;
		}

		public bool IsDonePlayingAllFromEmotionIdIgnoreLoop(string emotionID)
		{
			return IsDonePlayingAllFromEffectIdIgnoreLoop(GetEffectIDByEmotionID(emotionID));
		}

		/// <summary>
		/// Replaces any earlier preset. PlayPreset or PlayPresetScreen must follow to start it, and
		/// both dereference m_Preset, so this must be called first.
		/// </summary>
		public void PresetEffectLoop(string st, string lp, string ed, bool ignoreParticle)
		{
			m_Preset = new EffectPreset();
			m_Preset.st = st;
			m_Preset.lp = lp;
			m_Preset.ed = ed;
			m_Preset.m_ignoreParticle = ignoreParticle;
		}

		/// <summary>
		/// Resets the step to 0 and isLoop to true, then plays the start effect once; Update chains
		/// the remaining stages.
		/// </summary>
		public void PlayPreset(Vector3 position, Quaternion rotation)
		{
			m_Preset.pos = position;
			m_Preset.rot = rotation;
			m_Preset.m_Step = 0;
			m_Preset.isLoop = true;
			PlayProcess(ePlayType.Normal, m_Preset.st, position, rotation, false);
		}

		public void PlayPresetScreen(Vector3 position, Quaternion rotation)
		{
			m_Preset.pos = position;
			m_Preset.rot = rotation;
			m_Preset.m_Step = 0;
			m_Preset.isLoop = true;
			PlayProcess(ePlayType.Screen, m_Preset.st, position, rotation, false);
		}
	}
}
