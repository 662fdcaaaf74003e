/*
 * Turns a leader skill ID into a BattleLeaderSkill holding status bonuses for one given character.
 * Parse looks up the skill's entries in the leader skill database and keeps only the entries whose
 * class, element, title and named-type conditions all match that character. It hands each matching
 * Status entry to Solve_Status, which adds that entry's percentages into the same result object.
 */
namespace Star
{
public static class BattleLeaderSkillParser
{
	public static BattleLeaderSkill Parse(int leaderSkillID, CharacterHandler charaHndl)
	{
        BattleLeaderSkill leaderSkill = new BattleLeaderSkill();
        // An ID of -1 means no leader skill, so the freshly constructed result is returned without
        // touching the database.
        if (leaderSkillID == -1)
        {
            return leaderSkill;
        }

		DatabaseManager dbMng = GameSystem.Inst.DbMng;
		LeaderSkillListDB_Param paramLS = dbMng.LeaderSkillListDB.GetParam(leaderSkillID);
		for (int indexArgs=0; indexArgs < paramLS.m_Datas.Length; indexArgs++)
		{
			// A condition set to None matches any character. Any other value must equal the
			// character's own value, and the title is derived from the character's named type
			// through NamedListDB.
			eClassType eCond = (eClassType)paramLS.m_Datas[indexArgs].m_CondClass;
			if(eCond!= eClassType.None && eCond != charaHndl.CharaParam.ClassType) 	continue;
			eElementType eCondElement = (eElementType)paramLS.m_Datas[indexArgs].m_CondElement;
			if(eCondElement!= eElementType.None && eCondElement != charaHndl.CharaParam.ElementType) continue;
			eTitleType eCondTitle = (eTitleType)paramLS.m_Datas[indexArgs].m_CondTitleType;
			if(eCondTitle!=eTitleType.None && eCondTitle != dbMng.NamedListDB.GetTitleType( charaHndl.CharaParam.NamedType)) 	continue;
			eCharaNamedType eCondName = (eCharaNamedType)paramLS.m_Datas[indexArgs].m_CondNamedType;
			if(eCondName!= eCharaNamedType.None && eCondName != charaHndl.CharaParam.NamedType) 	continue;

			eLeaderSkillType eType = (eLeaderSkillType)paramLS.m_Datas[indexArgs].m_Type;
			// Only Status entries contribute; entries of any other type pass the filters but add
			// nothing.
			switch(eType)
			{
				case eLeaderSkillType.Status:
                    Solve_Status(paramLS.m_Datas[indexArgs].m_Args, leaderSkill);
					break;
			}
		}

		return leaderSkill;
      }

    public static string LeaderSkillTypeToString(eLeaderSkillType leaderSkillType)
    {
        // Status gets its own label, and every other type gets the same fixed fallback label.
        switch (leaderSkillType)
        {
            case eLeaderSkillType.Status:
                return "ステータス";
        }
        return "文字列未定義";
    }
        
    /// <summary>
    /// Args hold seven percentages in the order HP, Atk, Mgc, Def, MDef, Spd, Luck, and each is
    /// scaled by 0.01. An args[1] of 20 adds 0.2 to StatusAtk, and two matching entries of 20 and
    /// 10 sum to 0.3.
    /// </summary>
    static void Solve_Status(float[] args,BattleLeaderSkill out_leaderSkill)
    { 
        // 各パラメータは パーセンテージとして扱われるのでそのまま加算していく
        out_leaderSkill.StatusHp += (args[0] * 0.01f);
        out_leaderSkill.StatusAtk += (args[1] * 0.01f);
        out_leaderSkill.StatusMgc += (args[2] * 0.01f);
        out_leaderSkill.StatusDef += (args[3] * 0.01f);
        out_leaderSkill.StatusMDef += (args[4] * 0.01f);
        out_leaderSkill.StatusSpd += (args[5] * 0.01f);
        out_leaderSkill.StatusLuck += (args[6] * 0.01f);
    }   
}
}
