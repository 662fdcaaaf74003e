/*
 * Put on a town object's collider so that a hit can be traced back to its handler through m_Link.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// コライダーからその持ち主の町オブジェクトハンドルを引くための印
	/// </summary>
	public class TownObjectConnect : MonoBehaviour
	{
		public ITownObjectHandler m_Link;
	}
}
