using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 表示だけの列挙パネルに並ぶキャラパネル.
	/// </summary>
	public class EnumerationCharaPanelAdapterConstExGen<ParentType> : EnumerationCharaPanelAdapterExGen<ParentType> where ParentType : MonoBehaviour
	{
	}
}
