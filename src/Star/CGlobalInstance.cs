/*
 * Keeps one persistent GameObject and attaches at most one component of each type to it.
 * CreateInstance must run before EntryClass or GetClass, because both use the object directly.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// シーンをまたいで残るGameObjectひとつに、常駐させたいコンポーネントを1つずつ登録して引く.
	/// </summary>
	public static class CGlobalInstance
	{
		private static GameObject ms_Object;

		//! 常駐用のGameObjectがなければ作る.
		public static void CreateInstance()
		{
			if( ms_Object == null )
			{
				ms_Object = new GameObject( "CGlobalInstance" );
				Object.DontDestroyOnLoad( ms_Object );
			}
		}

		//! まだ付いていなければコンポーネントを付ける.
		public static void EntryClass<T>() where T : Component
		{
			if( ms_Object.GetComponent<T>() == null )
			{
				ms_Object.AddComponent<T>();
			}
		}

		//! 登録したコンポーネントを取得.
		public static T GetClass<T>() where T : Component
		{
			// Returns null if the type was never entered.
			return ms_Object.GetComponent<T>();
		}
	}
}
