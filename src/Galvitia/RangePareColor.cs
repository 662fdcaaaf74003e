/*
 * Specializes RangePare for RGBA endpoints; Clone builds a new instance through the copy
 * constructor, which forwards this to the base.
 */
using UnityEngine;

namespace Galvitia
{
	[System.Serializable]
	public class RangePareColor : RangePare<RGBA>
	{
		public RangePareColor()
		{}

		public RangePareColor(RGBA min,RGBA max) : base(min,max)
		{
		}

		public RangePareColor(RangePareColor v) : base(v)
		{
		}

		public RangePareColor Clone()
		{
			RangePareColor r = new RangePareColor(this);
			return r;
		}
	}
}
