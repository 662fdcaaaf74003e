/*
 * Builds a character mission's text: {0} gets m_RateBase and {1} the nickname of the named
 * character picked by m_SubCodeID. If NamedListDB lacks that character, it returns an empty
 * string.
 */
using UnityEngine;

namespace Star
{
    public class MissionPakageChara : IMissionPakage
    {
        public override string GetTargetMessage()
        {
            NamedListDB     db = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB;
            if (db.IsExist((eCharaNamedType)m_SubCodeID))
            {
                NamedListDB_Param   namedparam = db.GetParam((eCharaNamedType)m_SubCodeID);
                return string.Format(m_TargetMessage, m_RateBase, namedparam.m_NickName);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
