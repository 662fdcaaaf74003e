/*
 * Trail effect that stores an element type and, when the visibility table has an entry at that
 * index, shows the variant for that element.
 */
namespace Star
{
	// 武器などに付けるトレイル(軌跡)エフェクト.
	public class TrailHandler : EffectHandler
	{
		private eElementType m_ElementType = eElementType.None;

		public eElementType ElementType { get { return m_ElementType; } }

		// 属性に応じて表示するメッシュを切り替える.
		public void Setup(eElementType elementType)
		{
			m_ElementType = elementType;
			// Values outside the visibility table are still stored, but they change nothing on
			// screen.
			if (m_ControllParam_Visible != null && (int)elementType >= 0 && (int)elementType < m_ControllParam_Visible.Length)
			{
				ApplyControllParam_Visible((int)elementType);
			}
		}
	}
}
