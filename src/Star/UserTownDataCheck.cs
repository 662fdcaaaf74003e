/*
 * Maps a character manage ID to the build point index of its town building, returning -1 when the
 * ID is -1 or no building is found. A character whose TownBuildManageID is -1 is placed at the
 * room access building instead.
 */
using UnityEngine;


namespace Star
{
	public class UserTownDataCheck
	{
		public UserTownDataCheck()
		{
		}


		public static int CharaManageIDToBuildPoint( long fcharamngid )
		{
			int retval = -1;

			if( fcharamngid != -1 )
			{
				UserFieldCharaData.RoomInCharaData charap = UserCharaUtil.GetRoomChara( fcharamngid );
				UserTownData.BuildObjectData builddata;
				UserTownData ptowndata = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;
				
				if( charap.TownBuildManageID == -1 )
				{
					//アクセスポイントのシーンを指定する
					builddata = ptowndata.GetBuildObjectDataAtBuildMngID( TownDefine.ROOM_ACCESS_MNG_ID );
					if( builddata != null )
					{
						retval = builddata.m_BuildPointIndex;
					}
				}
				else
				{
					builddata = ptowndata.GetBuildObjectDataAtBuildMngID( charap.TownBuildManageID );
					if( builddata != null )
					{
						retval = builddata.m_BuildPointIndex;
					}
				}
			}
			return	retval;
		}



	}

}
