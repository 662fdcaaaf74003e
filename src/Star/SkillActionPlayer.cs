/*
 * Plays one skill's staged presentation by turning elapsed time into 30 fps keyframes and firing
 * the timed events of a SkillActionPlan (battle resolution, damage reactions) and a
 * SkillActionGraphics (effects, projectiles, attachments, trails, thrown weapons, sounds, voices).
 * Setup stores the battle system and party-centre locators, Play stores the skill's owner and
 * targets, resets the per-event cursors and tints bystanders, and LateUpdate then advances time
 * each frame and runs every UpdateEvent* method in a fixed order. Effects that events spawn are
 * tracked in lists and dictionaries so they can be updated, waited on and returned to the effect
 * cache. IsPlaying turns false once every list is consumed and every spawned object has stopped,
 * or at once through Skip. Destroy releases everything and ends playback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
    // 演出毎のスキル再生時に使用するクラス
    public class SkillActionPlayer : MonoBehaviour
    {
        /// <summary>
        /// Snapshot of the reference animation that playback timing follows: m_PlayingSec is how
        /// far that animation has played and m_MaxSec is its full length, both in seconds.
        /// LateUpdate compares the two to decide when to stop following the animation and fall back
        /// to frame time.
        /// </summary>
        public struct RefAnimTime
        {
            public float m_PlayingSec;
            public float m_MaxSec;
        }

        /// <summary>
        /// Callback type Play receives; it is invoked once per LateUpdate, for as long as the
        /// reference animation has not reached its end, to fetch the current RefAnimTime.
        /// </summary>
        public delegate RefAnimTime UpdateRefAnimTimeDelegate();

        // 演出再生計画
        private SkillActionPlan m_SAP;

        // 演出グラフィック
        private SkillActionGraphics m_SAG;

        // 演出を行うキャラ
        private CharacterHandler m_Owner;
        // 演出に渡されるコマンドデータ
        private BattleCommandData m_Command;
        // 演出のターゲットキャラ群
        private List<CharacterHandler> m_TgtCharaList;
        // 演出の対面キャラ群
        private List<CharacterHandler> m_MyCharaList;

        /// <summary>
        /// Supplied by Setup and used throughout: camera direction, UI, background, order
        /// indicator, unique-skill scene state. Play and all event handlers dereference it, so
        /// Setup has to run before Play.
        /// </summary>
        private BattleSystem m_BattleSystem;
        /// <summary>
        /// Party centre locators, copied from the battle system in Setup; GetPartyCenter picks one
        /// of them by the owner's side unless a unique-skill scene locator overrides both.
        /// </summary>
        private Transform m_PlayerPartyCenter;
        private Transform m_EnemyPartyCenter;

        /// <summary>
        /// One-shot effects spawned by EffectPlay events and damage effects. LateUpdate returns
        /// each one to the effect cache as soon as it stops playing, and UpdatePlayingStatus keeps
        /// playback alive while the list is non-empty.
        /// </summary>
        private List<EffectHandler> m_ActiveEffectList;
        /// <summary>
        /// Effects attached to weapon locators, keyed by the event's unique ID so a later
        /// EffectDetach event can find them. Detached entries stay here until Destroy, so their
        /// completion is still awaited by UpdatePlayingStatus.
        /// </summary>
        private Dictionary<short, AttachedEffectData> m_AttachedEffectList;
        /// <summary>
        /// Trails attached to weapon locators, keyed by event unique ID; detaching only reparents
        /// them, they are returned to the cache in Destroy.
        /// </summary>
        private Dictionary<short, TrailHandler> m_AttachedTrailList;
        /// <summary>
        /// Projectiles launched by the three projectile event kinds, keyed by event unique ID.
        /// Dictionary.Add throws on a repeated key, so unique IDs must not repeat among projectile
        /// events within one Play.
        /// </summary>
        private Dictionary<short, SkillActionProjectile> m_ProjectileEffectList;

        /// <summary>
        /// Two slots created in Play: index 0 holds the left weapon's throw state and index 1 the
        /// right one's, matching how the throw, attach and trail handlers choose a slot.
        /// </summary>
        private WeaponThrowData[] m_WeaponThrowDatas;

        /// <summary>
        /// Per-character queue of effect sets produced by battle resolution. UpdateEffectSet moves
        /// the head of a character's queue into m_PlayingEffectSets only when that character has
        /// nothing playing, so sets for the same character play one after another in the order they
        /// were solved.
        /// </summary>
        private Dictionary<CharacterHandler, List<SkillActionEffectSet>> m_StackEffectSets = new Dictionary<CharacterHandler, List<SkillActionEffectSet>>();
        /// <summary>
        /// The effect set currently running for each character; a character's next queued set
        /// starts only after this one reports it is no longer playing.
        /// </summary>
        private Dictionary<CharacterHandler, SkillActionEffectSet> m_PlayingEffectSets = new Dictionary<CharacterHandler, SkillActionEffectSet>();

        // 最後に使用したアニメーションの再生時間の基準を更新する関数（ALL以外の時は        設定必須）
        private event UpdateRefAnimTimeDelegate UpdateRefAnimTimeCallback;

        /// <summary>
        /// Owner's element, captured in Play; every effect ID conversion and trail setup uses it to
        /// pick the element-specific variant.
        /// </summary>
        private eElementType m_BaseElementType = eElementType.None;

        // 経過時間(単位:sec)
        private float m_PlayingSec;
        /// <summary>
        /// Last computed keyframe, so callers can sync with the presentation's progress on the same
        /// 30 fps grid the events use.
        /// </summary>
        public int PlayingKeyFrame { get { return m_PlayingKeyFrame; } }
        // 経過キーフレーム数
        private int m_PlayingKeyFrame;
        // 前回位置のキーフレーム数
        private int m_PlayingKeyFrameOld;

        /// <summary>
        /// Parent of the owner's cached transform, or null when no owner is set. Spawned effects,
        /// projectiles, detached effects and trails and thrown weapons are all parented here, and
        /// its lossyScale.x scales every target offset.
        /// </summary>
        private Transform OwnerTransform { get { return m_Owner != null ? m_Owner.CacheTransform.parent : null; } }

        /// <summary>
        /// Setup.
        /// </summary>
        public void Setup(BattleSystem battleSystem)
        {
            // Must run before Play: Play reads IsInUniqueSkillScene, background and party members
            // through this reference.
            m_BattleSystem = battleSystem;
            m_PlayerPartyCenter = m_BattleSystem.CenterLocator_Player;
            m_EnemyPartyCenter = m_BattleSystem.CenterLocator_Enemy;
        }

        /// <summary>
        /// Destroy.
        /// </summary>
        public void Destroy()
        {
            // Teardown order: cached effects and projectiles are released first, then effect sets,
            // then references, and m_IsPlaying is cleared last so a later LateUpdate returns
            // immediately.
            m_TgtCharaList = null;
            m_MyCharaList = null;
            // Each container is null-checked because Destroy may be called before any Play has
            // allocated them.
            if (m_ActiveEffectList != null)
            {
                for (int i = 0; i < m_ActiveEffectList.Count; i++)
                {
                    // Entries are returned to the effect manager's cache rather than destroyed
                    // outright, then nulled and the list cleared so nothing can touch a recycled
                    // handle.
                    EffectManager.Inst.DestroyToCache(m_ActiveEffectList[i]);
                    m_ActiveEffectList[i] = null;
                }
                m_ActiveEffectList.Clear();
            }
            // Projectiles clean up through their own Destroy; null values are skipped.
            if (m_ProjectileEffectList != null)
            {
                foreach (short uniqueID in m_ProjectileEffectList.Keys)
                {
                    if (m_ProjectileEffectList[uniqueID] != null)
                    {
                        m_ProjectileEffectList[uniqueID].Destroy();
                    }
                }
                m_ProjectileEffectList.Clear();
            }
            if (m_AttachedEffectList != null)
            {
                foreach (short uniqueID in m_AttachedEffectList.Keys)
                {
                    // Detached effects are still in this dictionary, so they are returned to the
                    // cache here as well.
                    EffectManager.Inst.DestroyToCache(m_AttachedEffectList[uniqueID].m_EffectHndl);
                }
                m_AttachedEffectList.Clear();
            }
            if (m_AttachedTrailList != null)
            {
                foreach (short uniqueID in m_AttachedTrailList.Keys)
                {
                    EffectManager.Inst.DestroyToCache(m_AttachedTrailList[uniqueID]);
                }
                m_AttachedTrailList.Clear();
            }
            // Both queued and currently playing effect sets are destroyed; the queues are emptied
            // before the outer dictionary so no stale set can be started again.
            if (m_StackEffectSets != null)
            {
                foreach (CharacterHandler ch in m_StackEffectSets.Keys)
                {
                    if (m_StackEffectSets[ch] != null)
                    {
                        for (int i = 0; i < m_StackEffectSets[ch].Count; i++)
                        {
                            m_StackEffectSets[ch][i].Destroy();
                        }
                        m_StackEffectSets[ch].Clear();
                    }
                }
                m_StackEffectSets.Clear();
            }
            if (m_PlayingEffectSets != null)
            {
                foreach (CharacterHandler ch in m_PlayingEffectSets.Keys)
                {
                    if (m_PlayingEffectSets[ch] != null)
                    {
                        m_PlayingEffectSets[ch].Destroy();
                    }
                }
                m_PlayingEffectSets.Clear();
            }
            // Only Destroy clears the record of fired arrival callbacks; Play does not, so keys
            // recorded during one Play are still present in the next one unless Destroy ran
            // between them.
            m_CallbackEnd.Clear();
            m_SAP = null;
            m_SAG = null;
            m_Owner = null;
            UpdateRefAnimTimeCallback = null;
            // The throw slots are cleared but the array itself is kept; Play replaces it with a
            // fresh array anyway.
            if (m_WeaponThrowDatas != null)
            {
                for (int i = 0; i < m_WeaponThrowDatas.Length; i++)
                {
                    if (m_WeaponThrowDatas[i] != null)
                    {
                        m_WeaponThrowDatas[i].Clear();
                    }
                }
            }
            m_IsPlaying = false;
        }

        /// <summary>
        /// 演出再生中かを調べる
        /// </summary>
        public bool IsPlaying()
        {
            // Turns false either in UpdatePlayingStatus once all events are consumed and all
            // spawned objects have stopped, or in Skip or Destroy.
            return m_IsPlaying;
        }

        /// <summary>
        /// 演出再生
        /// </summary>
        // myCharaList: null可
        public bool Play(SkillActionPlan sap, SkillActionGraphics sag, CharacterHandler owner, BattleCommandData command, List<CharacterHandler> tgtCharaList, List<CharacterHandler> myCharaList, UpdateRefAnimTimeDelegate updateRefAnimTimeCallback)
        {
            // Each required argument is stored before it is checked, so a failed call returns
            // false with the earlier fields already overwritten and m_IsPlaying untouched.
            m_SAP = sap;
            if (m_SAP == null) { return false; }
            m_SAG = sag;
            if (m_SAG == null) { return false; }
            m_Owner = owner;
            if (m_Owner == null) { return false; }
            m_Command = command;
            // With no explicit command, the one the owner is currently executing is used; every
            // later solve and the skill-type voice read from this command.
            if (m_Command == null)
            {
                m_Command = m_Owner.CharaBattle.ExecCommand;
            }
            m_BaseElementType = m_Owner.CharaParam.ElementType;
            UpdateRefAnimTimeCallback = updateRefAnimTimeCallback;
            m_TgtCharaList = tgtCharaList;
            m_MyCharaList = myCharaList;
            // Fresh containers per Play; the per-frame and status code reads them without any
            // further allocation.
            m_ActiveEffectList = new List<EffectHandler>();
            m_ProjectileEffectList  = new Dictionary<short, SkillActionProjectile>();
            m_AttachedEffectList = new Dictionary<short, AttachedEffectData>();
            m_AttachedTrailList = new Dictionary<short, TrailHandler>();
            m_WeaponThrowDatas = new WeaponThrowData[2];
            for (int i = 0; i < m_WeaponThrowDatas.Length; i++)
            {
                m_WeaponThrowDatas[i] = new WeaponThrowData();
            }
            // Effect-set dictionaries are reused across plays and only cleared here, without
            // calling Destroy on the sets they held.
            m_StackEffectSets.Clear();
            m_PlayingEffectSets.Clear();
            m_IsOverRefAnimTime = false;
            m_PlayingSec = 0.0f;
            m_PlayingKeyFrame = 0;
            m_PlayingKeyFrameOld = 0;
            // Resets every per-event-type cursor to the first entry, so each event list is read
            // from the start. The array has 16 slots indexed by the SkillActionEventType value.
            for (int i = 0; i < m_CurrentDataIndices.Length; i++)
            {
                m_CurrentDataIndices[i] = 0;
            }
            // バトルコマンド演出用のBG、キャラ着色処理
            bool isMeshColorChange = false;
            Color bgColor = BattleDefine.BG_COLOR_SKILL;
            Color charaColor = BattleDefine.CHARA_COLOR_SKILL;
            // Tint selection: for the player side, normal and weapon skills use the skill colours,
            // and a unique skill uses the unique-skill colours unless the dedicated unique-skill
            // scene is active. For the enemy side only a unique skill tints, under the same scene
            // condition.
            if (m_Owner.CharaBattle.MyParty.IsPlayerParty)
            {
                switch (m_Command.CommandType)
                {
                    case BattleCommandData.eCommandType.Skill:
                    case BattleCommandData.eCommandType.WeaponSkill:
                        isMeshColorChange = true;
                        break;
                    case BattleCommandData.eCommandType.UniqueSkill:
                        if (!m_BattleSystem.IsInUniqueSkillScene)
                        {
                            isMeshColorChange = true;
                            bgColor = BattleDefine.BG_COLOR_UNIQUESKILL;
                            charaColor = BattleDefine.CHARA_COLOR_UNIQUESKILL;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (m_Command.CommandType)
                {
                    case BattleCommandData.eCommandType.UniqueSkill:
                        if (!m_BattleSystem.IsInUniqueSkillScene)
                        {
                            isMeshColorChange = true;
                            bgColor = BattleDefine.BG_COLOR_UNIQUESKILL;
                            charaColor = BattleDefine.CHARA_COLOR_UNIQUESKILL;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Tinting walks three join slots of both the owner's party and the opposing party; the
            // background fades with the same 0.18 value that is passed to every character tint.
            if (isMeshColorChange)
            {
                m_BattleSystem.BattleBG.ChangeColorFromCurrent(bgColor, 0.18f);
                // The loop counter is cast to the join-member enum, so values 0 to 2 must be valid
                // members; empty slots return null and are skipped.
                for (int i = 0; i < 3; i++)
                {
                    CharacterHandler ch = null;
                    ch = m_Owner.CharaBattle.MyParty.GetMember((BattleDefine.eJoinMember)i);
                    if (ch != null)
                    {
                        // A member of the owner's own party is tinted unless it is the owner or
                        // appears in myCharaList. For example, with owner A and myCharaList [B],
                        // party A, B, C leaves A and B at their normal colours and tints C.
                        bool isMy = !ch.Equals(m_Owner);
                        if (isMy && m_MyCharaList != null)
                        {
                            for (int etr = 0; etr < m_MyCharaList.Count; etr++)
                            {
                                if (ch.Equals(m_MyCharaList[etr]))
                                {
                                    isMy = false;
                                    break;
                                }
                            }
                        }
                        if (isMy)
                        {
                            ch.CharaBattle.ChangeMeshColor(Color.white, charaColor, 0.18f);
                        }
                        else
                        {
                            ch.CharaBattle.ResetMeshColor();
                        }
                    }
                    ch = m_Owner.CharaBattle.TgtParty.GetMember((BattleDefine.eJoinMember)i);
                    if (ch != null)
                    {
                        // Same rule for the opposing party: members named in tgtCharaList keep
                        // their reset colour and every other member is tinted, so the characters
                        // the skill involves stand out.
                        bool isTgt = !ch.Equals(m_Owner);
                        if (isTgt && m_TgtCharaList != null)
                        {
                            for (int etr = 0; etr < m_TgtCharaList.Count; etr++)
                            {
                                if (ch.Equals(m_TgtCharaList[etr]))
                                {
                                    isTgt = false;
                                    break;
                                }
                            }
                        }
                        if (isTgt)
                        {
                            ch.CharaBattle.ChangeMeshColor(Color.white, charaColor, 0.18f);
                        }
                        else
                        {
                            ch.CharaBattle.ResetMeshColor();
                        }
                    }
                }
            }

            // 再生
            m_IsPlaying = true;
            // Playback only begins after this; LateUpdate does nothing until m_IsPlaying is true.
            return true;
        }

        /// <summary>
        /// 非同期処理用ハンドルコールバック解除
        /// </summary>
        public void ClearUpdateRefAnimTimeCallback()
        {
            // After this, LateUpdate advances time with Time.deltaTime instead of following the
            // reference animation.
            UpdateRefAnimTimeCallback = null;
        }

        /// <summary>
        /// 再生更新.
        /// アニメーション更新処理後に実施
        /// </summary>
        public void LateUpdate()
        {
            // Unity calls LateUpdate on an enabled MonoBehaviour after animation updates, which is
            // why the reference animation's time read here is already current for this frame.
            if (!m_IsPlaying)
            {
                return;
            }

            // 経過時間の更新
            if (!m_IsOverRefAnimTime && UpdateRefAnimTimeCallback != null)
            {
                // 最後に使用したアニメーションの再生時間を基準に演出を再生させる。
                RefAnimTime time = UpdateRefAnimTimeCallback();
                // Reference animation finished: jump to its end time but never advance less than
                // one frame's delta, then latch m_IsOverRefAnimTime so later frames run on
                // deltaTime. For example, at 1.0 s with the animation reporting 1.2 of 1.2, time
                // becomes 1.2; if it reported 1.0 of 1.0, diff is 0 and deltaTime is added
                // instead.
                if (time.m_PlayingSec >= time.m_MaxSec)
                {
                    float diff = time.m_PlayingSec - m_PlayingSec;
                    if (diff < Time.deltaTime)
                    {
                        diff = Time.deltaTime;
                    }
                    m_PlayingSec += diff;
                    m_IsOverRefAnimTime = true;
                }
                else
                {
                    // While the animation runs, playback time is copied from it directly, so
                    // slowing or pausing that animation slows or pauses event firing too.
                    m_PlayingSec = time.m_PlayingSec;
                }
            }
            else
            {
                // No callback, or the reference animation already ended: plain frame time drives
                // playback.
                m_PlayingSec += Time.deltaTime;
            }

            // 経過時間を基にキーフレーム計算(30fps = 1/30)
            m_PlayingKeyFrameOld = m_PlayingKeyFrame;
            // Seconds converted to whole 30 fps keyframes by truncation; for example, 0.52 s times
            // 30 is 15.6, giving keyframe 15. The previous value is kept so each event handler
            // sees the span between the last and the current frame.
            m_PlayingKeyFrame = (int)(m_PlayingSec / (1.0f / 30.0f));
            // Event handlers run in this fixed order within a frame, so for events on the same
            // keyframe, solves and damage happen before weapon moves, effects, attachments and
            // sounds. Each handler scans its own list from its stored cursor.
            UpdateEventSolve();
            UpdateEventDamageAnim();
            UpdateEventDamageEffect();
            UpdateEventWeaponThrow_Parabola();
            UpdateEventWeaponVisible();
            UpdateEventWeaponReset();
            UpdateEventEffectPlay();
            UpdateEventEffectProjectile_Straight();
            UpdateEventEffectProjectile_Parabola();
            UpdateEventEffectProjectile_Penetrate();
            UpdateEventEffectAttach();
            UpdateEventEffectDetach();
            UpdateEventTrailAttach();
            UpdateEventTrailDetach();
            UpdateEventPlaySE();
            UpdateEventPlayVoice();

            // 演出エフェクトの更新
            UpdateEffectSet();

            // 武器投擲演出の更新
            for (int i = 0; i < m_WeaponThrowDatas.Length; i++)
            {
                // Each weapon slot with a live parabolic movement is stepped once per frame; a
                // null movement means nothing is in flight for that hand.
                if (m_WeaponThrowDatas[i] != null &&
                    m_WeaponThrowDatas[i].m_Movement != null)
                {
                    int arrivalFrame = 0;
                    Vector3 arrivalPos = Vector3.zero;
                    // Update reports whether the weapon is still travelling and, once it has
                    // landed, the arrival frame and position used for the arrival callback.
                    bool isMoving = m_WeaponThrowDatas[i].m_Movement.Update(out arrivalFrame, out arrivalPos);
                    if (isMoving)
                    {
                        // While flying, the weapon can copy the rotation of the transform it was
                        // parented to before the throw, so it keeps the pose the animation gives
                        // that bone.
                        if (m_WeaponThrowDatas[i].m_RotationLinkAnim)
                        {
                            // m_WeaponThrowsに同期を取ることで、モーション途中のオブジェクトも正しい姿勢・向きへ
                            m_WeaponThrowDatas[i].m_RotationTarget.rotation = m_WeaponThrowDatas[i].m_RotationSource.rotation;
                        }
                    }
                    else
                    {
                        // 自動アタッチ解除オプションが有効なら、このタイミングで全てのアタッチを解除しながら削除            
                        if (m_WeaponThrowDatas[i].m_IsAutoDetachOnArrival)
                        {
                            // On arrival with auto-detach set, every effect and trail attached to
                            // this weapon is detached through the same path as detach events, and
                            // the ID lists are emptied so they are not detached twice.
                            for (int attachIndex = 0; attachIndex < m_WeaponThrowDatas[i].m_AttachedEffectUniqueIDs.Count; attachIndex++)
                            {
                                DetachEffect(m_WeaponThrowDatas[i].m_AttachedEffectUniqueIDs[attachIndex]);
                            }
                            m_WeaponThrowDatas[i].m_AttachedEffectUniqueIDs.Clear();
                            for (int attachIndex = 0; attachIndex < m_WeaponThrowDatas[i].m_AttachedTrailUniqueIDs.Count; attachIndex++)
                            {
                                DetachTrail(m_WeaponThrowDatas[i].m_AttachedTrailUniqueIDs[attachIndex]);
                            }
                            m_WeaponThrowDatas[i].m_AttachedTrailUniqueIDs.Clear();
                        }

                        // 到着            
                        if (!string.IsNullOrEmpty(m_WeaponThrowDatas[i].m_CallbackKey))
                        {
                            // The arrival callback runs through OnArrivalProjectile, which applies
                            // the same callback-key bookkeeping that projectiles use.
                            OnArrivalProjectile(m_WeaponThrowDatas[i].m_CallbackKey, arrivalPos, m_WeaponThrowDatas[i].m_ThrowTargetCharaHndl);
                        }
                        // Clearing the movement ends this throw; the slot is ignored until another
                        // throw event assigns a new movement.
                        m_WeaponThrowDatas[i].m_Movement = null;
                    }
                }
            }

            // エフェクトインスタンスの更新
            if (m_ActiveEffectList != null)
            {
                // Walks backwards so RemoveAt does not shift entries that have not been visited
                // yet.
                for (int i = m_ActiveEffectList.Count - 1; i >= 0; i--)
                {
                    EffectHandler hndl = m_ActiveEffectList[i];
                    if (!hndl.IsPlaying())
                    {
                        EffectManager.Inst.DestroyToCache(hndl);
                        m_ActiveEffectList.RemoveAt(i);
                    }
                }
            }

            // 貫通弾インスタンスの更新
            if (m_ProjectileEffectList != null)
            {
                // Projectiles are stepped here after the events of this frame, so a projectile
                // launched this frame gets its first update in the same LateUpdate.
                foreach (short uniqueID in m_ProjectileEffectList.Keys)
                {
                    if (m_ProjectileEffectList[uniqueID] != null)
                    {
                        m_ProjectileEffectList[uniqueID].Update();
                    }
                }
            }

            // エフェクトアタッチ更新
            if (m_AttachedEffectList != null)
            {
                // Attached effects that have not been detached are repositioned every frame: they
                // follow their parent locator in X and Y but keep the Z recorded when they were
                // attached.
                foreach (short uniqueID in m_AttachedEffectList.Keys)
                {
                    if (m_AttachedEffectList[uniqueID] != null && !m_AttachedEffectList[uniqueID].m_IsDetached)
                    {
                        // The handle's parent is the weapon locator it was played under, so its
                        // world position supplies the X and Y to follow.
                        Transform trans = m_AttachedEffectList[uniqueID].m_EffectHndl.CacheTransform.parent;
                        // When the camera looks toward positive Z the effect is turned 180 degrees
                        // about Y so it keeps facing the camera; otherwise no rotation. The same
                        // test appears wherever effects are spawned.
                        Quaternion effectRotation = m_BattleSystem.MainCamera.transform.forward.z > 0.0f ? Quaternion.Euler(0.0f, 180.0f, 0.0f) : Quaternion.identity;
                        Matrix4x4 effectMatrix = new Matrix4x4();
                        // The translation column of a TRS matrix is just the position passed in,
                        // so the result is the parent's X and Y with the stored Z.
                        effectMatrix.SetTRS(
                            new Vector3(trans.position.x, trans.position.y, m_AttachedEffectList[uniqueID].m_OriginalPosZ),
                            effectRotation,
                            trans.lossyScale);
                        m_AttachedEffectList[uniqueID].m_EffectHndl.CacheTransform.rotation = effectRotation;
                        // Position is written in world space after the rotation, overriding the
                        // position inherited from the parent.
                        m_AttachedEffectList[uniqueID].m_EffectHndl.CacheTransform.position = new Vector3(effectMatrix.m03, effectMatrix.m13, effectMatrix.m23);
                    }
                }
            }

            // 生きているエフェクトがある間は終了しない
            UpdatePlayingStatus();
        }

        /// <summary>
        /// OnGUI描画処理
        /// </summary>
        public void OnGUIDraw()
        {
        }

        /// <summary>
        /// 再生状況更新
        /// </summary>
        private void UpdatePlayingStatus()
        {
            // エフェクトインスタンスが残っている間は終了しない
            if (m_ActiveEffectList != null)
            {
                // Every check below returns early, and m_IsPlaying is cleared only when none of
                // them holds.
                if (m_ActiveEffectList.Count > 0)
                {
                    return;
                }
            }
            if (m_AttachedEffectList != null)
            {
                foreach (short uniqueID in m_AttachedEffectList.Keys)
                {
                    if (m_AttachedEffectList[uniqueID] != null && m_AttachedEffectList[uniqueID].m_EffectHndl.IsPlaying())
                    {
                        return;
                    }
                }
            }
            // 投射物の飛翔中時間が残っている間は終了しない
            if (m_ProjectileEffectList != null)
            {
                foreach (short uniqueID in m_ProjectileEffectList.Keys)
                {
                    if (m_ProjectileEffectList[uniqueID] != null && 
                        m_ProjectileEffectList[uniqueID].Movement.IsMoving)
                    {
                        return;
                    }
                }
            }
            // A thrown weapon still in flight keeps playback running, so its arrival callback has
            // a chance to fire.
            for (int i = 0; i < m_WeaponThrowDatas.Length; i++)
            {
                if (m_WeaponThrowDatas[i] != null &&
                    m_WeaponThrowDatas[i].m_Movement != null &&
                    m_WeaponThrowDatas[i].m_Movement.IsMoving)
                {
                    return;
                }
            }

            // Effect sets still playing for any character also hold playback open; queued sets are
            // only started from UpdateEffectSet.
            foreach (CharacterHandler ch in m_PlayingEffectSets.Keys)
            {
                if (m_PlayingEffectSets[ch] != null && m_PlayingEffectSets[ch].IsPlaying())
                {
                    return;
                }
            }

            // データが残っている間は終了しない
            if (m_SAP.m_evSolve != null && m_SAP.m_evSolve.Count > m_CurrentDataIndices[(int)SkillActionEventType.Solve])
            {
                return;
            }
            // Each event list counts as finished once its cursor has reached its Count; a null
            // list counts as finished. For example, three DamageAnim entries with cursor 2 still
            // hold playback open until the third entry fires.
            if (m_SAP.m_evDamageAnim != null && m_SAP.m_evDamageAnim.Count > m_CurrentDataIndices[(int)SkillActionEventType.DamageAnim])
            {
                return;
            }
            if (m_SAP.m_evDamageEffect != null && m_SAP.m_evDamageEffect.Count > m_CurrentDataIndices[(int)SkillActionEventType.DamageEffect])
            {
                return;
            }
            if (m_SAG.m_evEffectPlay != null && m_SAG.m_evEffectPlay.Count > m_CurrentDataIndices[(int)SkillActionEventType.EffectPlay])
            {
                return;
            }
            if (m_SAG.m_evEffectProjectile_Straight != null && m_SAG.m_evEffectProjectile_Straight.Count > m_CurrentDataIndices[(int)SkillActionEventType.EffectProjectile_Straight])
            {
                return;
            }
            if (m_SAG.m_evEffectProjectile_Parabola != null && m_SAG.m_evEffectProjectile_Parabola.Count > m_CurrentDataIndices[(int)SkillActionEventType.EffectProjectile_Parabola])
            {
                return;
            }
            if (m_SAG.m_evEffectProjectile_Penetrate != null && m_SAG.m_evEffectProjectile_Penetrate.Count > m_CurrentDataIndices[(int)SkillActionEventType.EffectProjectile_Penetrate])
            {
                return;
            }
            if (m_SAG.m_evTrailAttach != null && m_SAG.m_evTrailAttach.Count > m_CurrentDataIndices[(int)SkillActionEventType.TrailAttach])
            {
                return;
            }
            if (m_SAG.m_evTrailDetach != null && m_SAG.m_evTrailDetach.Count > m_CurrentDataIndices[(int)SkillActionEventType.TrailDetach])
            {
                return;
            }
            if (m_SAG.m_evWeaponThrow_Parabola != null && m_SAG.m_evWeaponThrow_Parabola.Count > m_CurrentDataIndices[(int)SkillActionEventType.WeaponThrow_Parabola])
            {
                return;
            }
            if (m_SAG.m_evWeaponVisible != null && m_SAG.m_evWeaponVisible.Count > m_CurrentDataIndices[(int)SkillActionEventType.WeaponVisible])
            {
                return;
            }
            if (m_SAG.m_evWeaponReset != null && m_SAG.m_evWeaponReset.Count > m_CurrentDataIndices[(int)SkillActionEventType.WeaponReset])
            {
                return;
            }
            if (m_SAG.m_evPlaySE != null && m_SAG.m_evPlaySE.Count > m_CurrentDataIndices[(int)SkillActionEventType.PlaySE])
            {
                return;
            }
            if (m_SAG.m_evPlayVoice != null && m_SAG.m_evPlayVoice.Count > m_CurrentDataIndices[(int)SkillActionEventType.PlayVoice])
            {
                return;
            }

            // 再生中ではない
            m_IsPlaying = false;
        }

        /// <summary>
        /// 演出のスキップ
        /// バトルシーン側の演出を最小限の状態まで進ませる
        /// </summary>
        public void Skip()
        {
            // Soleは演出が区切りのイベントなのでスキップの対象
            if (m_SAP.m_evSolve != null)
            {
                // Solve entries not yet fired are executed in skip mode: the battle result is
                // still applied, but no effect sets are queued and no damage numbers, reactions or
                // camera shakes are shown.
                for (int i = m_CurrentDataIndices[(int)SkillActionEventType.Solve]; i < m_SAP.m_evSolve.Count; i++)
                {
                    // Skip does not advance the event cursors or record anything in m_CallbackEnd;
                    // it only sets m_IsPlaying false at the end.
                    UpdateEventSolve_Exec(m_SAP.m_evSolve[i], null, true);
                }
            }
            // 以下の演出では、コールバックが敵の死亡演出へと直結するケースが存在することに注意。
            // →敵の死亡演出は必須なので、コールバックは必ず実行する。
            if (m_SAG.m_evEffectProjectile_Straight != null)
            {
                // For every straight projectile, solve data behind its arrival callback is run,
                // even for projectiles that have not been launched yet, provided the key exists in
                // the plan and has not already fired.
                for (int i = 0; i < m_SAG.m_evEffectProjectile_Straight.Count; i++)
                {
                    SkillActionEvent_EffectProjectile_Straight ev = m_SAG.m_evEffectProjectile_Straight[i];
                    // Unlike OnArrivalProjectile, no filter on m_Frame is applied here, so every
                    // solve entry of the callback runs, in normal mode with visible results.
                    if (!string.IsNullOrEmpty(ev.m_CallbackKey) && m_SAP.m_CallbackDict != null)
                    {
                        if (m_SAP.m_CallbackDict.ContainsKey(ev.m_CallbackKey))
                        {
                            string key = ev.m_CallbackKey;
                            // A key already present in m_CallbackEnd means that projectile's
                            // arrival already ran its callback, so it is not run a second time.
                            if (!m_CallbackEnd.ContainsKey(key))
                            {
                                SkillActionPlan.CallbackData callbackData = m_SAP.m_CallbackDict[ev.m_CallbackKey];
                                if (callbackData.m_evSolve != null)
                                {
                                    for (int j = 0; j < callbackData.m_evSolve.Count; j++)
                                    {
                                        UpdateEventSolve_Exec(callbackData.m_evSolve[j], null, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (m_SAG.m_evEffectProjectile_Parabola != null)
            {
                for (int i = 0; i < m_SAG.m_evEffectProjectile_Parabola.Count; i++)
                {
                    SkillActionEvent_EffectProjectile_Parabola ev = m_SAG.m_evEffectProjectile_Parabola[i];
                    if (!string.IsNullOrEmpty(ev.m_CallbackKey) && m_SAP.m_CallbackDict != null)
                    {
                        if (m_SAP.m_CallbackDict.ContainsKey(ev.m_CallbackKey))
                        {
                            string key = ev.m_CallbackKey;
                            if (!m_CallbackEnd.ContainsKey(key))
                            {
                                SkillActionPlan.CallbackData callbackData = m_SAP.m_CallbackDict[ev.m_CallbackKey];
                                if (callbackData.m_evSolve != null)
                                {
                                    for (int j = 0; j < callbackData.m_evSolve.Count; j++)
                                    {
                                        UpdateEventSolve_Exec(callbackData.m_evSolve[j], null, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (m_SAG.m_evEffectProjectile_Penetrate != null)
            {
                for (int i = 0; i < m_SAG.m_evEffectProjectile_Penetrate.Count; i++)
                {
                    SkillActionEvent_EffectProjectile_Penetrate ev = m_SAG.m_evEffectProjectile_Penetrate[i];
                    if (!string.IsNullOrEmpty(ev.m_CallbackKey) && m_SAP.m_CallbackDict != null)
                    {
                        if (m_SAP.m_CallbackDict.ContainsKey(ev.m_CallbackKey))
                        {
                            // Penetrating projectiles deliver one callback per target, so the
                            // targets are gathered with GetEffectPos and the dedupe key is the
                            // callback key followed by the character's name, as
                            // OnArrivalProjectile builds it.
                            List<CharacterHandler> tgtCharaHndls = new List<CharacterHandler>();
                            List<Vector3> endpointPos = GetEffectPos(ev.m_TargetPosType, ev.m_TargetPosLocatorType, Vector3.zero, false, tgtCharaHndls);
                            for (int j = 0; j < tgtCharaHndls.Count; j++)
                            {
                                // For example, key "hit" against targets named A and B checks
                                // "hitA" and "hitB" separately, so a target already reached keeps
                                // its result and only the remaining ones are solved.
                                string key = ev.m_CallbackKey + tgtCharaHndls[j].name;
                                if (!m_CallbackEnd.ContainsKey(key))
                                {
                                    SkillActionPlan.CallbackData callbackData = m_SAP.m_CallbackDict[ev.m_CallbackKey];
                                    if (callbackData.m_evSolve != null)
                                    {
                                        for (int k = 0; k < callbackData.m_evSolve.Count; k++)
                                        {
                                            // The target handle is passed to the solve so the
                                            // callback resolves against that one character.
                                            UpdateEventSolve_Exec(callbackData.m_evSolve[k], tgtCharaHndls[j], false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Thrown weapons use the bare callback key, the same form the arrival handler uses
            // when no target handle comes with the arrival.
            if (m_SAG.m_evWeaponThrow_Parabola != null)
            {
                for (int i = 0; i < m_SAG.m_evWeaponThrow_Parabola.Count; i++)
                {
                    SkillActionEvent_WeaponThrow_Parabola ev = m_SAG.m_evWeaponThrow_Parabola[i];
                    if (!string.IsNullOrEmpty(ev.m_CallbackKey) && m_SAP.m_CallbackDict != null)
                    {
                        if (m_SAP.m_CallbackDict.ContainsKey(ev.m_CallbackKey))
                        {
                            string key = ev.m_CallbackKey;
                            if (!m_CallbackEnd.ContainsKey(key))
                            {
                                SkillActionPlan.CallbackData callbackData = m_SAP.m_CallbackDict[ev.m_CallbackKey];
                                if (callbackData.m_evSolve != null)
                                {
                                    for (int j = 0; j < callbackData.m_evSolve.Count; j++)
                                    {
                                        UpdateEventSolve_Exec(callbackData.m_evSolve[j], null, false);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // 再生中ではない
            m_IsPlaying = false;
        }

        /// <summary>
        /// イベント更新_Solve
        /// </summary>
        private void UpdateEventSolve()
        {
            // Pattern shared by every UpdateEvent* handler: scan from the stored cursor, fire each
            // entry whose frame lies within the span from the previous to the current keyframe,
            // stop at the first entry beyond the current frame, and move the cursor past the last
            // fired entry.
            if (m_SAP.m_evSolve == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.Solve;
            int findIndex = -1;
            // Lists are expected in ascending frame order; the break relies on it. An entry whose
            // frame is below the previous keyframe is neither fired nor a reason to stop, and is
            // stepped over once a later entry fires.
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAP.m_evSolve.Count; i++)
            {
                SkillActionEvent_Solve ev = m_SAP.m_evSolve[i];
                // Both bounds are inclusive, so an entry on the previous keyframe still matches;
                // the cursor advance is what prevents firing it twice. With previous 14, current
                // 16 and entries at 15, 16, 17 from the cursor, 15 and 16 fire and the scan stops
                // at 17.
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                { 
                    findIndex = i;
                    UpdateEventSolve_Exec(ev, null, false); 
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            // Nothing matched means the cursor stays put and the same entries are checked again
            // next frame.
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }
        /// <summary>
        /// Runs one solve entry: asks the command parser to resolve the command at this index,
        /// optionally restricted to one target, queues the resulting effect sets per character,
        /// shows damage and status changes, triggers damage reactions, camera shake and hit stop,
        /// checks for a finishing blow and handles abnormal state and automatic facials. With
        /// isSolveOnSkip true, queuing and all visible steps are skipped, but the finishing-blow
        /// check still runs for every character that has a hit.
        /// </summary>
        private void UpdateEventSolve_Exec(SkillActionEvent_Solve ev, CharacterHandler targetCharaHndl, bool isSolveOnSkip)
        {
            List<SkillActionEffectSet> outEffectSetList;
            // The entry's single option value is wrapped in a one-element array; a false return
            // means nothing was resolved and the rest is skipped.
            bool ret = BattleCommandParser.SolveCommandAt(m_Command, ev.m_Index, new float[] { ev.m_Option_0 }, targetCharaHndl, out outEffectSetList);
            if (!ret) { return; }

            // Returned effect sets are appended to the queue of their target character, creating
            // the queue on first use, so UpdateEffectSet plays them in order.
            if (!isSolveOnSkip)
            {
                if (outEffectSetList != null)
                {
                    for (int i = 0; i < outEffectSetList.Count; i++)
                    {
                        if (!m_StackEffectSets.ContainsKey(outEffectSetList[i].TargetCharaHndl))
                        {
                            m_StackEffectSets.Add(outEffectSetList[i].TargetCharaHndl, new List<SkillActionEffectSet>());
                        }
                        m_StackEffectSets[outEffectSetList[i].TargetCharaHndl].Add(outEffectSetList[i]);
                    }
                }
                // Resolving can create a card, in which case the order indicator is rebuilt from
                // the current order with a slide.
                if (m_Command.SolveResult.m_IsCreatedCard)
                {
                    m_BattleSystem.BattleUI.GetOrder().SetFrames(m_BattleSystem.Order, 0, Star.UI.Battle.BattleOrderIndicator.eMoveType.Slide);
                }
            }
            
            // ダメージ表記、ステータス変化開始処理
            bool isActiveEffect = false;
            bool isCriticalHit = false;
            int registHit_Or_DefaultHit_Or_WeakHit = -1;
            // Walks every character the solve touched; a damage hit is looked up first and a
            // recovery hit only when there is no damage hit.
            foreach (CharacterHandler ch in m_Command.SolveResult.m_CharaResults.Keys)
            {
                BattleCommandSolveResult.CharaResult chResult = m_Command.SolveResult.m_CharaResults[ch];
                // Each character contributes at most one hit per solve: the damage hit, or failing
                // that the recovery hit.
                BattleCommandSolveResult.HitData hitData = chResult.GetDamageHitDataNew();
                if (hitData == null)
                {
                    hitData = chResult.GetRecoverHitDataNew();
                }
                if (hitData != null)
                {
                    if (!isSolveOnSkip)
                    {
                        Transform locator_body;
                        float yoffset;
                        ch.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out locator_body, out yoffset);
                        m_BattleSystem.BattleUI.DisplayDamage(hitData.m_Value, hitData.m_IsCritical, hitData.m_registHit_Or_defaultHit_Or_weakHit, 
                            chResult.GetIsSpecialReasonFlg(BattleCommandSolveResult.eSpecialReason.RecoveryValueIsZeroBecauseUnhappy), false, locator_body, yoffset);
                        m_BattleSystem.UpdateUICharaStatus(ch.CharaBattle.MyParty.PartyType, ch.CharaBattle.Join, BattleDefine.eCharaStatusUIFrameFlag.CharaParam, true, false);
                        m_BattleSystem.BattleUI.GetOrder().SlideStunFrames(m_BattleSystem.Order);

                        // ダメージ反応
                        if (hitData.m_Value < 0 && ev.m_IsEnableDamageEffect)
                        {
                            // Per-target damage effects play at once on that character. The
                            // party-wide type is collected instead: any critical hit sets the flag
                            // and the largest hit-type value wins, so hits of -1, 0 and 1 combine
                            // into 1, and a single effect plays after the loop.
                            if (ev.m_DamageEffect.m_EffectType != eDmgEffectType.PL_All)
                            {
                                PlayDamageEffect(ev.m_DamageEffect, ch, hitData.m_IsCritical, hitData.m_registHit_Or_defaultHit_Or_weakHit);
                            }
                            else
                            {
                                // Only negative values, meaning damage, trigger reactions, and
                                // only when the solve entry enables damage effects.
                                isActiveEffect = true;
                                if (hitData.m_IsCritical) { isCriticalHit = true; }
                                // Starts at -1, so the first party-wide hit always replaces it.
                                if (hitData.m_registHit_Or_defaultHit_Or_weakHit > registHit_Or_DefaultHit_Or_WeakHit) 
                                { 
                                    registHit_Or_DefaultHit_Or_WeakHit = hitData.m_registHit_Or_defaultHit_Or_weakHit; 
                                }
                            }

                            // ダメージ挙動
                            ch.CharaBattle.RequestDamageMode();
                            // カメラ振動
                            if (!m_BattleSystem.IsInUniqueSkillScene && !m_BattleSystem.IsRequestLastBlow)
                            {
                                // Shake strength follows the hit type: 1 shakes as a weak-point
                                // hit, -1 as a resisted hit, anything else as a normal hit. Once a
                                // party-wide hit has been seen, the running combined value is used
                                // instead of this character's own.
                                switch(isActiveEffect ? registHit_Or_DefaultHit_Or_WeakHit : hitData.m_registHit_Or_defaultHit_Or_weakHit)
                                {
                                case 1  : m_BattleSystem.BattleCamera.Shake(BattleCamera.eShakeType.Hit_Weak); break; // 弱属性を突いたダメージヒット
                                case -1 : m_BattleSystem.BattleCamera.Shake(BattleCamera.eShakeType.Hit_Regist); break; // 耐属性を突いたダメージヒット
                                default : m_BattleSystem.BattleCamera.Shake(BattleCamera.eShakeType.Hit_Default); break; // 通常ダメージヒット
                                }
                                // Hit stop: the time scale is changed with these arguments through
                                // the battle's time scaler; like the shake, it is suppressed in
                                // the unique-skill scene and while a finishing blow is requested.
                                m_BattleSystem.TimeScaler.SetChangeTimeScale(0.0f, 1.0f / 30.0f, 1.0f);
                            }
                        }
                    }
                    // とどめ演出終了判定
                    m_BattleSystem.JudgeAndRequestLastBlow(m_Owner);
                }

                // Break and state handling is skipped entirely in skip mode.
                if (!isSolveOnSkip)
                {
                    // ブレイク処理
                    if (chResult.GetIsSpecialReasonFlg(BattleCommandSolveResult.eSpecialReason.BecameStateAbnormal))
                    {
                        // Becoming abnormal returns the character to idle and plays the break
                        // voice, but only if the abnormal animation is not already running, so
                        // repeated hits do not restart it.
                        if (!ch.CharaAnim.IsPlayingAnim("abnormal"))
                        {
                            ch.CharaBattle.RequestIdleMode(0.25f, 0.0f, false); // FADE指定はマジックナンバー相当
                            ch.PlayVoice(eSoundVoiceListDB.voice_415, 1.0f);
                        }
                    }
                    else if (chResult.GetIsSpecialReasonFlg(BattleCommandSolveResult.eSpecialReason.RecoverdStateAbnormal))
                    {
                        // On recovery, idle is requested only if the abnormal animation is still
                        // playing.
                        if (ch.CharaAnim.IsPlayingAnim("abnormal"))
                        {
                            ch.CharaBattle.RequestIdleMode(0.25f, 0.0f, false); // FADE指定はマジックナンバー相当
                        }
                    }
                    else
                    {
                        // 自動フェイシャル
                        int autoFacialID = chResult.GetAutoFacialID();
                        // An ID of -1 means no automatic facial is pending; after use it is reset
                        // to -1 so the facial is consumed once.
                        if (autoFacialID != -1)
                        {
                            // The caster is left out so a critical-hit expression on the caster is
                            // not overridden.
                            if (!ch.Equals(m_Owner))
                            {
                                // 攻撃がクリティカル時に表情が被ってしまう現象を回避するため、発動者のみオート表情を無効化。
                                ch.CharaBattle.RequestAutoFacial(autoFacialID, 1.0f); // FADE指定はマジックナンバー相当
                            }
                            chResult.SetAutoFacialID(-1);
                        }
                    }
                }
            }
            // One party-wide damage effect for the whole solve, with no single target, using the
            // combined critical flag and hit type.
            if (isActiveEffect)
            {
                PlayDamageEffect(ev.m_DamageEffect, null, isCriticalHit, registHit_Or_DefaultHit_Or_WeakHit);
            }
        }

        /// <summary>
        /// イベント更新_DamageAnim
        /// </summary>
        private void UpdateEventDamageAnim()
        {
            if (m_SAP.m_evDamageAnim == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.DamageAnim;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAP.m_evDamageAnim.Count; i++)
            {
                SkillActionEvent_DamageAnim ev = m_SAP.m_evDamageAnim[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    UpdateEventDamageAnim_Exec(ev, null);
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }
        /// <summary>
        /// Without a specific target every direct skill target plays its damage motion; a null
        /// target list does nothing.
        /// </summary>
        private void UpdateEventDamageAnim_Exec(SkillActionEvent_DamageAnim ev, CharacterHandler targetCharaHndl)
        {
            // NOTE: 演出で指定していない場合は、基本的にはスキルの直接攻撃対象すべてが挙動を行う。
            if (targetCharaHndl == null)
            {
                if (m_TgtCharaList != null)
                {
                    for (int i = 0; i < m_TgtCharaList.Count; i++)
                    {
                        m_TgtCharaList[i].CharaBattle.RequestDamageMode();
                    }
                }
            }
            else
            {
                targetCharaHndl.CharaBattle.RequestDamageMode();
            }
        }

        /// <summary>
        /// イベント更新_DamageEffect
        /// </summary>
        private void UpdateEventDamageEffect()
        {
            if (m_SAP.m_evDamageEffect == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.DamageEffect;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAP.m_evDamageEffect.Count; i++)
            {
                SkillActionEvent_DamageEffect ev = m_SAP.m_evDamageEffect[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    UpdateEventDamageEffect_Exec(ev, null);
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }
        private void UpdateEventDamageEffect_Exec(SkillActionEvent_DamageEffect ev, CharacterHandler targetCharaHndl)
        {
            // Plays the event's damage effect with no critical and hit type 0, so no critical or
            // element sound is added; a null target spreads it over all skill targets.
            PlayDamageEffect(ev.m_DamageEffect, targetCharaHndl, false, 0);
        }

        /// <summary>
        /// イベント更新_EffectPlay
        /// </summary>
        private void UpdateEventEffectPlay()
        {
            if (m_SAG.m_evEffectPlay == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.EffectPlay;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evEffectPlay.Count; i++)
            {
                SkillActionEvent_EffectPlay ev = m_SAG.m_evEffectPlay[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;

                    // The authored offset is scaled by the X of the owner root's world scale; for
                    // example, offset (1, 2, 0) at scale 0.5 becomes (0.5, 1, 0).
                    Vector3 posOffset = (Vector3)ev.m_TargetPosOffset * OwnerTransform.lossyScale.x;
                    // One position per resolved target, or a single party centre; the list is
                    // empty for position types GetEffectPos does not handle, and then nothing
                    // spawns.
                    List<Vector3> effectPosList = GetEffectPos(ev.m_TargetPosType, ev.m_TargetPosLocatorType, posOffset, false, null);   // NOTE: ルートボーンの親を基準とする。
                    for (int j = 0; j < effectPosList.Count; j++)
                    {
                        // The authored ID is resolved against the owner's element and the
                        // graphics' class, motion and grade before playing.
                        string effectID = SkillActionUtility.ConvertEffectID(ev.m_EffectID, m_BaseElementType, m_SAG.m_SettingClassType, m_SAG.m_SettingMotionID, m_SAG.m_SettingGrade);
                        Vector3 pos = effectPosList[j];
                        // 1000 is the default sorting order; CorrectEffectParam may change both it
                        // and the position depending on the effect ID and camera.
                        int effectOrderInLayer = 1000;

                        // 各エレメント固有の処理によりパラメータ修正
                        SkillActionUtility.CorrectEffectParam(m_BattleSystem.MainCamera, effectID, ref pos, ref effectOrderInLayer);

                        Quaternion effectRotation = m_BattleSystem.MainCamera.transform.forward.z > 0.0f ? Quaternion.Euler(0.0f, 180.0f, 0.0f) : Quaternion.identity;
                        // The effect is parented under the owner root and added to the active list
                        // so LateUpdate returns it to the cache when it finishes; a null handle is
                        // not tracked.
                        EffectHandler hndl = EffectManager.Inst.PlayUnManaged(effectID, pos, effectRotation,
                            OwnerTransform, false, WrapMode.ClampForever, effectOrderInLayer, 1.0f, true);
                        if (hndl != null)
                        {
                            m_ActiveEffectList.Add(hndl);
                        }
                    }
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_EffectProjectile_Straight
        /// </summary>
        private void UpdateEventEffectProjectile_Straight()
        {
            if (m_SAG.m_evEffectProjectile_Straight == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.EffectProjectile_Straight;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evEffectProjectile_Straight.Count; i++)
            {
                SkillActionEvent_EffectProjectile_Straight ev = m_SAG.m_evEffectProjectile_Straight[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    // NOTE: ターゲット左右を全て取得するが、本モードはターゲットが単体の時に指定される(そうでないと到着表現がおかしく見えてしまう)
                    Vector3 posOffset = (Vector3)ev.m_TargetPosOffset * OwnerTransform.lossyScale.x;
                    List<CharacterHandler> tgtCharaHndlsExist = new List<CharacterHandler>();
                    // Only the first resolved endpoint is used, so this projectile suits
                    // single-target skills, as the note above says.
                    List<Vector3> endpointPos = GetEffectPos(ev.m_TargetPosType, ev.m_TargetPosLocatorType, posOffset, false, tgtCharaHndlsExist);  
                    // With no endpoint the entry is still counted as fired (findIndex is already
                    // set) but nothing is launched.
                    if (endpointPos == null || endpointPos.Count <= 0) 
                    {
                        continue;
                    }

                    int effectIndex = 0;    // NOTE: 先頭のエフェクトを飛ばす
                    string effectID = SkillActionUtility.ConvertEffectID(ev.m_EffectID, m_BaseElementType, m_SAG.m_SettingClassType, m_SAG.m_SettingMotionID, m_SAG.m_SettingGrade);
                    // The start offset is added unscaled, unlike the target offset, which is
                    // multiplied by the owner's scale.
                    Vector3 pos = GetEffectProjectileStartPos(ev.m_StartPosType, ev.m_StartPosLocatorType, (Vector3)ev.m_StartPosOffset);
                    int effectOrderInLayer = 1000;

                    // 各エレメント固有の処理によりパラメータ修正
                    SkillActionUtility.CorrectEffectParam(m_BattleSystem.MainCamera, effectID, ref pos, ref effectOrderInLayer);

                    // NOTE: Zだけ開始位置に合わせる
                    endpointPos[effectIndex] = new Vector3(endpointPos[effectIndex].x, endpointPos[effectIndex].y, pos.z);

                    // 弾道の設定
                    SkillActionProjectile hndl = new SkillActionProjectile(ev.m_CallbackKey, effectID, effectOrderInLayer, OwnerTransform, null);
                    // Arrival is routed to OnArrivalProjectile, which runs the plan's callback
                    // solve for this key.
                    hndl.OnArrival += this.OnArrivalProjectile;
                    hndl.MoveStraight(
                        false,                       
                        pos,
                        endpointPos[effectIndex],
                        ev.m_Speed
                        );
                    // Kept so the projectile is updated each frame, waited on by
                    // UpdatePlayingStatus and destroyed in Destroy.
                    m_ProjectileEffectList.Add(ev.m_UniqueID, hndl);
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_EffectProjectile_Parabola
        /// </summary>
        private void UpdateEventEffectProjectile_Parabola()
        {
            if (m_SAG.m_evEffectProjectile_Parabola == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.EffectProjectile_Parabola;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evEffectProjectile_Parabola.Count; i++)
            {
                SkillActionEvent_EffectProjectile_Parabola ev = m_SAG.m_evEffectProjectile_Parabola[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    // NOTE: ターゲット左右を全て取得するが、本モードはターゲットが単体の時に指定される(そうでないと到着表現がおかしく見えてしまう)
                    Vector3 posOffset = (Vector3)ev.m_TargetPosOffset * OwnerTransform.lossyScale.x;
                    List<CharacterHandler> tgtCharaHndlsExist = new List<CharacterHandler>();
                    List<Vector3> endpointPos = GetEffectPos(ev.m_TargetPosType, ev.m_TargetPosLocatorType, posOffset, false, tgtCharaHndlsExist);
                    if (endpointPos == null || endpointPos.Count <= 0) 
                    {
                        continue;
                    }

                    // As with the straight shot, only endpoint 0 is used and its Z is replaced
                    // with the start Z, so the arc stays in one depth plane.
                    int effectIndex = 0;    // NOTE: 先頭のエフェクトを飛ばす
                    string effectID = SkillActionUtility.ConvertEffectID(ev.m_EffectID, m_BaseElementType, m_SAG.m_SettingClassType, m_SAG.m_SettingMotionID, m_SAG.m_SettingGrade);
                    Vector3 pos = GetEffectProjectileStartPos(ev.m_StartPosType, ev.m_StartPosLocatorType, (Vector3)ev.m_StartPosOffset);
                    int effectOrderInLayer = 1000;

                    // 各エレメント固有の処理によりパラメータ修正
                    SkillActionUtility.CorrectEffectParam(m_BattleSystem.MainCamera, effectID, ref pos, ref effectOrderInLayer);

                    // NOTE: Zだけ開始位置に合わせる
                    endpointPos[effectIndex] = new Vector3(endpointPos[effectIndex].x, endpointPos[effectIndex].y, pos.z);

                    // 弾道の設定
                    float arrivalSec = ev.m_ArrivalFrame * (1.0f / 30.0f);  // NOTE: 30fps
                    // Flight time comes from authored frames at 30 fps; for example, 45 frames
                    // give 1.5 s. Gravity is passed through as authored.
                    SkillActionProjectile hndl = new SkillActionProjectile(ev.m_CallbackKey, effectID, effectOrderInLayer, OwnerTransform, null);
                    hndl.OnArrival += this.OnArrivalProjectile;
                    hndl.MoveParabola(
                        false,
                        pos,
                        endpointPos[effectIndex],
                        arrivalSec,
                        ev.m_GravityAccel
                        );
                    m_ProjectileEffectList.Add(ev.m_UniqueID, hndl);
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_EffectProjectile_Penetrate
        /// </summary>
        private void UpdateEventEffectProjectile_Penetrate()
        {
            if (m_SAG.m_evEffectProjectile_Penetrate == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.EffectProjectile_Penetrate;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evEffectProjectile_Penetrate.Count; i++)
            {
                SkillActionEvent_EffectProjectile_Penetrate ev = m_SAG.m_evEffectProjectile_Penetrate[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    Vector3 posOffset = (Vector3)ev.m_TargetPosOffset * OwnerTransform.lossyScale.x;
                    List<CharacterHandler> tgtCharaHndlsExist = new List<CharacterHandler>();
                    // A penetrating shot passes through every resolved target, so all endpoints
                    // are kept and the target list goes to the projectile, which can then report
                    // each target on arrival.
                    List<Vector3> endpointPos = GetEffectPos(ev.m_TargetPosType, ev.m_TargetPosLocatorType, posOffset, false, tgtCharaHndlsExist);
                    if (endpointPos == null || endpointPos.Count <= 0) { continue; }
                    string effectID = SkillActionUtility.ConvertEffectID(ev.m_EffectID, m_BaseElementType, m_SAG.m_SettingClassType, m_SAG.m_SettingMotionID, m_SAG.m_SettingGrade);
                    Vector3 pos = GetEffectProjectileStartPos(ev.m_StartPosType, ev.m_StartPosLocatorType, (Vector3)ev.m_StartPosOffset);
                    int effectOrderInLayer = 1000;

                    // 各エレメント固有の処理によりパラメータ修正
                    SkillActionUtility.CorrectEffectParam(m_BattleSystem.MainCamera, effectID, ref pos, ref effectOrderInLayer);

                    // NOTE: Zだけ開始位置に合わせる
                    for (int j = 0; j < endpointPos.Count; j++)
                    {
                        // Every endpoint is flattened to the start Z so the whole path stays in
                        // one depth plane.
                        endpointPos[j] = new Vector3(endpointPos[j].x, endpointPos[j].y, pos.z);
                    }

                    // 弾道の設定
                    SkillActionProjectile hndl = new SkillActionProjectile(ev.m_CallbackKey, effectID, effectOrderInLayer, OwnerTransform, tgtCharaHndlsExist);
                    // Speed, delay and alive time come straight from the event; arrivals come back
                    // to OnArrivalProjectile with a target handle, giving one callback key per
                    // target.
                    hndl.OnArrival += this.OnArrivalProjectile;
                    hndl.MovePenetrate(
                        false,
                        pos,
                        endpointPos,
                        ev.m_Speed,
                        ev.m_DelaySec, 
                        ev.m_AliveSec
                        );
                    m_ProjectileEffectList.Add(ev.m_UniqueID, hndl);
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_EffectAttach
        /// </summary>
        private void UpdateEventEffectAttach()
        {
            if (m_SAG.m_evEffectAttach == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.EffectAttach;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evEffectAttach.Count; i++)
            {
                SkillActionEvent_EffectAttach ev = m_SAG.m_evEffectAttach[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    string effectID = SkillActionUtility.ConvertEffectID(ev.m_EffectID, m_BaseElementType, m_SAG.m_SettingClassType, m_SAG.m_SettingMotionID, m_SAG.m_SettingGrade);
                    // Only the left and right weapon cases return a locator; for any other value
                    // the result is null.
                    Transform attachTo = GetEffectAttachTo(ev.m_AttachTo, ev.m_AttachToLocatorType);
                    // The locator's world position, after correction, supplies only the Z kept for
                    // the per-frame follow in LateUpdate; the effect itself is played with the
                    // event's offset rather than this position.
                    Vector3 pos = attachTo.position;
                    int effectOrderInLayer = 1000;

                    // 各エレメント固有の処理によりパラメータ修正
                    SkillActionUtility.CorrectEffectParam(m_BattleSystem.MainCamera, effectID, ref pos, ref effectOrderInLayer);

                    // エフェクトの再生
                    Quaternion effectRotation = m_BattleSystem.MainCamera.transform.forward.z > 0.0f ? Quaternion.Euler(0.0f, 180.0f, 0.0f) : Quaternion.identity;
                    EffectHandler effectHndl = EffectManager.Inst.PlayUnManaged(effectID, ev.m_PosOffset, effectRotation, 
                        attachTo, true, WrapMode.ClampForever, effectOrderInLayer, 1.0f, false);
                    if (effectHndl != null)
                    {
                        // Stored under the event's unique ID so an EffectDetach event with the
                        // same ID can release it; Dictionary.Add throws if the ID is already
                        // present.
                        AttachedEffectData effectData = new AttachedEffectData();
                        effectData.m_EffectHndl = effectHndl;
                        effectData.m_OriginalPosZ = pos.z;
                        m_AttachedEffectList.Add(ev.m_UniqueID, effectData);

                        // 武器アタッチ時はターゲットのユニークIDを保持しておく
                        switch (ev.m_AttachTo)
                        {
                        // Weapon attachments are also recorded in that hand's throw slot so they
                        // can be detached automatically when a thrown weapon lands.
                        case eSkillActionEffectAttachTo.WeaponLeft : m_WeaponThrowDatas[0].m_AttachedEffectUniqueIDs.Add(ev.m_UniqueID); break;
                        case eSkillActionEffectAttachTo.WeaponRight: m_WeaponThrowDatas[1].m_AttachedEffectUniqueIDs.Add(ev.m_UniqueID); break;
                        }
                    }
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_EffectDetach
        /// </summary>
        private void UpdateEventEffectDetach()
        {
            if (m_SAG.m_evEffectDetach == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.EffectDetach;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evEffectDetach.Count; i++)
            {
                SkillActionEvent_EffectDetach ev = m_SAG.m_evEffectDetach[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    // Detaching looks the ID up and does nothing if it is unknown, for example
                    // when the attach event produced no handle.
                    DetachEffect(ev.m_UniqueID);
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_TrailAttach
        /// </summary>
        private void UpdateEventTrailAttach()
        {
            if (m_SAG.m_evTrailAttach == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.TrailAttach;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evTrailAttach.Count; i++)
            {
                SkillActionEvent_TrailAttach ev = m_SAG.m_evTrailAttach[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    string effectID = SkillActionUtility.ConvertEffectID(ev.m_EffectID, m_BaseElementType, m_SAG.m_SettingClassType, m_SAG.m_SettingMotionID, m_SAG.m_SettingGrade);
                    Transform attachTo = GetTrailAttachTo(ev.m_AttachTo, ev.m_AttachToLocatorType);
                    int effectOrderInLayer = 1000;
                    // Trails are borrowed from the effect manager and parented to the weapon
                    // locator with the event's offset and no rotation.
                    TrailHandler hndl = EffectManager.Inst.BorrowTrail(effectID, ev.m_PosOffset, Quaternion.identity, attachTo, true, effectOrderInLayer);
                    if (hndl != null)
                    {
                        // The trail is configured for the owner's element before being tracked by
                        // unique ID.
                        hndl.Setup(m_BaseElementType);
                        m_AttachedTrailList.Add(ev.m_UniqueID, hndl);

                        // 武器アタッチ時はターゲットのユニークIDを保持しておく
                        switch (ev.m_AttachTo)
                        {
                            // Recorded per hand so auto-detach on arrival also frees trails on a
                            // thrown weapon.
                            case eSkillActionTrailAttachTo.WeaponLeft : m_WeaponThrowDatas[0].m_AttachedTrailUniqueIDs.Add(ev.m_UniqueID); break;
                            case eSkillActionTrailAttachTo.WeaponRight: m_WeaponThrowDatas[1].m_AttachedTrailUniqueIDs.Add(ev.m_UniqueID); break;
                        }
                    }
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_TrailDetach
        /// </summary>
        private void UpdateEventTrailDetach()
        {
            if (m_SAG.m_evTrailDetach == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.TrailDetach;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evTrailDetach.Count; i++)
            {
                SkillActionEvent_TrailDetach ev = m_SAG.m_evTrailDetach[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    DetachTrail(ev.m_UniqueID);
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_WeaponThrow_Parabola
        /// </summary>
        private void UpdateEventWeaponThrow_Parabola()
        {
            if (m_SAG.m_evWeaponThrow_Parabola == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.WeaponThrow_Parabola;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evWeaponThrow_Parabola.Count; i++)
            {
                SkillActionEvent_WeaponThrow_Parabola ev = m_SAG.m_evWeaponThrow_Parabola[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    // Left weapon uses slot 0 and right uses slot 1, in both the model sets and
                    // the throw data; a missing weapon model skips the throw while still consuming
                    // the event.
                    int weaponIndex = ev.m_IsLeftWeapon ? 0 : 1;
                    if (m_Owner.CharaAnim.WeaponModelSets[weaponIndex] != null)
                    {
                        Transform throwTarget = m_Owner.CharaAnim.WeaponModelSets[weaponIndex].m_Transform;
                        // The weapon's current parent is captured before it is reparented below,
                        // so rotation linking copies from the bone the weapon was held by rather
                        // than from the owner root.
                        m_WeaponThrowDatas[weaponIndex].m_RotationTarget = throwTarget;
                        m_WeaponThrowDatas[weaponIndex].m_RotationSource = throwTarget.parent;
                        m_WeaponThrowDatas[weaponIndex].m_RotationLinkAnim = ev.m_IsRotationLinkAnim;
                        m_WeaponThrowDatas[weaponIndex].m_IsAutoDetachOnArrival = ev.m_IsAutoDetachOnArrival;

                        // 演出用アタッチ処理
                        throwTarget.SetParent(OwnerTransform, true);

                        // The throw starts at the hand's world position, not at the weapon's own
                        // position.
                        Transform offset = m_Owner.CharaAnim.GetHandTransform(ev.m_IsLeftWeapon);
                        Vector3 offsetPos = offset.position;
                        Vector3 posOffset = (Vector3)ev.m_TargetPosOffset * OwnerTransform.lossyScale.x;
                        // Landing point for the chosen target type: the caster, the first skill
                        // target or the opposing party centre, plus the scaled offset.
                        Vector3 targetPos = GetWeaponThrowPos(ev.m_TargetPosType, ev.m_TargetPosLocatorType, posOffset, m_WeaponThrowDatas[weaponIndex].m_ThrowTargetCharaHndl);
                        // Start Z is set to the target's Z so the parabola stays in one depth
                        // plane.
                        offsetPos = new Vector3(offsetPos.x, offsetPos.y, targetPos.z);
                        throwTarget.position = offsetPos;

                        // 移動再生
                        float validSec = ev.m_ArrivalFrame * (1.0f / 30.0f);            // NOTE: 30fpsで換算
                        // Duration is the arrival frame count at 30 fps; for example, 20 frames
                        // give about 0.67 s. Movement is started right away and stepped in
                        // LateUpdate.
                        m_WeaponThrowDatas[weaponIndex].m_Movement = new SkillActionMovementParabola(throwTarget, false, offsetPos, targetPos, validSec, ev.m_GravityAccel);
                        m_WeaponThrowDatas[weaponIndex].m_Movement.Play();
                        // The callback key is run by LateUpdate when the movement stops; an empty
                        // key means no arrival callback.
                        m_WeaponThrowDatas[weaponIndex].m_CallbackKey = ev.m_CallbackKey;
                    }
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_WeaponVisible
        /// </summary>
        private void UpdateEventWeaponVisible()
        {
            if (m_SAG.m_evWeaponVisible == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.WeaponVisible;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evWeaponVisible.Count; i++)
            {
                SkillActionEvent_WeaponVisible ev = m_SAG.m_evWeaponVisible[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    // The event's side picks the left or right weapon index for both visibility
                    // and the optional return to the hand.
                    CharacterDefine.eWeaponIndex eWI = ev.m_IsLeftWeapon ? CharacterDefine.eWeaponIndex.L : CharacterDefine.eWeaponIndex.R;
                    m_Owner.SetEnableRenderWeapon(eWI, ev.m_IsVisible, false);
                    // Position reset reattaches the weapon to the character, undoing a throw's
                    // reparenting.
                    if (ev.m_IsPosReset)
                    {
                        m_Owner.CharaAnim.ReAttachWeapon(eWI);
                    }
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_WeaponReset
        /// </summary>
        private void UpdateEventWeaponReset()
        {
            if (m_SAG.m_evWeaponReset == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.WeaponReset;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evWeaponReset.Count; i++)
            {
                SkillActionEvent_WeaponReset ev = m_SAG.m_evWeaponReset[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    // Both weapons are reattached and any in-flight throw is dropped; with the
                    // movement cleared, LateUpdate never reaches that throw's arrival branch, so
                    // its callback does not fire.
                    for (int j = 0; j < 2; j++)
                    {
                        m_Owner.CharaAnim.ReAttachWeapon((CharacterDefine.eWeaponIndex)j);
                        if (m_WeaponThrowDatas[j] != null && m_WeaponThrowDatas[j].m_Movement != null)
                        {
                            m_WeaponThrowDatas[j].m_Movement = null;
                        }
                    }
                    // Weapon rendering goes back to the character's default after the reattach.
                    m_Owner.RevertDefaultEnableRenderWeapon();
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_PlaySE
        /// </summary>
        private void UpdateEventPlaySE()
        {
            if (m_SAG.m_evPlaySE == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.PlaySE;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evPlaySE.Count; i++)
            {
                SkillActionEvent_PlaySE ev = m_SAG.m_evPlaySE[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    // Sound effects play by cue name with the fixed first argument "Battle" and
                    // full volume.
                    GameSystem.Inst.SoundMng.PlaySE("Battle", ev.m_CueName, 1.0f, 0, -1, -1);
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_PlayVoice
        /// </summary>
        private void UpdateEventPlayVoice()
        {
            if (m_SAG.m_evPlayVoice == null)
            {
                return;
            }
            int evTypeIndex = (int)SkillActionEventType.PlayVoice;
            int findIndex = -1;
            for (int i = m_CurrentDataIndices[evTypeIndex]; i < m_SAG.m_evPlayVoice.Count; i++)
            {
                SkillActionEvent_PlayVoice ev = m_SAG.m_evPlayVoice[i];
                if (ev.m_Frame >= m_PlayingKeyFrameOld && ev.m_Frame <= m_PlayingKeyFrame)
                {
                    findIndex = i;
                    // An empty cue name only produces a voice for boss resources, chosen by the
                    // command's skill type from the skill voice table; for other characters an
                    // empty cue plays nothing.
                    if (string.IsNullOrEmpty(ev.m_VoiceCueName))
                    {
                        if (m_Owner.CharaResource.IsBosssResource)
                        {
                            m_Owner.PlayVoice(BattleDefine.VOICE_SKILLS[m_Command.SkillParam.m_SkillType], 1.0f);
                        }
                    }
                    else
                    {
                        m_Owner.PlayVoice(ev.m_VoiceCueName, 1.0f);
                    }
                }
                if (ev.m_Frame > m_PlayingKeyFrame)
                {
                    break;
                }
            }
            if (findIndex >= 0)
            {
                // 発火済みデータの次のインデックスへ
                m_CurrentDataIndices[evTypeIndex] = findIndex + 1;
            }
        }

        /// <summary>
        /// イベント更新_EffectSet
        /// </summary>
        private void UpdateEffectSet()
        {
            // Running sets are stepped first, so a set that finishes during this update can be
            // replaced in the same frame.
            foreach (CharacterHandler chr in m_PlayingEffectSets.Keys)
            {
                if (m_PlayingEffectSets[chr] != null)
                {
                    m_PlayingEffectSets[chr].Update();
                }
            }
            // Each character's queue advances independently: sets for different characters run at
            // the same time, sets for one character run in sequence.
            foreach (CharacterHandler ch in m_StackEffectSets.Keys)
            {
                if (m_StackEffectSets[ch] == null) { continue; }
                if (m_StackEffectSets[ch].Count <= 0) { continue; }
                // A character whose current set is still playing waits; the next queued set is
                // taken only after it finishes.
                if (m_PlayingEffectSets.ContainsKey(ch) && m_PlayingEffectSets[ch].IsPlaying()) { continue; }
                if (m_StackEffectSets[ch][0] != null)
                {
                    // The head of the queue becomes the character's playing set and its Play
                    // coroutine is started on this component, with the main camera, owner root and
                    // battle UI.
                    m_PlayingEffectSets.AddOrReplace(ch, m_StackEffectSets[ch][0]);
                    m_StackEffectSets[ch].RemoveAt(0);
                    StartCoroutine(m_PlayingEffectSets[ch].Play(m_BattleSystem.MainCamera, OwnerTransform, m_BattleSystem.BattleUI));
                }
            }
        }

        /// <summary>
        /// 演出位置取得
        /// </summary>
        private List<Vector3> GetEffectPos(eSkillActionEffectPosType posType, eSkillActionLocatorType locatorType, Vector3 offset, bool isLocalPos, List<CharacterHandler> out_targetCharaHndls)
        {
            // Returns one position per character for Self and the two skill-target types, or a
            // single position for the party-centre types. When a list is supplied it receives the
            // matching characters; for the skill-target types they are in the same order as the
            // positions, which PlayDamageEffect relies on.
            List<Vector3> ret = new List<Vector3>();
            List<CharacterHandler> targetCharaHndls = null;
            if (posType == eSkillActionEffectPosType.Self || 
                posType == eSkillActionEffectPosType.SkillTarget_Tgt || 
                posType == eSkillActionEffectPosType.SkillTarget_My)
            {
                switch (posType)
                {
                case eSkillActionEffectPosType.SkillTarget_Tgt : targetCharaHndls = m_TgtCharaList; break;
                case eSkillActionEffectPosType.SkillTarget_My  : targetCharaHndls = m_MyCharaList; break;
                default: targetCharaHndls = new List<CharacterHandler>(); targetCharaHndls.Add(m_Owner); break;
                }
                // A null target list gives null rather than an empty list, so callers must check
                // for both.
                if (targetCharaHndls == null) { return null; }
                for (int i = 0; i < targetCharaHndls.Count; i++)
                {
                    // The Body locator uses the character's body locator position; any other
                    // locator type falls back to the character's root transform position, local or
                    // world depending on isLocalPos.
                    Vector3 target = 
                        locatorType == eSkillActionLocatorType.Body ? targetCharaHndls[i].CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, isLocalPos) : 
                        isLocalPos ? targetCharaHndls[i].CacheTransform.localPosition : targetCharaHndls[i].CacheTransform.position;
                    ret.Add(target + offset);
                }
            }
            else if (posType == eSkillActionEffectPosType.PartyCenter_Tgt)
            {
                // Party centre yields one position, yet the output list still receives the whole
                // target list, so its length can differ from the returned list.
                targetCharaHndls = m_TgtCharaList;
                Vector3 target = isLocalPos ? GetPartyCenter(true).localPosition : GetPartyCenter(true).position;
                ret.Add(target + offset);
            }
            else if (posType == eSkillActionEffectPosType.PartyCenter_My)
            {
                targetCharaHndls = m_MyCharaList;
                Vector3 target = isLocalPos ? GetPartyCenter(false).localPosition : GetPartyCenter(false).position;
                ret.Add(target + offset);
            }
            // The output list is appended to, not replaced, so callers pass a fresh list.
            if (out_targetCharaHndls != null && targetCharaHndls != null)
            {
                out_targetCharaHndls.AddRange(targetCharaHndls);
            }
            return ret;
        }

        /// <summary>
        /// 弾道演出開始位置取得
        /// </summary>
        private Vector3 GetEffectProjectileStartPos(eSkillActionEffectProjectileStartPosType posType, eSkillActionLocatorType locatorType, Vector3 offset)
        {
            // Unhandled start types return the origin.
            Vector3 ret = Vector3.zero;
            switch (posType)
            {
                case eSkillActionEffectProjectileStartPosType.Self:
                    ret = 
                        locatorType == eSkillActionLocatorType.Body ? m_Owner.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false) : 
                        m_Owner.CacheTransform.position;
                    ret += offset;
                    break;
                case eSkillActionEffectProjectileStartPosType.WeaponLeft:
                    // The locator type is cast to an integer and used directly as the weapon
                    // locator index.
                    int eLocatorIndexWL = (int)locatorType;
                    Vector3 weaponPosL = m_Owner.CharaAnim.GetWeaponLocatorPos(CharacterDefine.eWeaponIndex.L, eLocatorIndexWL, false);
                    ret = weaponPosL + offset;
                    break;
                case eSkillActionEffectProjectileStartPosType.WeaponRight:
                    int eLocatorIndexWR = (int)locatorType;
                    Vector3 weaponPosR = m_Owner.CharaAnim.GetWeaponLocatorPos(CharacterDefine.eWeaponIndex.R, eLocatorIndexWR, false);
                    ret = weaponPosR + offset;
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// エフェクトアタッチ先取得
        /// </summary>
        private Transform GetEffectAttachTo(eSkillActionEffectAttachTo attachTo, eSkillActionLocatorType locatorType)
        {
            // Only weapon attachment points are supported; every other value yields null.
            Transform ret = null;
            switch (attachTo)
            {
                case eSkillActionEffectAttachTo.WeaponLeft:
                    int eLocatorIndexWL = (int)locatorType;
                    ret = m_Owner.CharaAnim.GetWeaponLocator(CharacterDefine.eWeaponIndex.L, eLocatorIndexWL);
                    break;
                case eSkillActionEffectAttachTo.WeaponRight:
                    int eLocatorIndexWR = (int)locatorType;
                    ret = m_Owner.CharaAnim.GetWeaponLocator(CharacterDefine.eWeaponIndex.R, eLocatorIndexWR);
                    break;
                default:
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Same mapping as GetEffectAttachTo, for the trail attach enum.
        /// </summary>
        private Transform GetTrailAttachTo(eSkillActionTrailAttachTo attachTo, eSkillActionLocatorType locatorType)
        {
            Transform ret = null;
            switch (attachTo)
            {
                case eSkillActionTrailAttachTo.WeaponLeft:
                    int eLocatorIndexWL = (int)locatorType;
                    ret = m_Owner.CharaAnim.GetWeaponLocator(CharacterDefine.eWeaponIndex.L, eLocatorIndexWL);
                    break;
                case eSkillActionTrailAttachTo.WeaponRight:
                    int eLocatorIndexWR = (int)locatorType;
                    ret = m_Owner.CharaAnim.GetWeaponLocator(CharacterDefine.eWeaponIndex.R, eLocatorIndexWR);
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 武器飛ばし時の到着位置取得
        /// </summary>
        private Vector3 GetWeaponThrowPos(eSkillActionWeaponThrowPosType posType, eSkillActionLocatorType locatorType, Vector3 offset, CharacterHandler out_throwTargetcharaHndls)
        {
            // Unhandled position types return the origin without an offset.
            Vector3 ret = Vector3.zero;
            switch (posType)
            {
                case eSkillActionWeaponThrowPosType.Self:
                case eSkillActionWeaponThrowPosType.SkillTarget_Tgt:
                    CharacterHandler targetCharaHndl = null;
                    // Self targets the caster; SkillTarget_Tgt takes the first entry of the target
                    // list.
                    if (posType == eSkillActionWeaponThrowPosType.Self)
                    {
                        targetCharaHndl = m_Owner;
                    }
                    else if (m_TgtCharaList != null && m_TgtCharaList[0])
                    {
                        targetCharaHndl = m_TgtCharaList[0];
                    }
                    if (targetCharaHndl != null)
                    {
                        Vector3 target =
                        locatorType == eSkillActionLocatorType.Body ? targetCharaHndl.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false) : 
                        targetCharaHndl.CacheTransform.position;
                        ret = target + offset;
                        out_throwTargetcharaHndls = targetCharaHndl;
                    }
                    break;
                // Aims at the opposing party centre, or at the unique-skill scene locator when
                // that scene supplies one.
                case eSkillActionWeaponThrowPosType.PartyCenter_Tgt:
                    ret = GetPartyCenter(true).position + offset;
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 対象パーティーの中心点座標情報取得
        /// </summary>
        private Transform GetPartyCenter(bool isTgt)
        {
            // In the unique-skill scene, its target locator is used for both sides when present;
            // otherwise the centres chosen by party side below apply.
            if (m_BattleSystem.IsInUniqueSkillScene)
            {
                Transform uniqueSkillLocator = m_BattleSystem.UniqueSkillScene.GetLocator(BattleUniqueSkillBaseObjectHandler.eLocatorType.LOC_TGT_1);
                if (uniqueSkillLocator != null)
                {
                    return uniqueSkillLocator;
                }
            }

            // "Target" means the side opposite the owner: a player-side owner targets the enemy
            // centre and an enemy owner targets the player centre.
            if (isTgt)
            {
                if (m_Owner.CharaBattle.MyParty.IsPlayerParty)
                {
                    return m_EnemyPartyCenter;
                }
                else
                {
                    return m_PlayerPartyCenter;
                }
            }
            if (m_Owner.CharaBattle.MyParty.IsPlayerParty)
            {
                return m_PlayerPartyCenter;
            }
            else
            {
                return m_EnemyPartyCenter;
            }
        }

        /// <summary>
        /// エフェクトデタッチ
        /// </summary>
        private void DetachEffect(short uniqueID)
        {
            // Unknown IDs are ignored, so detaching twice or detaching something never attached is
            // harmless.
            AttachedEffectData effectData = null;
            if (m_AttachedEffectList.TryGetValue(uniqueID, out effectData))
            {
                // The effect is moved under the owner root while keeping its world placement, and
                // flagged so LateUpdate stops repositioning it; it stays in the dictionary until
                // Destroy.
                effectData.m_EffectHndl.CacheTransform.SetParent(OwnerTransform, true);
                effectData.m_IsDetached = true;
            }
        }

        /// <summary>
        /// 残像デタッチ
        /// </summary>
        private void DetachTrail(short uniqueID)
        {
            TrailHandler hndl = null;
            if (m_AttachedTrailList.TryGetValue(uniqueID, out hndl))
            {
                // The single-argument SetParent keeps the world position, so the trail stays where
                // it was and no longer follows the weapon.
                hndl.CacheTransform.SetParent(OwnerTransform);
            }
        }

        /// <summary>
        /// 弾道の到着時処理
        /// </summary>
        private void OnArrivalProjectile(string callbackKey, Vector3 arrivalPos, CharacterHandler targetCharaHndl)
        {
            // Once playback has ended, through Skip or normally, late arrivals are ignored, so
            // Skip's forced callbacks are not repeated.
            if (!m_IsPlaying) { return; }   // スキップ中は到着時コールバックは無効化
            if (m_SAP.m_CallbackDict != null && m_SAP.m_CallbackDict.ContainsKey(callbackKey))
            {
                // A target handle adds the character's name to the key, so a penetrating shot runs
                // the callback once per target; without a target the key alone allows a single
                // run.
                string key = targetCharaHndl != null ? callbackKey + targetCharaHndl.name : callbackKey;
                if (m_CallbackEnd.ContainsKey(key))
                {
                    return;
                }
                // The key is recorded before the solves run, so a re-entrant arrival with the same
                // key returns immediately.
                m_CallbackEnd.Add(key, true);
                SkillActionPlan.CallbackData callbackData = m_SAP.m_CallbackDict[callbackKey];
                if (callbackData.m_evSolve != null)
                {
                    // Entries whose frame is -1 are left out here and run only through Skip; all
                    // others run in normal mode against the arriving target.
                    for (int i = 0; i < callbackData.m_evSolve.Count; i++)
                    {
                        // NOTE: Solvは演出が区切りのイベントなのでスキップの対象
                        if (callbackData.m_evSolve[i].m_Frame != -1)
                        {
                            UpdateEventSolve_Exec(callbackData.m_evSolve[i], targetCharaHndl, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ダメージエフェクト再生
        /// </summary>
        private void PlayDamageEffect(SkillActionInfo_DamageEffect info, CharacterHandler targetCharaHndl, bool isCriticalHit, int registHit_Or_DefaultHit_Or_WeakHit)
        {
            // The damage effect ID is resolved from the template, the owner's element, the grade
            // and the effect type; an empty ID spawns no effect but the critical and element
            // sounds still play.
            string effectID = SkillActionUtility.ConvertDmgEffectID(info.TempEffectID, m_BaseElementType, info.m_Grade, info.m_EffectType);
            List<Vector3> effectPosList = null;
            // The party-wide type plays once at the opposing party centre; all other types start
            // from every skill target's body position.
            if (info.m_EffectType == eDmgEffectType.PL_All)
            {
                effectPosList = GetEffectPos(eSkillActionEffectPosType.PartyCenter_Tgt, eSkillActionLocatorType.Body, Vector3.zero, false, null);
            }
            else
            {
                // With a specific target, the list is narrowed to that target's position; if the
                // target is not found, every target's position is kept.
                List<CharacterHandler> out_targetCharaHndls = new List<CharacterHandler>();
                effectPosList = GetEffectPos(eSkillActionEffectPosType.SkillTarget_Tgt, eSkillActionLocatorType.Body, Vector3.zero, false, out_targetCharaHndls);
                if (effectPosList != null && targetCharaHndl != null)
                {
                    for (int i = 0; i < effectPosList.Count; i++)
                    {
                        if (targetCharaHndl.Equals(out_targetCharaHndls[i]))
                        {
                            // The matched position is appended and everything before it removed,
                            // leaving one element. For example, positions [A, B, C] with the
                            // target at index 1 become [A, B, C, B] and then [B].
                            effectPosList.Add(effectPosList[i]);
                            effectPosList.RemoveRange(0, effectPosList.Count - 1);
                            break;
                        }
                    }
                }
            }
            if (effectPosList != null)
            {
                SoundManager soundMng = GameSystem.Inst.SoundMng;
                // Facing is decided once per call from the camera direction, as for other effects.
                Quaternion effectRotation = m_BattleSystem.MainCamera.transform.forward.z > 0.0f ? Quaternion.Euler(0.0f, 180.0f, 0.0f) : Quaternion.identity;
                for (int i = 0; i < effectPosList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(effectID))
                    {
                        Vector3 pos = effectPosList[i];
                        int effectOrderInLayer = 1000;

                        // 各エレメント固有の処理によりパラメータ修正
                        SkillActionUtility.CorrectEffectParam(m_BattleSystem.MainCamera, effectID, ref pos, ref effectOrderInLayer);

                        EffectHandler hndl = EffectManager.Inst.PlayUnManaged(effectID, pos, effectRotation,
                            OwnerTransform, false, WrapMode.ClampForever, effectOrderInLayer, 1.0f, true);
                        if (hndl != null)
                        {
                            // For the normal type and the four enemy attack types, an
                            // element-dependent visibility parameter is applied from the owner's
                            // element value.
                            if (info.m_EffectType == eDmgEffectType.NORMAL || 
                                info.m_EffectType == eDmgEffectType.EN_Bite || 
                                info.m_EffectType == eDmgEffectType.EN_Blow || 
                                info.m_EffectType == eDmgEffectType.EN_Claw || 
                                info.m_EffectType == eDmgEffectType.EN_Slash)
                            {
                                hndl.ApplyControllParam_Visible((int)m_BaseElementType);
                            }

                            // Tracked as a one-shot effect, so playback waits for it and
                            // LateUpdate returns it to the cache afterwards.
                            m_ActiveEffectList.Add(hndl);
                            if (info.m_EffectType == eDmgEffectType.NORMAL || info.m_EffectType == eDmgEffectType.PL_All)
                            {
                                // 打撃音再生
                                eSoundSeListDB hitSE = eSoundSeListDB.BTL_ACT_HIT_1_SLASH;
                                // Normal effects below the second grade threshold use the first
                                // hit-sound set, while higher grades and the party-wide type use
                                // the second. The sound type picks slash, blow, magic, bite or
                                // claw within the set, and unknown types keep the slash default.
                                if (info.m_EffectType == eDmgEffectType.NORMAL &&
                                    info.m_Grade < SkillActionInfo_DamageEffect.DAMAGE_EFFECT_RANGE[1])
                                {
                                    switch (info.m_SeType)
                                    {
                                    case eDmgEffectSeType.Slash: hitSE = eSoundSeListDB.BTL_ACT_HIT_1_SLASH; break;
                                    case eDmgEffectSeType.Blow: hitSE = eSoundSeListDB.BTL_ACT_HIT_1_BLOW; break;
                                    case eDmgEffectSeType.Magic: hitSE = eSoundSeListDB.BTL_ACT_HIT_1_MAGIC; break;
                                    case eDmgEffectSeType.Bite: hitSE = eSoundSeListDB.BTL_ACT_HIT_1_BITE; break;
                                    case eDmgEffectSeType.Claw: hitSE = eSoundSeListDB.BTL_ACT_HIT_1_SCRATCH; break;
                                    default: break;
                                    }
                                }
                                else
                                {
                                    switch (info.m_SeType)
                                    {
                                    case eDmgEffectSeType.Slash: hitSE = eSoundSeListDB.BTL_ACT_HIT_2_SLASH; break;
                                    case eDmgEffectSeType.Blow: hitSE = eSoundSeListDB.BTL_ACT_HIT_2_BLOW; break;
                                    case eDmgEffectSeType.Magic: hitSE = eSoundSeListDB.BTL_ACT_HIT_2_MAGIC; break;
                                    case eDmgEffectSeType.Bite: hitSE = eSoundSeListDB.BTL_ACT_HIT_2_BITE; break;
                                    case eDmgEffectSeType.Claw: hitSE = eSoundSeListDB.BTL_ACT_HIT_2_SCRATCH; break;
                                    default: break;
                                    }
                                }
                                soundMng.PlaySE(hitSE, 1.0f, 0, -1, -1);
                            }
                        }
                    }

                    // These sounds play once per position: critical first, otherwise hit type 1 or
                    // -1 selects one of the two element sounds, and 0 adds nothing.
                    if (isCriticalHit)
                    {
                        soundMng.PlaySE(eSoundSeListDB.BTL_ACT_CRITICAL, 1.0f, 0, -1, -1);
                    }
                    else if (registHit_Or_DefaultHit_Or_WeakHit == 1)
                    {
                        soundMng.PlaySE(eSoundSeListDB.BTL_ACT_ELEMENT_STRONG, 1.0f, 0, -1, -1);
                    }
                    else if (registHit_Or_DefaultHit_Or_WeakHit == -1)
                    {
                        soundMng.PlaySE(eSoundSeListDB.BTL_ACT_ELEMENT_WEAK, 1.0f, 0, -1, -1);
                    }
                }
            }
        }

        //====================================================
        // 演出再生計画データ用、実行インデックス参照情報
        // NOTE: [0]イベント種類_Solve [1]イベント種類_DamageAnim [2]イベント種類_DamageEffect
        // NOTE: [3]イベント種類_EffectPlay [4]イベント種類_EffectProjectile_Straight [5]イベント種類_EffectProjectile_Parabola [6]イベント種類_EffectProjectile_Penetrate [7]イベント種類_EffectAttach
        // NOTE: [8]イベント種類_EffectDetach [9]イベント種類_TrailAttach [10]イベント種類_TrailDetach [11]イベント種類_WeaponThrow_Parabola [12]イベント種類_WeaponVisible
        // NOTE: [13]イベント種類_WeaponReset [14]イベント種類_PlaySE [15]イベント種類_PlayVoice
        //====================================================
        private int[] m_CurrentDataIndices = new int[16];   // NOTE: SkillActionEventTypeの値が「16」まであるので、そのまま上限値に記載している。
        /// <summary>
        /// Callback keys that have already run, so each projectile, thrown-weapon or per-target
        /// arrival triggers its callback solve once. Only Destroy clears it.
        /// </summary>
        private Dictionary<string, bool> m_CallbackEnd = new Dictionary<string, bool>();
        /// <summary>
        /// Latched once the reference animation reaches its end; from then on time advances by
        /// deltaTime only.
        /// </summary>
        private bool m_IsOverRefAnimTime;
        /// <summary>
        /// Set at the end of a successful Play and cleared by UpdatePlayingStatus, Skip or Destroy;
        /// LateUpdate and arrival callbacks do nothing while it is false.
        /// </summary>
        private bool m_IsPlaying;

        /// <summary>
        /// Tracks an effect attached to a weapon locator: the handle, the world Z recorded at
        /// attach time that LateUpdate holds it to, and whether a detach has stopped that
        /// following.
        /// </summary>
        private class AttachedEffectData
        {
            public EffectHandler m_EffectHndl;
            public float m_OriginalPosZ;
            public bool m_IsDetached;
            public AttachedEffectData()
            {

            }
            public void Clear()
            {
                m_EffectHndl = null;
                m_IsDetached = false;
            }
        }
        /// <summary>
        /// Per-hand throw state: the active parabolic movement, its arrival callback key and
        /// target, the rotation-linking transforms, the auto-detach flag and the IDs of effects and
        /// trails attached to that weapon.
        /// </summary>
        private class WeaponThrowData
        {
            public SkillActionMovementParabola m_Movement;
            public string m_CallbackKey;
            public CharacterHandler m_ThrowTargetCharaHndl;
            public bool m_RotationLinkAnim;
            public Transform m_RotationTarget;
            public Transform m_RotationSource;
            public bool m_IsAutoDetachOnArrival;
            public List<short> m_AttachedEffectUniqueIDs = new List<short>();
            public List<short> m_AttachedTrailUniqueIDs = new List<short>();
            public WeaponThrowData()
            {
            }
            /// <summary>
            /// Resets movement, callback, target, transforms and attachment ID lists; the
            /// rotation-link and auto-detach flags are left as they were and are set again by the
            /// next throw event.
            /// </summary>
            public void Clear()
            {
                m_CallbackKey = null;
                m_ThrowTargetCharaHndl = null;
                m_Movement = null;
                m_RotationTarget = null;
                m_RotationSource = null;
                m_AttachedEffectUniqueIDs.Clear();
                m_AttachedTrailUniqueIDs.Clear();
            }
        }

    }
}
