/*
 * Looks up a town signboard text by offsetting the common text ID by the given key.
 */
using UnityEngine;


namespace Star
{
	public class FldMessageUtil
	{
		public FldMessageUtil()
		{
		}


		//メッセージを取得する//
		public static string GetMessage( int fkeyid )
		{
			return	SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon( eText_CommonDB.TownSignboard_Start + fkeyid );
		}


	}

}
