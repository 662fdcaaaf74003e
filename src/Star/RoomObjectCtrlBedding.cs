/*
 * Controls a bed-type interior that characters attach to through locator slots built from the
 * model's LOC_0 child, so it has at most one slot. Slots fill and empty in stack order: attaching
 * writes the slot at m_ActionWait and counts up, and detaching counts down and clears the last
 * filled slot. IsInRange and GetAttachTransform map a grid cell to the nearest slot through
 * CalcAttachIndex. IsAction also checks a key-lock counter that LinkKeyLock raises and lowers. A
 * touch release wakes attached characters, and destruction aborts their object events.
 */
using UnityEngine;

namespace Star {
    ///////////////////////////////
    /*!
	*  インテリア：ベッド系
	*/
	public class RoomObjectCtrlBedding : RoomObjectModel {

        /// <summary>
        /// Number of occupied slots; slots 0 to m_ActionWait-1 are the filled ones, in order.
        /// </summary>
        private int m_ActionWait;

        /// <summary>
        /// Used as a counter during setup, then left equal to the number of slots filled.
        /// </summary>
        private int m_EntryLocater;
        private int m_EntryLocaterMax;
        RoomObjectCtrlBedding.TLocaterInfo[] m_Locator;

        /// <summary>
        /// Net count of LinkKeyLock(true) calls minus LinkKeyLock(false) calls, starting from the
        /// field default of zero.
        /// </summary>
        private int m_LockCnt;

        //========================================
        /*!
		*  生成時オブジェクト引渡し
		*/
        public override void SetUpObjectKey(GameObject hbase) {

            m_ActionWait = 0;

            m_EntryLocater = 0;
            m_EntryLocaterMax = 0;
            m_Locator = null;
            
            Transform cachetrs;
            // The first pass only counts locators so the array can be sized; the second pass fills
            // it in the same order.
            cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_0");
            if (cachetrs != null) {
                m_EntryLocater++;
            }

            if (m_EntryLocater != 0) {
                m_EntryLocaterMax = m_EntryLocater;
                m_Locator = new RoomObjectCtrlBedding.TLocaterInfo[m_EntryLocater];
                m_EntryLocater = 0;

                cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_0");
                if (cachetrs != null) {
                    m_Locator[m_EntryLocater].m_Trs = cachetrs;
                    m_Locator[m_EntryLocater].m_Link = null;
                    // Seat position in object-local grid units, compared against the converted
                    // touch position in CalcAttachIndex.
                    m_Locator[m_EntryLocater].m_GridPos = RoomUtility.CalcDummyGridPos( cachetrs.localPosition );
                    m_EntryLocater++;
                }
            }
        }

        //========================================
        /*!
		*  配置時の指定グリッドに対する判定
		*/
        public override bool IsInRange(int gridX, int gridY, int fdir) {
            if (base.IsInRange(gridX, gridY, fdir) == true) {
                // The cell must lie inside the footprint, PosX to PosX+SizeX-1 by PosY to
                // PosY+SizeY-1, and the nearest slot must be empty. With no slots CalcAttachIndex
                // gives -1 and placement is refused.
                if( gridX >= m_BlockData.PosX && gridX < (m_BlockData.PosX + m_BlockData.SizeX) &&
                    gridY >= m_BlockData.PosY && gridY < (m_BlockData.PosY + m_BlockData.SizeY) ) {
                    int index = CalcAttachIndex((float)gridX,(float)gridY);
                    if(index >= 0 && m_Locator[index].m_Link == null) {
                        return true;
                    }
                }
            }
            return false;
        }

        //========================================
        /*!
		*  アタッチ用トランスフォーム
		*/
        public override Transform GetAttachTransform(Vector2 fpos) {
            // Falls back to the owner transform when there are no slots or the chosen slot has no
            // transform.
            if (m_Locator != null) {
                int index = CalcAttachIndex(fpos.x, fpos.y);
                if (index >= 0 && m_Locator[index].m_Trs != null) {
                    return m_Locator[index].m_Trs;
                }
            }
            return m_OwnerTrs;
        }

        //========================================
        /*!
		*  アタッチレイヤー番号
		*/
        private int CalcAttachIndex(float fgridx,float fgridy) {
            float tx, ty;
            // Converts the grid cell into the object's own frame by subtracting PosSpaceX/Y; for
            // any nonzero direction the x and y results are swapped.
            if((int)m_Dir == 0) {
                tx = fgridx - m_BlockData.PosSpaceX;
                ty = fgridy - m_BlockData.PosSpaceY;
            }else {
                ty = fgridx - m_BlockData.PosSpaceX;
                tx = fgridy - m_BlockData.PosSpaceY;
            }

            int findindex = -1;
            // Only squared distances below 1,000,000 can win, and ties keep the lower index
            // because the test is strict. Example: direction 0, PosSpace (3,4) and cell (5,6) give
            // (2,2); a slot at (2,2) scores 0 and wins.
            float neardis = 1000000.0f;
            for(int i = 0;i < m_EntryLocaterMax; i++) {
                Vector3 pos = m_Locator[i].m_GridPos;
                float fx = pos.x - tx;
                float fy = pos.y - ty;
                float fdis = (fx * fx + fy * fy);
                if(fdis < neardis) {
                    findindex = i;
                    neardis = fdis;
                }
            }
            return findindex;
        }

        //========================================
        /*!
		*  キー用インタラクションの発行可不可
		*/
        public override void LinkKeyLock(bool flock) {
            // The count is not clamped, so each lock needs a matching unlock before IsAction
            // returns to its earlier result.
            if (flock == true) {
                m_LockCnt ++;
            } else {
                m_LockCnt--;
            }
        }

        //========================================
        /*!
		*  インタラクションの発行可不可
		*/
        public override bool IsAction() {
            // With one slot, a single attached character or a single outstanding lock makes this
            // false.
            return m_ActionWait < m_EntryLocaterMax && m_LockCnt < m_EntryLocaterMax;
        }

        //========================================
        /*!
		*  インタラクション時の受取キャラ受取
		*/
        public override void SetLinkObject(IRoomObjectControll plink ,bool fattach) {
            if (plink != null) {
                plink.BlockData.SetAttachObject(fattach);
            }
            if(fattach == true) {
                plink.BlockData.SetAttachObject(fattach);
                // Attaches into the next slot in order, whatever the character's position; when
                // every slot is full the link is not recorded.
                if (m_ActionWait < m_EntryLocaterMax) {
                    m_Locator[m_ActionWait].m_Link = plink;
                    m_ActionWait ++;
                }
            } else {
                // Detaching clears the most recently filled slot, whichever object was passed in.
                if (m_ActionWait > 0) {
                    m_ActionWait --;
                    m_Locator[m_ActionWait].m_Link = null;
                }
            }
        }

        //========================================
        /*!
		*  アトリビュートパラメータ（中割り用）の設定
		*  forder:描画優先度
		*  fposz:３Ｄ座標
		*/
        public override void LinkObjectParam(int forder, float fposz) {

            if (m_ActionWait > 0) {

                for (int i = 0; i < m_EntryLocater; i++) {
                    if (m_Locator[i].m_Link != null) {
                        // Each linked character gets z 0.3 below fposz and an order one above
                        // forder.
                        m_Locator[i].m_Link.SetSortingOrder(fposz - 0.3f, forder + 1);
                    }
                }

            }

        }

        //========================================
        /*!
		*  アイテム消滅
		*/
        public override void Destroy() {

            if (m_ActionWait > 0) {

                //終了時にリンクオブジェクトがいる場合は正規の起き上がりイベントをキューに追加
                m_IsAvailable = false;

                // Slots are filled contiguously, so the first m_ActionWait entries are the
                // occupied ones.
                for (int i = 0;i< m_ActionWait; i++) {
                    RoomObjectCtrlChara pcontrol = m_Locator[i].m_Link as RoomObjectCtrlChara;
                    if (pcontrol != null) {
                        pcontrol.AbortObjEventMode();
                    }
                }

            }

            base.Destroy();

        }

        //========================================
        /*!
		*  タッチ入力の受付
		*/
        public override bool TouchAction(eTouchStep fstep, IRoomObjectControll.ObjTouchState fgrid) {

            bool playsnd = true;
            switch (fstep) {
                case eTouchStep.End:
                    {

                        RoomObjectCtrlChara pchara;
                        // Each attached character is told to wake up, and then the select sound is
                        // skipped; the sound plays only when no character is attached.
                        for (int i = 0; i < m_EntryLocater; i++) {
                            if (m_Locator[i].m_Link != null) {
                                pchara = m_Locator[i].m_Link as RoomObjectCtrlChara;
                                if (pchara != null) {
                                    pchara.SetWakeUpAction(true);
                                    playsnd = false;
                                }
                            }
                        }
                    }
                    if (playsnd == true) {
                        GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.ROOM_OBJ_SELECT, 1.0f);
                    }
                    break;
            }
            // Returns true unless the touch has slid across the grid.
            return !fgrid.IsMoveSlide();
        }


        //========================================
        /*!
		*  終了時のタッチキャンセル処理
		*/
        public override void AbortLinkEventObj() {
            
            // Walks all slots rather than the occupied count, checking each one for a link.
            for (int i = 0; i < m_EntryLocaterMax; i++) {

                //中継しているキャラにかかっているオブジェクトでの操作ならタッチを掃除
                if (m_Locator[i].m_Link != null) {
                    RoomObjectCtrlChara pchara = m_Locator[i].m_Link as RoomObjectCtrlChara;
                    if (pchara != null) {
                        pchara.AbortObjEventMode();
                    }
                }

            }

        }

        //========================================
        /*!
        * インテリアブロック情報
        */
        public struct TLocaterInfo {
            /// <summary>
            /// Transform that GetAttachTransform returns for this slot.
            /// </summary>
            public Transform m_Trs;

            /// <summary>
            /// Object currently in this slot, or null while it is free.
            /// </summary>
            public IRoomObjectControll m_Link;

            /// <summary>
            /// Slot position in object-local grid units, from CalcDummyGridPos.
            /// </summary>
            public Vector2 m_GridPos;
        }

    }
}
