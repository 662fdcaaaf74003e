using UnityEngine;

namespace Star
{
	namespace UI
	{
		namespace Room
		{
			/// <summary>
			/// ルーム用のメニュースクロール部分
			/// </summary>
			public class RoomObjScroll : ScrollViewBase
			{

			}
		}
	}
}
