/*
 * Wraps a user character and an optional weapon passed in directly, for an edit party rather than
 * a saved one. Setup records -1 for both indices and always wraps the character in a
 * UserCharacterDataWrapper, so the typed data is set whenever Setup has run. ApplyBase does
 * nothing, so Refresh leaves both stored values unchanged. Weapon getters read the stored
 * UserWeaponData and report -1 for every field when none was given.
 */
namespace Star
{
	/// <summary>
	/// 編集用パーティに組み込まれているキャラクター
	/// </summary>
	public class EquipWeaponUnmanagedUserCharacterDataController : EquipWeaponCharacterDataControllerExistExGen<EquipWeaponUnmanagedUserCharacterDataController, UserCharacterDataWrapper>
	{
		/// <summary>
		/// 武器データ
		/// </summary>
		protected UserWeaponData weaponData;

		public EquipWeaponUnmanagedUserCharacterDataController() : base(eCharacterDataControllerType.UnmanagedUserCharacterData)
		{
		}
		// 特別に拡張されたnewによる顕在化メソッド
		public EquipWeaponUnmanagedUserCharacterDataController Setup(UserCharacterData userCharacterData, UserWeaponData userWeaponData = null)
		{
			// The indices are -1 because the member belongs to no stored party slot.
			SetupBase(-1, -1);
			return Apply(userCharacterData, userWeaponData);
		}

		/// <summary>
		/// 初期化を行う
		/// </summary>
		/// <param name="userCharacterData"></param>
		/// <param name="userWeaponData"></param>
		/// <returns></returns>
		private EquipWeaponUnmanagedUserCharacterDataController Apply(UserCharacterData userCharacterData, UserWeaponData userWeaponData)
		{
			// A new wrapper is made on each Setup, so the stored wrapper is replaced rather than
			// updated.
			ApplyCharacterDataEx(new UserCharacterDataWrapper(userCharacterData));
			// Null is allowed and means no weapon; every weapon getter then reports -1, and
			// GetWeaponId falls back to the class default.
			weaponData = userWeaponData;
			return ApplyBase(-1, -1) as EquipWeaponUnmanagedUserCharacterDataController;
		}

		protected override EquipWeaponPartyMemberController ApplyBase(int in_partyIndex, int in_partySlotIndex)
		{
			return this;
		}

		/// <summary>
		/// 武器データを取得
		/// </summary>
		public UserWeaponData GetWeaponData()
		{
			return weaponData;
		}

		/// <summary>
		/// 武器のIDを取得（未装備時は-1）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponIdNaked()
		{
			int weaponId = -1;
			if(this.weaponData != null)
			{
				// Example: a weapon whose Param.WeaponID is 42 gives 42 both here and in
				// GetWeaponId; with no weapon the two differ, giving -1 here and the default
				// weapon's id there.
				weaponId = this.weaponData.Param.WeaponID;
			}
			return weaponId;
		}

		/// <summary>
		/// 武器スキルIDを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponSkillID()
		{
			int weaponSkillId = -1;
			if(this.weaponData != null)
			{
				weaponSkillId = this.weaponData.Param.SkillLearnData.SkillID;
			}
			return weaponSkillId;
		}

		/// <summary>
		/// 武器スキルExpTableIDを取得（未装備時は-1）
		/// </summary>
		/// <returns></returns>
		public override sbyte GetWeaponSkillExpTableID()
		{
			sbyte expTableId = -1;
			if(this.weaponData != null)
			{
				expTableId = this.weaponData.Param.SkillLearnData.ExpTableID;
			}
			return expTableId;
		}

		/// <summary>
		/// 武器レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponLv()
		{
			int weaponLv = -1;
			if(this.weaponData != null)
			{
				weaponLv = this.weaponData.Param.Lv;
			}
			return weaponLv;
		}

		/// <summary>
		/// 武器最大レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponMaxLv()
		{
			int weaponMaxLv = -1;
			if(this.weaponData != null)
			{
				weaponMaxLv = this.weaponData.Param.MaxLv;
			}
			return weaponMaxLv;
		}

		/// <summary>
		/// 武器経験値を取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public override long GetWeaponExp()
		{
			// Returns -1 when Setup was given no weapon. The same holds for
			// the two skill-level getters below.
			long weaponCurrentExp = -1;
			if(this.weaponData != null)
			{
				weaponCurrentExp = this.weaponData.Param.Exp;
			}
			return weaponCurrentExp;
		}

		/// <summary>
		/// 武器スキルレベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponSkillLv()
		{
			int weaponSkillLv = -1;
			if(this.weaponData != null)
			{
				weaponSkillLv = this.weaponData.Param.SkillLearnData.SkillLv;
			}
			return weaponSkillLv;
		}
		
		/// <summary>
		/// 武器スキル最大レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponSkillMaxLv()
		{
			int weaponSkillMaxLv = -1;
			if(this.weaponData != null)
			{
				weaponSkillMaxLv = this.weaponData.Param.SkillLearnData.SkillMaxLv;
			}
			return weaponSkillMaxLv;
		}

		/// <summary>
		/// 装備武器由来のキャラ素の能力値（スキル込みしてない）を取得
		/// </summary>
		public override EditUtility.OutputCharaParam GetWeaponParam()
		{
			// Passes the stored weapon, null included, so stats come from the weapon data rather
			// than from a display id and level.
			return EditUtility.CalcWeaponParam(this.weaponData);
		}
	}
}
