/*
 * Shows a character bubble over a town object. The constructor takes a HUD object from the
 * builder, parents it at an offset, attaches a TownCharaHud with the message and character IDs,
 * and plays a tap sound. PartsUpdate hands the object back to the builder and ends once the bubble
 * stops playing.
 */
using UnityEngine;

namespace Star
{
	public class TownPartsCharaHud :  ITownPartsAction
	{
        TownBuilder m_Builder;
        GameObject m_HudObject;
        TownCharaHud m_PartsLink;

        AnimationState[] m_AnimeTable;

        int m_VoicePlayID;

        int m_Step;

        float m_TimeUp;

        public TownPartsCharaHud(TownBuilder pbuilder,Transform parent,Vector3 foffset,int fcharaid,int fmassageid)
        {
            m_Builder = pbuilder;
            m_HudObject  = m_Builder.GetCharaHudObj();
            // With worldPositionStays false the object keeps its local transform, so foffset is
            // relative to parent.
            m_HudObject.transform.SetParent(parent,false);
            m_HudObject.transform.localPosition = foffset;

            m_Active = true;

            //フキダシ
            m_PartsLink = m_HudObject.AddComponent<TownCharaHud>();
            m_PartsLink.SetMessageID(fmassageid,fcharaid);

            GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.TOWN_CHARA_ICON_TAP,1.0f,0,-1,-1);

        }
        public override bool PartsUpdate()
        {
            // The object is released in the same update that first sees the bubble stopped.
            if(!m_PartsLink.IsPlaying())
            {
                m_Builder.ReleaseCharaHudObj(m_HudObject);
                m_Active = false;
            }


            return m_Active;
        }

	}
}
