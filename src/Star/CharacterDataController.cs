/*
 * Reads one character's data for display and editing through a single abstract source,
 * GetDataBaseInternal, which each subclass supplies from its own stored wrapper. Every getter asks
 * that source again on each call, so a subclass that swaps its wrapper changes all later results.
 * The controller type is fixed at construction and describes the kind of controller, while whether
 * a character is actually present is judged from the wrapper's data type.
 */
namespace Star
{
	public abstract class CharacterDataController
	{
		/// <summary>
		/// Set once by the constructor and read back through GetCharacterDataControllerType; party
		/// code compares it, for example when deciding whether a battle party gets a support slot.
		/// </summary>
		protected eCharacterDataControllerType memberType;

		protected abstract CharacterDataWrapperBase GetDataBaseInternal();

		public CharacterDataController(eCharacterDataControllerType in_type)
		{
			this.memberType = in_type;
		}

		/// <summary>
		/// 引数のインスタンスがキャラクターデータを保持しているかを調べる
		/// </summary>
		public static bool IsExistCharacterStatic(CharacterDataController cdc)
		{
			// A null controller is treated as Empty, so the answer is false without touching any
			// wrapper; a non-null controller asks its wrapper for the data type.
			return(IsExistCharacterStatic((cdc != null)?(cdc.GetCharacterDataType()):(eCharacterDataType.Empty)));
		}

		/// <summary>
		/// 引数の種類がキャラクターデータを保持しているかを調べる
		/// </summary>
		public static bool IsExistCharacterStatic(eCharacterDataType characterDataType)
		{
			// Exactly these three types mean no character: Empty and Lock slots and gacha detail
			// message entries. Every other data type, including user and support data, counts as
			// present.
			return(
				characterDataType != eCharacterDataType.Empty				&&
				characterDataType != eCharacterDataType.Lock				&&
				characterDataType != eCharacterDataType.GachaDetailMessage	);
		}

		/// <summary>
		/// コントローラの種類を取得
		/// </summary>
		public eCharacterDataControllerType GetCharacterDataControllerType()
		{
			return this.memberType;
		}

		/// <summary>
		/// 操作対象の種類を取得
		/// </summary>
		public eCharacterDataType GetCharacterDataType()
		{
			// Unlike the skill getters below, this and the other plain getters dereference the
			// wrapper without a null check, so they need a subclass that has already stored one.
			return this.GetDataBaseInternal().GetCharacterDataType();
		}

		/// <summary>
		/// キャラクターデータを保持しているかを調べる
		/// </summary>
		public bool IsExistCharacter()
		{
			return(IsExistCharacterStatic(this.GetCharacterDataType()));
		}

		/// <summary>
		/// 操作対象を取得
		/// </summary>
		public CharacterDataWrapperBase GetData()
		{
			return this.GetDataBaseInternal();
		}

		/// <summary>
		/// 操作対象のマネージドIDを取得
		/// </summary>
		public long GetCharaMngId()
		{
			return this.GetDataBaseInternal().GetMngId();
		}

		/// <summary>
		/// キャラクターIDを取得
		/// </summary>
		public int GetCharaId()
		{
			return this.GetDataBaseInternal().GetCharaId();
		}

		/// <summary>
		/// キャラクター称号を取得
		/// </summary>
		public eTitleType GetCharaTitleType()
		{
			return this.GetDataBaseInternal().GetCharaTitleType();
		}

		/// <summary>
		/// キャラクター名種別の取得
		/// </summary>
		public eCharaNamedType GetCharaNamedType()
		{
			return this.GetDataBaseInternal().GetCharaNamedType();
		}

		/// <summary>
		/// キャラクタークラスを取得
		/// </summary>
		public eClassType GetClassType()
		{
			return this.GetDataBaseInternal().GetClassType();
		}

		/// <summary>
		/// キャラクター属性を取得
		/// </summary>
		public eElementType GetCharaElementType()
		{
			return this.GetDataBaseInternal().GetElementType();
		}

		/// <summary>
		/// キャラクターレア度を取得
		/// </summary>
		public eRare GetRarity()
		{
			return this.GetDataBaseInternal().GetRarity();
		}

		/// <summary>
		/// キャラクターコストを取得
		/// </summary>
		public int GetCharaCost()
		{
			return this.GetDataBaseInternal().GetCost();
		}

		/// <summary>
		/// 現在レベル
		/// </summary>
		public int GetCharaLv()
		{
			return this.GetDataBaseInternal().GetLv();
		}

		/// <summary>
		/// 最大レベル
		/// </summary>
		public int GetCharaMaxLv()
		{
			return this.GetDataBaseInternal().GetMaxLv();
		}

		public int GetCharaLimitBreak()
		{
			return this.GetDataBaseInternal().GetLimitBreak();
		}

		/// <summary>
		/// 現在取得経験値
		/// </summary>
		public long GetCharaExp()
		{
			return this.GetDataBaseInternal().GetExp();
		}

		/// <summary>
		/// 次のレベルまでに必要な経験値
		/// </summary>
		public virtual long GetCharaNowExp()
		{
			// Virtual so a subclass can report a different experience figure; the base version
			// only forwards to the wrapper.
			return this.GetDataBaseInternal().GetNowExp();
		}

		/// <summary>
		/// 現在のレベルキャップ（余剰分はふくまない）
		/// </summary>
		public virtual long GetCharaNowMaxExp()
		{
			return this.GetDataBaseInternal().GetNowMaxExp();
		}

		/// <summary>
		/// 絆Lv
		/// </summary>
		public int GetFriendship()
		{
			return this.GetDataBaseInternal().GetFriendship();
		}

		/// <summary>
		/// 絆Lvの最大値
		/// </summary>
		public int GetFriendshipMax()
		{
			return this.GetDataBaseInternal().GetFriendshipMax();
		}

		/// <summary>
		/// 絆Lv経験値
		/// </summary>
		/// <returns></returns>
		public long GetFriendshipExp()
		{
			return this.GetDataBaseInternal().GetFriendshipExp();
		}

		/// <summary>
		/// ユニークスキル設定データ
		/// </summary>
		public SkillLearnData GetUniqueSkillLearnData()
		{
			// The skill getters accept a missing wrapper and fall back to neutral values: null
			// learn data, level 1, zero slots, or an empty level array.
			if(this.GetDataBaseInternal() == null)
			{
				return null;
			}

			return this.GetDataBaseInternal().GetUniqueSkillLearnData();
		}

		/// <summary>
		/// ユニークスキルレベル
		/// </summary>
		public int GetUniqueSkillLv()
		{
			if(this.GetDataBaseInternal() == null)
			{
				return 1;
			}

			return this.GetDataBaseInternal().GetUniqueSkillLv();
		}

		/// <summary>
		/// ユニークスキル最大レベル
		/// </summary>
		public int GetUniqueSkillMaxLv()
		{
			if(this.GetDataBaseInternal() == null)
			{
				return 1;
			}

			return this.GetDataBaseInternal().GetUniqueSkillMaxLv();
		}

		/// <summary>
		/// クラススキルスロットの個数を取得
		/// </summary>
		public int GetClassSkillsCount()
		{
			if(this.GetDataBaseInternal() == null)
			{
				return 0;
			}

			return this.GetDataBaseInternal().GetClassSkillsCount();
		}

		/// <summary>
		/// クラススキル設定データ
		/// </summary>
		public SkillLearnData GetClassSkillLearnData(int index)
		{
			if(this.GetDataBaseInternal() == null)
			{
				return null;
			}

			return this.GetDataBaseInternal().GetClassSkillLearnData(index);
		}

		/// <summary>
		/// クラススキルレベルリストを取得
		/// </summary>
		public int[] GetClassSkillLevels()
		{
			if(this.GetDataBaseInternal() == null)
			{
				// A fresh empty array rather than null, so callers can loop over the result
				// without a check.
				return new int[0];
			}

			return this.GetDataBaseInternal().GetClassSkillLevels();
		}

		/// <summary>
		/// クラススキルレベルを取得
		/// </summary>
		public int GetClassSkillLevel(int index)
		{
			if(this.GetDataBaseInternal() == null)
			{
				return 1;
			}

			return this.GetDataBaseInternal().GetClassSkillLevel(index);
		}

		/// <summary>
		/// コスト
		/// </summary>
		public virtual int GetCost()
		{
			// Virtual so weapon-carrying controllers can add the equipped weapon's cost; here it
			// is the character's cost alone.
			return(this.GetCharaCost());
		}

		/// <summary>
		/// UI表示に必要なキャラクターパラメータを取得
		/// </summary>
		public EditUtility.OutputCharaParam GetCharaParamLvOnly()
		{
			return this.GetDataBaseInternal().GetCharaParamLvOnly();
		}

	}
}
