/*
 * Builds the shared instance for an enumeration panel from its inspector fields. A new instance
 * gets this panel as its parent, plus the character panel prefab and container that the panel
 * logic later uses to create character panels. The self-referencing ThisType lets that logic cast
 * parent back to the concrete panel type.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 共有パラメータにインスペクタの設定だけを渡す列挙パネル.
	/// </summary>
	public abstract class EnumerationPanelConstGen<ThisType, CharaPanelType, PanelDataType, CoreType, SharedInstanceType> : EnumerationPanelGen<ThisType, CharaPanelType, PanelDataType, CoreType, SharedInstanceType>
		where ThisType : EnumerationPanelConstGen<ThisType, CharaPanelType, PanelDataType, CoreType, SharedInstanceType>
		where CharaPanelType : EnumerationCharaPanelAdapterExGen<ThisType>
		where PanelDataType : EnumerationPanelData
		where CoreType : EnumerationPanelCoreGen<ThisType, CharaPanelType, PanelDataType, SharedInstanceType>
		where SharedInstanceType : SharedInstanceEx<SharedInstanceType>, new()
	{
		public override SharedInstanceType CreateArgument()
		{
			SharedInstanceType argument = new SharedInstanceType();
			argument.parent = this;
			argument.m_CharaPanelPrefab = m_CharaPanelPrefab;
			argument.m_CharaPanelParent = m_CharaPanelParent;
			return argument;
		}
	}
}
