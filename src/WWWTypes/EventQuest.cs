/*
 * Data-only event quest record that wraps a Quest and carries a group name and a DateTime start
 * and end. Its many ex-prefixed fields are all int except exId3, which is a string. Nothing here
 * validates or converts values.
 */
using System;

namespace WWWTypes
{
	/// <summary>
	/// イベントクエスト
	/// </summary>
	public class EventQuest
	{
		public int id;
		public int groupId;
		public int eventType;
		public string groupName;
		public int groupSkip;
		public Quest quest;
		public int freq;
		public DateTime startAt;
		public DateTime endAt;
		public int exId1;
		public int exId2;
		public int ex2Amount;
		public string exId3;
		public int exTitle;
		public int exName;
		public int exRarity;
		public int exCost;
		public int exFire;
		public int exWater;
		public int exEarth;
		public int exWind;
		public int exMoon;
		public int exSun;
		public int exFighter;
		public int exMagician;
		public int exPriest;
		public int exKnight;
		public int exAlchemist;
	}
}
