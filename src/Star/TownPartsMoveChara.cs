/*
 * Moves a character between two build points as a state machine that advances one step per
 * PartsUpdate. It plays the exit motion and waits for it to finish, then re-binds the character
 * through the source point's chara bind. Next it binds the character to the destination's chara
 * bind and plays motion 0, and it ends when that motion stops. If the destination has no bind, the
 * action ends without the entry motion.
 */
using UnityEngine;


namespace Star
{
    /// <summary>
    /// 移動開始建物のキャラを移動終点の建物に移動させる
    /// </summary>
	public class TownPartsMoveChara : ITownPartsAction
	{
        public enum eState
        {
            Init = 0,
            FadeOut,//移動開始建物でキャラが隠れていく
            ChangePoint,// キャラの居場所を変更
            FadeIn,// 移動終点の建物でキャラが現れる
        }

        TownObjHandleChara m_Handle;

        TownBuilder     m_Builder;

        eState          m_State;

        long            m_LinkBuildPointMngID; //入れ替え元のビルドポイントのユニークID
        long m_NextBuildPointMngID; //入れ替え先のビルドポイントのユニークID


		public TownPartsMoveChara(TownObjHandleChara phandle,TownBuilder pbuilder,long flinkbuildpoint,long fbuildpoint)
		{

            m_Active = true;
            m_Handle = phandle;
            m_Builder = pbuilder;

            m_State = eState.Init;

            m_LinkBuildPointMngID = flinkbuildpoint;
            m_NextBuildPointMngID = fbuildpoint;


		}


      

        public override bool PartsUpdate()
        {
            switch (m_State)
            {
                case eState.Init:
                    {
                        m_Handle.GetModel().PlayMotion((int)TownObjHandleChara.eAnimeCategory.EXIT);
                        m_State = eState.FadeOut;
                    }
                    break;
                case eState.FadeOut:
                    {
                        // The exit motion started in Init must finish before the character leaves
                        // the source point.
                        if (!m_Handle.GetModel().IsPlaying((int)TownObjHandleChara.eAnimeCategory.EXIT))
                        {
                            m_State = eState.ChangePoint;

                            // The source lookup passes true and its result is used without a null
                            // check, so a bind must exist for the source ID; the destination
                            // lookup below passes false and may return null.
                            BindTownCharaMap p_charabind = m_Builder.GetCharaBind(this.m_LinkBuildPointMngID,true);
                            p_charabind.ReBindGameObject(m_Handle);

                        }
                    }
                    break;
                case eState.ChangePoint:
                    {
                        // The state moves to FadeIn before the check, but a missing bind sets
                        // m_Active false and this update already returns false.
                        m_State = eState.FadeIn;
                        BindTownCharaMap p_charabind = m_Builder.GetCharaBind(m_NextBuildPointMngID,false);
                        if(p_charabind != null)
                        {
                            p_charabind.BindGameObject(m_Handle);
                            m_Handle.GetModel().PlayMotion(0);
                        }
                        else
                        {
                            m_Active = false;
                        }
                        
                        
                    }
                    break;
                case eState.FadeIn:
                    {
                        // Motion 0 is the one started in ChangePoint; the character counts as
                        // arrived once it stops.
                        if (!m_Handle.GetModel().IsPlaying(0))
                        {
                            m_Active = false;
                        }
                    }
                    break;
            }



            return m_Active;
        }
	}
}
