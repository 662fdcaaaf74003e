using UnityEngine;

namespace Star
{
	/// <summary>
	/// GameObjectの拡張
	/// </summary>
	public static class GameObject_Ext
	{
		/// <summary>指定型のコンポーネントが付いていれば破棄する</summary>
		public static void RemoveComponent<T>(this GameObject self) where T : Component
		{
			T component = self.GetComponent<T>();
			if (component != null)
			{
				Object.Destroy(component);
			}
		}

		public static void RemoveComponent<T>(this Component self) where T : Component
		{
			self.gameObject.RemoveComponent<T>();
		}
	}
}
