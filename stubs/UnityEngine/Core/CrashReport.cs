// Stand-in for UnityEngine.CrashReport: this process keeps no crash reports of earlier runs.
using System;

namespace UnityEngine
{
	public sealed class CrashReport
	{
		public readonly DateTime time;
		public readonly string text;

		public static CrashReport[] reports
		{
			get { return new CrashReport[0]; }
		}
	}
}
