/*
 * Keeps the shared instance in a plain field of the panel logic, so the value set during the
 * panel's Setup is what every later Apply reads back through GetSharedIntance.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 共有パラメータを自分で持つ列挙パネル処理部.
	/// </summary>
	public abstract class EnumerationPanelConstCoreGen<ParentType, CharaPanelType, PanelDataType, SharedInstanceType> : EnumerationPanelCoreGen<ParentType, CharaPanelType, PanelDataType, SharedInstanceType>
		where ParentType : MonoBehaviour
		where CharaPanelType : EnumerationCharaPanelAdapterExGen<ParentType>
		where PanelDataType : EnumerationPanelData
		where SharedInstanceType : SharedInstanceEx<SharedInstanceType>
	{
		protected SharedInstanceType m_SharedIntance;

		public override SharedInstanceType GetSharedIntance() { return m_SharedIntance; }

		public override void SetSharedIntance(SharedInstanceType arg) { m_SharedIntance = arg; }
	}
}
