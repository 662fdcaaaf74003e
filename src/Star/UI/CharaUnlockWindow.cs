/*
 * Queues and shows notices after characters gain friendship levels, then offers ADV entries
 * unlocked by those gains. AddPopParam records one entry per level crossed and, through
 * AddUnlockADV and GetLimitADV, each newly unlockable ADV. OpenStackPop shows the head of the
 * level queue. OpenStackADVPop shows the head of the ADV queue and keeps a callback. Both set
 * m_IsADVPop, so OnEnd, which is registered on the group's end event, knows which queue to pop and
 * what to open next. The two button callbacks set m_TransitADV before closing, which decides
 * whether OnEnd starts the ADV or moves on.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class CharaUnlockWindow : MonoBehaviour
	{
		/// <summary>
		/// UIのグループ
		/// </summary>
		[SerializeField]
		private UIGroup m_MainGroup = null;
		/// <summary>
		/// キャラアイコンのクローナー
		/// </summary>
		[SerializeField]
		private PrefabCloner m_CharaIconCloner = null;
		/// <summary>
		/// タイトル
		/// </summary>
		[SerializeField]
		private Text m_Title = null;
		/// <summary>
		/// 本文
		/// </summary>
		[SerializeField]
		private Text m_MainText = null;
		/// <summary>
		/// 詳細テキスト
		/// </summary>
		[SerializeField]
		private Text m_DetailText = null;
		/// <summary>
		/// ボタングループのオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject m_UnlockButtonObj = null;
		[SerializeField]
		private GameObject m_ADVButtonObj = null;
		/// <summary>
		/// ポップ用パラメータリスト
		/// </summary>
		List<PopParam> m_PopParamList = new List<PopParam>();
		/// <summary>
		/// ADV entries waiting to be offered, unique by ADV ID; each keeps the character whose icon
		/// is shown.
		/// </summary>
		List<UnlockADVParam> m_UnlockADVList = new List<UnlockADVParam>();
		/// <summary>
		/// Run when the player chooses to go to an ADV; stored by OpenStackADVPop.
		/// </summary>
		Action			m_OnConfirmADV = null;
		/// <summary>
		/// True while the ADV queue is being shown; OnEnd reads it to pick which queue to advance.
		/// </summary>
		bool			m_IsADVPop = false;
		/// <summary>
		/// Set by the button callbacks just before closing; true makes OnEnd start the head ADV.
		/// </summary>
		bool			m_TransitADV = false;

		void Start()
		{
			// Closing the group is what advances both queues; without this subscription, only the
			// first notice would ever show.
			m_MainGroup.OnEnd += this.OnEnd;
		}

		/// <summary>
		/// キャラ友好度に応じたポップパラメータの追加
		/// </summary>
		/// <param name="charaID"></param>
		/// <param name="beforeFriendship"></param>
		/// <param name="afterFriendship"></param>
		public void AddPopParam(int charaID, int beforeFriendship, int afterFriendship)
		{
			// Example: going from friendship 2 to 4 queues levels 3 and 4, skipping any level
			// already queued for the same named type, even if a different charaID queued it.
			eCharaNamedType named = (eCharaNamedType)CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, charaID).m_NamedType;
			// 友好度の2変更以上確認
			for (int i = beforeFriendship + 1; i <= afterFriendship; i++)
			{
				//すでに同じ値を持っているか同じ値が無いか確認
				bool isReady = false;
				for (int j = 0; j < m_PopParamList.Count; j++)
				{
					if (m_PopParamList[j].m_NamedType == named && m_PopParamList[j].m_Friendship == i)
					{
						isReady = true;
						break;
					}
				}
				// すでにリストに追加されているもの以外追加する
				if (!isReady)
				{
					PopParam param = new PopParam(charaID, named, i);
					m_PopParamList.Add(param);
				}
				
			}

			// ADV unlocks are gathered once for the whole range, not per level.
			AddUnlockADV(charaID, beforeFriendship, afterFriendship);
		}

		/// <summary>
		/// Returns the IDs of ADVs that list this named type with a required level in (before,
		/// after] and whose every listed named type already has user data at or above that level.
		/// Example: before 2, after 4, and an ADV needing level 3 from this character and one other
		/// match only once the other also has 3. The character's own slot is checked too, so its
		/// user data must already hold the new level.
		/// </summary>
		List<int> GetLimitADV(eCharaNamedType named, int beforeFriendship, int afterFriendship)
		{
			List<int> ret = new List<int>();
			ADVListDB_Param[] advList = GameSystem.Inst.DbMng.ADVListDB.m_Params;
			for (int i = 0; i < advList.Length; i++)
			{
				bool isBreak = false;
				for (int j = 0; j < advList[i].m_LimitNamedType.Length; j++)
				{
					// 友好度
					if (advList[i].m_LimitNamedType[j] == (int)named && advList[i].m_LimitFriendShipLv > beforeFriendship && advList[i].m_LimitFriendShipLv <= afterFriendship)
					{
						isBreak = true;
						continue;
					}
				}
				// 継続不可
				if (!isBreak) continue;

				// 管理者の友好度確認
				bool isNotUnlock = false;
				for (int j = 0; j < advList[i].m_LimitNamedType.Length; j++)
				{
					// -1 marks an empty slot in the limit list.
					if(advList[i].m_LimitNamedType[j] != -1)
					{
						UserNamedData userNamedData = GameSystem.Inst.UserDataMng.GetUserNamedData((eCharaNamedType)advList[i].m_LimitNamedType[j]);
						if (userNamedData != null)
						{
							if (userNamedData.FriendShip < advList[i].m_LimitFriendShipLv)
							{
								isNotUnlock = true;
							}
						}
						else
						{
							// A listed character with no user data blocks the unlock.
							isNotUnlock = true;
						}
					}
				}
				if (isNotUnlock)
				{
					continue;
				}

				ret.Add(advList[i].m_AdvID);
			}
			return ret;
		}

		void AddUnlockADV(int charaID, int beforeFriendship, int afterFriendship)
		{
			eCharaNamedType named = (eCharaNamedType)CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, charaID).m_NamedType;
			List<int> resList = GetLimitADV(named, beforeFriendship, afterFriendship);
			if (resList != null)
			{
				if (m_UnlockADVList == null)
				{
					m_UnlockADVList = new List<UnlockADVParam>();
				}

				for (int i = 0; i < resList.Count; i++)
				{
					//すでに同じ値を持っているか同じ値が無いか確認
					bool isReady = false;
					// Duplicates are matched by ADV ID only, so an ADV reached by two characters
					// keeps the first charaID.
					for (int j = 0; j < m_UnlockADVList.Count; j++)
					{
						if (m_UnlockADVList[j].m_ADVID == resList[i])
						{
							isReady = true;
							break;
						}
					}
					// すでにリストに追加されているもの以外追加する
					if (!isReady)
					{
						m_UnlockADVList.Add(new UnlockADVParam(charaID, resList[i]));
					}
				}
			}
		}

		/// <summary>
		/// スタックされたポップメッセージ群を開く
		/// </summary>
		public void OpenStackPop()
		{
			// Puts OnEnd back into level-queue mode.
			m_IsADVPop = false;
			// Only the head entry is handled. An entry with no text is dropped through OnEnd,
			// which re-enters this method for the next one.
			while (m_PopParamList != null && m_PopParamList.Count > 0)
			{
				int charaID = m_PopParamList[0].m_CharaID;
				eCharaNamedType named = (eCharaNamedType)CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, charaID).m_NamedType;
				NamedListDB_Param namedParam = NamedListDB_Ext.GetParam(GameSystem.Inst.DbMng.NamedListDB, named);
				string name = namedParam.m_NickName;
				// ADV解放情報取得
				List<int> resList = GetLimitADV(named, m_PopParamList[0].m_Friendship - 1, m_PopParamList[0].m_Friendship);
				// Detail lines go in order: non-cross ADVs, cross-scenario ADVs, voices, then the
				// stat line.
				StringBuilder resStr = new StringBuilder();
				for (int i = 0; i < resList.Count; i++)
				{
					if (!ADVUtility.IsCrossScenario(resList[i]))
					{
						resStr.Append(GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.CharaFriendshipPopUpADV, ADVListDB_Ext.GetParam(GameSystem.Inst.DbMng.ADVListDB, resList[i]).m_Title));
						resStr.Append("\n");
					}
				}
				for (int i = 0; i < resList.Count; i++)
				{
					if (ADVUtility.IsCrossScenario(resList[i]))
					{
						resStr.Append(GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.CharaFriendshipPopUpADVCross, ADVListDB_Ext.GetParam(GameSystem.Inst.DbMng.ADVListDB, resList[i]).m_Title));
						resStr.Append("\n");
					}
				}

				// Voice entries are matched on friendship level alone.
				for (int i = 0; i < GameSystem.Inst.DbMng.ProfileVoiceListDB.m_Params.Length; i++)
				{
					if (GameSystem.Inst.DbMng.ProfileVoiceListDB.m_Params[i].m_Friendship == m_PopParamList[0].m_Friendship)
					{
						resStr.Append(GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.CharaFriendshipPopUpVoice, GameSystem.Inst.DbMng.ProfileVoiceListDB.m_Params[i].m_Title));
						resStr.Append("\n");
					}
				}

				// The stat line appears when any correction value, Luck included, is higher at
				// this level than at the one before.
				NamedFriendshipExpDB_Param beforeParam = NamedFriendshipExpDB_Ext.GetParam(GameSystem.Inst.DbMng.NamedFriendshipExpDB, m_PopParamList[0].m_Friendship - 1, namedParam.m_FriendshipTableID);
				NamedFriendshipExpDB_Param afterParam = NamedFriendshipExpDB_Ext.GetParam(GameSystem.Inst.DbMng.NamedFriendshipExpDB, m_PopParamList[0].m_Friendship, namedParam.m_FriendshipTableID);
				if (beforeParam.m_CorrectHp < afterParam.m_CorrectHp
				  || beforeParam.m_CorrectAtk < afterParam.m_CorrectAtk
					|| beforeParam.m_CorrectMgc < afterParam.m_CorrectMgc
					|| beforeParam.m_CorrectDef < afterParam.m_CorrectDef
					|| beforeParam.m_CorrectMDef < afterParam.m_CorrectMDef
					|| beforeParam.m_CorrectSpd < afterParam.m_CorrectSpd
					|| beforeParam.m_CorrectLuck < afterParam.m_CorrectLuck)
				{
					resStr.Append(GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.CharaFriendshipPopUpParam, name));
					resStr.Append("\n");
				}

				// テキスト情報が設定されていない場合はからポップを飛ばす
				if (resStr.Length > 0)
				{
					// The head entry stays queued while shown; OnEnd removes it after the group
					// closes.
					m_CharaIconCloner.GetInst<CharaIconWithFrame>().ApplyCharaID(charaID);
					m_Title.text = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.CharaFriendshipPopUpTitle);
					m_MainText.text = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.CharaFriendshipPopUpText, name, m_PopParamList[0].m_Friendship);
					m_MainText.gameObject.SetActive(true);
					m_DetailText.text = resStr.ToString();
					m_UnlockButtonObj.SetActive(true);
					m_ADVButtonObj.SetActive(false);
					m_MainGroup.Open();
					return;
				}
				else
				{
					OnEnd();
				}
				
			}
		}

		public void OpenStackADVPop(Action OnADVConfirm)
		{
			// From here on, OnEnd pops the ADV queue and uses this callback.
			m_IsADVPop = true;
			m_OnConfirmADV = OnADVConfirm;

			// Acts as an if: only the head is shown, and nothing opens or runs when the queue is
			// empty.
			while (m_UnlockADVList != null && m_UnlockADVList.Count > 0)
			{
				m_CharaIconCloner.GetInst<CharaIconWithFrame>().ApplyCharaID(m_UnlockADVList[0].m_CharaID);
				m_Title.text = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.ADVUnlockTitle);

				ADVListDB_Param resADVParam = ADVListDB_Ext.GetParam(GameSystem.Inst.DbMng.ADVListDB, m_UnlockADVList[0].m_ADVID);

				StringBuilder namedNameStr = new StringBuilder();
				// Joins the nicknames of the non-empty limit slots with a Japanese comma.
				for (int j = 0; j < resADVParam.m_LimitNamedType.Length; j++)
				{
					if (resADVParam.m_LimitNamedType[j] != -1)
					{
						if (j != 0)
						{
							namedNameStr.Append("、");
						}

						namedNameStr.Append(NamedListDB_Ext.GetParam(GameSystem.Inst.DbMng.NamedListDB, (eCharaNamedType)resADVParam.m_LimitNamedType[j]).m_NickName);
					}
				}

				// In ADV mode the main text is hidden and the whole message goes into the detail
				// text.
				m_MainText.gameObject.SetActive(false);
				m_DetailText.text = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.ADVUnlock, namedNameStr.ToString(), resADVParam.m_Title);
				m_UnlockButtonObj.SetActive(false);
				m_ADVButtonObj.SetActive(true);

				m_MainGroup.Open();
				return;
			}
		}

		void OnEnd()
		{
			if(!m_IsADVPop)
			{
				// ポップを終了させたので消す
				m_PopParamList.RemoveAt(0);

				// スタックされているものを開く
				OpenStackPop();
			}
			else
			{
				if (m_TransitADV)
				{
					// The ADV ID is stored in GlobalParam before the entry is removed, and the
					// callback runs instead of showing the next entry.
					GameSystem.Inst.GlobalParam.AdvID = m_UnlockADVList[0].m_ADVID;
					m_UnlockADVList.RemoveAt(0);
					m_OnConfirmADV.Call();
				}
				else
				{
					// Declining moves on to the next ADV with the same callback.
					m_UnlockADVList.RemoveAt(0);
					OpenStackADVPop(m_OnConfirmADV);
				}
			}
		}

		/// <summary>
		/// 開いているかどうかの取得
		/// </summary>
		/// <returns></returns>
		public bool IsOpen()
		{
			return m_MainGroup.IsOpen();
		}

		public void OnClickCloseCallBack()
		{
			// Set before Close so OnEnd sees the choice.
			m_TransitADV = false;
			m_MainGroup.Close();
		}
		public void OnClickTransitADVCallBack()
		{
			m_TransitADV = true;
			m_MainGroup.Close();
		}

		/// <summary>
		/// ポップ用パラメータクラス
		/// </summary>
		class PopParam
		{
			/// <summary>
			/// Character whose icon and nickname the notice shows.
			/// </summary>
			public int m_CharaID;
			/// <summary>
			/// Together with m_Friendship, this forms the duplicate key in AddPopParam.
			/// </summary>
			public eCharaNamedType m_NamedType;
			/// <summary>
			/// The single friendship level this notice reports.
			/// </summary>
			public int m_Friendship;

			public PopParam(int charaID, eCharaNamedType named, int friendship)
			{
				m_CharaID = charaID;
				m_NamedType = named;
				m_Friendship = friendship;
			}
		}

		/// <summary>
		/// ポップ用パラメータクラス
		/// </summary>
		class UnlockADVParam
		{
			/// <summary>
			/// Character whose icon is shown with the ADV notice.
			/// </summary>
			public int m_CharaID;
			public int m_ADVID;

			public UnlockADVParam(int charaID, int advID)
			{
				m_CharaID = charaID;
				m_ADVID = advID;
			}
		}
	}
}
