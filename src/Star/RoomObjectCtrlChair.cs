/*
 * Controls a chair-type interior with several seats that characters attach to independently.
 * SetUpObjectKey scans the model for the fixed locators LOC_3, LOC_2, LOC_1 and LOC_0 and for a
 * seat group ROC_0. It wraps each in a LocaterInfoBase subclass so single seats and grouped seats
 * answer GetNearPos and GetTrs the same way. CalcAttachIndex turns a grid position into the
 * nearest seat and sub-seat, and IsInRange, GetAttachTransform and SetLinkObject all rely on it.
 * m_ActionWait counts occupied seats, and IsAction reports whether any capacity is left. A
 * one-second drag requests edit mode, and a release plays the select sound.
 */
using UnityEngine;


namespace Star {
	///////////////////////////////
	/*!
	*  インテリア：椅子系
	*/
	public class RoomObjectCtrlChair : RoomObjectModel {

		//=======================================
		/*!
		*  インテリア管理クラス:単純接続枠
		*/
		public class LocaterInfoBase {
			// 接続先のキャラへの共通参照
			public IRoomObjectControll m_Link;
			//========================================
			/*!
			* 接続用トランスフォーム取得
			*/
			public virtual Transform GetTrs(int fsubindex) {
				// The base slot has no transform; its IsBind returning false keeps
				// GetAttachTransform from calling this.
				return null;
			}
			//========================================
			/*!
			* 対象位置グリッドに対する一番近いトランスフォーム
			*/
			public virtual Vector2 GetNearPos(out int fsubid, float fposx, float fposy) {
				// Zero sub-index and origin, so a bare base slot competes in CalcAttachIndex as if
				// it sat at (0,0).
				fsubid = 0;
				return Vector2.zero;
			}

			public virtual bool IsBind() {
				return false;
			}


		}
		//=======================================
		/*!
	*  インテリア管理クラス:シングル固定接続枠
	*/
		public class LocaterInfoSingle : LocaterInfoBase {
			// アタッチ位置用orignトランスフォーム
			public Transform m_Trs;
			// シート位置情報
			public Vector2 m_GridPos;
			//========================================
			/*!
			* 接続用トランスフォーム取得
			*/
			public override Transform GetTrs(int fsubindex) {
				// The sub-index is ignored because a single slot has one transform.
				return m_Trs;
			}
			//========================================
			/*!
			* 対象位置グリッドに対する一番近いトランスフォーム
			*/
			public override Vector2 GetNearPos(out int fsubid, float fposx, float fposy) {
				fsubid = 0;
				// No search is needed, so the query position is ignored.
				return m_GridPos;
			}

			public override bool IsBind() {
				return m_Trs != null;
			}

			//========================================
			/*!
			* 初期生成
			*/
			public void SetUpLoc(Transform ptrs) {
				m_Trs = ptrs;
				m_Link = null;
				// Converts the locator's local position into grid units for the distance checks.
				m_GridPos = RoomUtility.CalcDummyGridPos(ptrs.localPosition);
			}
		}

		//=======================================
		/*!
		*  インテリア管理クラス:複数ブロック固定接続枠
		*/
		public class LocaterInfoMulti : LocaterInfoBase {
			// アタッチ位置用orignトランスフォーム
			public Transform[] m_Trs;
			// シート位置情報
			public Vector2[] m_GridPos;
			// ブロック数
			public int m_DataNum;
			//========================================
			/*!
			* 接続用トランスフォーム取得
			*/
			public override Transform GetTrs(int fsubindex) {
				// fsubindex must be below m_DataNum; CalcAttachIndex supplies it from GetNearPos.
				return m_Trs[fsubindex];
			}
			//========================================
			/*!
			* 対象位置グリッドに対する一番近いトランスフォーム
			*/
			public override Vector2 GetNearPos(out int fsubid, float fposx, float fposy) {
				// Linear nearest search starting from child 0, where ties keep the lower index.
				// Example: children at (0,0) and (1,0) queried at (0.6,0) give squared distances
				// 0.36 and 0.16, so sub-index 1 is returned.
				int fbaseid = 0;
				float fxtemp, fytemp;
				fxtemp = m_GridPos[0].x - fposx;
				fytemp = m_GridPos[0].y - fposy;
				float sq;
				sq = (fxtemp * fxtemp + fytemp * fytemp);

				for (int i = 1; i < m_DataNum; i++) {
					fxtemp = m_GridPos[i].x - fposx;
					fytemp = m_GridPos[i].y - fposy;
					float sq2 = (fxtemp * fxtemp + fytemp * fytemp);
					if (sq2 < sq) {
						fbaseid = i;
						sq = sq2;
					}
				}

				fsubid = fbaseid;

				return m_GridPos[fbaseid];
			}

			public override bool IsBind() {
				// True once SetUpRoc has run, since it always allocates m_Trs.
				return m_Trs != null;
			}

			//========================================
			/*!
			* 初期生成
			*/
			public void SetUpRoc(Transform pbase) {
				// Each direct child of the group becomes one sub-seat, in child order.
				m_DataNum = pbase.childCount;
				m_GridPos = new Vector2[m_DataNum];
				m_Trs = new Transform[m_DataNum];
				for (int i = 0; i < m_DataNum; i++) {
					m_Trs[i] = pbase.GetChild(i);
					m_GridPos[i] = RoomUtility.CalcDummyGridPos(m_Trs[i].localPosition);
				}
			}
		}

		//=======================================
		/*!
		*  インテリア管理クラス:アタッチ情報
		*/
		public class AttachInfo {
			public int m_SubIndex;
		}


		/// <summary>
		/// Number of occupied seats, kept in step with the non-null m_Link entries by
		/// SetLinkObject.
		/// </summary>
		private int m_ActionWait;

		private int m_EntryLocater;
		private int m_EntryLocaterMax;
		/// <summary>
		/// Ordered LOC_3, LOC_2, LOC_1, LOC_0, then ROC_0, skipping any the model lacks; this order
		/// sets the index-based sort offsets in LinkObjectParam.
		/// </summary>
		private LocaterInfoBase[] m_Locator;

		private bool m_TouchStepUp;
		private float m_TouchTime;


        //========================================
        /*!
		*  生成時オブジェクト引渡し
		*/
        public override void SetUpObjectKey(GameObject hbase) {

            m_ActionWait = 0;

            m_EntryLocater = 0;
            m_EntryLocaterMax = 0;
            m_Locator = null;


			// The first pass counts which of the five locators exist so the array is sized
			// exactly; the second pass below builds them in the same order.
			Transform cachetrs;
			//左上
			cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_3");
			if (cachetrs != null) {
				m_EntryLocater++;
			}
			//右上
			cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_2");
			if (cachetrs != null) {
				m_EntryLocater++;
			}
			//左下
			cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_1");
			if (cachetrs != null) {
				m_EntryLocater++;
			}
			//右下
			cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_0");
			if (cachetrs != null) {
				m_EntryLocater++;
			}
			//複数
			cachetrs = RoomUtility.FindTransform(hbase.transform, "ROC_0");
			if (cachetrs != null) {
				m_EntryLocater++;
			}


			// With no locators, m_Locator stays null and m_EntryLocaterMax stays zero, so every
			// seat query returns -1.
			if ( m_EntryLocater != 0) {
                m_EntryLocaterMax = m_EntryLocater;
                m_Locator = new LocaterInfoBase[m_EntryLocater];
                m_EntryLocater = 0;


				LocaterInfoSingle temp;
				//左上
				cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_3");
				if (cachetrs != null) {
					temp = new LocaterInfoSingle();
					temp.SetUpLoc(cachetrs);
					m_Locator[m_EntryLocater] = temp;
					m_EntryLocater++;
				}
				//右上
				cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_2");
				if (cachetrs != null) {
					temp = new LocaterInfoSingle();
					temp.SetUpLoc(cachetrs);
					m_Locator[m_EntryLocater] = temp;
					m_EntryLocater++;
				}
				//左下
				cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_1");
				if (cachetrs != null) {
					temp = new LocaterInfoSingle();
					temp.SetUpLoc(cachetrs);
					m_Locator[m_EntryLocater] = temp;
					m_EntryLocater++;
				}
				//右下
				cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_0");
				if (cachetrs != null) {
					temp = new LocaterInfoSingle();
					temp.SetUpLoc(cachetrs);
					m_Locator[m_EntryLocater] = temp;
					m_EntryLocater++;
				}

				LocaterInfoMulti temp2;
				cachetrs = RoomUtility.FindTransform(hbase.transform, "ROC_0");
				if (cachetrs != null) {
					temp2 = new LocaterInfoMulti();
					// The whole ROC_0 group takes one slot, with its children as sub-seats inside
					// it.
					temp2.SetUpRoc(cachetrs);
					m_Locator[m_EntryLocater] = temp2;
					m_EntryLocater++;
				}

			}
        }

        //========================================
        /*!
		*  配置時の指定グリッドに対する判定
		*/
        public override bool IsInRange(int gridX, int gridY, int fdir) {
            if( base.IsInRange(gridX, gridY, fdir) == true) {
                // A cell is accepted only inside the footprint and when the nearest seat is empty.
                // A ROC_0 group counts as one seat, so one character on any of its sub-seats
                // blocks the whole group.
                if( gridX >= m_BlockData.PosX && gridX < (m_BlockData.PosX + m_BlockData.SizeX) &&
                    gridY >= m_BlockData.PosY && gridY < (m_BlockData.PosY + m_BlockData.SizeY) ) {
                    int findsub;
                    int index = CalcAttachIndex(out findsub, gridX, gridY);
                    if (index >= 0 && m_Locator[index].m_Link == null) {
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
            if (m_Locator != null) {
                int findsub;
                int index = CalcAttachIndex(out findsub, fpos.x, fpos.y);
                // IsBind skips the base slot type, which has no transform; findsub picks the child
                // within a ROC_0 group.
                if (index >= 0 && m_Locator[index].IsBind() == true) {
                    return m_Locator[index].GetTrs(findsub);
                }
            }
            return m_OwnerTrs;
        }

        //========================================
        /*!
		*  アタッチレイヤー番号
		*/
        private int CalcAttachIndex(out int fsubindex,float fgridx,float fgridy) {

            float tx, ty;
            // Subtracts PosSpaceX/Y to reach the object's own frame, swapping the x and y results
            // when the direction is nonzero.
            if ((int)m_Dir == 0) {
                tx = fgridx - m_BlockData.PosSpaceX;
                ty = fgridy - m_BlockData.PosSpaceY;
            } else {
                ty = fgridx - m_BlockData.PosSpaceX;
                tx = fgridy - m_BlockData.PosSpaceY;
            }

            int findindex = -1;

            fsubindex = 0;

            float neardis = 1000000.0f;
            for (int i = 0;i < m_EntryLocaterMax; i++) {
                int findsub;
                // Each slot first reports its own nearest point, so a group competes through its
                // closest child. Example: direction 0, PosSpace (2,2) and cell (3,2) give (1,0); a
                // single seat at (1,1) scores 1 and a group child at (1,0) scores 0, so the group
                // wins with that child's sub-index.
                Vector2 pos = m_Locator[i].GetNearPos(out findsub,tx, ty);
                float fx = pos.x - tx;
                float fy = pos.y - ty;
                float sq = (fx * fx + fy * fy);
                if(sq < neardis) {
                    findindex = i;
                    fsubindex = findsub;
                    neardis = sq;
                }
            }
            return findindex;
        }

        //========================================
        /*!
		*  インタラクションの発行可不可
		*/
        public override bool IsAction() {
            return m_ActionWait < m_EntryLocaterMax;
        }

        //========================================
        /*!
		*  インタラクション時の発行オブジェクト受取
		*/
        public override void SetLinkObject(IRoomObjectControll plink ,bool fattach) {
            if (plink != null) {
                plink.BlockData.SetAttachObject(fattach);
            }
            if (fattach == true) {
                plink.BlockData.SetAttachObject(fattach);
                if (m_ActionWait < m_EntryLocaterMax) {
                    // The seat is chosen from the character's own block position. If that seat is
                    // taken, nothing is recorded and the count stays the same.
                    Vector2 fpos = plink.BlockData.Pos;
                    int findsub;
                    int index = CalcAttachIndex(out findsub, fpos.x, fpos.y);
                    if (index >= 0 && m_Locator[index].m_Link == null) {
                        m_Locator[index].m_Link = plink;
                        m_ActionWait++;
                    }
                }
            } else {
                if (m_ActionWait > 0) {
                    // Detaching searches by identity, so any seat can be freed regardless of
                    // attach order.
                    int iMax = m_EntryLocater;
                    for(int i = 0; i < iMax; i ++) {
                        if(m_Locator[i].m_Link == plink) {
                            m_Locator[i].m_Link = null;
                            m_ActionWait --;
                            break;
                        }
                    }
                }
            }
        }

        //========================================
        /*!
		*  アトリビュートパラメータ（中割り用）の設定
		*  forder:描画優先度
		*  fposz:３Ｄ座標
		*/
        public override void LinkObjectParam(int forder,float fposz) {
            float fnear = fposz - 0.3f;

            if(m_ActionWait > 0) {

                for(int i = 0; i < m_EntryLocaterMax; i ++) {
                    if (m_Locator[i].m_Link != null) {
                        // Adding i gives each seat its own order: with forder 10, seats 0 and 2
                        // get 11 and 13, all at z fposz-0.3.
                        m_Locator[i].m_Link.SetSortingOrder(fnear, forder+1+i);
                    }
                }
            }
        }

        //========================================
        /*!
		*  タッチ入力の受付
		*/
        public override bool TouchAction(eTouchStep fstep, IRoomObjectControll.ObjTouchState fgrid) {

            switch (fstep) {
                case eTouchStep.Begin:
                    m_TouchStepUp = true;
                    m_TouchTime = 0.0f;
                    break;
                case eTouchStep.Drag:
                    if (m_TouchStepUp) {
                        m_TouchTime += Time.deltaTime;
                        // The next Drag after the request sets the flag again, so a continued hold
                        // counts another second.
                        if (m_TouchTime >= 1.0f) {
                            m_TouchStepUp = false;
                            m_Builder.ObjRequestToEditMode(this);
                        }
                    } else {
                        m_TouchStepUp = true;
                        m_TouchTime = 0.0f;
                    }
                    break;
                case eTouchStep.End:
                    GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.ROOM_OBJ_SELECT, 1.0f);
                    m_TouchTime = 0.0f;
                    m_TouchStepUp = false;
                    break;
                case eTouchStep.Cancel:
                    m_TouchTime = 0.0f;
                    m_TouchStepUp = false;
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

            // Covers every slot and aborts each linked character's object event, whatever
            // m_ActionWait holds.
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



	}
}
