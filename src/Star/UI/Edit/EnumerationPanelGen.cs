/*
 * One scroll item that hands its work to a logic object. Setup creates the logic through
 * CreateCore and gives it the shared instance from CreateArgument. Apply and SetEditMode only
 * forward to that logic, so both require Setup to have run.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 列挙パネル(スクロールの1項目). 処理は CreateCore が作る処理部に任せる.
	/// </summary>
	public abstract class EnumerationPanelGen<ThisType, CharaPanelType, PanelDataType, CoreType, SharedInstanceType> : InfiniteScrollItem
		where ThisType : EnumerationPanelGen<ThisType, CharaPanelType, PanelDataType, CoreType, SharedInstanceType>
		where CharaPanelType : EnumerationCharaPanelAdapterExGen<ThisType>
		where PanelDataType : EnumerationPanelData
		where CoreType : EnumerationPanelCoreGen<ThisType, CharaPanelType, PanelDataType, SharedInstanceType>
		where SharedInstanceType : SharedInstanceEx<SharedInstanceType>
	{
		[SerializeField]
		protected CharaPanelType m_CharaPanelPrefab;

		[SerializeField]
		protected RectTransform m_CharaPanelParent;

		protected CoreType m_Core;

		public abstract CoreType CreateCore();

		public abstract SharedInstanceType CreateArgument();

		public override void Setup()
		{
			base.Setup();
			// The logic must exist before its shared instance can be set, and Apply reads that
			// instance when it builds character panels.
			m_Core = CreateCore();
			m_Core.SetSharedIntance(CreateArgument());
		}

		public override void Apply(InfiniteScrollItemData data)
		{
			base.Apply(data);
			m_Core.Apply((EnumerationPanelData)data);
		}

		public void SetEditMode(EnumerationPanelCoreBase.eMode mode)
		{
			m_Core.SetEditMode(mode);
		}
	}
}
