/*
 * Counts the wave slots that are not -1 anywhere in the array; for example, {3, -1, 5} gives 2.
 */
namespace Star
{
	public static class QuestListDB_Ext
	{
		/// <summary>-1 の枠を除いたウェーブ数.</summary>
		public static int GetWaveNum(ref QuestListDB_Param param)
		{
			int num = 0;
			for (int i = 0; i < param.m_WaveIDs.Length; i++)
			{
				if (param.m_WaveIDs[i] != -1)
				{
					num++;
				}
			}
			return num;
		}
	}
}
