/*
 * Runs a treasure box drop effect and then flies it toward a UI target. SetParameters must come
 * before Play, since Play spawns the effect at the start position that SetParameters raises by
 * 0.35. After Play, Update waits for the drop animation to end and pauses 0.033 s. It then spends
 * 0.33 s moving the effect from start to target while shrinking it, calls OnComplete with the drop
 * item and stops. On every frame it also hides the box objects whose index differs from the drop
 * item's treasure box index.
 */
using System;
using UnityEngine;


namespace Star
{
    /// <summary>
    /// 宝箱のエフェクトハンドラ
    /// </summary>
    public class BattleTreasureBoxHandler : BattleDropObjectHandler
    {
        private BattleDropItem m_DropItem = null;
        private EffectHandler m_EffectHndl = null;

        private enum eStep
        {
            None = -1,

            Drop_Wait_0,
            Drop_Wait_1,

            GoToUI,
            GoToUI_Wait,

            End,
        }

        private eStep m_Step = eStep.None;

        public Action<BattleDropItem> OnComplete = null;

        private const string EFFECT_ID = "TreasureBox";

        /// <summary>
        /// These are the three box objects inside the effect; each name's index in this array is
        /// compared with GetTreasureBoxIndex.
        /// </summary>
        private static readonly string[] TARGET_NAMES = new string[]
        {
            "TreasureBox_00",
            "TreasureBox_01",
            "TreasureBox_02",
        };

        private const float POS_OFFSET_Y = 0.35f;
        private const float WAIT_SEC_AFTER_DROP = 0.033f;
        private const float GO_TO_UI_SEC = 0.33f;

        private SimpleTimer m_Timer = new SimpleTimer(0.0f);
        private Vector3 m_StartPos = Vector3.zero;
        private Vector3 m_TargetPos = Vector3.zero;

        public override void Update()
        {
            // The timer and box visibility are updated before the step switch on every frame,
            // whatever the step.
            m_Timer.Update(Time.deltaTime);

            UpdateVisiblity();

            switch (m_Step)
            {
                case eStep.Drop_Wait_0:
                    {
                        if (IsPlayingAnim())
                        {
                            break;
                        }

                        // Once the drop animation stops, a short countdown starts before the
                        // flight.
                        m_Timer.SetTimeAndPlay(WAIT_SEC_AFTER_DROP);

                        m_Step = eStep.Drop_Wait_1;
                    }
                    break;
                case eStep.Drop_Wait_1:
                    {
                        // The timer counts down, and the flight begins only once Sec reaches 0.
                        if (m_Timer.Sec > 0.0f)
                        {
                            break;
                        }

                        m_Step = eStep.GoToUI;
                    }
                    break;
                case eStep.GoToUI:
                    {
                        // This step spends one frame arming the 0.33 s flight timer.
                        m_Timer.SetTimeAndPlay(GO_TO_UI_SEC);

                        m_Step = eStep.GoToUI_Wait;
                    }
                    break;
                case eStep.GoToUI_Wait:
                    {
                        // time rises from 0 to 1 as the timer runs down. Example: Sec 0.165 gives
                        // time 0.5, so the position is 0.25 of the way (time squared) and the x/y
                        // scale is 0.75, while the z scale stays 1.
                        float time = 1f - m_Timer.Sec / GO_TO_UI_SEC;

                        m_EffectHndl.CacheTransform.position = Vector3.Lerp(m_StartPos, m_TargetPos, time * time);

                        float scale = 1f - (time * time);
                        m_EffectHndl.CacheTransform.localScale = new Vector3(scale, scale, 1.0f);

                        if (time >= 1f)
                        {
                            // The callback runs before Stop, and m_DropItem is cleared before Stop
                            // too; Stop also nulls the effect handle, so on later frames
                            // UpdateVisiblity no longer reads the cleared item.
                            OnComplete.Call(m_DropItem);

                            m_DropItem = null;

                            Stop();
                        }

                    }
                    break;
                case eStep.End:
                    {

                    }
                    break;
            }
        }

        public void SetParameters(BattleDropItem dropItem, Vector3 startPos, Vector3 targetPos, Action<BattleDropItem> OnCompleteFunc)
        {
            m_DropItem = dropItem;
            m_StartPos = startPos;
            m_StartPos.y += POS_OFFSET_Y;
            m_TargetPos = targetPos;

            OnComplete = OnCompleteFunc;
        }

        public override bool Play(Transform parent, int sortingOrder)
        {
            // Right after spawning, all three named box objects are hidden; a null handle leaves
            // the step unchanged and returns false.
            m_EffectHndl = EffectManager.Inst.PlayUnManaged(EFFECT_ID, m_StartPos, Quaternion.Euler(0f, 180f, 0f), parent, false, WrapMode.ClampForever, sortingOrder);
            if (m_EffectHndl != null)
            {
                for (int i = 0; i < TARGET_NAMES.Length; i++)
                {
                    MsbObjectHandler tmpMsbObjectHandler = m_EffectHndl.m_MsbHndl.GetMsbObjectHandlerByName(TARGET_NAMES[i]);
                    if (tmpMsbObjectHandler != null)
                    {
                        tmpMsbObjectHandler.GetWork().m_bVisibility = false;
                    }
                }

                m_Step = eStep.Drop_Wait_0;

                return true;
            }

            return false;
        }

        public override void Stop()
        {
            // Returns the effect to the cache and resets the step to None, which makes IsPlaying
            // false.
            if (m_EffectHndl != null)
            {
                GameSystem.Inst.EffectMng.DestroyToCache(m_EffectHndl); m_EffectHndl = null;
            }

            m_Step = eStep.None;
        }

        public override bool IsPlaying()
        {
            // True for Drop_Wait_0 through GoToUI_Wait; None and End both report not playing.
            if (eStep.Drop_Wait_0 <= m_Step && m_Step < eStep.End)
            {
                return true;
            }

            return false;
        }

        private bool IsPlayingAnim()
        {
            if (m_EffectHndl != null && m_EffectHndl.IsPlaying())
            {
                return true;
            }

            return false;
        }

        private void UpdateVisiblity()
        {
            if (m_EffectHndl != null && m_EffectHndl.m_MsbHndl != null)
            {
                // This needs m_DropItem set whenever an effect handle exists, which calling
                // SetParameters before Play provides.
                int dropItemTreasureBoxIndex = m_DropItem.GetTreasureBoxIndex();
                for (int i = 0; i < TARGET_NAMES.Length; i++)
                {
                    MsbObjectHandler tmpMsbObjectHandler = m_EffectHndl.m_MsbHndl.GetMsbObjectHandlerByName(TARGET_NAMES[i]);
                    if (tmpMsbObjectHandler != null && i != dropItemTreasureBoxIndex)
                    {
                        tmpMsbObjectHandler.GetWork().m_bVisibility = false;
                    }
                }
            }
        }
    }
}
