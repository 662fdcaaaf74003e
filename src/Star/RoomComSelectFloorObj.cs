/*
 * Completes on its second CalcRequest call. The first call only advances the step; the second
 * returns true and clears m_Enable so the queue's Flush drops it.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// 床オブジェクトの選択
    /// </summary>
    public class RoomComSelectFloorObj : IRoomEventCommand
    {
        int m_Step;

        public RoomComSelectFloorObj( int floorID , bool fselect )
        {
            m_Enable = true;
        }

        public override bool CalcRequest( RoomBuilder pbuild )
        {
            bool ret = false;
            switch( m_Step )
            {
            case 0:
                m_Step++;
                break;
            case 1:
                ret = true;
                m_Enable = false;
                m_Step++;
                break;
            case 2:
                break;
            }

            return ret;
        }
    }
}
