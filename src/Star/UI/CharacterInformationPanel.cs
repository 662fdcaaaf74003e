/*
 * Drives one character-information panel by passing character data to a set of optional
 * sub-widgets assigned in the Inspector: title image, name bar, character view, level/exp/stat
 * state, friendship, skill list, profile text, voice name, voice list and generic text fields. The
 * entry points are Setup, ApplyAll, ApplyCharaDetail, SetUserCharacterData and SetUserSupportData.
 * They take user, support or controller data, look up master data through the
 * GameSystem.Inst.DbMng and GameSystem.Inst.UserDataMng singletons, and compute stats with
 * EditUtility.CalcCharaParam. The narrow setters they call forward to one widget each and do
 * nothing when that widget is not assigned. Call Setup before applying data and Destroy when the
 * panel is torn down.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// Each public setter is a thin pass-through guarded by a null check on its widget, so a prefab
	/// that leaves a slot empty simply skips that part of the display instead of throwing.
	/// </summary>
	public class CharacterInformationPanel : MonoBehaviour
	{
		/// <summary>
		/// Title banner image; SetTitleImage resolves a title type and has it prepare and show
		/// itself.
		/// </summary>
		[SerializeField]
		private TitleImage m_TitleImage;

		/// <summary>
		/// Name bar showing the character name, class, element, rarity stars and cost.
		/// </summary>
		[SerializeField]
		private Edit.SelectedCharaInfoTitle m_InfoTitle;

		[SerializeField]
		[Tooltip("SelectedCharaInfoCharacterViewControllerに結合.以後使用禁止.")]
		private BustImage m_BustImage;

		/// <summary>
		/// Character view that loads the model, illustration, bust or icon and plays the in/out
		/// animations; all RequestLoad*, Play* and view-state calls go through it.
		/// </summary>
		[SerializeField]
		private Edit.SelectedCharaInfoCharacterViewController m_CharaViewController;

		/// <summary>
		/// State block holding level, limit break icons, exp gauge, stats, cost, weapon icon and
		/// its own titled text fields; most setters in this class forward here.
		/// </summary>
		[SerializeField]
		private Edit.SelectedCharaInfoState m_InfoState;

		/// <summary>
		/// Friendship display; exposed directly through GetFriendship so callers set it themselves.
		/// </summary>
		[SerializeField]
		private Edit.SelectedCharaInfoFriendship m_Friendship;

		/// <summary>
		/// Detail list grouped by eSkillInfoGroupType (unique skill, general skills, weapon,
		/// schedule drop state); ApplySkill and SetDetailInfoGroupActive forward here.
		/// </summary>
		[SerializeField]
		private Edit.SelectedCharaInfoDetailInfoList m_SkillList;

		[SerializeField]
		private SelectedCharaInfoProfileMessageField m_ProfileMessage;

		[SerializeField]
		private SelectedCharaInfoCharacterVoiceNameField m_CharacterVoiceName;

		[SerializeField]
		private Edit.SelectedCharaInfoVoiceList m_VoiceList;

		/// <summary>
		/// Panel-level titled text fields addressed by index; separate from the titled fields
		/// inside m_InfoState that SetStateHaveTitleField* writes to.
		/// </summary>
		[SerializeField]
		[Tooltip("汎用テキスト出力領域.")]
		private SelectedCharaInfoHaveTitleTextField[] m_HaveTitleTextFields;

		/// <summary>
		/// Set by OnDirtyResource and ResetDirtyFlag; this class only writes it, and it is
		/// protected so derived classes can read it.
		/// </summary>
		protected bool m_IsDirtyResource = true;

		/// <summary>
		/// Set by OnDirtyParameter and ResetDirtyFlag; like m_IsDirtyResource, only written here.
		/// </summary>
		protected bool m_IsDirtyParameter = true;

		/// <summary>
		/// ユーザのキャラクターデータを各セットアップします.
		/// </summary>
		/// <param name="userCharaData">ユーザのキャラクターデータ.</param>
		public virtual void Setup(UserCharacterData userCharaData)
		{
			// Widgets are set up first, then filled, so the data setters act on initialized
			// widgets.
			this.Setup();

			this.SetUserCharacterData(userCharaData);
		}

		/// <summary>
		/// 各セットアップを行います.
		/// </summary>
		public virtual void Setup()
		{
			// Each widget is set up only when assigned; the order here matches the order Destroy
			// tears them down.
			if (m_TitleImage != null)
			{
				m_TitleImage.Setup();
			}

			if (m_InfoTitle != null)
			{
				m_InfoTitle.Setup();
			}

			if (m_BustImage != null)
			{
			}

			if (m_CharaViewController != null)
			{
				m_CharaViewController.Setup();
			}

			if (m_InfoState != null)
			{
				m_InfoState.Setup();
			}

			if (m_Friendship != null)
			{
				m_Friendship.Setup();
			}

			if (m_SkillList != null)
			{
				m_SkillList.Setup();
			}

			// These three checks use UnityEngine.Object's implicit bool conversion, which is false
			// both for an unassigned field and for a destroyed object, matching the != null checks
			// above under Unity's overloaded equality.
			if (m_ProfileMessage)
			{
				m_ProfileMessage.Setup();
			}

			if (m_CharacterVoiceName)
			{
				m_CharacterVoiceName.Setup();
			}

			if (m_VoiceList)
			{
				m_VoiceList.Setup();
			}

			// ResetDirtyFlag is virtual, so a derived panel can change what happens to the flags
			// at the end of Setup.
			ResetDirtyFlag();
		}

		/// <summary>
		/// 終了.
		/// </summary>
		public virtual void Destroy()
		{

			// Calls Destroy on every assigned widget, including m_BustImage, which Setup leaves
			// alone.
			if (m_TitleImage != null)
			{
				m_TitleImage.Destroy();
			}

			if (m_InfoTitle != null)
			{
				m_InfoTitle.Destroy();
			}

			if (m_BustImage != null)
			{
				m_BustImage.Destroy();
			}

			if (m_CharaViewController != null)
			{
				m_CharaViewController.Destroy();
			}

			if (m_InfoState != null)
			{
				m_InfoState.Destroy();
			}

			if (m_Friendship != null)
			{
				m_Friendship.Destroy();
			}

			if (m_SkillList != null)
			{
				m_SkillList.Destroy();
			}

			if (m_ProfileMessage)
			{
				m_ProfileMessage.Destroy();
			}

			if (m_CharacterVoiceName)
			{
				m_CharacterVoiceName.Destroy();
			}

			if (m_VoiceList)
			{
				m_VoiceList.Destroy();
			}
		}

		/// <summary>
		/// アセットのロードを要求します.
		/// ※ガードがかかっています.
		/// </summary>
		public void OnDirtyResource()
		{
			// Only raises the flag; no load is started here.
			m_IsDirtyResource = true;
		}

		/// <summary>
		/// アセットのロードを要求します.
		/// ※ガードがかかっています.
		/// </summary>
		public void OnDirtyParameter()
		{
			// Only raises the flag; no stat recalculation is started here.
			m_IsDirtyParameter = true;
		}

		/// <summary>
		/// ダーティーフラグのリセットを行います
		/// </summary>
		protected virtual void ResetDirtyFlag()
		{
			// Both flags end up true after this call, the same state they start with.
			m_IsDirtyResource = true;
			m_IsDirtyParameter = true;
		}

		/// <summary>
		/// 全ての項目を適用します.
		/// ※公開メソッド以外から使用禁止.
		/// </summary>
		/// <param name="userCharaData">ユーザのキャラクターデータ</param>
		public virtual void ApplyAll(UserCharacterData userCharaData)
		{
			// Fills the same widgets as SetUserCharacterData(UserCharacterData) with the same
			// inputs: title image, name bar, limit break, level, exp gauge, stats and cost.
			long charaMngId = userCharaData.MngID;


			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
			// The title image is chosen from the user's named-type record, via
			// NamedListDB.GetTitleType on its NamedType.
			UserNamedData namedData = userDataMng.GetUserNamedData(userCharaData.Param.NamedType);
			// With no weapon passed, CalcCharaParam computes stats without any weapon
			// contribution.
			UserWeaponData weaponData = null;

			DatabaseManager dbMng = GameSystem.Inst.DbMng;

			this.SetTitleImage(dbMng.NamedListDB.GetTitleType(namedData.NamedType));

			this.SetCharaInfoTitle(userCharaData.Param.CharaID);

			// charaParam is computed once and feeds both the exp gauge and the stat display.
			EditUtility.OutputCharaParam charaParam = EditUtility.CalcCharaParam(userCharaData, namedData, weaponData);

			//限界突破の設定を行います.
			this.SetBeforeLimitBreakIconValue(userCharaData.Param.LimitBreak);
			//限界突破の適用を行います.
			this.SetAfterLimitBreakIconValue(userCharaData.Param.LimitBreak);

			// Before and after receive the same level and limit break values, so the panel shows
			// the current values with no change between them.
			this.SetBeforeLevel(userCharaData.Param.Lv, userCharaData.Param.MaxLv);

			this.SetAfterLevel(userCharaData.Param.Lv, userCharaData.Param.MaxLv);

			// The raw user data is wrapped in an unmanaged controller because this SetExpData
			// overload takes a controller plus precomputed parameters.
			this.SetExpData(new EquipWeaponUnmanagedUserCharacterDataController().Setup(userCharaData), charaParam);

			this.ApplyState(charaParam);

			this.SetCost(userCharaData.Param.Cost);

			// The weapon cost is passed as zero, so the title shows the character cost only.
			this.SetCharaInfoTitleCost(userCharaData.Param.Cost, 0);
		}

		/// <summary>
		/// 全ての項目を適用します.
		/// ※公開メソッド以外から使用禁止.
		/// </summary>
		/// <param name="supportData">サポートユーザのキャラクターデータ</param>
		public virtual void ApplyAll(UserSupportData supportData)
		{

			// Support data is wrapped in a controller once and reused for both the exp gauge and
			// the stat display.
			EquipWeaponUnmanagedSupportPartyMemberController mcdc = new EquipWeaponUnmanagedSupportPartyMemberController().Setup(supportData);

			DatabaseManager dbMng = GameSystem.Inst.DbMng;
			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
			// Support data carries only a CharaID, so the named type comes from the character
			// master record and is then used to fetch the user's named-type data.
			CharacterListDB_Param charaParam = dbMng.CharaListDB.GetParam(supportData.CharaID);
			UserNamedData namedData = userDataMng.GetUserNamedData((eCharaNamedType)charaParam.m_NamedType);
			
			this.SetTitleImage(dbMng.NamedListDB.GetTitleType(namedData.NamedType));

			// The name bar is filled straight from the master record already in hand, skipping a
			// second CharaListDB lookup.
			this.SetCharaInfoTitleForCharacterListDBParam(charaParam);

			this.SetBeforeLimitBreakIconValue(supportData.LimitBreak);
			//限界突破の適用を行います.
			this.SetAfterLimitBreakIconValue(supportData.LimitBreak);

			this.SetBeforeLevel(supportData.Lv, supportData.MaxLv);

			this.SetAfterLevel(supportData.Lv, supportData.MaxLv);

			this.SetExpData(mcdc);

			this.ApplyState(mcdc);

			// Cost comes from the character master data, not from the support record.
			this.SetCost(charaParam.m_Cost);

			// The title cost pairs the character's master cost with the cost from the WeaponListDB
			// record for the support's WeaponID.
			this.SetCharaInfoTitleCost(charaParam.m_Cost, (GameSystem.Inst.DbMng.WeaponListDB.GetParam(supportData.WeaponID)).m_Cost);
		}


		/// <summary>
		/// 詳細情報の適用を行います.
		/// ※公開メソッド以外から使用禁止.
		/// </summary>
		/// <param name="charaMngId"></param>
		[System.Obsolete]
		public virtual void ApplyCharaDetail(long charaMngId)
		{
			// The character is looked up by management id; if none exists, cdc.Param is
			// dereferenced on a null reference at the next lookup.
			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
			UserCharacterData userCharaData = userDataMng.GetUserCharaData(charaMngId);

			UserCharacterData cdc = userCharaData;
			CharacterListDB_Param charaParam = GameSystem.Inst.DbMng.CharaListDB.GetParam(cdc.Param.CharaID);
			UserNamedData namedData = userDataMng.GetUserNamedData(cdc.Param.NamedType);
			// The named master record is found from the character master's named type and supplies
			// the friendship table id, profile text and voice-actor text used below.
			NamedListDB_Param namedParam = GameSystem.Inst.DbMng.NamedListDB.GetParam((eCharaNamedType)charaParam.m_NamedType);
			NamedFriendshipExpDB namedFriendshipDB = GameSystem.Inst.DbMng.NamedFriendshipExpDB;

			//キャラ名のタイトルバー出力.
			this.SetCharaInfoTitle(cdc.Param.CharaID);

			//限界突破の設定を行います.
			this.SetBeforeLimitBreakIconValue(userCharaData.Param.LimitBreak);
			//限界突破の適用を行います.
			this.SetAfterLimitBreakIconValue(userCharaData.Param.LimitBreak);
			//レベルの設定を行います.
			this.SetBeforeLevel(cdc.Param.Lv, cdc.Param.MaxLv);
			//経験値ゲージを設定.
			this.SetExpData(cdc);


			//現在の能力値を設定.
			this.ApplyState(cdc);

			// Friendship level and exp come from the user's named data, and the exp table comes
			// from the named master record.
			this.GetFriendship().SetFriendship(namedData.FriendShip, namedData.FriendShipExp, namedParam.m_FriendshipTableID);

			this.ApplySkillDataAll(cdc);
			// The weapon group is always hidden on this path; the controller overload shows or
			// hides it by controller type.
			this.SetDetailInfoGroupActive(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.Weapon, false);

			this.SetTitleImage(charaParam.m_CharaID);

			this.SetProfileMessageFieldText(namedParam.m_ProfileText);

			this.SetCharacterVoiceNameFieldText(namedParam.m_CVText);

			// ここでセリフを送る
			this.SetVoiceListItems(namedData.NamedType, namedData.FriendShip);

			//キャラコスト
			this.SetCharaInfoTitleCost(userCharaData.Param.Cost, 0);

			// Only the illustration is requested, by management id, and it is shown automatically
			// once loaded.
			this.RequestLoadCharacterViewCharacterIllustOnly(userCharaData.MngID, true);
		}

		/// <summary>
		/// 詳細情報の適用を行います.
		/// </summary>
		/// <param name="cdc">パーティメンバ.</param>
		public void ApplyCharaDetail(EquipWeaponCharacterDataController cdc)
		{
			// The named master record supplies the profile text and voice-actor text set further
			// down.
			NamedListDB_Param namedParam = GameSystem.Inst.DbMng.NamedListDB.GetParam(cdc.GetCharaNamedType());

			//キャラ名のタイトルバー出力.
			this.SetCharaInfoTitle(cdc.GetCharaId());


			//限界突破の設定を行います.
			this.SetBeforeLimitBreakIconValue(cdc.GetData().GetLimitBreak());
			//限界突破の適用を行います.
			this.SetAfterLimitBreakIconValue(cdc.GetData().GetLimitBreak());
			//レベルの設定を行います.
			this.SetBeforeLevel(cdc.GetCharaLv(), cdc.GetCharaMaxLv());
			//経験値ゲージを設定.
			this.SetExpData(cdc);


			//現在の能力値を設定.
			this.ApplyState(cdc);

			// The friendship widget reads everything it needs from the controller itself.
			this.GetFriendship().SetFriendship(cdc);

			this.ApplySkillDataAll(cdc);
			// Unmanaged user character data has no weapon detail to show, so the weapon group is
			// hidden for it and shown for every other controller type.
			if (cdc.GetCharacterDataControllerType() == eCharacterDataControllerType.UnmanagedUserCharacterData)
			{
				this.SetDetailInfoGroupActive(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.Weapon, false);
			}
			else
			{
				this.SetDetailInfoGroupActive(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.Weapon, true);
			}

			this.SetTitleImage(cdc.GetCharaId());

			this.SetProfileMessageFieldText(namedParam.m_ProfileText);

			this.SetCharacterVoiceNameFieldText(namedParam.m_CVText);

			// ここでセリフを送る
			this.SetVoiceListItems(cdc.GetCharaNamedType(), cdc.GetFriendship());

			//キャラコスト
			this.SetCharaInfoTitleCost(cdc);

			// With an EquipWeaponCharacterDataController argument, C# picks the
			// EquipWeaponCharacterDataController overload over the CharacterDataController one.
			this.RequestLoadCharacterViewCharacterIllustOnly(cdc, true);
		}

		/// <summary>
		/// ステータス情報のみ個別に上書き.
		/// </summary>
		/// <param name="partyMember"></param>
		public virtual void ApplyCharaDetailStateDetail(EquipWeaponCharacterDataController partyMember)
		{
			// The single-argument ApplyState writes the current stats first; the before/after
			// comparison is applied after it.
			this.ApplyState(partyMember);
			this.ApplyStateBeforeAfterFromPartyMember(partyMember);
		}

		/// <summary>
		/// キャラクター情報のセットを行います
		/// </summary>
		/// <param name="cdc">キャラクター情報コントローラ</param>
		public virtual void SetUserCharacterData(EquipWeaponCharacterDataController cdc)
		{
			DatabaseManager dbMng = GameSystem.Inst.DbMng;

			// The title type is read from the controller, with no master data lookup.
			this.SetTitleImage(cdc.GetCharaTitleType());

			this.SetCharaInfoTitle(cdc.GetCharaId());

			// The three true flags are passed unchanged to CalcCharaParam, and the result feeds
			// both the exp gauge and the stat display.
			EditUtility.OutputCharaParam charaParam = EditUtility.CalcCharaParam(cdc, true, true, true);

			//限界突破の設定を行います.
			this.SetBeforeLimitBreakIconValue(cdc.GetCharaLimitBreak());
			//限界突破の適用を行います.
			this.SetAfterLimitBreakIconValue(cdc.GetCharaLimitBreak());

			this.SetBeforeLevel(cdc.GetCharaLv(), cdc.GetCharaMaxLv());

			this.SetAfterLevel(cdc.GetCharaLv(), cdc.GetCharaMaxLv());

			this.SetExpData(cdc, charaParam);

			this.ApplyState(charaParam);

			// The state block receives GetCost() while the name bar receives GetCharaCost() with a
			// zero weapon cost, so the two displays can show different values.
			this.SetCost(cdc.GetCost());

			this.SetCharaInfoTitleCost(cdc.GetCharaCost(), 0);
		}

		/// <summary>
		/// ユーザのキャラクターデータをセットします.
		/// </summary>
		/// <param name="userCharaData">ユーザのキャラクターデータ.</param>
		public virtual void SetUserCharacterData(UserCharacterData userCharaData)
		{
			// Same sequence as ApplyAll(UserCharacterData): title image from named data, name bar
			// from CharaID, and stats computed without a weapon.
			long charaMngId = userCharaData.MngID;


			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
			UserNamedData namedData = userDataMng.GetUserNamedData(userCharaData.Param.NamedType);
			UserWeaponData weaponData = null;

			DatabaseManager dbMng = GameSystem.Inst.DbMng;

			this.SetTitleImage(dbMng.NamedListDB.GetTitleType(namedData.NamedType));

			this.SetCharaInfoTitle(userCharaData.Param.CharaID);

			EditUtility.OutputCharaParam charaParam = EditUtility.CalcCharaParam(userCharaData, namedData, weaponData);

			//限界突破の設定を行います.
			this.SetBeforeLimitBreakIconValue(userCharaData.Param.LimitBreak);
			//限界突破の適用を行います.
			this.SetAfterLimitBreakIconValue(userCharaData.Param.LimitBreak);

			this.SetBeforeLevel(userCharaData.Param.Lv, userCharaData.Param.MaxLv);

			this.SetAfterLevel(userCharaData.Param.Lv, userCharaData.Param.MaxLv);

			// The raw data is wrapped in an unmanaged controller only for the exp gauge; the stats
			// use the precomputed charaParam.
			this.SetExpData(new EquipWeaponUnmanagedUserCharacterDataController().Setup(userCharaData), charaParam);

			this.ApplyState(charaParam);

			this.SetCost(userCharaData.Param.Cost);

			this.SetCharaInfoTitleCost(userCharaData.Param.Cost, 0);
		}


		/// <summary>
		/// サポートユーザデータをセットします.
		/// </summary>
		/// <param name="supportData">サポートユーザデータ.</param>
		public virtual void SetUserSupportData(UserSupportData supportData)
		{
			// The controller wrapper is used only for the exp gauge; stats come from beforeParam
			// computed straight from the support data.
			EquipWeaponUnmanagedSupportPartyMemberController mcdc = new EquipWeaponUnmanagedSupportPartyMemberController().Setup(supportData);

			DatabaseManager dbMng = GameSystem.Inst.DbMng;
			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
			CharacterListDB_Param charaParam = dbMng.CharaListDB.GetParam(supportData.CharaID);
			UserNamedData namedData = userDataMng.GetUserNamedData((eCharaNamedType)charaParam.m_NamedType);

			this.SetTitleImage(dbMng.NamedListDB.GetTitleType(namedData.NamedType));

			this.SetCharaInfoTitleForCharacterListDBParam(charaParam);

			// Unlike ApplyAll(UserSupportData), which passes the controller to ApplyState, this
			// path displays the parameters CalcCharaParam returns for the support data.
			EditUtility.OutputCharaParam beforeParam = EditUtility.CalcCharaParam(supportData);


			//限界突破の設定を行います.
			this.SetBeforeLimitBreakIconValue(supportData.LimitBreak);
			//限界突破の適用を行います.
			this.SetAfterLimitBreakIconValue(supportData.LimitBreak);

			this.SetBeforeLevel(supportData.Lv, supportData.MaxLv);

			this.SetAfterLevel(supportData.Lv, supportData.MaxLv);

			this.SetExpData(mcdc);

			this.ApplyState(beforeParam);

			this.SetCost(charaParam.m_Cost);

			// The weapon cost comes from the WeaponListDB record for the support's WeaponID and
			// sits next to the character master cost.
			this.SetCharaInfoTitleCost(charaParam.m_Cost, (GameSystem.Inst.DbMng.WeaponListDB.GetParam(supportData.WeaponID)).m_Cost);
		}

		/// <summary>
		/// キャラ名タイトバーにタイトル画像を設定します.
		/// </summary>
		/// <param name="charaId"></param>
		public void SetTitleImage(int charaId)
		{
			DatabaseManager dbMng = GameSystem.Inst.DbMng;
			// Two-step lookup: charaId gives a character master record, whose m_NamedType is cast
			// to eCharaNamedType and then mapped to a title type by the eCharaNamedType overload.
			eCharaNamedType charaNamed = (eCharaNamedType)dbMng.CharaListDB.GetParam(charaId).m_NamedType;

			this.SetTitleImage(charaNamed);
		}

		public void SetTitleImage(eCharaNamedType charaNamed)
		{
			DatabaseManager dbMng = GameSystem.Inst.DbMng;
			// NamedListDB maps the named type to the eTitleType that the eTitleType overload
			// displays.
			this.SetTitleImage(dbMng.NamedListDB.GetTitleType(charaNamed));
		}

		public void SetTitleImage(eTitleType title)
		{
			// Prepare runs before AutoDisplay so the display step works on the title that was just
			// chosen.
			if (m_TitleImage != null)
			{
				m_TitleImage.Prepare(title);
				m_TitleImage.AutoDisplay();
			}
		}

		/// <summary>
		/// キャラ名タイトルバーにキャラ名を設定します
		/// </summary>
		/// <param name="charaId"></param>
		public void SetCharaInfoTitle(int charaId)
		{
			// Kept as a forwarding name; the work is done by SetCharaInfoTitleForCharaId.
			this.SetCharaInfoTitleForCharaId(charaId);
		}

		public void SetCharaInfoTitleForCharaId(int charaId)
		{
			// Fetches the master record so the name bar can be filled from one place.
			CharacterListDB_Param charaParam = GameSystem.Inst.DbMng.CharaListDB.GetParam(charaId);

			this.SetCharaInfoTitleForCharacterListDBParam(charaParam);
		}

		public void SetCharaInfoTitleForCharacterListDBParam(CharacterListDB_Param charaListDBParam)
		{
			if (m_InfoTitle != null)
			{
				// The master record stores class, element and rarity as integers; they are cast to
				// their enums for the icon setters.
				this.m_InfoTitle.SetName(charaListDBParam.m_Name);
				this.m_InfoTitle.SetClassIcon((eClassType)charaListDBParam.m_Class);
				this.m_InfoTitle.SetElementIcon((eElementType)charaListDBParam.m_Element);
				this.m_InfoTitle.SetCharacterRareStars((eRare)charaListDBParam.m_Rare);
			}
		}

		public void SetCharaInfoTitleCost(EquipWeaponCharacterDataController cdc)
		{
			// Starts at zero so a naked default weapon adds nothing to the displayed cost.
			int weaponCost = 0;
			if (EditUtility.CheckDefaultWeaponNaked(cdc.GetWeaponId()) == false)
			{
				weaponCost = cdc.GetWeaponCost();
			}
			this.SetCharaInfoTitleCost(cdc.GetCharaCost(), weaponCost);
		}

		/// <summary>
		/// コストのセットを行います
		/// </summary>
		/// <param name="charaCost">キャラコスト.</param>
		/// <param name="weaponCost">武器コスト.</param>
		public void SetCharaInfoTitleCost(int charaCost, int weaponCost)
		{
			if (m_InfoTitle != null)
			{
				// Both costs are passed separately to the name bar.
				this.m_InfoTitle.SetCostText(charaCost, weaponCost);
			}
		}

		[System.Obsolete]
		public void ApplyBustImage(int charaId)
		{
			// Only the retained bust image widget is updated; no character view load is requested
			// here.
			if (m_BustImage != null)
			{
				this.m_BustImage.Apply(charaId, BustImage.eBustImageType.Chara);
			}

			//バストアップビューを読み込まないようにしました.
			if (this.m_CharaViewController != null)
			{
			}
		}
		
		/// <summary>
		/// キャラクター表示をセットアップします.
		/// </summary>
		public void RequestLoadCharacterViewModelOnly(EquipWeaponCharacterDataController partyMember, bool automaticDisplay = true)
		{
			// The ModelOnly overloads request eViewType.Begin from the view controller.
			if (this.m_CharaViewController != null)
			{
				this.m_CharaViewController.RequestLoadView(Edit.SelectedCharaInfoCharacterViewController.eViewType.Begin, partyMember, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクター表示をセットアップします.
		/// </summary>
		[System.Obsolete]
		public void RequestLoadCharacterViewModelOnly(long charaMngID, bool automaticDisplay = true)
		{
			// This management-id overload calls the controller's dedicated RequestLoadModelOnly
			// instead of RequestLoadView.
			if (this.m_CharaViewController != null)
			{
				this.m_CharaViewController.RequestLoadModelOnly(charaMngID, automaticDisplay);
			}
		}
		
		/// <summary>
		/// キャラクター表示をセットアップします.
		/// </summary>
		public void RequestLoadCharacterViewModelOnly(int charaId, int weaponId, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// The same as the controller overload, but the view is picked by character id and
				// weapon id instead of a controller.
				this.m_CharaViewController.RequestLoadView(Edit.SelectedCharaInfoCharacterViewController.eViewType.Begin, charaId, weaponId, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクターの立ち絵表示をセットアップします.
		/// </summary>
		public void RequestLoadCharacterViewCharacterIllustOnly(CharacterDataController partyMember, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// Requests eViewType.Illust for any CharacterDataController.
				this.m_CharaViewController.RequestLoadView(Edit.SelectedCharaInfoCharacterViewController.eViewType.Illust, partyMember, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクターの立ち絵表示をセットアップします.
		/// </summary>
		public void RequestLoadCharacterViewCharacterIllustOnly(EquipWeaponCharacterDataController partyMember, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// A more specific overload than the CharacterDataController one; C# selects it for
				// equip-weapon controllers, and it still requests eViewType.Illust.
				this.m_CharaViewController.RequestLoadView(Edit.SelectedCharaInfoCharacterViewController.eViewType.Illust, partyMember, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクター表示をセットアップします.
		/// </summary>
		[System.Obsolete]
		public void RequestLoadCharacterViewCharacterIllustOnly(long charaMngID, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// Management-id variant that uses the controller's dedicated illustration-only
				// call.
				this.m_CharaViewController.RequestLoadCharacterIllustOnly(charaMngID, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクターの立ち絵表示をセットアップします.
		/// </summary>
		public void RequestLoadCharacterViewCharacterIllustOnly(int charaId, int weaponId, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// Illustration chosen by character id and weapon id.
				this.m_CharaViewController.RequestLoadView(Edit.SelectedCharaInfoCharacterViewController.eViewType.Illust, charaId, weaponId, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクター情報のバストイメージをセットアップします.
		/// </summary>
		public void RequestLoadCharacterViewCharacterBustImageOnly(EquipWeaponCharacterDataController partyMember, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// Requests eViewType.Bust for the given controller.
				this.m_CharaViewController.RequestLoadView(Edit.SelectedCharaInfoCharacterViewController.eViewType.Bust, partyMember, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクター情報のバストイメージをセットアップします.
		/// </summary>
		[System.Obsolete]
		public void RequestLoadCharacterViewCharacterBustImageOnly(long charaMngID, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// Management-id variant that uses the controller's dedicated bust-only call.
				this.m_CharaViewController.RequestLoadCharacterBustImageOnly(charaMngID, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクター表示をセットアップします.
		/// </summary>
		public void RequestLoadCharacterViewCharacterBustImageOnly(int charaId, int weaponId, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// This BustImageOnly overload requests eViewType.Bust, as the partyMember
				// overload does.
				this.m_CharaViewController.RequestLoadView(Edit.SelectedCharaInfoCharacterViewController.eViewType.Bust, charaId, weaponId, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクター情報のアイコンイメージをセットアップします.
		/// </summary>
		public void RequestLoadCharacterViewCharacterIconOnly(EquipWeaponCharacterDataController partyMember, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// Requests eViewType.Icon for the given controller.
				this.m_CharaViewController.RequestLoadView(Edit.SelectedCharaInfoCharacterViewController.eViewType.Icon, partyMember, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクター情報のアイコンイメージをセットアップします.
		/// </summary>
		[System.Obsolete]
		public void RequestLoadCharacterViewCharacterIconOnly(long charaMngID, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// Management-id variant that uses the controller's dedicated icon-only call.
				this.m_CharaViewController.RequestLoadCharacterIconOnly(charaMngID, automaticDisplay);
			}
		}

		/// <summary>
		/// キャラクター表示をセットアップします.
		/// </summary>
		public void RequestLoadCharacterViewCharacterIconOnly(int charaId, int weaponId, bool automaticDisplay = true)
		{
			if (this.m_CharaViewController != null)
			{
				// Icon chosen by character id and weapon id.
				this.m_CharaViewController.RequestLoadView(Edit.SelectedCharaInfoCharacterViewController.eViewType.Icon, charaId, weaponId, automaticDisplay);
			}
		}

		public void ForceRequestLoadCharacterView(Edit.SelectedCharaInfoCharacterViewController.eViewType viewType, EquipWeaponCharacterDataController ewcdc)
		{
			if (this.m_CharaViewController != null)
			{
				// Calls ForceRequestLoadView instead of RequestLoadView; how a forced load differs
				// is up to the view controller.
				this.m_CharaViewController.ForceRequestLoadView(viewType, ewcdc);
			}
		}

		public void ForceRequestLoadCharacterView(Edit.SelectedCharaInfoCharacterViewController.eViewType viewType, CharacterDataController cdc)
		{
			if (this.m_CharaViewController != null)
			{
				// CharacterDataController counterpart of the forced load above.
				this.m_CharaViewController.ForceRequestLoadView(viewType, cdc);
			}
		}

		public void SetCharacterIconLimitBreak(int lb)
		{
			if (this.m_CharaViewController != null)
			{
				// Passes the limit break value to the character view.
				this.m_CharaViewController.SetLimitBreak(lb);
			}
		}

		/// <summary>
		/// 入場演出を再生します.
		/// </summary>
		public void PlayInCharacterView(bool autoIdle = true)
		{
			if (this.m_CharaViewController != null)
			{
				// autoIdle is passed through unchanged to PlayIn.
				this.m_CharaViewController.PlayIn(autoIdle);
			}
		}

		/// <summary>
		/// 入場演出を終了します.
		/// </summary>
		public void FinishInCharacterView()
		{
			if (m_CharaViewController != null)
			{
				// Ends the entry animation started by PlayInCharacterView.
				m_CharaViewController.FinishIn();
			}
		}

		/// <summary>
		/// 退場演出を再生します.
		/// </summary>
		public void PlayOutCharacterView()
		{
			if (this.m_CharaViewController != null)
			{
				// Starts the exit animation on the character view.
				this.m_CharaViewController.PlayOut();
			}
		}

		public void SetEnableRenderCharacterView(bool flg)
		{
			if (this.m_CharaViewController != null)
			{
				// Toggling the view's GameObject turns off rendering and updates for the whole
				// view hierarchy, not only one renderer.
				this.m_CharaViewController.gameObject.SetActive(flg);
			}
		}

		/// <summary>
		/// Characterの状態を返します
		/// </summary>
		/// <returns></returns>
		public SelectedCharaInfoCharacterViewBase.eState GetCharacterViewState()
		{
			if (this.m_CharaViewController != null)
			{
				// Callers can poll this to wait for a requested load or animation.
				return this.m_CharaViewController.GetState();
			}

			// With no view controller assigned, callers get Invalid instead of a real state.
			return SelectedCharaInfoCharacterViewBase.eState.Invalid;
		}

		public void SetBeforeLevel(int nowLevel, int maxLevel, Edit.SelectedCharaInfoLevelInfo.EmphasisExpressionInfo info = null)
		{
			if (m_InfoState != null)
			{
				// info defaults to null, which is passed through unchanged.
				m_InfoState.SetBeforeLevel(nowLevel, maxLevel, info);
			}
		}

		public void SetAfterLevel(int nowLevel, int maxLevel, Edit.SelectedCharaInfoLevelInfo.EmphasisExpressionInfo info = null)
		{
			if (m_InfoState != null)
			{
				// The after value is what PlayAfterLevelAnimation animates toward.
				m_InfoState.SetAfterLevel(nowLevel, maxLevel, info);
			}
		}

		public void PlayAfterLevelAnimation()
		{
			if (m_InfoState != null)
			{
				m_InfoState.PlayAfterLevelAnimation();
			}
		}

		public int GetAfterLevelAnimationState()
		{
			if (m_InfoState != null)
			{
				// Passes through the state block's animation state as an int.
				return m_InfoState.GetAfterLevelAnimationState();
			}
			else
			{
				// Minus one marks that there is no state block, distinct from any state the block
				// itself reports.
				return -1;
			}
		}

		/// <summary>
		/// 限界突破図アイコンのレベルを設定します.
		/// </summary>
		/// <param name="value"></param>
		public void SetBeforeLimitBreakIconValue(int value)
		{
			if (m_InfoState != null)
			{
				// Before and after limit break values are separate, so a compare view can show a
				// change; the apply paths above pass the same value to both.
				m_InfoState.SetBeforeLimitBreakIconValue(value);
			}
		}

		/// <summary>
		/// 限界突破図アイコンのレベルを設定します.
		/// </summary>
		/// <param name="value"></param>
		public void SetAfterLimitBreakIconValue(int value)
		{
			if (m_InfoState != null)
			{
				m_InfoState.SetAfterLimitBreakIconValue(value);
			}
		}

		/// <summary>
		/// 経験値ゲージの現在の状態をセットアップします.
		/// </summary>
		/// <param name="cdc">キャラクター情報.</param>
		public void SetExpData(CharacterDataController cdc, bool appliedFriendship = true, bool appliedTownBuff = true)
		{
			if (m_InfoState != null)
			{
				// appliedTownBuff sits where the equip-weapon overload has appliedWeapon; both
				// flags are passed through as given.
				m_InfoState.SetExpData(cdc, appliedFriendship, appliedTownBuff);
			}
		}

		/// <summary>
		/// 経験値ゲージの現在の状態をセットアップします.
		/// </summary>
		/// <param name="partyMember"></param>
		public void SetExpData(EquipWeaponCharacterDataController partyMember, bool appliedFriendship = true, bool appliedWeapon = true)
		{
			// A null controller logs an error and leaves the gauge unchanged.
			if (partyMember == null)
			{
				Debug.LogError("Invalid CharaMngID");
				return;
			}

			// The third CalcCharaParam flag is fixed to true; only the friendship and weapon flags
			// come from the caller.
			EditUtility.OutputCharaParam param = EditUtility.CalcCharaParam(partyMember, appliedFriendship, true, appliedWeapon);

			// With an OutputCharaParam argument this resolves to the CharacterDataController plus
			// parameters overload, so the controller is treated as a CharacterDataController
			// there.
			this.SetExpData(partyMember, param);
		}

		/// <summary>
		/// 経験値ゲージの現在の状態をセットアップします.
		/// </summary>
		/// <param name="charaMngID"></param>
		public void SetExpData(long charaMngID)
		{
			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;

			// An unknown id yields a null record, which the next overload logs and ignores.
			UserCharacterData cdc = userDataMng.GetUserCharaData(charaMngID);

			this.SetExpData(cdc);
		}

		public void SetExpData(UserCharacterData userCharaData)
		{
			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;

			// A missing record is logged and skipped before the named data is dereferenced.
			if (userCharaData == null)
			{
				Debug.LogError("Invalid CharaMngID");
				return;
			}

			// No weapon data is passed, so the gauge's parameters exclude any weapon.
			this.SetExpData(userCharaData, userDataMng.GetUserNamedData(userCharaData.Param.NamedType), null);
		}

		public void SetExpData(UserCharacterData userCharaData, UserNamedData userNamedData, UserWeaponData userWeaponData)
		{
			if (userCharaData == null)
			{
				Debug.LogError("Invalid CharaMngID");
				return;
			}

			// Named data is needed for CalcCharaParam, so a missing entry stops here with a log.
			if (userNamedData == null)
			{
				Debug.LogError("Invalid NamedType");
				return;
			}

			EditUtility.OutputCharaParam param = EditUtility.CalcCharaParam(userCharaData, userNamedData, userWeaponData);

			// Wraps the raw record in an unmanaged controller because the final overload takes a
			// controller plus the computed parameters.
			this.SetExpData(new EquipWeaponUnmanagedUserCharacterDataController().Setup(userCharaData), param);
		}

		public void SetExpData(CharacterDataController partyMember, EditUtility.OutputCharaParam param)
		{
			if (m_InfoState != null)
			{
				m_InfoState.SetExpData(partyMember, param);
			}
		}

		public void SetExpData(int maxLevel, EditUtility.OutputCharaParam? param)
		{
			if (m_InfoState != null)
			{
				// The nullable parameter is passed through as is; the state block decides what a
				// null means.
				m_InfoState.SetExpData(maxLevel, param);
			}
		}

		public void SetExpData(CharacterDataController cdc, CharacterDataController after)
		{
			if (m_InfoState != null)
			{
				// Before and after controllers let the state block show the exp change between
				// them.
				m_InfoState.SetExpData(cdc, after);
			}
		}

		public void SetExpData(int maxLevel, CharacterDataController cdc)
		{
			// Rearranges into (level, current exp, max level, exp needed): a character at level 12
			// with 300 exp of 500 needed and a cap of 40 becomes (12, 300, 40, 500).
			this.SetExpData(cdc.GetCharaLv(), cdc.GetCharaNowExp(), maxLevel, cdc.GetCharaNowMaxExp());
		}

		public void SetExpData(int level, long nowexp, int maxLevel, long needExp)
		{
			if (m_InfoState != null)
			{
				m_InfoState.SetExpData(level, nowexp, maxLevel, needExp);
			}
		}

		public void SetExpData(long rewardExp, int beforeLevel, long beforeExp, int afterLevel, long afterExp, int maxLevel, long[] needExp)
		{
			if (m_InfoState != null)
			{
				// needExp is an array, one entry per level, so the gauge can run from
				// beforeLevel/beforeExp to afterLevel/afterExp across several level-ups while
				// showing rewardExp.
				m_InfoState.SetExpData(rewardExp, beforeLevel, beforeExp, afterLevel, afterExp, maxLevel, needExp);
			}
		}

		public void PlayExpGauge()
		{
			if (m_InfoState != null)
			{
				// Starts the gauge animation set up by the reward overload above.
				m_InfoState.PlayExpGauge();
			}
		}

		public bool IsPlayingGauge()
		{
			if (m_InfoState != null)
			{
				// Lets callers wait for the gauge animation to finish.
				return m_InfoState.IsPlayingGauge();
			}

			// With no state block there is no gauge, so it never counts as playing.
			return false;
		}

		public void SkipExpGaugePlaying()
		{
			if (m_InfoState != null)
			{
				// Jumps the running gauge animation to its end.
				m_InfoState.SkipExpGaugePlaying();
			}
		}

		public void SetSimulateExpGauge(long exp, long needExp, int addLv)
		{
			if (m_InfoState != null)
			{
				// addLv is the number of levels to add on top of the given exp and requirement in
				// the preview gauge.
				m_InfoState.SetSimulateExpGauge(exp, needExp, addLv);
			}
		}

		/// <summary>
		/// Costをセットします.
		/// </summary>
		/// <param name="cost"></param>
		public void SetCost(int cost)
		{
			if (m_InfoState != null)
			{
				// This is the state block's cost, separate from the name bar cost set by
				// SetCharaInfoTitleCost.
				m_InfoState.SetCost(cost);
			}
		}

		/// <summary>
		/// 各パラメータをセットします.
		/// </summary>
		/// <param name="managedBattlePartyMember"></param>
		public void ApplyState(EquipWeaponCharacterDataController managedBattlePartyMember, bool appliedFriendship = true, bool appliedWeapon = true)
		{
			// A call with only the controller binds to the one-parameter ApplyState overload
			// below, since C# prefers the candidate that needs no default arguments; this overload
			// is reached only when a flag is passed explicitly.
			if (m_InfoState != null)
			{
				m_InfoState.ApplyState(managedBattlePartyMember, appliedFriendship, appliedWeapon);
			}
		}


		/// <summary>
		/// 各パラメータをセットします.
		/// </summary>
		/// <param name="managedSupportPartyMember"></param>
		public void ApplyState(EquipWeaponManagedSupportPartyMemberController managedSupportPartyMember)
		{
			if (m_InfoState != null)
			{
				// Managed support members get their own overload in the state block.
				m_InfoState.ApplyState(managedSupportPartyMember);
			}
		}

		/// <summary>
		/// 各パラメーターをセットします.
		/// </summary>
		/// <param name="charaMngID"></param>
		public void ApplyState(long charaMngID)
		{
			if (m_InfoState != null)
			{
				// The state block looks up the character by management id itself.
				m_InfoState.ApplyState(charaMngID);
			}
		}

		/// <summary>
		/// 各パラメーターを表示します.
		/// </summary>
		/// <param name="userCharaData">ユーザキャラ.</param>
		public void ApplyState(UserCharacterData userCharaData)
		{
			if (m_InfoState != null)
			{
				// The raw user record is handed to the state block as is.
				m_InfoState.ApplyState(userCharaData);
			}
		}

		/// <summary>
		/// 各パラメーターを表示します.
		/// </summary>
		/// <param name="userCharaData">ユーザキャラ.</param>
		/// <param name="userNamedData">二つ名情報.</param>
		public void ApplyState(UserCharacterData userCharaData, UserNamedData userNamedData, UserWeaponData userWeaponData)
		{
			if (m_InfoState != null)
			{
				// Only the character and weapon data reach the state block; userNamedData is not
				// passed.
				m_InfoState.ApplyState(userCharaData, userWeaponData);
			}
		}

		/// <summary>
		/// 各パラメーターを表示します.
		/// </summary>
		/// <param name="userSupportDataWrapper">ユーザキャラ.</param>
		public void ApplyState(UserSupportDataWrapper userSupportDataWrapper)
		{
			if (m_InfoState != null)
			{
				// Passes the support wrapper straight to the state block.
				m_InfoState.ApplyState(userSupportDataWrapper);
			}
		}

		/// <summary>
		/// キャラクターのパラメーターの適用を行います.
		/// </summary>
		/// <param name="beforeParam">限界突破等によって前のパラメーターとなった物.</param>
		public void ApplyState(EditUtility.OutputCharaParam beforeParam)
		{
			if (m_InfoState != null)
			{
				// Shows one precomputed parameter set; the apply paths above use this with the
				// result of CalcCharaParam.
				m_InfoState.ApplyState(beforeParam);
			}
		}

		/// <summary>
		/// キャラクターのパラメーターの適用を行います.
		/// </summary>
		/// <param name="cdc">限界突破等によって前のパラメーターとなった物.</param>
		/// <param name="after">限界突破等によって後のパラメーターとなった物.</param>
		public void ApplyState(EquipWeaponCharacterDataController cdc, EquipWeaponCharacterDataController after)
		{
			if (m_InfoState != null)
			{
				// Before and after equip-weapon controllers let the state block show stat
				// differences.
				m_InfoState.ApplyState(cdc, after);
			}
		}

		public void ApplyState(CharacterDataController cdc, CharacterDataController after)
		{
			if (m_InfoState != null)
			{
				// Base controller variant of the before/after comparison.
				m_InfoState.ApplyState(cdc, after);
			}
		}

		/// <summary>
		/// キャラクターのパラメーターの適用を行います.
		/// </summary>
		/// <param name="cdc">限界突破等によって前のパラメーターとなった物.</param>
		/// <param name="afterParam">限界突破等によって後のパラメーターとなった物.</param>
		public void ApplyState(EquipWeaponCharacterDataController cdc, EditUtility.OutputCharaParam? afterParam)
		{
			if (m_InfoState != null)
			{
				// A null afterParam is passed through unchanged to the state block.
				m_InfoState.ApplyState(cdc, afterParam);
			}
		}

		/// <summary>
		/// キャラクターのパラメーターの適用を行います.
		/// </summary>
		/// <param name="beforeParam">限界突破等によって前のパラメーターとなった物.</param>
		/// <param name="afterParam">限界突破等によって後のパラメーターとなった物.</param>
		public void ApplyState(EditUtility.OutputCharaParam? beforeParam , EditUtility.OutputCharaParam? afterParam)
		{
			if (m_InfoState != null)
			{
				// Both arguments are unwrapped with .Value, so both must have a value; a null one
				// throws InvalidOperationException.
				m_InfoState.ApplyState(beforeParam.Value, afterParam.Value);
			}
		}

		/// <summary>
		/// キャラクターのパラメーターの適用を行います.
		/// </summary>
		/// <param name="states">現在のステータス情報</param>
		/// <param name="adds">増加させるための情報.</param>
		public virtual void ApplyState(int[] states, int[] adds = null)
		{
			if (m_InfoState != null)
			{
				// adds defaults to null and is passed through as given, so with no adds the states
				// are shown with nothing added.
				m_InfoState.ApplyState(states, adds);
			}
		}

		/// <summary>
		/// ステータスの比較を適用します.
		/// </summary>
		public void ApplyStateBeforeAfterFromPartyMember(EquipWeaponCharacterDataController partyMember)
		{
			if (m_InfoState != null)
			{
				// Compares the member's before and after stats; ApplyCharaDetailStateDetail calls
				// it after the plain ApplyState.
				m_InfoState.ApplyStateBeforeAfterFromPartyMember(partyMember);
			}
		}

		/// <summary>
		/// ステータスを適用します.
		/// </summary>
		public void ApplyState(EquipWeaponCharacterDataController partyMember)
		{
			if (m_InfoState != null)
			{
				// The one-parameter form that single-argument ApplyState calls with an
				// equip-weapon controller bind to.
				m_InfoState.ApplyState(partyMember);
			}
		}

		/// <summary>
		/// 武器アイコン表示を適用します.
		/// </summary>
		/// <param name="weaponId">武器ID</param>
		public void SetStateWeaponIcon(int weaponId)
		{
			if (m_InfoState != null)
			{
				// The weapon icon is chosen by weapon id.
				m_InfoState.SetWeaponIcon(weaponId);
			}
		}

		/// <summary>
		/// 武器アイコン表示を適用します.
		/// </summary>
		/// <param name="weaponData">ユーザ武器</param>
		public void SetStateWeaponIcon(UserWeaponData weaponData)
		{
			if (m_InfoState != null)
			{
				// The weapon icon is taken from a user weapon record.
				m_InfoState.SetWeaponIcon(weaponData);
			}
		}

		/// <summary>
		/// 武器アイコン表示を適用します.
		/// </summary>
		/// <param name="partyMember">パーティメンバー</param>
		public void SetStateWeaponIcon(EquipWeaponCharacterDataController partyMember)
		{
			if (m_InfoState != null)
			{
				// The weapon icon is taken from the member's equipped weapon.
				m_InfoState.SetWeaponIcon(partyMember);
			}
		}

		/// <summary>
		/// 武器アイコン表示モード変更を行います.
		/// </summary>
		/// <param name="mode">表示モード</param>
		public void SetStateWeaponIconMode(WeaponIconWithFrame.eMode mode)
		{
			if (m_InfoState != null)
			{
				// Changes how the state block's framed weapon icon is displayed.
				m_InfoState.SetWeaponIconMode(mode);
			}
		}

		public void SetStateHaveTitleFieldTitle(int index, string title)
		{
			if (m_InfoState != null)
			{
				// These three setters address the titled fields inside m_InfoState, not this
				// panel's m_HaveTitleTextFields.
				m_InfoState.SetHaveTitleFieldTitle(index, title);
			}
		}

		public void SetStateHaveTitleFieldText(int index, string text)
		{
			if (m_InfoState != null)
			{
				// Writes the body text of the state block's field at index.
				m_InfoState.SetHaveTitleFieldText(index, text);
			}
		}

		public void SetStateHaveTitleFieldTitleActive(int index, bool active)
		{
			if (m_InfoState != null)
			{
				// Shows or hides the title of the state block's field at index.
				m_InfoState.SetHaveTitleFieldTitleActive(index, active);
			}
		}

		public Edit.SelectedCharaInfoFriendship GetFriendship()
		{
			// May return null when no friendship widget is assigned; ApplyCharaDetail calls
			// SetFriendship on it without a check.
			return m_Friendship;
		}

		/// <summary>
		/// スキル一括更新.
		/// </summary>
		/// <param name="partyMember">パーティメンバー.</param>
		public void ApplySkillDataAll(EquipWeaponCharacterDataController partyMember)
		{
			// The unique skill, each class skill, the weapon entry and the schedule drop state are
			// all filled from this one member.
			CharacterDataWrapperBase cdc = partyMember.GetData();

			this.ApplyUniqueSkill(cdc);

			// Class skills fill the general skill group at the same indices, from zero to
			// GetClassSkillsCount() minus one.
			for (int i = 0; i < cdc.GetClassSkillsCount(); i++)
			{
				this.ApplyClassSkill(cdc, i);
			}

			// The weapon group has a single entry at index 0, filled from the whole member
			// controller.
			this.ApplySkill(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.Weapon, 0, new Edit.SelectedCharaInfoWeaponInfo.ApplyArgumentEquipWeaponPartyMemberController(partyMember));

			// Only the first drop state is shown, so GetScheduleDropState must return at least one
			// entry.
			UserScheduleData.DropState scheduleDropState = UserCharaUtil.GetScheduleDropState(cdc.GetCharaId())[0];
			this.ApplySkill(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.ScheduleDropState, 0, new Edit.SelectedCharaInfoScheduleDropStateInfo.ApplyArgument(cdc.GetCharaId(), scheduleDropState));
		}

		/// <summary>
		/// スキル一括更新.
		/// </summary>
		/// <param name="userCharaData">キャラクター情報.</param>
		public void ApplySkillDataAll(UserCharacterData userCharaData)
		{
			int NowLv;
			int MaxLevel;
			int NeedExp;
			int NeedCoin;
			int[] NeedExpArray;
			int[] NeedCoinArray;
			// SimulateLimitBreak fills all six out values; only NeedExp is passed on, as the
			// second LevelInformation value of the unique skill.
			EditUtility.SimulateLimitBreak(userCharaData.MngID, out NowLv, out MaxLevel, out NeedExp, out NeedCoin, out NeedExpArray, out NeedCoinArray);

			//固有スキル.
			this.ApplySkill(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.UniquieSkill, 0, new Edit.SelectedCharaInfoSkillInfo.ApplyArgument(SkillIcon.eSkillDBType.Player, userCharaData.Param.UniqueSkillLearnData.SkillID, userCharaData.Param.ElementType, new Edit.LevelInformation(userCharaData.Param.UniqueSkillLearnData.SkillLv, NeedExp), 
			                                                                 SkillExpDB_Ext.GetNeedRemainExp(GameSystem.Inst.DbMng.SkillExpDB, userCharaData.Param.UniqueSkillLearnData.SkillLv, userCharaData.Param.UniqueSkillLearnData.TotalUseNum,userCharaData.Param.UniqueSkillLearnData.ExpTableID)));

			//クラススキル.
			for (int i = 0; i < userCharaData.Param.ClassSkillLearnDatas.Count; i++)
			{
				// Class skills use SkillMaxLv as the second LevelInformation value and fill the
				// general group at matching indices.
				this.ApplySkill(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.GeneralSkill, i, new Edit.SelectedCharaInfoSkillInfo.ApplyArgument(SkillIcon.eSkillDBType.Player, userCharaData.Param.ClassSkillLearnDatas[i].SkillID, userCharaData.Param.ElementType, new Edit.LevelInformation(userCharaData.Param.ClassSkillLearnDatas[i].SkillLv, userCharaData.Param.ClassSkillLearnDatas[i].SkillMaxLv), SkillExpDB_Ext.GetNeedRemainExp(GameSystem.Inst.DbMng.SkillExpDB, userCharaData.Param.ClassSkillLearnDatas[i].SkillLv, userCharaData.Param.ClassSkillLearnDatas[i].TotalUseNum, userCharaData.Param.ClassSkillLearnDatas[i].ExpTableID)));
			}


			UnityEngine.Debug.LogError("要調整.");
			// As in the controller overload, only element zero of the drop states is used, so the
			// array must not be empty.
			UserScheduleData.DropState scheduleDropState = UserCharaUtil.GetScheduleDropState(userCharaData.Param.CharaID)[0];
			this.ApplySkill(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.ScheduleDropState, 0, new Edit.SelectedCharaInfoScheduleDropStateInfo.ApplyArgument(userCharaData.Param.CharaID, scheduleDropState) );
		}

		/// <summary>
		/// 固有スキル情報を適用します.
		/// </summary>
		/// <param name="characterData">キャラクター情報</param>
		public void ApplyUniqueSkill(CharacterDataWrapperBase characterData)
		{
			// The unique skill always goes to index 0 of the unique skill group.
			SkillLearnData skill = characterData.GetUniqueSkillLearnData();

			this.ApplyCharacterSkill(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.UniquieSkill, 0, characterData.GetElementType(), skill);
		}
		
		/// <summary>
		/// クラススキル情報を適用します.
		/// </summary>
		/// <param name="characterData">キャラクター情報</param>
		/// <param name="index">クラススキルのインデックス</param>
		public void ApplyClassSkill(CharacterDataWrapperBase characterData, int index)
		{
			// The class skill at index goes to the same index of the general skill group.
			SkillLearnData skill = characterData.GetClassSkillLearnData(index);

			this.ApplyCharacterSkill(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType.GeneralSkill, index, characterData.GetElementType(), skill);
		}

		/// <summary>
		/// キャラ固有スキル,クラススキルに適正化パーサを通して表示を行います.
		/// </summary>
		/// <param name="groupType"></param>
		/// <param name="index"></param>
		/// <param name="ownerElement"></param>
		/// <param name="sld"></param>
		protected void ApplyCharacterSkill(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType groupType, int index, eElementType ownerElement, SkillLearnData sld)
		{
			// The remaining exp comes from the skill exp table for the skill's level, total use
			// count and table id; together with the level and max level it forms the display
			// argument.
			long needRemainExp = SkillExpDB_Ext.GetNeedRemainExp(GameSystem.Inst.DbMng.SkillExpDB, sld.SkillLv, sld.TotalUseNum, sld.ExpTableID);
			this.ApplySkill(groupType, index, new Edit.SelectedCharaInfoSkillInfo.ApplyArgument(SkillIcon.eSkillDBType.Player, sld.SkillID, ownerElement, new Edit.LevelInformation(sld.SkillLv, sld.SkillMaxLv), needRemainExp));
		}

		/// <summary>
		/// スキル情報を適用します.
		/// </summary>
		/// <param name="groupType">グループタイプ</param>
		/// <param name="index">インデックス番号</param>
		/// <param name="argument">適用する情報</param>
		public void ApplySkill(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType groupType, int index, Edit.SelectedCharaInfoDetailInfoBase.ApplyArgumentBase argument)
		{
			if (this.m_SkillList != null)
			{
				// groupType picks the detail group and index the slot within it; the argument's
				// concrete type matches that group.
				this.m_SkillList.ApplySkill(groupType, index, argument);
			}
		}

		public void SetDetailInfoGroupActive(Edit.SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType groupType, bool active)
		{
			if (this.m_SkillList != null)
			{
				// Hides or shows a whole detail group; ApplyCharaDetail uses it to hide the weapon
				// group.
				this.m_SkillList.SetDetailInfoGroupActive(groupType, active);
			}
		}

		public void SetProfileMessageFieldTitle(string title)
		{
			if (m_ProfileMessage != null)
			{
				// Sets the profile field's heading; ApplyCharaDetail fills only its body text.
				m_ProfileMessage.SetTitle(title);
			}
		}

		public void SetProfileMessageFieldText(string text)
		{
			if (m_ProfileMessage != null)
			{
				// Body text comes from the named master record's profile text in ApplyCharaDetail.
				m_ProfileMessage.SetText(text);
			}
		}

		public void SetProfileMessageFieldTitleActive(bool active)
		{
			if (m_ProfileMessage != null)
			{
				// Shows or hides only the profile field's heading.
				m_ProfileMessage.SetTitleActive(active);
			}
		}

		public void SetCharacterVoiceNameFieldTitle(string title)
		{
			if (m_CharacterVoiceName != null)
			{
				// Sets the voice name field's heading.
				m_CharacterVoiceName.SetTitle(title);
			}
		}

		public void SetCharacterVoiceNameFieldText(string text)
		{
			if (m_CharacterVoiceName != null)
			{
				// Fed from the named master record's m_CVText in ApplyCharaDetail.
				m_CharacterVoiceName.SetCharacterVoiceName(text);
			}
		}

		public void SetCharacterVoiceNameFieldTitleActive(bool active)
		{
			if (m_CharacterVoiceName != null)
			{
				// Shows or hides only the voice name field's heading.
				m_CharacterVoiceName.SetTitleActive(active);
			}
		}

		/// <summary>
		/// キャラクターごとのセリフを適用します.
		/// </summary>
		/// <param name="charaNamed">キャラクター情報.</param>
		public void SetVoiceListItems(eCharaNamedType charaNamed, int nowFriendship)
		{
			if (m_VoiceList)
			{
				// nowFriendship is passed with the named type so the list can be built for the
				// character's current friendship value.
				m_VoiceList.SetVoiceListItems(charaNamed, nowFriendship);
			}
		}

		/// <summary>
		/// 汎用テキスト出力領域のタイトルをセットします.
		/// </summary>
		public void SetHaveTitleFieldTitle(int index, string title)
		{
			// Out-of-range indices and empty array slots are ignored silently: with three fields,
			// index 3 or -1 changes nothing.
			if (m_HaveTitleTextFields != null 
			    && 0 <= index 
			    && index < m_HaveTitleTextFields.Length 
			    && m_HaveTitleTextFields[index] != null)
			{
				m_HaveTitleTextFields[index].SetTitle(title);
			}
		}

		/// <summary>
		/// 汎用テキスト出力領域のテキストをセットします.
		/// </summary>
		public void SetHaveTitleFieldText(int index, string text)
		{
			// Same bounds and null guard as the title setter, applied to the body text.
			if (m_HaveTitleTextFields != null 
			    && 0 <= index 
			    && index < m_HaveTitleTextFields.Length 
			    && m_HaveTitleTextFields[index] != null)
			{
				m_HaveTitleTextFields[index].SetText(text);
			}
		}

		/// <summary>
		/// 汎用テキスト出力領域のタイトルの有効/無効をセットします.
		/// </summary>
		public void SetHaveTitleFieldTitleActive(int index, bool active)
		{
			// Same guard again; only the title's visibility changes.
			if (m_HaveTitleTextFields != null 
			    && 0 <= index 
			    && index < m_HaveTitleTextFields.Length 
			    && m_HaveTitleTextFields[index] != null)
			{
				m_HaveTitleTextFields[index].SetTitleActive(active);
			}
		}
	}
}
