/*
 * Turns six numbers into strings ending with the ProfileStateDetailPercent common text and shows
 * them through the base class; arrays not exactly six long are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class CharaStatusPercent : CharaStatusBase 
	{
		public void Apply(float[] values)
		{
			if(values == null || values.Length != 6)
			{
				return;
			}

			string[] strArr = new string[6];

			for(int i = 0;i < 6;i++)
			{
				strArr[i] = values[i].ToString() + GameSystem.Inst.DbMng.GetTextCommon(
						eText_CommonDB.ProfileStateDetailPercent);
			}

			base.Apply(strArr);
		}
	}
}
