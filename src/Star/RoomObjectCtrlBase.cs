/*
 * Controls a room interior object that holds at most one linked object at a time. SetUpObjectKey
 * must run first: it resets the link state and picks the attach transform from the model's locator
 * children. SetLinkObject and SetAttachLink set m_ActionWait, which IsAction reports, so the
 * object counts as free only while nothing is attached. TouchAction turns a long drag into an
 * edit-mode request and a release into the select sound. AbortLinkEventObj releases the character
 * handed over through SetActionSendObj.
 */
using UnityEngine;
using Star;

namespace Star {
    //=======================================
    /*!
    *  @brief   インテリア共通部分
    *
    *
    *  @date    2016/07/30
    */
    //=======================================
    public class RoomObjectCtrlBase : RoomObjectModel {

        /// <summary>
        /// True while no object is attached. SetLinkObject clears it on attach and sets it again on
        /// detach, and SetAttachLink can set it directly.
        /// </summary>
        private bool m_ActionWait;
        /// <summary>
        /// Object attached through SetLinkObject; LinkObjectParam passes sort values on to it.
        /// </summary>
        private IRoomObjectControll m_LinkObj;
        private IRoomObjectControll m_SubLinkObj; //中継用

        public float m_OffsetZ = 5.0f;
        public int m_OffsetOrder = 1;

        private Transform m_LocatorTrs;

        /// <summary>
        /// Set by touch Begin; while it is set, Drag frames add up time in m_TouchTime toward the
        /// one-second long press.
        /// </summary>
        private bool m_TouchStepUp;
        private float m_TouchTime;

        //========================================
        /*!
		*  生成時オブジェクト引渡し
		*/
        public override void SetUpObjectKey(GameObject hbase) {
            m_ActionWait = true;
            m_LinkObj = null;
            m_SubLinkObj = null;
            // Falls back to the owner transform when the model has neither LOC_1 nor LOC_0, so
            // GetAttachTransform still has a transform to return.
            m_LocatorTrs = m_OwnerTrs;

            Transform cachetrs;
            // LOC_1 takes priority; LOC_0 is searched only when LOC_1 is absent.
            cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_1");
            if (cachetrs != null) {
                m_LocatorTrs = cachetrs;
            } else {
                cachetrs = RoomUtility.FindTransform(hbase.transform, "LOC_0");
                if (cachetrs != null) {
                    m_LocatorTrs = cachetrs;
                }
            }

            // When the option bit with value 4 is set, the child named obj_0 is hidden.
            if ((m_OptionFlag & 4) != 0) {
                cachetrs = RoomUtility.FindTransform(hbase.transform, "obj_0");
                if (cachetrs != null) {
                    cachetrs.gameObject.SetActive(false);
                }
            }
        }

        //========================================
        /*!
		*  アニメーションの設定
		*/
        public override void SetUpAnimation() {
            if ((m_OptionFlag & 2) != 0) {
                //シングルデフォルト固定
                PlayMotion(0, WrapMode.Loop, 1.0f);
            }
        }

        //========================================
        /*!
		*  アイドルか
		*/
        public override bool IsAction() {
            return m_ActionWait;
        }

        //========================================
        /*!
		*  インタラクションの発行可不可
		*/
        public override void SetAttachLink(bool flock) {
            m_ActionWait = flock;
        }

        //========================================
        /*!
		*  アタッチ用トランスフォーム
		*/
        public override Transform GetAttachTransform(Vector2 flinkpos) {
            // The position is ignored: every attachment uses the single locator chosen in
            // SetUpObjectKey.
            return m_LocatorTrs;
        }

        //========================================
        /*!
		*  インタラクション時の発行オブジェクト受取
		*/
        public override void SetLinkObject(IRoomObjectControll plink, bool fattach) {
            if(plink != null) {
                plink.BlockData.SetAttachObject(fattach);
            }
            // Attaching marks the object busy and keeps the link; detaching clears the link
            // without checking which object is being released.
            if(fattach == true) {
                m_ActionWait = false;
                plink.BlockData.SetAttachObject(fattach);
                m_LinkObj = plink;
            } else {
                m_ActionWait = true;
                m_LinkObj = null;
            }
        }

        //========================================
        /*!
		*  インタラクション時の受取キャラ受取
		*/
        public override void SetActionSendObj(IRoomObjectControll plink) {
            m_SubLinkObj = plink;
        }

        //========================================
        /*!
		*  アトリビュートパラメータ（中割り用）の設定
		*  forder:描画優先度
		*  fposz:３Ｄ座標
		*/
        public override void LinkObjectParam(int forder, float fposz) {
            if(m_LinkObj != null) {
                // Example: forder 10 and fposz 5.0 give the linked object z 4.7 and order 11, one
                // order above the furniture.
                m_LinkObj.SetSortingOrder(fposz - 0.3f, forder+1);
            }
        }

        //========================================
        /*!
		*  タッチ入力の受付
		*/
        public override bool TouchAction(eTouchStep fstep, IRoomObjectControll.ObjTouchState fgrid) {
            switch(fstep) {
                case eTouchStep.Begin:
                    m_TouchStepUp = true;
                    m_TouchTime = 0.0f;
                    break;
                // Each Drag frame adds Time.deltaTime; after one second of drag the flag drops and
                // edit mode is requested once. The next Drag sets the flag again and resets the
                // timer, so a continued hold starts a new one-second count.
                case eTouchStep.Drag:
                    if (m_TouchStepUp) {
                        m_TouchTime += Time.deltaTime;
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
                    GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.ROOM_OBJ_SELECT,1.0f);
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
            if (m_SubLinkObj != null) {
                // Only characters have an object event mode to abort; other linked types are just
                // dropped.
                RoomObjectCtrlChara pchara = m_SubLinkObj as RoomObjectCtrlChara;
                if (pchara != null) {
                    pchara.AbortObjEventMode();
                }
                m_SubLinkObj = null;
            }
        }
    }
}
