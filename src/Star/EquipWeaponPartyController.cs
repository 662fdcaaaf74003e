namespace Star
{
	/// <summary>
	/// パーティに属しているキャラクターが持ちうる武器情報を集約したパーティコントローラ
	/// </summary>
	public class EquipWeaponPartyController
	{
		/// <summary>
		/// パーティメンバー
		/// </summary>
		protected EquipWeaponPartyMemberController[] partyMembers;

		/// <summary>
		/// 操作対象
		/// メソッドの隠蔽に使用
		/// </summary>
		protected eCharacterDataControllerType m_MemberType;

		/// <summary>
		/// 外部からのアクセスを禁止する
		/// </summary>
		protected int m_PartyIndex;

		/// <summary>
		/// 管理されるパーティID
		/// </summary>
		protected long m_MngID;

		/// <summary>
		/// パーティ名
		/// </summary>
		protected string m_Name;

		public EquipWeaponPartyController(eCharacterDataControllerType memberType)
		{
			m_MemberType = memberType;
		}

		/// <summary>
		/// パーティのインデックスをステートメントに保持させる逃げメソッド
		/// </summary>
		/// <param name="partyIndex"></param>
		/// <returns></returns>
		protected virtual EquipWeaponPartyController SetupBase(int partyIndex)
		{
			m_PartyIndex = partyIndex;
			return this;
		}

		/// <summary>
		/// 操作対象の種類を取得
		/// </summary>
		public eCharacterDataControllerType GetMemberType()
		{
			return m_MemberType;
		}

		/// <summary>
		/// 生成目安数を求める
		/// </summary>
		/// <returns></returns>
		public int HowManyPartyMemberAll()
		{
			// Throws if no Setup has filled partyMembers yet.
			return partyMembers.Length;
		}

		/// <summary>
		/// 格納可能キャラクター数（サポートの場合は解放数）
		/// </summary>
		/// <returns></returns>
		public virtual int HowManyPartyMemberEnable()
		{
			// -1 means the base class has no notion of unlocked slots.
			return -1;
		}

		/// <summary>
		/// 管理IDを取得
		/// </summary>
		/// <returns></returns>
		public long GetMngId()
		{
			return m_MngID;
		}

		/// <summary>
		/// パーティのインデックスを取得
		/// </summary>
		public int GetPartyIndex()
		{
			return m_PartyIndex;
		}


		/// <summary>
		/// パーティ名を取得
		/// </summary>
		/// <returns></returns>
		public string GetPartyName()
		{
			return m_Name;
		}

		/// <summary>
		/// セットアップされたキャラコスト。
		/// (乱数発生器的な扱いを望む場合は、EditSceneの関数を経由すること)
		/// </summary>
		public virtual int GetPartyCost()
		{
			int cost = 0;

			for (int i = 0; i < partyMembers.Length; i++)
			{
				EquipWeaponPartyMemberController member = partyMembers[i];
				// Slots that were never filled are skipped, so a partly built party still totals.
				if(member != null)
				{
					cost += member.GetCost();
				}
			}

			return cost;
		}

		/// <summary>
		/// パーティメンバーを取得
		/// </summary>
		public EquipWeaponPartyMemberController GetMember(int index)
		{
			if(index < 0)
			{
				return null;
			}
			// Only negative indices are caught; an index past the end throws.
			return this.partyMembers[index];
		}

		/// <summary>
		/// パーティ名を変更する
		/// </summary>
		/// <param name="partyName"></param>
		public void SetPartyName(string partyName)
		{
			this.m_Name = partyName;
		}
	}
}
