/*
 * Reports the platform as a Type value or as its integer, which here is always Android, so Get
 * returns 2.
 */
using UnityEngine;

namespace Star
{
	public class Platform {
		public enum Type {
			Other = 0,
			iOS,
			Android,
		};

		public Platform() {
		}
		
		public static Type GetEnum() {
			Type ret = Type.Android;
			return ret;
		}
		
		public static int Get() {
			return (int)GetEnum();
		}
	}
}
