/*
 * Declares the response classes for player game-data calls. Each one extends
 * CommonResponseTypes.CommonResponse with public fields and overrides ToMessage. Each ToMessage
 * takes base.ToMessage() and appends its own fields in declaration order with no separator. A null
 * reference field adds an empty string, and an int or long field adds its decimal text. Classes
 * with no fields return the base text unchanged. An array field adds the array's ToString(), which
 * for a .NET array is its type name rather than its elements.
 */
namespace PlayerResponseTypes
{
    /// <summary>
    /// Three int counters, all appended to the message even when they are zero.
    /// </summary>
    public class Getbadgecount : CommonResponseTypes.CommonResponse { 
    public int missionClearCount;
    public int friendProposedCount;
    public int presentCount;

		#region CsvConversionData //メッセージ化
		/// <summary>
		/// The counters are appended in the order mission, friend, present. With base text B and
		/// counts 3, 12 and 5, the result is B3125, so the three numbers run together with no
		/// delimiter between them.
		/// </summary>
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += missionClearCount.ToString();
			tmp_str += friendProposedCount.ToString();
			tmp_str += presentCount.ToString();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Holds a stamina pair as longs and a recast-time pair as ints.
	/// </summary>
	public class Resumeget : CommonResponseTypes.CommonResponse { 
    public long stamina;
    public long staminaMax;
    public int recastTime;
    public int recastTimeMax;

		#region CsvConversionData //メッセージ化
		/// <summary>
		/// Fields are appended in the order stamina, staminaMax, recastTime, recastTimeMax. With
		/// values 40, 100, 0 and 300, the base text gets 401000300 appended.
		/// </summary>
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += stamina.ToString();
			tmp_str += staminaMax.ToString();
			tmp_str += recastTime.ToString();
			tmp_str += recastTimeMax.ToString();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Has no fields of its own, so its message is exactly the common response text.
	/// Setpushnotification and Setage below have the same shape.
	/// </summary>
	public class Set : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class Setpushnotification : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class Setage : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class Loginbonus : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Bonus[] bonuses;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			// Because arrays do not override ToString, a non-null bonuses adds the type name
			// WWWTypes.Bonus[] and not the individual bonuses.
			tmp_str += (bonuses != null)? bonuses.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Itemgetsummary : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerItemSummary[] itemSummary;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Returns both the player record and the item summary list.
	/// </summary>
	public class Itemsale : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;
    public WWWTypes.PlayerItemSummary[] itemSummary;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			// Each field is checked for null on its own, so a response with only itemSummary set
			// still adds that array's text after the base.
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Weapongetall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerWeapon[] managedWeapons;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedWeapons != null)? managedWeapons.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Combines the player, item summary and weapon list returned after making a weapon.
	/// </summary>
	public class Weaponmake : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;
    public WWWTypes.PlayerItemSummary[] itemSummary;
    public WWWTypes.PlayerWeapon[] managedWeapons;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			tmp_str += (managedWeapons != null)? managedWeapons.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Unlike Weaponmake, this carries a single managedWeapon rather than an array.
	/// </summary>
	public class Weaponupgrade : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerItemSummary[] itemSummary;
    public WWWTypes.PlayerWeapon managedWeapon;
    public long gold;
    public int successType;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			tmp_str += (managedWeapon != null)? managedWeapon.ToString() : string.Empty;
			// gold and successType are value types, so they are appended even when both reference
			// fields are null. For example, gold 1500 with successType 2 appends 15002.
			tmp_str += gold.ToString();
			tmp_str += successType.ToString();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// The player is appended before the weapon array. TownFacility and RoomObject Sale responses
	/// use the opposite order.
	/// </summary>
	public class Weaponsale : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;
    public WWWTypes.PlayerWeapon[] managedWeapons;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (managedWeapons != null)? managedWeapons.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Weaponlimitadd : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Charactergetall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerCharacter[] managedCharacters;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedCharacters != null)? managedCharacters.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Charactersetshown : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Same fields as Characterevolution below, appended in the same order: item summary,
	/// character, then gold.
	/// </summary>
	public class Characterlimitbreak : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerItemSummary[] itemSummary;
    public WWWTypes.PlayerCharacter managedCharacter;
    public long gold;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			tmp_str += (managedCharacter != null)? managedCharacter.ToString() : string.Empty;
			tmp_str += gold.ToString();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// The order differs from Weaponupgrade, because this class appends successType before gold.
	/// </summary>
	public class Characterupgrade : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerItemSummary[] itemSummary;
    public WWWTypes.PlayerCharacter managedCharacter;
    public int successType;
    public long gold;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			tmp_str += (managedCharacter != null)? managedCharacter.ToString() : string.Empty;
			// With successType 1 and gold 250, the appended digits are 1250, whereas Weaponupgrade
			// with the same values would append 2501.
			tmp_str += successType.ToString();
			tmp_str += gold.ToString();
			return tmp_str;
		}
		#endregion
	}
	public class Characterevolution : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerItemSummary[] itemSummary;
    public WWWTypes.PlayerCharacter managedCharacter;
    public long gold;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			tmp_str += (managedCharacter != null)? managedCharacter.ToString() : string.Empty;
			tmp_str += gold.ToString();
			return tmp_str;
		}
		#endregion
	}
	public class Battlepartysetname : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class Battlepartysetall : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class Battlepartygetall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerBattleParty[] managedBattleParties;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedBattleParties != null)? managedBattleParties.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Holds the master orb list, whose array type name is what appears in the message.
	/// </summary>
	public class Masterorbgetall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerMasterOrb[] managedMasterOrbs;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedMasterOrbs != null)? managedMasterOrbs.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Masterorbset : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Holds two separate arrays, normal quests and event quests, with normal quests appended
	/// first.
	/// </summary>
	public class Questgetall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerQuest[] quests;
    public WWWTypes.PlayerEventQuest[] eventQuests;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (quests != null)? quests.ToString() : string.Empty;
			tmp_str += (eventQuests != null)? eventQuests.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// orderReceiveId comes first and is a long, so even a value of 0 adds the digit 0 before any
	/// player or item text.
	/// </summary>
	public class Questlogadd : CommonResponseTypes.CommonResponse { 
    public long orderReceiveId;
    public WWWTypes.Player player;
    public WWWTypes.PlayerItemSummary[] itemSummary;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += orderReceiveId.ToString();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Same as Questlogadd without the item summary.
	/// </summary>
	public class Questlogretry : CommonResponseTypes.CommonResponse { 
    public long orderReceiveId;
    public WWWTypes.Player player;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += orderReceiveId.ToString();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Has eight independently nullable reference fields. If every one of them is null, ToMessage
	/// returns only the base text.
	/// </summary>
	public class Questlogset : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;
    public WWWTypes.PlayerItemSummary[] itemSummary;
    public WWWTypes.PlayerCharacter[] managedCharacters;
    public WWWTypes.PlayerNamedType[] managedNamedTypes;
    /// <summary>
    /// A single orb here, unlike the managedMasterOrbs array in Presentget.
    /// </summary>
    public WWWTypes.PlayerMasterOrb managedMasterOrb;
    /// <summary>
    /// The three rewards are appended in the order first, group, comp.
    /// </summary>
    public WWWTypes.QuestReward rewardFirst;
    public WWWTypes.QuestReward rewardGroup;
    public WWWTypes.QuestReward rewardComp;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			tmp_str += (managedCharacters != null)? managedCharacters.ToString() : string.Empty;
			tmp_str += (managedNamedTypes != null)? managedNamedTypes.ToString() : string.Empty;
			tmp_str += (managedMasterOrb != null)? managedMasterOrb.ToString() : string.Empty;
			tmp_str += (rewardFirst != null)? rewardFirst.ToString() : string.Empty;
			tmp_str += (rewardGroup != null)? rewardGroup.ToString() : string.Empty;
			tmp_str += (rewardComp != null)? rewardComp.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Questloggetall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerQuestLog[] playerQuestLogs;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (playerQuestLogs != null)? playerQuestLogs.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Questlogsave : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Pairs an order id with a raw quest data string.
	/// </summary>
	public class Questlogload : CommonResponseTypes.CommonResponse { 
    public long orderReceiveId;
    public string questData;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += orderReceiveId.ToString();
			// For a string, ToString returns the same text, so questData is appended verbatim
			// right after the id digits. For example, id 7 with "abc" appends 7abc.
			tmp_str += (questData != null)? questData.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	public class Questlogreset : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// presents and received share the element type PlayerPresent, and presents is appended before
	/// received.
	/// </summary>
	public class Presentgetall : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerPresent[] presents;
    public WWWTypes.PlayerPresent[] received;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (presents != null)? presents.ToString() : string.Empty;
			tmp_str += (received != null)? received.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Same received array as in Presentgetall, without the presents list.
	/// </summary>
	public class Presentreceived : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerPresent[] received;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (received != null)? received.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Covers every kind of owned data a present can change, in nine fields appended in a fixed
	/// order from received through managedRoomObjects.
	/// </summary>
	public class Presentget : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerPresent[] received;
    public WWWTypes.Player player;
    public WWWTypes.PlayerCharacter[] managedCharacters;
    public WWWTypes.PlayerNamedType[] managedNamedTypes;
    public WWWTypes.PlayerItemSummary[] itemSummary;
    public WWWTypes.PlayerWeapon[] managedWeapons;
    public WWWTypes.PlayerMasterOrb[] managedMasterOrbs;
    public WWWTypes.PlayerTownFacility[] managedTownFacilities;
    public WWWTypes.PlayerRoomObject[] managedRoomObjects;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (received != null)? received.ToString() : string.Empty;
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (managedCharacters != null)? managedCharacters.ToString() : string.Empty;
			tmp_str += (managedNamedTypes != null)? managedNamedTypes.ToString() : string.Empty;
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			tmp_str += (managedWeapons != null)? managedWeapons.ToString() : string.Empty;
			tmp_str += (managedMasterOrbs != null)? managedMasterOrbs.ToString() : string.Empty;
			tmp_str += (managedTownFacilities != null)? managedTownFacilities.ToString() : string.Empty;
			tmp_str += (managedRoomObjects != null)? managedRoomObjects.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
	/// <summary>
	/// Returns the player and the item summary, in that order.
	/// </summary>
	public class Staminaadd : CommonResponseTypes.CommonResponse { 
    public WWWTypes.Player player;
    public WWWTypes.PlayerItemSummary[] itemSummary;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (player != null)? player.ToString() : string.Empty;
			tmp_str += (itemSummary != null)? itemSummary.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
}
