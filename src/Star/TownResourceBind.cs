/*
 * Inspector-set holder for a list of resource references and a position offset. It only keeps
 * these values and has no behaviour of its own.
 */
using UnityEngine;

namespace Star
{
	public class TownResourceBind : MonoBehaviour
	{
		[System.Serializable]
		public struct Resource
		{
			public Object m_Res;//特にアクセスしない
		}
		//リソースの登録
		[SerializeField]
		public Resource[]	m_Table = null;

		[SerializeField]
		public Vector3		m_PosOffset = Vector3.zero;//座標を調整したいとき使う
	}
}
