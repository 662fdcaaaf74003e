/*
 * Draws the battle turn-order bar from pooled character and card frames. Each frame sits on a lane
 * at an x offset derived from its entry's order value, and a selection frame with an arrow marks
 * the chosen slot. A line with badges joins the members of a joint attack. Setup must run first to
 * measure frame widths and build the pools. SetFrames then recycles or fetches a frame for each
 * BattleOrder entry, positions it and starts its move by move type; Update keeps lane-moving and
 * free-moving frames apart, and LateUpdate redraws the arrow and joint-attack line.
 * MoveOwnerFrameToSelectFrame sends the head frame onto the cursor, and defers while other frames
 * still move.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
    ///<summary>
    /// バトルオーダーインジケータ
    /// </summary>
    public class BattleOrderIndicator : MonoBehaviour {

        // アニメーション設定用定数.
        private const int SKILL_FRAME_INST_DEFAULT = 4; // スキルインジケータインスタンスの初期化数.
        /// <summary>
        /// Used only for the selection frame on the first selection of a round, when the selecting
        /// index goes from 0 to a positive value.
        /// </summary>
        private const float FRAME_FIRSTSELECT_SPEED = 1600f;    // 最初に選択されたときの移動速度.
        private const float FRAME_SELECT_SPEED = 800f;  // 選択されたときの移動速度.
        private const float FRAME_SLIDE_SPEED = 800f;   // シフト移動の移動速度.
        /// <summary>
        /// Used for the Stun lane move of frames whose order value changed, and as the chase speed
        /// in MoveOwnerFrameToSelectFrame.
        /// </summary>
        private const float FRAME_MOVE_SPEED = 2000f;   // 出撃時の移動速度.
        private const float FRAME_FADE_TIME = 0.2f; // 消えるときのフェードアウト時間.
        /// <summary>
        /// LateUpdate sets the arrow head height to 29 plus sin(count) times 2, so it ranges from
        /// 27 to 31; the counter grows by 2 per second, giving one cycle about every 3.14 seconds.
        /// </summary>
        private const float ARROW_HEAD_ANIM_SPEED = 2f; // 矢印先端の伸び縮みアニメーション速度.
        private const float ARROW_HEAD_ANIM_RADIUS = 2f;    // 矢印先端の伸び縮みアニメーション移動量.

        /// <summary>
        /// PlayTurnEffect tints the turn effect with this color when the head frame is not a
        /// player's, and with PLAYERCOLOR otherwise.
        /// </summary>
        private readonly Color ENEMYCOLOR = new Color(0xEE/255f, 0x89/255f, 0x39/255f);

        private readonly Color PLAYERCOLOR = new Color(0x24/255f, 0xBB/255f, 0x67/255f);

        /// <summary>
        /// 引数で指定したパーティー,ジョインに対して選択カーソルを出す. OnからOffにした際にステンシルマスクの上に乗せるのを解除する
        /// </summary>
        /// <param name="party"></param>
        /// <param name="join"></param>
        /// <param name="flg">Onにするか</param>
        public void SetTargetCursor(BattleDefine.ePartyType party, BattleDefine.eJoinMember join, bool flg) {

            // Only active character frames are scanned, so pooled frames and card frames are left
            // alone; every frame matching both party type and join slot is toggled.
            for (int i = 0; i < m_ActiveCharaFrameInsts.Count; i++) {
                CharacterHandler handler = m_ActiveCharaFrameInsts[i].CharaHandler;
                if (handler.CharaBattle.MyParty.PartyType == party && handler.CharaBattle.Join == join) {
                    m_ActiveCharaFrameInsts[i].SetTargetCursor(flg);
                }
            }
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="stateIconOwner">スタンアイコンの参照に必要.</param>
        public void Setup(StateIconOwner stateIconOwner) {

            // This must be assigned before the pool is built below, because CreateCharaFrame
            // passes it to every character frame's Setup.
            m_StateIconOwner = stateIconOwner;

            // The lane budget reserves six character-frame widths; SetFrames recomputes the
            // spacing with the same count.
            int partyCount = 6;

            m_FrameWidth = m_FramePrefab.GetComponent<RectTransform>().rect.width;
            m_SkillFrameWidth = m_FrameSkillPrefab.GetComponent<RectTransform>().rect.width;
            // Width left after the frames, divided by the order value range; for example, root
            // 1000, frame 100 and range 0..100 give (1000 - 600) / 100 = 4 units per order value.
            // SetFrames replaces this on each call and also subtracts card widths.
            m_FrameSpacePerOrderValue = (m_FrameRoot.rect.width - (m_FrameWidth * partyCount)) / (BattleUtility.DefVal(eBattleDefineDB.OrderValueMax) - BattleUtility.DefVal(eBattleDefineDB.OrderValueMin));

            m_TogetherLineObj = m_TogetherLine.gameObject;

            // プレイヤーインスタンスを作成、非表示にしておく.
            for (int i = 0; i < (partyCount + 1); i++) {
                // Seven instances are made: index 0 becomes the dedicated character selection
                // frame, and the other six fill the pool that GetCharaFrame draws from. All seven
                // go into m_Frames, which Update, IsSlide and Destroy iterate.
                BattleOrderFrame frame = CreateCharaFrame();
                if (i == 0) {   // 先頭インスタンスは選択用.
                    m_SelectFrameChara = frame;
                } else {
                    m_EmptyCharaFrameInsts.Add(frame);
                }
                m_Frames.Add(frame);
            }
            // Only sets m_EnableArrow here; the arrow stays hidden until SetCursorPos finds the
            // arrow long enough.
            SetCursorEnableRender(true);

            //一緒フレーム
            for (int i = 0; i < m_TogetherFrames.Length; ++i)
            {
                // One badge is made per slot of the four-element array, so at most four
                // joint-attack members get a badge. The badges start hidden and are later
                // re-parented onto frames.
                m_TogetherFrames[i] = Instantiate(m_TogetherFramePrefab, m_FrameRoot, false);
                m_TogetherFrames[i].localScale = Vector3.one;
                m_TogetherFrameObjs[i] = m_TogetherFrames[i].gameObject;
                m_TogetherFrameObjs[i].SetActive(false);
            }

            // スキルのインスタンスを作成し非アクティブに.
            for (int i = 0; i < SKILL_FRAME_INST_DEFAULT + 1; ++i)
            {
                // Five card frames are made: index 0 is the card selection frame and four go into
                // the pool. GetSkillFrame creates more when the pool runs out.
                BattleOrderSkillFrame frame = CreateSkillFrame();
                if (i == 0) {   // 先頭インスタンスは選択用.
                    m_SelectFrameCard = frame;
                } else {
                    m_EmptySkillFrameInsts.Add(frame);
                }
                m_Frames.Add(frame);
            }

            // SetFrames shows this only when the head frame belongs to a player.
            m_GoObj.SetActive(false);

            // 現在選択用のフレーム初期化
            m_SelectFrame = m_SelectFrameChara;
        }

        /// <summary>
        /// 破棄する.
        /// </summary>
        public void Destroy() {
            // This includes card frames created on demand, since GetSkillFrame adds those to
            // m_Frames as well.
            for (int i = 0; i < m_Frames.Count; ++i)
            {
                m_Frames[i].Destroy();
            }
        }

        /// <summary>
        /// アクティブ状態を指定します.
        /// </summary>
        public void SetEnableRender(bool flg) {
            // While the object is inactive, Unity does not run Update or LateUpdate, so movement
            // resolution and the arrow and line redraw pause.
            this.gameObject.SetActive(flg);
        }

        /// <summary>
        /// 更新. レーン移動中のフレームと自由移動のフレームの衝突を回避する.
        /// </summary>
        private void Update() {
            // Retries a head-frame move that MoveOwnerFrameToSelectFrame reserved; each call
            // either reserves it again or starts the chase once nothing else is moving.
            if (m_IsReserveMoveFirstFrame) {
                MoveOwnerFrameToSelectFrame();
            }

            if (!IsSlide()) {
                // The gear animation stops once no frame is moving and no head move is pending.
                m_GearParent.Stop();
            }

            float deltaTime = Time.deltaTime;
            // For each active Lane frame that has not reached its goal x, MoverCollision gives a
            // min/max range for this delta time. Every other active non-Lane frame is then checked
            // against that range, and FreeStop frames already at their goal are skipped. An
            // overlapping free frame is told to Detour.
            for (int i = 0; i < m_Frames.Count; ++i) {
                if (!m_Frames[i].isActiveAndEnabled) {
                    continue;
                }
                if (m_Frames[i].GetMoveType() != BattleOrderFrameBase.eMoveType.Lane) {
                    continue;
                }
                if (m_Frames[i].GetGoalPos() == m_Frames[i].RectTransform.localPosition.x) {
                    continue;
                }

                float laneMin, laneMax;
                m_Frames[i].MoverCollision(deltaTime, out laneMin, out laneMax);

                for (int j = 0; j < m_Frames.Count; ++j) {
                    if (!m_Frames[j].isActiveAndEnabled) {
                        continue;
                    }
                    if (m_Frames[j].GetMoveType() == BattleOrderFrameBase.eMoveType.Lane) {
                        continue;
                    }
                    if (i == j) {
                        continue;
                    }
                    if (m_Frames[j].GetMoveType() == BattleOrderFrameBase.eMoveType.FreeStop) {
                        if (m_Frames[j].GetGoalPos() == m_Frames[j].RectTransform.localPosition.x) {
                            continue;
                        }
                    }

                    float freeMin, freeMax;
                    m_Frames[j].MoverCollision(deltaTime, out freeMin, out freeMax);
                    // Open interval test: ranges [10,30] and [25,40] overlap because 10 < 40 and
                    // 30 > 25, while ranges that only touch at an end do not.
                    if (laneMin < freeMax && laneMax > freeMin) {
                        m_Frames[j].Detour();
                    }
                    // This runs for every checked non-Lane frame, whether or not its range
                    // overlapped.
                    m_Frames[j].IsEnableJump = false;
                }
            }
        }

        /// <summary>
        /// 矢印と一緒攻撃ラインの更新.
        /// </summary>
        private void LateUpdate() {
            if (m_IsSelecting) {
                // The arrow length is the distance from the origin to the near edge of the
                // selection frame; for example, a frame at x -250 with width 100 gives 250 - 50 =
                // 200.
                SetCursorPos(-m_SelectFrame.RectTransform.anchoredPosition.x - m_FrameWidth * 0.5f);
                m_ArrowHeadAnimCount += Time.deltaTime * ARROW_HEAD_ANIM_SPEED;
                m_ArrowHead.sizeDelta = new Vector2(m_ArrowHead.sizeDelta.x, 29f + Mathf.Sin(m_ArrowHeadAnimCount) * ARROW_HEAD_ANIM_RADIUS);
            }

            // Only frames whose y is at or below 0 take part in the line's extent. maxX starts at
            // -2000 and minX at 0, and both are then taken from the frames' x positions.
            if (m_TogetherFrameList.Count > 0) {
                float maxX = -2000f;
                float minX = 0f;
                for (int i = 0; i < m_TogetherFrameList.Count; ++i) {
                    if (m_TogetherFrameList[i].RectTransform.localPosition.y > 0f) {
                        continue;
                    }
                    float x = m_TogetherFrameList[i].RectTransform.localPosition.x;
                    if (x > maxX) {
                        maxX = x;
                    }
                }
                for (int i = 0; i < m_TogetherFrameList.Count; ++i) {
                    if (m_TogetherFrameList[i].RectTransform.localPosition.y > 0f) {
                        continue;
                    }
                    float x = m_TogetherFrameList[i].RectTransform.localPosition.x;
                    if (x < minX) {
                        minX = x;
                    }
                }

                if (!m_TogetherLineObj.activeSelf) {
                    m_TogetherLineObj.SetActive(true);
                }
                // Example with frame width 100 and frames at x -300 and -120: the line center is
                // (-120 + -300) / 2 = -210 and its width is -120 + 300 - 100 + 4 = 84.
                m_TogetherLine.anchoredPosition = new Vector2((maxX + minX) * 0.5f, m_TogetherLine.anchoredPosition.y);
                m_TogetherLine.sizeDelta = new Vector2(maxX - minX - m_FrameWidth + 4f, m_TogetherLine.sizeDelta.y);

                // The first four listed frames get a badge, and badges without a frame are hidden.
                // This is reapplied every frame because the badges ride along as children of
                // moving frames.
                for (int i = 0; i < m_TogetherFrames.Length; ++i) {
                    if (m_TogetherFrameList.Count > i) {
                        ApplyTogetherFrameState(i, m_TogetherFrameList[i].RectTransform);
                    } else if (m_TogetherFrameObjs[i].activeSelf) {
                        m_TogetherFrameObjs[i].SetActive(false);
                    }
                }
            } else {
                if (m_TogetherLineObj.activeSelf) {
                    m_TogetherLineObj.SetActive(false);
                }
                for (int i = 0; i < m_TogetherFrames.Length; ++i) {
                    if (m_TogetherFrameObjs[i].activeSelf) {
                        m_TogetherFrameObjs[i].SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// 一緒フレームを指定のフレームに付ける.
        /// </summary>
        private void ApplyTogetherFrameState(int idx, RectTransform parent) {
            if (!m_TogetherFrameObjs[idx].activeSelf) {
                m_TogetherFrameObjs[idx].SetActive(true);
            }
            // Making the badge a child of the frame means it follows that frame's movement;
            // worldPositionStays false plus a zero local position put it on the frame's pivot.
            m_TogetherFrames[idx].SetParent(parent, false);
            m_TogetherFrames[idx].localPosition = Vector2.zero;
        }

        /// <summary>
        /// 一緒フレームを全て非表示にする.
        /// </summary>
        public void ClearTogetherFrame() {
            // The badges are hidden but keep their parents. LateUpdate would show them again while
            // m_TogetherFrameList has entries, so MoveOwnerFrameToSelectFrame clears that list
            // right after calling this.
            for (int i = 0; i < m_TogetherFrames.Length; ++i) {
                if (m_TogetherFrameObjs[i].activeSelf) {
                    m_TogetherFrameObjs[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// フレームを指定のオーダーに並べる.
        /// </summary>
        /// <param name="battleOrder">ならべるフレームの情報.</param>
        /// <param name="selectingIndex">currentOrderのフレームのインデックス.</param>
        /// <param name="moveType">移動タイプ.</param>
        public void SetFrames(BattleOrder battleOrder, int selectingIndex, eMoveType moveType)
        {
            // An index of 0 means nothing is selected; a negative index is treated the same way.
            if (selectingIndex < 0) {
                selectingIndex = 0;        // 念のため
            }

            int partyCount = 6;
            int skillFrameCount = 0;
            for (int i = 0; i < battleOrder.GetFrameNum(); ++i) {
                if(battleOrder.GetFrameDataAt(i).IsCardType) {
                    skillFrameCount++;
                }
            }
            // Example: root 1000, character width 100, card width 80, two card entries and an
            // order range of 100 give (1000 - 600 - 160) / 100 = 2.4 units per order value.
            m_FrameSpacePerOrderValue = (m_FrameRoot.rect.width - (m_FrameWidth * partyCount) - m_SkillFrameWidth * skillFrameCount) / (BattleUtility.DefVal(eBattleDefineDB.OrderValueMax) - BattleUtility.DefVal(eBattleDefineDB.OrderValueMin));    // 順番値1あたりの幅. 指定されている最大数-最小数の幅.

            bool soundPlayed = false;
            bool isSelectChange = false;        // アームド変形を行ってインデックスが変わったかどうか.
            // True only on the move from no selection to a selection. It enables the faster
            // selection speed, the lane move of the head frame and the turn effect.
            if (m_SelectingIndex == 0 && selectingIndex > 0) {
                isSelectChange = true;
            }
            m_SelectingIndex = selectingIndex;

            // The arrow is enabled only while an entry after the head is selected.
            SetCursorEnableRender(m_SelectingIndex > 0);

            // On entering selection, the old selection frame is hidden and the character or card
            // selection frame is picked by the head entry's type. The new frame is centered on the
            // head slot and starts blinking. The loop below reassigns m_SelectFrame to the
            // selection frame matching the selected entry's own type.
            if (m_SelectingIndex > 0 && m_IsSelecting == false) {
                if (!battleOrder.GetFrameDataAt(0).IsCardType) {
                    m_SelectFrame.SetAlpha(0f);
                    m_SelectFrame.SetBlink(false);
                    m_SelectFrame = m_SelectFrameChara;
                } else {
                    m_SelectFrame.SetAlpha(0f);
                    m_SelectFrame.SetBlink(false);
                    m_SelectFrame = m_SelectFrameCard;
                }
                m_SelectFrame.SetPos(new Vector3(-m_SelectFrame.RectTransform.rect.width * 0.5f, 0f));
                m_SelectFrame.SetBlink(true);
                m_IsSelecting = true;
            }


            // Immediate drops any action frame, so it stops chasing and hides, and it ends the
            // selection; the loop below snaps every frame to its spot.
            if (moveType == eMoveType.Immediate) {
                if (m_ActionFrame != null) {
                    m_ActionFrame.SetAlpha(0f);
                    m_ActionFrame.SetBlink(false);
                    m_ActionFrame.ChaseTo(null, 0f);
                    m_ActionFrame = null;
                }
                
                if (m_SelectFrame != null) {
                    m_SelectFrame.SetAlpha(0f);
                    m_SelectFrame.SetBlink(false);
                    m_IsSelecting = false;
                }
            }

            // Frames no longer in the order go back to the pools before layout, so GetCharaFrame
            // and GetSkillFrame can reuse them in the same pass.
            RemoveInactiveChara(battleOrder);
            RemoveInactiveSkill(battleOrder);

            int selectingOrderValue, selectableOrderValue;
            List<BattleDefine.eJoinMember> togetherJoinMemver = null;
            // Joint-attack members are looked up only while something is selected; otherwise the
            // list stays null and no frame gets a badge.
            if( m_SelectingIndex > 0 )
            {
                togetherJoinMemver = battleOrder.CalcTogetherAttackDefaultOrders( out selectingOrderValue, out selectableOrderValue, true );
            }

            m_TogetherFrameList.Clear();

            // 渡されたオーダーの情報に従ってフレームを配置する.
            int frameNum = battleOrder.GetFrameNum();
            // These carry the previous entry's order value and its far edge in lane units, so each
            // frame's gap is the order value difference times m_FrameSpacePerOrderValue.
            float lastOrder = 0.0f;
            float lastPos = 0f;

            for (int i = 0; i < frameNum; ++i) {
                BattleOrderFrameBase useFrame = null;

                BattleOrder.FrameData frameData = battleOrder.GetFrameDataAt(i);

                // 味方敵かスキルか.
                CharacterHandler frameDataOwner = null;
                BattleOrder.CardArguments skillArgs = null;
                switch (frameData.m_FrameType) {
                    case BattleOrder.eFrameType.Chara:
                        {
                            frameDataOwner = frameData.m_Owner;
                            BattleOrderFrame work;
                            // The selected entry is drawn by the dedicated selection frame instead
                            // of a pooled one, and the frame that was active for selection is
                            // switched off first.
                            if (m_SelectingIndex > 0 && m_SelectingIndex == i) {   // 現在選択中のキャラクターフレームのワーク.
                                m_SelectFrame.SetActive(false);    // 選択用でも普通でも、現在アクティブなフレームを無効にしておく.
                                work = (BattleOrderFrame)m_SelectFrameChara; // BattleOrderFrame.
                                m_SelectFrame = work;
                            } else {
                                work = GetCharaFrame(frameDataOwner);
                            }

                            // Player frames are typed None, while enemy frames carry their join
                            // slot, which SetTargetCursor later matches on.
                            if (frameDataOwner.CharaBattle.MyParty.IsPlayerParty) {
                                work.ApplyPL( frameData.m_Owner.CharaID );
                                work.SetType(BattleDefine.eJoinMember.None);
                            } else {
                                work.ApplyEN( frameData.m_Owner.CharaResource.ResourceID );
                                work.SetType(frameData.m_Owner.CharaBattle.Join);
                            }
                            useFrame = work;

                            // The selected frame never gets a badge; other player-party character
                            // frames are listed once for each matching join member in the list.
                            if (togetherJoinMemver != null && m_SelectFrame != work) {
                                for (int j = 0; j < togetherJoinMemver.Count; j++) {
                                    if (frameData.m_Owner.CharaBattle.MyParty.IsPlayerParty && frameData.m_Owner.CharaBattle.Join == togetherJoinMemver[j]) {
                                        m_TogetherFrameList.Add(useFrame);
                                    }
                                }
                               
                            }

                        }
                        break;
                    case BattleOrder.eFrameType.Card:
                        {
                            skillArgs = frameData.m_CardArgs;
                            BattleOrderSkillFrame work;
                            if (m_SelectingIndex > 0 && m_SelectingIndex == i) {
                                m_SelectFrame.SetActive(false);    // 選択用でも普通でも、現在アクティブなフレームを無効にしておく.
                                work = (BattleOrderSkillFrame)m_SelectFrameCard; // BattleOrderSkillFrame.
                                m_SelectFrame = work;
                                // The reused selection frame shows at once instead of playing the
                                // pop animation that newly fetched card frames get.
                                work.SkipPopup();
                            } else {
                                // An active frame bound to the same card arguments is reused;
                                // otherwise a pooled or new frame is bound and pops in.
                                work = GetSkillFrame(skillArgs);
                            }

                            work.ApplySkill(skillArgs.m_RefID, frameData);
                            work.SetAliveNumCount(skillArgs.m_AliveNum);

                            useFrame = work;
                        }
                        break;
                }

                float useOrder = 0.0f;
                float currentOrder = frameData.m_OrderValue;
                float useFrameWidth = m_FrameWidth;
                if (frameData.IsCardType)
                {
                    useFrameWidth = m_SkillFrameWidth;
                }
                // The head entry's center sits half a width from 0 whatever its order value.
                // Example with width 100 and spacing 4: head at order 10 gives center 50 and edge
                // 100; the next character at order 25 gives 100 + 50 + 15 * 4 = 210 and edge 260.
                // The frames are placed at x -50 and -210.
                if (i == 0) {
                    useOrder = useFrameWidth * 0.5f; // 先頭は必ず0から.
                } else {
                    float prevOrder = currentOrder - lastOrder;
                    float prevPos = prevOrder * m_FrameSpacePerOrderValue;
                    useOrder = lastPos + (useFrameWidth * 0.5f) + prevPos ;
                }
                lastPos = useOrder + (useFrameWidth * 0.5f);
                lastOrder = currentOrder;

                // カーソルの位置と不一致なら移動開始.
                if (useFrame != m_SelectFrame) {
                    // A frame that is hidden or still partly faded, for example one just reclaimed
                    // from a fade-out, is snapped to its slot instead of sliding in from a stale
                    // position.
                    if (!useFrame.isActiveAndEnabled || useFrame.Alpha < 1.0f ) {
                        useFrame.SetPos(new Vector3(-useOrder, 0f));
                    }
                }
                useFrame.SetActive(true);
                useFrame.SetAlpha(1f);

                if (i == 0) {
                    m_FirstFrame = useFrame;
                }
                // The stun icon and abnormal-state flags are refreshed for character entries on
                // every layout.
                if (frameData.IsCharaType) {
                    ((BattleOrderFrame)useFrame).SetStunIcon( frameData.m_Owner.CharaBattle.IsStun() );
                    ((BattleOrderFrame)useFrame).SetAbnormal( frameData.m_Owner.CharaBattle.Param.GetStateAbnormalFlags() );
                }
                

                if (moveType != eMoveType.Immediate) {
                    if (soundPlayed == false) {
                        // The move sound plays once per call, for the first frame whose target is
                        // more than 10 units away; for example, a frame at -200 heading to -50 is
                        // 150 away and triggers it.
                        float moveDistance = Mathf.Abs(-useOrder - useFrame.RectTransform.localPosition.x);
                        if (moveDistance > 10f) {
                            SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_TIMELINE_MOVE, 1f);
                            soundPlayed = true;
                        }
                    }

                    // While selecting, the selection frame and (on first selection) the head frame
                    // move along the lane. Other frames free-move, so Update can make them detour
                    // around lane movers.
                    if (moveType == eMoveType.Selecting) {
                        if (useFrame == m_SelectFrame) {
                            if( isSelectChange ) {
                                useFrame.LaneMove(-useOrder, FRAME_FIRSTSELECT_SPEED);
                            } else {
                                useFrame.LaneMove(-useOrder, FRAME_SELECT_SPEED);
                            }
                        } else {
                            if (isSelectChange && i == 0) {
                                useFrame.LaneMove( -useOrder, FRAME_SELECT_SPEED);
                            } else {
                                useFrame.FreeMove(-useOrder, FRAME_SELECT_SPEED);
                            }

                        }
                    } else {
                        if (m_ActionFrame != useFrame) {
                            // Stun lane-moves only frames whose stored order value differs from
                            // the new one, Slide lane-moves every frame, and other types keep each
                            // frame's current speed.
                            if( moveType == eMoveType.Stun && useFrame.OrderValue != currentOrder) {
                                useFrame.LaneMove(-useOrder, FRAME_MOVE_SPEED);
                            } else if(moveType == eMoveType.Slide) {
                                useFrame.LaneMove(-useOrder, FRAME_SELECT_SPEED);
                            } else {
                                useFrame.MoveToKeepSpeed(-useOrder, FRAME_SELECT_SPEED);
                            }
                        
                        } else {
                            // The move goes to the selection frame, because the action frame
                            // chases its RectTransform and so follows it.
                            m_SelectFrame.MoveToKeepSpeed(-useOrder, FRAME_SELECT_SPEED);
                        }
                    }
                } else {
                    useFrame.SetPos(new Vector3(-useOrder, 0f, 0f));
                    // Snapped frames are marked Lane, so Update treats them as lane frames when
                    // resolving overlaps.
                    useFrame.SetMoveType(BattleOrderFrameBase.eMoveType.Lane);
                }

                // Later entries draw over earlier ones. The stored order value is what the next
                // Stun layout compares against.
                useFrame.RectTransform.SetAsLastSibling();
                useFrame.OrderValue = currentOrder;

            }

            if (m_IsSelecting) {
                // Moving the selection frame to the end of the sibling list draws it above every
                // other frame.
                m_SelectFrame.RectTransform.SetAsLastSibling();
            }

            // アクティブエフェクト初期化.
            m_FirstFrame.SetCurrent(true);

            // GOエフェクトは先頭がチャレンジャー.
            if (m_FirstFrame.IsPlayer()) {
                m_GoObj.SetActive(true);
            } else {
                m_GoObj.SetActive(false);
            }

            if(isSelectChange) {
                // The turn effect plays only on the first selection of a round.
                PlayTurnEffect();
            }

            // ギミックの移動方向動かす.
            if( m_SelectFrame.GetMoveDistance() < 0) {
                m_GearParent.SetSpeed(-1, true);
            } else if ( m_SelectFrame.GetMoveDistance() > 0) {
                m_GearParent.SetSpeed(-1, false);
            }
        }

        /// <summary>
        /// スロットスライド演出にあわせて表示.
        /// </summary>
        /// <param name="battleOrder">オーダー情報.</param>
        public void SlideFrames(BattleOrder battleOrder) {
            // The action frame is released first, so the layout below moves frames directly
            // instead of steering them through the selection frame.
            if (m_ActionFrame != null) {
                m_ActionFrame.ChaseTo(null, 0f);
                m_ActionFrame = null;
            }

            // With index 0 nothing is selected; afterwards the selection frame is hidden and the
            // gear runs in the forward direction.
            SetFrames(battleOrder, 0, eMoveType.Slide);
            m_IsSelecting = false;
            m_SelectFrame.SetAlpha(0f);
            m_SelectFrame.SetBlink(false);
            m_GearParent.SetSpeed(-1f, false);
        }

        /// <summary>
        /// スタンのスライド演出用
        /// </summary>
        /// <param name="battleOrder"></param>
        public void SlideStunFrames(BattleOrder battleOrder) {
            // The Stun layout moves only frames whose order value changed; selection ends
            // afterwards.
            SetFrames(battleOrder, 0, eMoveType.Stun);
            m_IsSelecting = false;
        }

        /// <summary>
        /// 先頭フレームをカーソルに重なるよう移動(アクション開始用).
        /// </summary>
        public void MoveOwnerFrameToSelectFrame() {
            // Both the badges and their list are cleared, so LateUpdate does not bring the
            // joint-attack line back during the action.
            ClearTogetherFrame();
            m_TogetherFrameList.Clear();

            // カードで残弾なし
            if (m_FirstFrame.IsCard() && ((BattleOrderSkillFrame)m_FirstFrame).CardArg.m_AliveNum <= 0) {
                // 見えなくするだけで次のフェーズで行動できるアニメーションは移動しないので既にこの位置にいる
                return;
            }

            m_ActionFrame = m_FirstFrame;

            // While any frame is still moving, the move is reserved and Update calls this method
            // again each frame. Once nothing moves, the selection frame turns opaque, the head
            // frame chases it, the head frame is brought to the front and the arrow is hidden.
            if (IsSlideWithOutFirstFrameMove()) {
                // シフトアニメーションの遅延で待っている場合予約する.
                m_IsReserveMoveFirstFrame = true;
            } else {
                m_SelectFrame.SetAlpha(1f);

                m_ActionFrame.ChaseTo(m_SelectFrame.RectTransform, FRAME_MOVE_SPEED);
                m_ActionFrame.RectTransform.SetAsLastSibling();
                SetCursorEnableRender(false);

                m_IsReserveMoveFirstFrame = false;
            }


        }

        /// <summary>
        /// スライド中かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsSlide() {
            // Update stops the gear whenever this is false.
            return (IsSlideWithOutFirstFrameMove() || m_IsReserveMoveFirstFrame);
        }

        /// <summary>
        /// 先頭フレームの移動予約を除いて、移動中のフレームがあるかどうか.
        /// </summary>
        private bool IsSlideWithOutFirstFrameMove() {
            // Only active frames count; a frame that is still active while fading counts if isMove
            // reports movement.
            for (int i = 0; i < m_Frames.Count; ++i) {
                if (!m_Frames[i].isActiveAndEnabled) {
                    continue;
                }
                if (m_Frames[i].isMove()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ポップ演出中かどうか.
        /// </summary>
        public bool IsPopup()
        {
            // Every card frame in m_Frames is checked, pooled ones included, and the result is
            // true while any pop or pop-effect animation is in its In state.
            for(int i=0; i<m_Frames.Count; ++i)
            {
                if(m_Frames[i].IsCard() == false)
                {
                    continue;
                }

                if(((BattleOrderSkillFrame)m_Frames[i]).IsPopup())
                {
                    // 誰かエフェクトとか出てたら早い ことはない.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// カーソルの場所を設定.
        /// </summary>
        private void SetCursorPos(float x) {
            // The width is applied even when the arrow ends up hidden. Below 16 the arrow is
            // hidden; at 16 or more it is turned on only if it is off and also enabled.
            m_Arrow.sizeDelta = new Vector2(x, m_Arrow.sizeDelta.y);

            GameObject arrowObj = m_Arrow.gameObject;
            if (x < 16f) {
                m_EnoughArrowLength = false;
                if (arrowObj.activeSelf) {
                    arrowObj.SetActive(false);
                }
            } else {
                m_EnoughArrowLength = true;
                if (arrowObj.activeSelf == false) {
                    arrowObj.SetActive(m_EnableArrow && m_EnoughArrowLength);
                }
            }
        }

        /// <summary>
        /// 矢印の表示非表示を切り替える.
        /// </summary>
        private void SetCursorEnableRender(bool flg) {
            // The arrow shows only when both the enable flag and the length flag hold.
            m_EnableArrow = flg;
            m_Arrow.gameObject.SetActive(m_EnableArrow && m_EnoughArrowLength);
        }

        /// <summary>
        /// 0 means no selection; a positive value is the index of the selected order entry.
        /// </summary>
        public int SelectingIndex
        {
            get { return m_SelectingIndex; }
        }

        /// <summary>
        /// フレームインスタンス作成.
        /// </summary>
        private BattleOrderFrame CreateCharaFrame() {

            // The frame is created under m_FrameRoot at unit scale and starts inactive until
            // SetFrames places it.
            BattleOrderFrame frame = Instantiate(m_FramePrefab, m_FrameRoot);
            frame.Setup(m_StateIconOwner);
            frame.RectTransform.localScale = Vector3.one;
            frame.SetActive(false);

            return frame;
        }

        /// <summary>
        /// スキルフレームインケースの作成.
        /// </summary>
        private BattleOrderSkillFrame CreateSkillFrame() {

            // Card frames are set up without the state icon owner that character frames receive.
            BattleOrderSkillFrame frame = Instantiate(m_FrameSkillPrefab, m_FrameRoot);
            frame.Setup();
            frame.RectTransform.localScale = Vector3.one;
            frame.SetActive(false);

            return frame;
        }

        /// <summary>
        /// The effect is laid over the head frame's world position and size, played, then tinted by
        /// side.
        /// </summary>
        private void PlayTurnEffect() {
            m_TurnEffect.position = m_FirstFrame.RectTransform.position;
            m_TurnEffect.sizeDelta = new Vector2(m_FirstFrame.RectTransform.rect.width, m_FirstFrame.RectTransform.rect.height);
            m_TurnEffect.GetComponent<AnimUIPlayer>().PlayIn();
            if (m_FirstFrame.IsPlayer()) {
                m_TurnEffect.GetComponent<Image>().color = PLAYERCOLOR;
            } else {
                m_TurnEffect.GetComponent<Image>().color = ENEMYCOLOR;
            }
        }

        /// <summary>
        /// 取得済みキャラフレームを取得.
        /// </summary>
        public BattleOrderFrame GetCharaFrame(CharacterHandler charaHandler) {

            // 既に配置されているフレームを抜き出す.
            for (int i = 0; i < m_ActiveCharaFrameInsts.Count; ++i) {
                // Matching is by handler reference; a reused frame keeps its current position, so
                // SetFrames can slide it instead of snapping it.
                if (m_ActiveCharaFrameInsts[i].CharaHandler == charaHandler) {
                    return m_ActiveCharaFrameInsts[i];
                }
            }

            // 配置されていないフレーム.
            if (m_EmptyCharaFrameInsts.Count > 0) {
                // A pooled frame has its target cursor cleared and is bound and styled before it
                // moves to the active list. With no match and an empty pool the method returns
                // null, and no frame is created.
                BattleOrderFrame frame = m_EmptyCharaFrameInsts[0];
                frame.SetTargetCursor(false);

                frame.CharaHandler = charaHandler;
                if( charaHandler.CharaBattle.MyParty.IsPlayerParty )
                {
                    frame.ApplyPL( charaHandler.CharaID );
                    frame.SetType( BattleDefine.eJoinMember.None );
                } else {
                    frame.ApplyEN( charaHandler.CharaResource.ResourceID );
                    frame.SetType( charaHandler.CharaBattle.Join );
                }

                m_ActiveCharaFrameInsts.Add(frame);
                m_EmptyCharaFrameInsts.Remove(frame);

                return frame;
            }

            // ない.
            return null;
        }

        /// <summary>
        /// スキルのフレーム取得.
        /// </summary>
        public BattleOrderSkillFrame GetSkillFrame(BattleOrder.CardArguments cardArg) {

            // 既に配置されているフレームを抜き出す.
            for(int i=0; i<m_ActiveSkillFrameInsts.Count; ++i)
            {
                // Bindings are compared with ==, the same test RemoveInactiveSkill uses when
                // deciding which card frames to free.
                if(m_ActiveSkillFrameInsts[i].CardArg == cardArg)
                {
                    return m_ActiveSkillFrameInsts[i];
                }
            }

            // 配置されていないフレーム.
            if(m_EmptySkillFrameInsts.Count > 0)
            {
                BattleOrderSkillFrame frame = m_EmptySkillFrameInsts[0];
                frame.CardArg = cardArg;

                m_ActiveSkillFrameInsts.Add(frame);
                m_EmptySkillFrameInsts.Remove(frame);

                frame.Popup();
                return frame;
            }else
            {
                // 足りない場合は作成する.

                BattleOrderSkillFrame frame = CreateSkillFrame();
                frame.CardArg = cardArg;

                m_ActiveSkillFrameInsts.Add(frame);
                m_Frames.Add(frame);
                frame.Popup();

                return frame;
            }
        }

        /// <summary>
        /// 使われていないキャラフレームを空きリストに移す.
        /// </summary>
        private void RemoveInactiveChara(BattleOrder order)
        {
            // Unused frames are collected first and moved afterwards, so the active list is not
            // changed while it is being iterated.
            List<BattleOrderFrame> tempInactiveList = new List<BattleOrderFrame>();

            for (int i = 0; i < m_ActiveCharaFrameInsts.Count; ++i) {
                bool hit = false;
                for (int j = 0; j < order.GetFrameNum(); ++j) {
                    BattleOrder.FrameData frameData = order.GetFrameDataAt(j);
                    if (frameData.IsCardType) {
                        continue;   // スキル除く.
                    }

                    if (frameData.m_Owner == m_ActiveCharaFrameInsts[i].CharaHandler) {
                        hit = true;
                        break;
                    }
                }

                if (!hit) {
                    tempInactiveList.Add(m_ActiveCharaFrameInsts[i]);
                }
            }

            for (int i = 0; i < tempInactiveList.Count; ++i) {
                m_ActiveCharaFrameInsts.Remove(tempInactiveList[i]);
                m_EmptyCharaFrameInsts.Add(tempInactiveList[i]);

                // Freed frames are marked Lane so Update treats them as lane movers while they
                // fade to alpha 0 over FRAME_FADE_TIME.
                tempInactiveList[i].SetMoveType(BattleOrderFrameBase.eMoveType.Lane);
                tempInactiveList[i].Fade(0f, FRAME_FADE_TIME);   // 0.2秒かけて透明にする.
            }
        }

        /// <summary>
        /// 使われていないスキルフレームを空きリストに移す.
        /// </summary>
        private void RemoveInactiveSkill( BattleOrder order )
        {
            // Same two-pass reclaim as RemoveInactiveChara, but frames are matched on card
            // arguments and character entries are skipped.
            List<BattleOrderSkillFrame> inactiveList = new List<BattleOrderSkillFrame>();

            for( int i=0;i<m_ActiveSkillFrameInsts.Count;++i )
            {
                bool hit = false;
                for( int j=0; j<order.GetFrameNum(); ++j )
                {
                    BattleOrder.FrameData frameData = order.GetFrameDataAt( j );
                    if( frameData.IsCharaType )
                    {
                        continue;
                    }

                    if( frameData.m_CardArgs == m_ActiveSkillFrameInsts[i].CardArg )
                    {
                        hit = true;
                        break;
                    }
                }

                if( !hit )
                {
                    inactiveList.Add( m_ActiveSkillFrameInsts[i] );
                }
            }

            for( int i=0;i<inactiveList.Count;++i )
            {
                m_ActiveSkillFrameInsts.Remove( inactiveList[i] );
                m_EmptySkillFrameInsts.Add( inactiveList[i] );

                inactiveList[i].SetMoveType(BattleOrderFrameBase.eMoveType.Lane);
                inactiveList[i].Fade( 0f, FRAME_FADE_TIME );
            }
        }

        /// <summary>
        /// 移動タイプ.
        /// </summary>
        public enum eMoveType {
            /// <summary>
            /// Immediate snaps frames and ends selection, Selecting mixes lane and free moves
            /// around the selection, Slide lane-moves every frame, and Stun lane-moves only frames
            /// whose order value changed.
            /// </summary>
            Immediate,
            Selecting,
            Slide,
            Stun,
        }

        // Serialize Field ------------------------------
        [SerializeField]
        private BattleOrderFrame m_FramePrefab;
        [SerializeField]
        private BattleOrderSkillFrame m_FrameSkillPrefab;
        [SerializeField]
        private RectTransform m_FrameRoot;
        [SerializeField]
        private RectTransform m_Arrow ;
        [SerializeField]
        private RectTransform m_ArrowHead;
        [SerializeField]
        private RectTransform m_TogetherLine;
        /// <summary>
        /// Cached in Setup from m_TogetherLine; LateUpdate toggles it.
        /// </summary>
        private GameObject m_TogetherLineObj;
        [SerializeField]
        private RectTransform m_TogetherFramePrefab;
        [SerializeField]
        private RectTransform m_TurnEffect;
        [SerializeField]
        private GearParent m_GearParent;
        [SerializeField]
        private GameObject m_GoObj = null;

        // Private ---------------------------------
        private BattleOrderFrameBase m_FirstFrame; // 先頭のフレーム.
        /// <summary>
        /// Points at m_SelectFrameChara or m_SelectFrameCard, switched by the type of the selected
        /// entry.
        /// </summary>
        private BattleOrderFrameBase m_SelectFrame; // 現在選択中フレーム.
        private BattleOrderFrameBase m_SelectFrameChara;    // キャラクター用選択フレーム.
        private BattleOrderFrameBase m_SelectFrameCard;     // スキル.
        /// <summary>
        /// Set by MoveOwnerFrameToSelectFrame and cleared by Immediate layouts and SlideFrames.
        /// While it is set, SetFrames moves the selection frame in place of this frame.
        /// </summary>
        private BattleOrderFrameBase m_ActionFrame; // フレーム移動アニメに使用するノード.

        private float m_FrameWidth; // キャラクターフレームの横幅.
        private float m_SkillFrameWidth;    // スキルフレームの横幅.
        /// <summary>
        /// Recomputed by each SetFrames call from the root width minus character and card frame
        /// widths.
        /// </summary>
        private float m_FrameSpacePerOrderValue; // 1順番値あたりのフレームスペース.
        /// <summary>
        /// The size of this array fixes the number of joint-attack badges at four;
        /// m_TogetherFrameObjs holds their GameObjects at the same indices.
        /// </summary>
        private RectTransform[] m_TogetherFrames = new RectTransform[4];
        private GameObject[] m_TogetherFrameObjs = new GameObject[4];
        /// <summary>
        /// A pooled frame is in either its Empty or its Active list; the two selection frames are
        /// in neither.
        /// </summary>
        private List<BattleOrderFrame> m_EmptyCharaFrameInsts = new List<BattleOrderFrame>();
        private List<BattleOrderFrame> m_ActiveCharaFrameInsts = new List<BattleOrderFrame>();
        private List<BattleOrderSkillFrame> m_EmptySkillFrameInsts = new List<BattleOrderSkillFrame>();
        private List<BattleOrderSkillFrame> m_ActiveSkillFrameInsts = new List<BattleOrderSkillFrame>();
        /// <summary>
        /// Every created frame, including the selection frames and card frames made on demand;
        /// Update, IsSlide, IsPopup and Destroy walk this list.
        /// </summary>
        private List<BattleOrderFrameBase> m_Frames = new List<BattleOrderFrameBase>();
        /// <summary>
        /// Rebuilt by SetFrames, cleared by MoveOwnerFrameToSelectFrame and read by LateUpdate to
        /// place the line and badges.
        /// </summary>
        private List<BattleOrderFrameBase> m_TogetherFrameList = new List<BattleOrderFrameBase>();
        private int m_SelectingIndex = 0; // 選択しているフレームのインデックス値.
        private bool m_IsSelecting = false; // 選択しているかどうか.
        /// <summary>
        /// Set when MoveOwnerFrameToSelectFrame finds frames still moving; Update retries the move
        /// and IsSlide reports true meanwhile.
        /// </summary>
        private bool m_IsReserveMoveFirstFrame = false;     // スキルスライド終了を待って先頭フレームを移動する予約.
        private StateIconOwner m_StateIconOwner = null;

        private bool m_EnableArrow = false; // 矢印が有効かどうか

        /// <summary>
        /// Updated by SetCursorPos on every LateUpdate while selecting.
        /// </summary>
        private bool m_EnoughArrowLength = false;   // 矢印描画に十分な長さがあるか
        private float m_ArrowHeadAnimCount = 0f; // 矢印先端のアニメーションに使うカウンタ.

    }
}
