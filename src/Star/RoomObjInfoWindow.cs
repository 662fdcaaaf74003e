/*
 * Opens a window that shows one room object's details through RoomObjInfo.
 */
using UnityEngine;
using UnityEngine.UI;

using System;


namespace Star
{
	namespace UI
	{
		namespace Room
		{
			/// <summary>
			/// 部屋オブジェクトの情報を見るためのウィンドウ
			/// </summary>
			public class RoomObjInfoWindow : UIGroup
			{
				//-------------------------
				[SerializeField] private RoomObjInfo m_ObjInfo = null;

				//---------------
				/// <summary>
				/// オープン
				/// </summary>
				/// <param name="category">Category.</param>
				/// <param name="objID">Object ID.</param>
                public void Open( eRoomObjectCategory category, int objID)
				{
					// Passes a buy price of 0, so a buy price field, if assigned, shows zero gold.
					m_ObjInfo.Apply( category, objID ,0);

					base.Open();
				}
			}
		}		
	}
}
