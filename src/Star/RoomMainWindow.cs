/*
 * A UIGroup subclass that adds no fields or behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Star
{
	namespace UI
	{
		namespace Room
		{
			public class RoomMainWindow : UIGroup
			{

			}
		}
	}
}
