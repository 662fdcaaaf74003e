/*
 * Shows a gacha character card illustration with an intro animation: LoadCharaImage starts the
 * load, IsLoading reports progress, PlayAnim plays the clip, and the illustration is released when
 * play-out ends.
 */
using UnityEngine;

namespace Star.UI.GachaPlay
{
    public class GachaShowChara : UIGroup
    {

        [SerializeField]
        private CharaIllust m_CharaIllust;

        [SerializeField]
        private Animation m_Animation;

        int m_CharaID = -1;
        


        //使うキャラを登録.
        public void LoadCharaImage(int charaID)
        {
            m_CharaID = charaID;
            m_CharaIllust.Apply(m_CharaID, CharaIllust.eCharaIllustType.Card);
        }
        public bool IsLoading()
        {
            return !m_CharaIllust.IsDoneLoad();
        }


        public void PlayAnim(int idx)
        {
            // The clip name is built from the index, so 1 plays "GachaCharaIn1"; GachaPlayUI
            // passes 1 or 0.
            m_Animation.Play("GachaCharaIn" + idx);
        }

        public void Destroy()
        {
            m_CharaIllust.Destroy();
        }

        public override void OnFinishPlayOut()
        {
            // Releasing here means LoadCharaImage must run again before the next reveal.
            m_CharaIllust.Destroy();
            base.OnFinishPlayOut();
        }
    }
}
