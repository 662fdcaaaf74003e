/*
 * Works out what changed between the player state the server sent back and the local user data,
 * and records each change as a signed amount. For items and named friendship it also copies the
 * server values into the local data. Every Calc method feeds AddCategory, which keeps one entry
 * per category and number, so repeated reports for the same key add together. Callers read the
 * result through GetNewListNum and GetNewListAt. Each amount is the server value minus the local
 * value, so a loss is negative.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security ;
using System.Security.Cryptography ;
using Object = UnityEngine.Object;

namespace Star
{
	public class ComItemUpState
	{
		public enum eUpCategory
		{
			Item = 0,			//アイテム	itemdsn
			Money,				//ゴールド	Gold
			Point,				//KirarayaPoint
			Stamina,			//安定度
			FriendShip,			//なかよし度
		};
		//アイテサバEの精算
		public class UpCategory
		{
			public eUpCategory	m_Category;
			public long	 		m_Num;
			/// <summary>
			/// 0 for Money, Point and Stamina; Item entries use the item ID and FriendShip entries
			/// use the named type.
			/// </summary>
			public int			m_No;			//itemsn,FrinedSHip
		}

		public List<UpCategory>		m_List;

		public ComItemUpState()
		{
			m_List = new List<UpCategory>();
		}

		public int GetNewListNum()
		{
			return	m_List.Count;
		}
		
		public UpCategory GetNewListAt( int findex )
		{
			return	m_List[findex];
		}

		private UpCategory SearchCategory( eUpCategory fcategory , int fitemno )
		{
			UpCategory findcate = null;
	
			for( int i = 0 ; i < m_List.Count ; i++ )
			{
				if( m_List[i].m_Category == fcategory 
					&& m_List[i].m_No == fitemno )
				{
					findcate = m_List[i];
					break;
				}
			}
			return	findcate;
		}

		/// <summary>
		/// Finds or creates the entry for this key and adds to its total; adding Item 5 with 3 and
		/// then with -1 leaves one entry whose m_Num is 2.
		/// </summary>
		public void AddCategory( eUpCategory fcategory , int fitemno , long fnum )
		{
			UpCategory findcate = SearchCategory( fcategory , fitemno );
			if( findcate == null )
			{
				findcate = new UpCategory();
				m_List.Add( findcate );
			}
			findcate.m_Category	  = fcategory;
			findcate.m_No   = fitemno;
			findcate.m_Num += fnum;
		}

		/// <summary>
		/// For example, local gold 100 against server gold 250 records Money +150. These three
		/// values are only compared here and are not written back into the user data.
		/// </summary>
		public void CalcPlayerDataNewParam( WWWTypes.Player pcompdata )
		{
			UserData puser = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData;
			
			if( puser.Gold != pcompdata.gold )
			{
				AddCategory( eUpCategory.Money , 0 , pcompdata.gold - puser.Gold );
			}

			if( puser.KRRPoint.GetPoint() != pcompdata.dorrivik )
			{
				AddCategory( eUpCategory.Point , 0 , (int)pcompdata.dorrivik - puser.KRRPoint.GetPoint() );
			}

			if( puser.Stamina.GetValue() != pcompdata.stamina )
			{
				AddCategory( eUpCategory.Stamina , 0 , (int)pcompdata.stamina - puser.Stamina.GetValue() );
			}
		}

		public void CalcPlayerItemNewParam( WWWTypes.PlayerItemSummary[] pcompdata )
		{
			int i, j, lmax, jmax;
			bool findchk;
			List<UserItemData> myitems = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserItemDatas;

			if ( myitems != null )
			{
				// jmax is taken before the loop, so items appended below are not matched against
				// later entries of the same array.
				jmax = myitems.Count;
	
				lmax = pcompdata.Length;
				for( i = 0 ; i < lmax ; i++ )
				{
					findchk = false;
					for( j = 0 ; j < jmax ; j++ )
					{
						if( myitems[j].ItemID == pcompdata[i].id )
						{
	
							if( pcompdata[i].amount != myitems[j].ItemNum )
							{
								// Must come before the copy, because the copy overwrites the
								// ItemNum that the difference is taken from.
								AddCategory( eUpCategory.Item , pcompdata[i].id , ( pcompdata[i].amount - myitems[j].ItemNum ) );
	
								//替え
								APIUtility.wwwToUserData( pcompdata[i] , myitems[j] );
							}
							findchk = true;
							break;
						}
					}
					//配布専用
					if ( !findchk) 
					{
						// An item the player did not hold yet is built from the server data, and
						// its whole amount is recorded as the gain.
						UserItemData item = new UserItemData();
						APIUtility.wwwToUserData( pcompdata[i] , item);
						SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserItemDatas.Add(item);
						//count
						AddCategory(eUpCategory.Item, pcompdata[i].id, (pcompdata[i].amount));
					}
				}
			}
		}

		public void CalcNamedFriendShipNewParam( WWWTypes.PlayerNamedType[] pcompdata )
		{
			int i, j, lmax;
			long[] inchara;
			UserNamedData pnamed;
			UserCharacterData pcharaparam;
			UserDataManager pdataman = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
			
			lmax = pcompdata.Length;
			for( i = 0 ; i < lmax ; i++ )
			{
				pnamed = pdataman.GetUserNamedData( (eCharaNamedType)pcompdata[i].namedType );
				if( pnamed != null )
				{
					if( pnamed.FriendShip != pcompdata[i].level 
					|| pnamed.FriendShipExp != pcompdata[i].exp )
					{//レベル補正 or 経験値がちがう場合

						// The recorded amount is the experience difference, even when only the
						// level differs.
						AddCategory( eUpCategory.FriendShip , pcompdata[i].namedType , ( pcompdata[i].exp - pnamed.FriendShipExp ) );

						// This runs before wwwToUserData, so pnamed.FriendShip still holds the old
						// level that is passed to the unlock popup.
						if( pnamed.FriendShip < pcompdata[i].level )
						{
							inchara = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserFieldChara.GetRoomInCharaManageID();

							for( j = 0 ; j < inchara.Length ; j++ )
							{
								// Slots holding -1 are empty, and only the first room character of
								// this named type gets a popup.
								if( inchara[j] != -1 )
								{
									pcharaparam = pdataman.GetUserCharaData( inchara[j] );
									if( (int)pcharaparam.Param.NamedType == pcompdata[i].namedType )
									{
										SingletonMonoBehaviour<GameSystem>.Inst.CharaUnlockWindow.AddPopParam( pcharaparam.Param.CharaID , pnamed.FriendShip , pcompdata[i].level );
										break;
									}
								}
							}
						}
						APIUtility.wwwToUserData( pcompdata[i] , pnamed );
					}
				}
			}
		}
	}
}
