namespace FieldPartyMemberRequestTypes
{

	/// <summary>
	/// Add用引数
	/// </summary>
	public class Add
	{
		/// <summary>
		/// フィールド編成
		/// </summary>
		public WWWTypes.PlayerFieldPartyMember fieldPartyMember;
	}

	/// <summary>
	/// AddAll用引数
	/// </summary>
	public class AddAll
	{
		/// <summary>
		/// フィールド編成一括
		/// </summary>
		public WWWTypes.PlayerFieldPartyMember[] fieldPartyMembers;
	}

	/// <summary>
	/// Get用引数
	/// </summary>
	public class Get
	{
		/// <summary>
		/// フィールド所持編成ID
		/// </summary>
		public long managedPartyMemberId;
	}

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public long playerId;
	}

	/// <summary>
	/// Set用引数
	/// </summary>
	public class Set
	{
		/// <summary>
		/// フィールド編成
		/// </summary>
		public WWWTypes.PlayerFieldPartyMember fieldPartyMember;
	}

	/// <summary>
	/// SetAll用引数
	/// </summary>
	public class SetAll
	{
		/// <summary>
		/// フィールド編成一括
		/// </summary>
		public WWWTypes.PlayerFieldPartyMember[] fieldPartyMembers;
	}

	/// <summary>
	/// Remove用引数
	/// </summary>
	public class Remove
	{
		/// <summary>
		/// フィールド所持編成ID
		/// </summary>
		public long managedPartyMemberId;
	}

	/// <summary>
	/// RemoveAll用引数
	/// </summary>
	public class RemoveAll
	{
		/// <summary>
		/// 解除対象のフィールド所持編成ID
		/// </summary>
		public long[] managedPartyMemberIds;
	}

	/// <summary>
	/// Changeschedule用引数
	/// </summary>
	public class Changeschedule
	{
		/// <summary>
		/// フィールド所持編成ID
		/// </summary>
		public long managedPartyMemberId;

		/// <summary>
		/// ローテーションスケジュール
		/// </summary>
		public int scheduleId;

		/// <summary>
		/// 曜日ごとのローテーションスケジュール
		/// </summary>
		public int scheduleTag;

		/// <summary>
		/// ローテーションで使用する施設ID
		/// </summary>
		public long managedFacilityId;

		/// <summary>
		/// アイテム使用結果
		/// </summary>
		public int touchItemResultNo;

		/// <summary>
		/// assist/デフォルトを使用する場合はtrue
		/// </summary>
		public int flag;

		/// <summary>
		/// デフォルト以外のスケジュール
		/// </summary>
		public string scheduleTable;
	}

	/// <summary>
	/// ChangescheduleAll用引数
	/// </summary>
	public class ChangescheduleAll
	{
		/// <summary>
		/// フィールド編成スケジュール変更用
		/// </summary>
		public WWWTypes.ChangeScheduleMember[] changeScheduleMembers;
	}

	/// <summary>
	/// Itemup用引数
	/// </summary>
	public class Itemup
	{
		/// <summary>
		/// フィールド所持編成ID
		/// </summary>
		public long managedPartyMemberId;

		/// <summary>
		/// アイテム使用結果
		/// </summary>
		public int touchItemResultNo;

		/// <summary>
		/// アイテム本数
		/// </summary>
		public int amount;

		/// <summary>
		/// assist/何をアップしているのか/EN
		/// </summary>
		public int flag;
	}
}
