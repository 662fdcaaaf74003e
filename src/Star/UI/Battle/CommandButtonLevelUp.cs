/*
 * Plays a one-shot level-up effect: Play activates the object, starts its Animation and plays a
 * sound effect. Update then raises OnEndAnimation and deactivates the object once the animation
 * stops, and since Update runs only while the object is active, the event fires once per Play.
 */
using System;
using UnityEngine;

namespace Star.UI.Battle
{
    /// <summary>
    /// レベルアップ時のボタン演出
    /// </summary>
    public class CommandButtonLevelUp : MonoBehaviour
    {
        public event Action OnEndAnimation;   //演出が完了した時に発生するイベント

        private Animation m_Animation;       //レベルアップアニメーション

        //アクセサ

        public Animation Animation {
            get {
                if (m_Animation == null) {
                    m_Animation = GetComponent<Animation>();
                }
                return m_Animation;
            }
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        void Update()
        {
            //レベルアップアニメが終了したなら
            if (!Animation.isPlaying) {
                OnEndAnimation.Call();
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 再生演出を再生する.
        /// </summary>
        public void Play()
        {
            //演出を開始する
            gameObject.SetActive(true);
            Animation.Play();
            SingletonMonoBehaviour <GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_SKILLLV_UP,1f);
        }
    }
}
