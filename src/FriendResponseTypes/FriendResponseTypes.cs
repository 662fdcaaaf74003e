using System;
using WWWTypes;

namespace FriendResponseTypes
{
		/// <summary>
		///　フレンド情報
		/// </summary>
		public class Propose : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　フレンドID
			/// </summary>
			public Int64 managedFriendId;
			/// <summary>
			///　Propose文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// A value-type id, so 0 is printed when the server omits it.
				str += managedFriendId.ToString();
				return str;
			}
		}
		/// <summary>
		///　フレンド情報
		/// </summary>
		public class Accept : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Accept文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Accept carries only the common fields.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　フレンド情報
		/// </summary>
		public class Refuse : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Refuse文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Refuse carries only the common fields.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　フレンド情報
		/// </summary>
		public class Cancel : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Cancel文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Cancel carries only the common fields.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　フレンド情報
		/// </summary>
		public class Terminate : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Terminate文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Terminate carries only the common fields.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　フレンド情報
		/// </summary>
		public class Search : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　フレンドリスト
			/// </summary>
			public FriendList friend;
			/// <summary>
			///　Search文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// The friend field is a single FriendList, not an array, unlike the lists in
				// GetAll.
				str += friend != null?friend.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　フレンド情報
		/// </summary>
		public class GetAll : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　フレンドリスト
			/// </summary>
			public FriendList[] friends;
			/// <summary>
			///　来訪者リスト
			/// </summary>
			public FriendList[] guests;
			/// <summary>
			///　GetAll文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// friends and guests are appended one after the other. A null list adds nothing,
				// so the two cannot be told apart in the text.
				str += friends != null?friends.ToString():string.Empty;
				str += guests != null?guests.ToString():string.Empty;
				return str;
			}
		}
}
