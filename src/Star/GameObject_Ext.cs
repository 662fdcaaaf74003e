/*
 * Adds GameObject and Component helpers that remove a component if one is present and set a layer,
 * on all children by default.
 */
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
				// Unity destroys the component at the end of the current frame, not at once.
				Object.Destroy(component);
			}
		}

		public static void RemoveComponent<T>(this Component self) where T : Component
		{
			self.gameObject.RemoveComponent<T>();
		}
	
		/// <summary>レイヤーを設定する. includeChildren で子孫にも設定する</summary>
		public static void SetLayer(this GameObject self, int layer, bool includeChildren = true)
		{
			self.layer = layer;
			if (includeChildren)
			{
				foreach (Transform child in self.transform)
				{
					// Each child recurses with includeChildren set to true, so every descendant
					// gets the layer.
					child.gameObject.SetLayer(layer, true);
				}
			}
		}
	}
}
