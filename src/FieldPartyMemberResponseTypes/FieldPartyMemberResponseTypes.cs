using System;
using WWWTypes;

namespace FieldPartyMemberResponseTypes
{
		/// <summary>
		///　Add
		/// </summary>
		public class Add : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　主人公ID
			/// </summary>
			public Int64 managedPartyMemberId;
			/// <summary>
			///　Add文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// An Int64 value is always appended. A missing id prints as 0, not empty.
				var str = base.ToMessage();
				str += managedPartyMemberId.ToString();
				return str;
			}
		}
		/// <summary>
		///　AddAll
		/// </summary>
		public class AddAll : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　主人公IDリスト
			/// </summary>
			public Int64[] managedPartyMemberIds;
			/// <summary>
			///　AddAll文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Prints the array type name when present, and nothing when null.
				str += managedPartyMemberIds != null?managedPartyMemberIds.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　Get
		/// </summary>
		public class Get : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　所属情報
			/// </summary>
			public PlayerFieldPartyMember fieldPartyMember;
			/// <summary>
			///　Get文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Relies on PlayerFieldPartyMember's own ToString when present.
				str += fieldPartyMember != null?fieldPartyMember.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　GetAll
		/// </summary>
		public class GetAll : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　主人公リスト
			/// </summary>
			public PlayerFieldPartyMember[] fieldPartyMembers;
			/// <summary>
			///　GetAll文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Prints the array type name when present, not each member.
				str += fieldPartyMembers != null?fieldPartyMembers.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　Set
		/// </summary>
		public class Set : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Set文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// These replies have no fields beyond the common ones.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　SetAll
		/// </summary>
		public class SetAll : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　SetAll文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Common fields only.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　Remove
		/// </summary>
		public class Remove : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Remove文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Common fields only.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　RemoveAll
		/// </summary>
		public class RemoveAll : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　RemoveAll文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Common fields only.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　Changeschedule
		/// </summary>
		public class Changeschedule : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Changeschedule文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Common fields only.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　ChangescheduleAll
		/// </summary>
		public class ChangescheduleAll : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　ChangescheduleAll文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Common fields only.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　Itemup
		/// </summary>
		public class Itemup : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　プレイヤー
			/// </summary>
			public Player player;
			/// <summary>
			///　アイテム概要リスト
			/// </summary>
			public PlayerItemSummary[] itemSummary;
			/// <summary>
			///　名前付きタイプリスト
			/// </summary>
			public PlayerNamedType[] managedNamedTypes;
			/// <summary>
			///　Itemup文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Fields are appended in declaration order: player, item summary, then named
				// types. Each is skipped when null.
				str += player != null?player.ToString():string.Empty;
				str += itemSummary != null?itemSummary.ToString():string.Empty;
				str += managedNamedTypes != null?managedNamedTypes.ToString():string.Empty;
				return str;
			}
		}
}
