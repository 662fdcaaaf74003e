/*
 * Holds friend rows for a scroll view. IFriendUIData copies one FriendManager.FriendData record
 * into display fields, turns its friend type into a choice of button set, and forwards row actions
 * to the callback it was given when built. MenuFriendUIBase keeps two lists, friends and pending
 * requests, each reached through a Wrapper so the list inside can be swapped while the wrapper
 * stays the same. Every list access goes through GetList, which calls Acquire to create an empty
 * list on demand, so a valid type always yields a list. Clearing drops the list reference and
 * installs a fresh list instead of emptying the old one.
 */
using System;
using System.Collections.Generic;

namespace Star
{
    /// <summary>
    /// ポインタ代用キャストオブジェクト
    /// </summary>
    /// <typeparam name="MemberType"></typeparam>
    public class Wrapper<MemberType>
    {
        /// <summary>
        /// The value can be replaced, and every holder of the same Wrapper instance then sees the
        /// new value; MenuFriendUIBase uses this to drop and recreate its lists.
        /// </summary>
        public MemberType value;
    }
}

namespace Star.UI.Menu
{
    public class IFriendUIData : ScrollItemData
    {
        /// <summary>
        /// Chooses which button group a MenuFriendListItem shows. The numeric value is compared
        /// with indexes into that item's m_ButtonGroup array, so Non (-1) shows no group and
        /// renumbering these values changes which buttons appear.
        /// </summary>
        public enum eSelect
        {
            Non = -1,
            Base = 0,                   //!< フレンド可能(承認ボタンあり)
            OpponentPropose = 1,        //!< 相手からフレンド申請
            SelfPropose = 2,            //!< 自分からフレンド申請
            Guest = 3,                  //!< ゲストにフレンド申請を送る(ゲスト用のボタンに変える)
            RoomBase = 4,               //!< 可能(リストには載せずフレンドリストからルームのみ送る)
            RoomOpponentPropose = 5,    //!< 相手からフレンド申請
            RoomSelfPropose = 6,        //!< 自分からフレンド申請
            RoomGuest = 7,              //!< ゲストにフレンド申請を送る(ゲストは何もできない)
        }

        /// <summary>
        /// Id of the friendship record. Terminate, accept, refuse and cancel requests are sent with
        /// this id, while a proposal is sent with m_PlayerID.
        /// </summary>
        public long m_FriendMngID;
        public long m_PlayerID;
        public string m_Name;
        public string m_Comment;
        public string m_MyCode;
        public int m_Level;
        public UserSupportData m_UserSupportData;
        public DateTime m_LoginTime;
        /// <summary>
        /// Starts as Base (zero) when ApplyFriendData meets a type it does not map. The Room values
        /// are never set by this class.
        /// </summary>
        public eSelect m_Select;

        /// <summary>
        /// コールバック
        /// </summary>
        public event System.Action<MenuFriendListItem.eAction> m_OnAction = null;

        public IFriendUIData( FriendManager.FriendData pdata, System.Action< MenuFriendListItem.eAction > OnResponse )
        {
            // Subscribers receive the action chosen on the row once MenuFriendListItem has
            // finished any confirmation and server response.
            this.m_OnAction = OnResponse;
            this.ApplyFriendData( pdata );
        }

        //セット関連
        public void ApplyFriendData( FriendManager.FriendData pdata )
        {
            this.m_FriendMngID = pdata.m_MngFriendID;
            this.m_PlayerID = pdata.m_ID;
            this.m_Name = pdata.m_Name;
            this.m_Comment = pdata.m_Comment;
            this.m_MyCode = pdata.m_MyCode;
            this.m_Level = pdata.m_Lv;
            this.m_LoginTime = pdata.m_LastLoginAt;
            this.m_UserSupportData = pdata.m_LeaderCharaData;
            // Only the four friend types are mapped. Any other type leaves the previous m_Select,
            // so reapplying data to an existing object can keep an older button choice.
            switch( pdata.m_Type )
            {
                case FriendDefine.eType.Friend:
                    this.m_Select = eSelect.Base;
                    break;
                case FriendDefine.eType.OpponentPropose:
                    this.m_Select = eSelect.OpponentPropose;
                    break;
                case FriendDefine.eType.SelfPropose:
                    this.m_Select = eSelect.SelfPropose;
                    break;
                case FriendDefine.eType.Guest:
                    this.m_Select = eSelect.Guest;
                    break;
            }
        }

        /// <summary>
        /// アクションを起こす
        /// </summary>
        /// <param name="action"></param>
        public void OnAction(MenuFriendListItem.eAction action)
        {
            // MenuFriendListItem calls this directly for RoomIn, and from each of its response
            // handlers after a confirmed request.
            this.m_OnAction.Call( action );
        }
    }
}



namespace Star.UI.Menu
{
    /// <summary>
    /// スクロールビュー用フレンド一覧
    /// </summary>
    public abstract class MenuFriendUIBase : MenuUIBase
    {
        /// <summary>
        /// フレンドリストの種類
        /// </summary>
        protected enum eFriendListType
        {
            /// <summary>
            /// Invalid has no list: GetListPointer returns null for it, so the list methods return
            /// null or -1 and AddList does nothing.
            /// </summary>
            Invalid,
            Friend,
            Pending
        }

        /// <summary>
        /// フレンドリストのリストのソート種別.
        /// </summary>
        public enum eListSortOrderType
        {
            Invalid,        // 無し.
            Asc,            // 昇順.
            Desc,           // 降順.
        }

        //中身を削除できないリスト
        //削除時、参照外しだけで中身は残る、諸々捨てた後は再参照
        private Wrapper < List<IFriendUIData> > m_FriendList;
        /// <summary>
        /// Both wrappers are created on first access in GetListPointer, and the lists inside them
        /// on first access in Acquire.
        /// </summary>
        private Wrapper<List<IFriendUIData>> m_PendingFriendList;

        /// <summary>
        /// リストのクリア
        /// </summary>
        /// <param name="type"></param>
        protected void ClearList(eFriendListType type)
        {
            var wPointer = GetListPointer( type );
            if( wPointer == null )
            {
                return;
            }
            // Dropping the reference, rather than calling Clear, leaves the old list intact for
            // anyone still holding it. Acquire then installs a new empty list.
            wPointer.value = null;
            Acquire( type );
        }

        /// <summary>
        /// リストに追加
        /// </summary>
        protected void AddList( eFriendListType to, IFriendUIData from )
        {
            List<IFriendUIData> wlist = GetList( to );
            if( wlist == null )
            {
                return;
            }

            //ログイン日時の昇順に挿入
            for( int i = 0; i < wlist.Count; i++ )
            {
                // Strict less-than puts a new entry after existing entries with the same time.
                // With times [1, 3, 5], a new 3 goes to index 2, ahead of the 5. An entry later
                // than all the others falls through to Add.
                if( from.m_LoginTime < wlist[ i ].m_LoginTime )
                {
                    wlist.Insert( i, from );
                    return;
                }
            }

            wlist.Add( from );
        }

        /// <summary>
        /// リストにあるデータの数
        /// </summary>
        protected int HowManyListItems( eFriendListType type )
        {
            List<IFriendUIData> wlist = GetList( type );
            if( wlist == null )
            {
                // Returns -1 only for a type with no list. A valid type always gets a list from
                // Acquire, so an empty list returns 0.
                return ( -1 );
            }

            return wlist.Count;
        }

        /// <summary>
        /// リストからスクロールビューに載るデータを対象
        /// </summary>
        protected IFriendUIData GetListItem( eFriendListType type, int index )
        {
            List<IFriendUIData> wlist = GetList( type );
            if( wlist == null )
            {
                return ( null );
            }

            // An index equal to Count is also out of range and gives null instead of throwing.
            if( index < 0 || wlist.Count <= index )
            {
                return ( null );
            }

            return wlist[ index ];
        }

        //リストを取ってくるところ
        private List<IFriendUIData> GetList( eFriendListType type )
        {
            // Acquire creates the wrapper and the list if needed. It fails only for a type that
            // GetListPointer does not handle.
            if( !Acquire( type ) )
            {
                return ( null );
            }

            Wrapper<List<IFriendUIData>> wIDList = GetListPointer( type );
            if( wIDList == null )
            {
                return ( null );
            }

            return ( wIDList.value );
        }

        //個別のポインタを取りに行っているとこ
        //入ってきたものでSwitchングし、ラッパーで包んだものを返す
        private Wrapper< List<IFriendUIData>> GetListPointer( eFriendListType type )
        {
            switch( type )
            {
                // フレンド
                case eFriendListType.Friend:
                    if( this.m_FriendList == null )
                    {
                        this.m_FriendList = new Wrapper<List<IFriendUIData>>();
                    }
                    return ( this.m_FriendList );
                // 申請
                case eFriendListType.Pending:
                    if( this.m_PendingFriendList == null )
                    {
                        this.m_PendingFriendList = new Wrapper<List<IFriendUIData>>();
                    }
                    return ( this.m_PendingFriendList );
            }
            // Invalid, and any value not listed above, has no backing list.
            return ( null );
        }

        //ポインタを受け取っているところ
        private bool Acquire( eFriendListType type )
        {
            var wPointer = GetListPointer( type );
            if( wPointer == null )
            {
                return ( false );
            }

            // An existing list is kept as it is, so repeated calls return the same list until
            // ClearList drops it.
            if( wPointer.value != null )
            {
                return ( true );
            }

            wPointer.value = new List<IFriendUIData>();
            if( wPointer.value == null )
            {
                return ( false );
            }

            return ( true );
        }

    }
}
