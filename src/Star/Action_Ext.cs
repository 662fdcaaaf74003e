/*
 * Null-safe invoke helpers for Action delegates with zero to three arguments. As extension
 * methods, they can be called on a null delegate variable without throwing.
 */
using System;

namespace Star
{
	/// <summary>
	/// デリゲートがnullでなければ呼び出す
	/// </summary>
	public static class Action_Ext
	{
		public static void Call(this Action self)
		{
			if (self != null)
			{
				self();
			}
		}

		public static void Call<T>(this Action<T> self, T arg)
		{
			if (self != null)
			{
				self(arg);
			}
		}

		public static void Call<T1, T2>(this Action<T1, T2> self, T1 arg1, T2 arg2)
		{
			if (self != null)
			{
				self(arg1, arg2);
			}
		}

		public static void Call<T1, T2, T3>(this Action<T1, T2, T3> self, T1 arg1, T2 arg2, T3 arg3)
		{
			if (self != null)
			{
				self(arg1, arg2, arg3);
			}
		}
	}
}
