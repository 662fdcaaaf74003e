/*
 * Mission progress with rate and rateMax, a DateTime limit and a MissionReward array.
 */
using System;

namespace WWWTypes
{
	/// <summary>
	/// ミッションの進行
	/// </summary>
	public class PlayerMissionLog
	{
		public long managedMissionId;
		public int missionID;
		public long subCode;
		public int state;
		public int rate;
		public int rateMax;
		public DateTime limitTime;
		public MissionReward[] reward;
	}
}
