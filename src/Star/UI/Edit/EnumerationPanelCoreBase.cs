/*
 * Base of the panel logic: it keeps the edit mode, which defaults to Edit, and leaves applying
 * panel data to subclasses.
 */
namespace Star.UI.Edit
{
	/// <summary>
	/// 列挙パネルの中身(パネルのMonoBehaviourから切り離した処理部)の基底.
	/// </summary>
	public abstract class EnumerationPanelCoreBase
	{
		public enum eMode
		{
			Edit,
			Quest,
			QuestStart,
			View,
			PartyDetail,
		}

		protected eMode m_Mode = eMode.Edit;

		public void SetEditMode(eMode mode)
		{
			m_Mode = mode;
		}

		public abstract void Apply(EnumerationPanelData data);
	}
}
