/*
 * Holds a prefab list that TownResourceObjectData instantiates by model index.
 */
using UnityEngine;

namespace Star
{
	public class TownObjectDataBase : MonoBehaviour
	{
		public GameObject[] m_List;
	}
}
