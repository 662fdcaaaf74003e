/*
 * Adds equipped-weapon queries to the character controller: subclasses report raw weapon fields,
 * and the shared methods build the display id, cost and stats from them. The raw id uses -1 for no
 * weapon, and GetWeaponId replaces that with the class's default weapon so that weapon list
 * lookups still find an entry.
 */
namespace Star
{
	/// <summary>
	/// 扱っている対象がキャラクターと武器を持っているタイプ
	/// </summary>
	public abstract class EquipWeaponCharacterDataController : CharacterDataController
	{
		/// <summary>
		/// 武器のIDを取得（未装備時は-1）
		/// </summary>
		public abstract int GetWeaponIdNaked();

		/// <summary>
		/// 武器スキルIDを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public abstract int GetWeaponSkillID();

		/// <summary>
		/// 武器スキルExpTableIDを取得（未装備時は-1）
		/// </summary>
		public abstract sbyte GetWeaponSkillExpTableID();

		/// <summary>
		/// 武器レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public abstract int GetWeaponLv();

		/// <summary>
		/// 武器最大レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public abstract int GetWeaponMaxLv();

		/// <summary>
		/// 武器経験値を取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public abstract long GetWeaponExp();

		/// <summary>
		/// 武器スキルレベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public abstract int GetWeaponSkillLv();

		/// <summary>
		/// 武器スキル最大レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public abstract int GetWeaponSkillMaxLv();

		public EquipWeaponCharacterDataController(eCharacterDataControllerType in_type) : base(in_type)
		{
		}

		/// <summary>
		/// 表示目的で武器のIDを取得（未装備時はベース武器のデフォルトID）
		/// </summary>
		public virtual int GetWeaponId()
		{
			int wid = this.GetWeaponIdNaked();
			// Example: with no weapon the raw id is -1, so the character list entry for GetCharaId
			// gives the class, and a fresh WeaponParam filled with that class's defaults supplies
			// the id.
			if(wid <= -1)
			{
				CharacterListDB_Param list = CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, this.GetCharaId());
				WeaponParam defWeaponParam = new WeaponParam();
				CharacterUtility.SetupDefaultWeaponParam(defWeaponParam, (eClassType)list.m_Class);
				wid = defWeaponParam.WeaponID;
			}
			return wid;
		}

		/// <summary>
		/// 武器コスト
		/// </summary>
		public int GetWeaponCost()
		{
			// Uses the raw id, so the -1 of an empty slot reaches the cost helper instead of the
			// default weapon's id.
			return EditUtility.CalcWeaponCostFromIDs(GetWeaponIdNaked());
		}

		/// <summary>
		/// 装備武器を武器マスタから
		/// </summary>
		public WeaponListDB_Param GetWeaponListDBParam()
		{
			return WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, this.GetWeaponId());
		}

		/// <summary>
		/// コスト
		/// </summary>
		public override int GetCost()
		{
			// Party totals call this, so each counted member contributes its character cost plus
			// its weapon cost.
			return(this.GetCharaCost() + this.GetWeaponCost());
		}

		/// <summary>
		/// 装備武器由来のキャラ素の能力値（スキル込みしてない）を取得
		/// </summary>
		public virtual EditUtility.OutputCharaParam GetWeaponParam()
		{
			return EditUtility.CalcWeaponParam(this.GetWeaponId(), this.GetWeaponLv());
		}
	}
}
