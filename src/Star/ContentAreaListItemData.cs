/*
 * Data for one content area list cell; a tap raises OnClick with the object ID and managed ID,
 * both -1 unless the creator sets them.
 */
using UnityEngine;

namespace Star
{
	namespace UI
	{
		namespace Town
		{
			public class ContentAreaListItemData : ScrollItemData
			{
				public int m_ObjID;
				public long m_ObjMngID;
				public int m_PlaceNum;

				public ContentAreaListItemData() : base()
				{
					m_ObjID = -1;
					m_ObjMngID = -1;
				}

				/// アイテムタップ.
				public event System.Action<int, long> OnClick;
				public override void OnClickItemCallBack()
				{
					Action_Ext.Call(OnClick, this.m_ObjID, this.m_ObjMngID);
				}
			}
		}
	}
}
