/*
 * Runs the account lifecycle against the game server: login, full data fetch, signup, account
 * transfer, account reset and login bonus. Each Request_ method stores the caller's callback in a
 * field, queues a request through NetworkQueueManager and opens the connecting icon. The matching
 * OnResponse_ handler parses the reply, updates AccessSaveData and the game managers on success,
 * then calls the stored callback. A successful login sets the session id and chains into
 * Request_GetAll, whose success saves access data and registers push notifications. Each callback
 * field holds one caller, so a second request of the same kind replaces the first one's callback.
 */
using System;
using Galvitia;

namespace Star
{
	public sealed class LoginManager
	{
		/// <summary>
		/// レスポンスコールバック(ログイン).
		/// </summary>
		private event Action<MeigewwwParam, PlayerResponseTypes.Login> m_OnResponse_Login = null;

		/// <summary>
		/// レスポンスコールバック(全データ取得).
		/// </summary>
		private event Action<MeigewwwParam, PlayerResponseTypes.Getall> m_OnResponse_GetAll = null;

		/// <summary>
		/// レスポンスコールバック(ユーザー登録).
		/// </summary>
		private event Action<MeigewwwParam, PlayerResponseTypes.Signup> m_OnResponse_Signup = null;

		/// <summary>
		/// レスポンスコールバック(プレイヤー移行・引き継ぎ情報取得).
		/// </summary>
		private event Action<bool> m_OnResponse_PlayerMoveGet = null;

		/// <summary>
		/// レスポンスコールバック(プレイヤー移行・引き継ぎ情報登録).
		/// </summary>
		private event Action<string> m_OnResponse_PlayerMoveSet = null;

		/// <summary>
		/// レスポンスコールバック(プレイヤー消去).
		/// </summary>
		private event Action<MeigewwwParam, PlayerResponseTypes.Reset> m_OnResponse_PlayerReset = null;

		/// <summary>
		/// レスポンスコールバック(ログインボーナス).
		/// </summary>
		private event Action m_OnResponse_LoginBonus = null;


		/// <summary>
		/// Set true only by a successful login, and cleared by a successful reset or by
		/// ForceResetOnReturnTitle.
		/// </summary>
		private bool m_IsLogined = false;

		/// <summary>
		/// Generated by Request_PlayerMoveSet and copied into AccessSaveData only when the transfer
		/// succeeds; on any other result the stored UUID stays as it was.
		/// </summary>
		private string m_WorkUUID;// UUID ワーク

		// プレイヤー引き継ぎ情報
		private string m_MoveCode;// プレイヤー引き継ぎコード
		/// <summary>
		/// Stored when the transfer info is requested, before the server answers, so it is set even
		/// if that request fails.
		/// </summary>
		private string m_MovePassward;// プレイヤー引き継ぎパスワード
		private DateTime m_MoveDeadLine;// プレイヤー引き継ぎ有効期限

		// ログインボーナス情報
		private DateTime m_LoginBonusSuccessTime;// ログインボーナス成功時間
		/// <summary>
		/// Incremented once per login bonus response that holds at least one bonus;
		/// IsLoginBonusCall only compares it with zero.
		/// </summary>
		private int m_LoginBonusSuccessCount;// ログインボーナス成功回数
		private LoginBonus m_LoginBonusNormal = null;// 通常イベント
		/// <summary>
		/// Null when the last response had no event bonuses; when set, it holds exactly the event
		/// entries, never an empty array.
		/// </summary>
		private LoginBonus[] m_LoginBonusEvents = null;// ログインボーナスイベント(配列)
		private LoginBonusTotal m_LoginBonusTotal = null;// ログインボーナス(全てログインすると貰える)

		// ログイン状態のアクセッサ
		public bool IsLogined
		{
			get { return this.m_IsLogined; }
		}

		// プレイヤー引き継ぎコードのアクセッサ
		public string MoveCode
		{
			get { return this.m_MoveCode; }
		}

		// プレイヤー引き継ぎパスワードのアクセッサ
		public string MovePassward
		{
			get { return this.m_MovePassward; }
		}

		// プレイヤー引き継ぎ有効期限のアクセッサ
		public DateTime MoveDeadLine
		{
			get { return this.m_MoveDeadLine; }
		}

		/// <summary>
		/// Leaves m_MoveDeadLine, m_LoginBonusSuccessTime and the stored callbacks untouched.
		/// Because the success count drops to zero, the next IsLoginBonusCall returns true.
		/// </summary>
		public void ForceResetOnReturnTitle()
		{
			this.m_IsLogined = false;
			this.m_MoveCode = null;
			this.m_MovePassward = null;
			this.m_LoginBonusSuccessCount = 0;
			this.m_LoginBonusNormal = null;
			this.m_LoginBonusEvents = null;
			this.m_LoginBonusTotal = null;
		}

		/// <summary>
		///ログイン
		/// </summary>
		/// <returns></returns>
		public bool Request_Login(Action<MeigewwwParam, PlayerResponseTypes.Login> onResponse_Login, Action<MeigewwwParam, PlayerResponseTypes.Getall> onResponse_GetAll)
		{
			// Both values come from a successful signup or transfer; without them nothing is sent
			// and the caller gets false, with no callback.
			if (string.IsNullOrEmpty(AccessSaveData.Inst.UUID) == true ||
				string.IsNullOrEmpty(AccessSaveData.Inst.AccessToken) == true)
			{
				return false;
			}

			// Stored before the request is queued so the handlers find them when the response
			// arrives.
			this.m_OnResponse_Login = onResponse_Login;
			this.m_OnResponse_GetAll = onResponse_GetAll;

			PlayerRequestTypes.Login param = new PlayerRequestTypes.Login()
			{
				uuid = AccessSaveData.Inst.UUID,
				accessToken = AccessSaveData.Inst.AccessToken,

				// 通信補正
				platform = Platform.Get(),          // プラットフォーム
				appVersion = "1.0.3",    // アプリケーションバージョン
			};

			MeigewwwParam wwwParam = PlayerRequest.Login(param, OnResponse_Login);
			NetworkQueueManager.Request(wwwParam);

			// The icon is only opened here; this class never closes it.
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();

			return true;
		}

		private void OnResponse_Login(MeigewwwParam wwwParam)
		{
			// A null result still reaches the caller's callback, so that callback must accept a
			// null response.
			var ret = PlayerResponse.Login(wwwParam, ResponseCommon.DialogType.None, null);

			if (ret == null)
			{
				if (this.m_OnResponse_Login != null)
				{
					this.m_OnResponse_Login(wwwParam, ret);
				}
				return;
			}

			// The caller's login callback runs after this switch in every case, including success,
			// where Request_GetAll has already been queued.
			switch (ret.GetResult())
			{
				case WWWTypes.ResultCode.SUCCESS:
					this.m_IsLogined = true;

					// セッションID設定
					NetworkQueueManager.SetSessionId(ret.sessionId);

					// 全データの取得
					Request_GetAll();
					break;

				case WWWTypes.ResultCode.PLAYER_NOT_FOUND:
					// アプリにアカウント情報がのこっていたが、サーバーで削除されている
					break;

				// The stored access data is reset and saved at once so the missing UUID is not
				// reused on the next launch.
				case WWWTypes.ResultCode.UUID_NOT_FOUND:
					// ローカルのUUIDが、サーバーになかったらまずいので、アクセスデータ削除
					AccessSaveData.Inst.Reset();
					AccessSaveData.Inst.Save();
					break;

				default:
					break;
			}

			if (this.m_OnResponse_Login != null)
			{
				this.m_OnResponse_Login(wwwParam, ret);
			}
		}

		/// <summary>
		/// Sends an empty request; all data comes back in the response and is applied by
		/// OnResponse_GetAll.
		/// </summary>
		public void Request_GetAll()
		{
			PlayerRequestTypes.Getall param = new PlayerRequestTypes.Getall();
			MeigewwwParam wwwParam = PlayerRequest.Getall(param, OnResponse_GetAll);
			NetworkQueueManager.Request(wwwParam);

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		private void OnResponse_GetAll(MeigewwwParam wwwParam)
		{
			GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;
			var ret = PlayerResponse.Getall(wwwParam, ResponseCommon.DialogType.None, null);

			if (ret == null)
			{
				if (this.m_OnResponse_GetAll != null)
				{
					this.m_OnResponse_GetAll(wwwParam, ret);
				}
				return;
			}

			WWWTypes.ResultCode resultCode = ret.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						// Server push flags are 1 for on; any other value counts as off.
						UserDataManager mng = gameSystem.UserDataMng;


						// プッシュ
						gameSystem.NotificationCtrl.SetPushFlag(NotificationController.ePush.ForUIFlag, (ret.flagUi == 1) ? true : false);
						gameSystem.NotificationCtrl.SetPushFlag(NotificationController.ePush.InfoFromMng, (ret.flagPush == 1) ? true : false);
						gameSystem.NotificationCtrl.SetPushFlag(NotificationController.ePush.StaminaFull, (ret.flagStamina == 1) ? true : false);


						// ゲーム情報
						APIUtility.wwwToUserData(ret.player, mng.UserData);
						APIUtility.wwwToUserData(ret.managedCharacters, mng.UserCharaDatas);
						APIUtility.wwwToUserData(ret.managedNamedTypes, mng.UserNamedDatas);
						APIUtility.wwwToUserData(ret.itemSummary, mng.UserItemDatas);
						APIUtility.wwwToUserData(ret.managedWeapons, mng.UserWeaponDatas);
						APIUtility.wwwToUserData(ret.managedMasterOrbs, mng.UserMasterOrbDatas);
						APIUtility.wwwToUserData(ret.managedBattleParties, mng.UserBattlePartyDatas);
						APIUtility.wwwToUserData(ret.managedFieldPartyMembers, mng.UserFieldChara);
						APIUtility.wwwToUserData(ret.managedTownFacilities, mng.UserTownObjDatas);
						APIUtility.wwwToUserData(ret.managedTowns, mng.UserTownData);
						APIUtility.wwwToUserData(ret.managedRoomObjects, mng.UserRoomObjDatas);
						// The typed null selects the List<UserRoomData> overload of wwwToUserData.
						APIUtility.wwwToUserData(ret.managedRooms, (System.Collections.Generic.List<UserRoomData>)null);
						APIUtility.wwwToUserData(ret.supportCharacters, mng.UserSupportPartyDatas);

						// The saved quest response, order receive id and quest id derived from it
						// are stored together so the quest manager holds a consistent resume
						// state.
						gameSystem.QuestMng.SaveResponse = ret.questData;
						gameSystem.QuestMng.WorkRecvID = ret.orderReceiveId;
						gameSystem.QuestMng.WorkQuestID = BattleUtility.GetQuestIDFromSaveResponse(ret.questData);

						// アドベンチャー再生済みフラグ
						mng.UserAdvData.SetAdvIDs(ret.advIds);

						mng.NoticeFriendCount = ret.friendProposedCount;
						mng.NoticePresentCount = ret.presentCount;
						mng.NoticeMissionCount = ret.missionClearCount;

						// チュートリアル
						gameSystem.TutorialMng.SetTutoarialSeq((eTutorialSeq)ret.stepCode);
						gameSystem.TutorialMng.SetTipsIDs(ret.tipIds);

						// 初期化時に使用するパーティ番号をサーバから取得したやつに更新
						//　サーバーから自分のコードがもらえているはずので保存します
						gameSystem.GlobalParam.SelectedSupportPartyIndex = mng.GetActivateSupportPartyIndex();
						AccessSaveData.Inst.MyCode = ret.player.myCode;

						// Saved after MyCode is set so the code is persisted in the same write.
						AccessSaveData.Inst.Save();
						// ログインが済んだら端末をプッシュ通知に登録する
						gameSystem.RegisterPushNotificationService();
					}
					break;

				default:
					break;
			}

			if (this.m_OnResponse_GetAll != null)
			{
				this.m_OnResponse_GetAll(wwwParam, ret);
			}
		}

		/// <summary>
		/// ユーザー登録
		/// </summary>
		/// <param name="userName"></param>
		/// <param name="preCode"></param>
		public void Request_Signup(string userName, string preCode, Action<MeigewwwParam, PlayerResponseTypes.Signup> onResponse)
		{
			// The new UUID is written to AccessSaveData before sending but saved only on success,
			// where it is written together with the access token.
			this.m_OnResponse_Signup = onResponse;

			PlayerRequestTypes.Signup param = new PlayerRequestTypes.Signup();

			AccessSaveData.Inst.UUID = APIUtility.GenerateUUID();
			param.uuid = AccessSaveData.Inst.UUID;

			// 通信補正
			param.platform = Platform.Get();          // プラットフォーム

			param.name = userName;

			param.stepCode = 1;

			MeigewwwParam wwwParam = PlayerRequest.Signup(param, OnResponse_Signup);
			NetworkQueueManager.Request(wwwParam);

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		private void OnResponse_Signup(MeigewwwParam wwwParam)
		{
			GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;
			var ret = PlayerResponse.Signup(wwwParam, ResponseCommon.DialogType.None, null);

			if (ret == null)
			{
				if (this.m_OnResponse_Signup != null)
				{
					this.m_OnResponse_Signup(wwwParam, ret);
				}
				return;
			}

			switch (ret.GetResult())
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						// Request_Login needs this token together with the UUID set in
						// Request_Signup.
						AccessSaveData.Inst.AccessToken = ret.accessToken;// アクセストークン保存
						AccessSaveData.Inst.Save();
						gameSystem.TutorialMng.SetTutoarialSeq(eTutorialSeq.SignupComplete_NextIsPresentGet);
					}
					break;

				// NG word and duplicate name change no local state; the caller reads the result
				// code from ret.
				case WWWTypes.ResultCode.NG_WORD:
					// NGワード
					break;

				case WWWTypes.ResultCode.PLAYER_ALREADY_EXISTS:
					// 名前重複
					break;

				default:
					break;
			}

			if (this.m_OnResponse_Signup != null)
			{
				this.m_OnResponse_Signup(wwwParam, ret);
			}
		}

		/// <summary>
		/// プレイヤー移行・引き継ぎ情報取得
		/// </summary>
		public void Request_PlayerMoveGet(string movePassward, System.Action<bool> onResponse)
		{
			this.m_OnResponse_PlayerMoveGet = onResponse;

			PlayerRequestTypes.Moveget param = new PlayerRequestTypes.Moveget();
			param.password = movePassward;
			// Kept so the MovePassward accessor can show it after the server returns the transfer
			// code.
			this.m_MovePassward = movePassward;
			

			MeigewwwParam wwwParam = PlayerRequest.Moveget(param, OnResponse_PlayerMoveGet);
			NetworkQueueManager.Request(wwwParam);

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		private void OnResponse_PlayerMoveGet(MeigewwwParam wwwParam)
		{
			// On a null response the caller's callback is not run.
			var ret = PlayerResponse.Moveget(wwwParam, ResponseCommon.DialogType.None, null);

			if (ret == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = ret.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					this.m_MoveCode = ret.moveCode;
					this.m_MoveDeadLine = ret.moveDeadline;

					// レスポンスコールバック
					Star.Action_Ext.Call(this.m_OnResponse_PlayerMoveGet, false);
					break;

				default:
					// On failure a retry window is shown instead of calling back, so the caller's
					// callback runs only on success.
					APIUtility.ShowErrorWindowRetry(wwwParam, null);
					break;
			}
		}

		/// <summary>
		/// プレイヤー移行・引き継ぎ情報登録
		/// </summary>
		public void Request_PlayerMoveSet(string moveCode, string movePassward, System.Action<string> onResponse)
		{
			this.m_OnResponse_PlayerMoveSet = onResponse;

			PlayerRequestTypes.Moveset param = new PlayerRequestTypes.Moveset();
			param.moveCode = moveCode;
			param.movePassword = movePassward;
			// A fresh UUID identifies this device; the transferred account is bound to it only if
			// the server accepts the code and password.
			m_WorkUUID = APIUtility.GenerateUUID();
			param.uuid = this.m_WorkUUID;
			param.platform = Platform.Get();

			MeigewwwParam wwwParam = PlayerRequest.Moveset(param, OnResponse_PlayerMoveSet);
			NetworkQueueManager.Request(wwwParam);

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		private void OnResponse_PlayerMoveSet(MeigewwwParam wwwParam)
		{
			var ret = PlayerResponse.Moveset(wwwParam, ResponseCommon.DialogType.None, null);

			if (ret == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = ret.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						// ローカルにUUIDとアクセストークンを保存
						AccessSaveData.Inst.UUID = this.m_WorkUUID;
						AccessSaveData.Inst.AccessToken = ret.accessToken;
						AccessSaveData.Inst.Save();

						SingletonMonoBehaviour<GameSystem>.Inst.NotificationCtrl.CancelAll();

						// レスポンスコールバック
						Star.Action_Ext.Call(this.m_OnResponse_PlayerMoveSet, null);
					}
					break;

				default:
					// レスポンスコールバック
					Star.Action_Ext.Call(this.m_OnResponse_PlayerMoveSet, resultCode.ToMessageString());
					break;
			}
		}

		/// <summary>
		/// プレイヤー消去
		/// </summary>
		public void Request_PlayerReset(Action<MeigewwwParam, PlayerResponseTypes.Reset> onResponse)
		{
			// Uses the stored UUID and token; a null response still reaches the callback.
			this.m_OnResponse_PlayerReset = onResponse;

			PlayerRequestTypes.Reset param = new PlayerRequestTypes.Reset()
			{
				uuid = AccessSaveData.Inst.UUID,
				accessToken = AccessSaveData.Inst.AccessToken,
			};

			MeigewwwParam wwwParam = PlayerRequest.Reset(param, OnResponse_PlayerReset);
			NetworkQueueManager.Request(wwwParam);

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		private void OnResponse_PlayerReset(MeigewwwParam wwwParam)
		{
			var ret = PlayerResponse.Reset(wwwParam, ResponseCommon.DialogType.None, null);

			if (ret == null)
			{
				if (this.m_OnResponse_PlayerReset != null)
				{
					this.m_OnResponse_PlayerReset(wwwParam, ret);
				}
				return;
			}

			WWWTypes.ResultCode resultCode = ret.GetResult();

			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					// On success login state, access data and local save data are cleared and
					// local notifications are cancelled before the caller's callback runs.
					this.m_IsLogined = false;

					// ローカルのUUIDとアクセストークンを削除
					AccessSaveData.Inst.Reset();
					AccessSaveData.Inst.Save();

					LocalSaveData.Inst.ResetSave();

					SingletonMonoBehaviour<GameSystem>.Inst.NotificationCtrl.CancelAll();
					break;

				default:
					break;
			}

			if (this.m_OnResponse_PlayerReset != null)
			{
				this.m_OnResponse_PlayerReset(wwwParam, ret);
			}
		}

		/// <summary>
		/// ログインボーナス情報取得
		/// </summary>
		public void Request_LoginBonus(Action onResponse, bool isConnectingIcon = true)
		{
			// Passing false for isConnectingIcon sends the request without showing the connecting
			// icon.
			this.m_OnResponse_LoginBonus = onResponse;

			PlayerRequestTypes.Loginbonus param = new PlayerRequestTypes.Loginbonus();

			MeigewwwParam wwwParam = PlayerRequest.Loginbonus(param, OnResponse_LoginBonus);
			NetworkQueueManager.Request(wwwParam);

			if (isConnectingIcon)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
			}
		}

		private void OnResponse_LoginBonus(MeigewwwParam wwwParam)
		{
			var ret = PlayerResponse.Loginbonus(wwwParam, ResponseCommon.DialogType.None, null);

			// A null response returns without calling back, like the error path below.
			if (ret == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = ret.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						// 一応クリア
						this.m_LoginBonusNormal = null;
						this.m_LoginBonusEvents = null;
						this.m_LoginBonusTotal = null;

						// ログインボーナス情報があったら内部情報をセット
						if (ret.bonuses != null && ret.bonuses.Length > 0)
						{
							// Stored for IsLoginBonusCall, which compares later server times with
							// it.
							this.m_LoginBonusSuccessTime = ret.serverTime;
							this.m_LoginBonusSuccessCount += 1;

							// Only the first eMaster entry is kept; later ones are ignored.
							for (int i = 0; i < ret.bonuses.Length; ++i)
							{
								if (ret.bonuses[i].type == (int)LoginBonus.eType.eMaster)
								{
									this.m_LoginBonusNormal = new LoginBonus();
									wwwConvert(ret.bonuses[i], this.m_LoginBonusNormal);
									break;
								}
							}

							// Counts first, then fills, so the array has exactly one slot per
							// event bonus in response order. Example: types [eEvent, eMaster,
							// eEvent] give cnt 2, events from entries 0 and 2, and the normal
							// bonus from entry 1.
							int cnt = 0;
							for (int i = 0; i < ret.bonuses.Length; ++i)
							{
								if (ret.bonuses[i].type == (int)LoginBonus.eType.eEvent)
								{
									cnt++;
								}
							}
							if (cnt > 0)
							{
								int idx = 0;
								this.m_LoginBonusEvents = new LoginBonus[cnt];
								for (int i = 0; i < ret.bonuses.Length; ++i)
								{
									if (ret.bonuses[i].type == (int)LoginBonus.eType.eEvent)
									{
										this.m_LoginBonusEvents[idx] = new LoginBonus();
										wwwConvert(ret.bonuses[i], this.m_LoginBonusEvents[idx]);
										idx++;
									}
								}
							}

							// As with eMaster, only the first eTotal entry is used.
							for (int i = 0; i < ret.bonuses.Length; ++i)
							{
								if (ret.bonuses[i].type == (int)LoginBonus.eType.eTotal)
								{
									this.m_LoginBonusTotal = new LoginBonusTotal();
									wwwConvert(ret.bonuses[i], this.m_LoginBonusTotal);
									break;
								}
							}
						}

						// レスポンスコールバック
						Star.Action_Ext.Call(this.m_OnResponse_LoginBonus);
					}
					break;

				default:
					APIUtility.ShowErrorWindowRetry(wwwParam, null);
					break;
			}
		}

		/// <summary>
		/// Builds a new LoginBonusDay and LoginBonusPresent for every source day and item; arrays
		/// are sized from the source, and a null bonusDays or bonusItems array throws
		/// NullReferenceException.
		/// </summary>
		private static void wwwConvert(WWWTypes.Bonus src, LoginBonus dest)
		{
			dest.m_ID = src.bonusId;
			dest.m_DayIndex = src.dayIndex;
			dest.m_Days = new LoginBonusDay[src.bonusDays.Length];
			for (int i = 0; i < src.bonusDays.Length; ++i)
			{
				LoginBonusDay d = new LoginBonusDay();
				d.m_IconID = src.bonusDays[i].iconId;
				int num = src.bonusDays[i].bonusItems.Length; ;
				d.m_Presents = new LoginBonusPresent[num];
				for (int j = 0; j < num; ++j)
				{
					LoginBonusPresent p = new LoginBonusPresent();
					p.m_PresentType = (ePresentType)src.bonusDays[i].bonusItems[j].type;
					p.m_PresentID = src.bonusDays[i].bonusItems[j].objId;
					p.m_Amount = src.bonusDays[i].bonusItems[j].amount;
					d.m_Presents[j] = p;
				}
				dest.m_Days[i] = d;
			}
		}

		/// <summary>
		/// Only the presents of the first bonus day are used; if bonusDays is empty, m_Presents is
		/// left as the new object has it.
		/// </summary>
		private static void wwwConvert(WWWTypes.Bonus src, LoginBonusTotal dest)
		{
			dest.m_Day = src.dayIndex;
			if (src.bonusDays.Length > 0)
			{
				int bonusDaysIdx = 0;
				int num = src.bonusDays[bonusDaysIdx].bonusItems.Length; ;
				LoginBonusPresent[] lbps = new LoginBonusPresent[num];
				for (int j = 0; j < num; ++j)
				{
					LoginBonusPresent p = new LoginBonusPresent();
					p.m_PresentType = (ePresentType)src.bonusDays[bonusDaysIdx].bonusItems[j].type;
					p.m_PresentID = src.bonusDays[bonusDaysIdx].bonusItems[j].objId;
					p.m_Amount = src.bonusDays[bonusDaysIdx].bonusItems[j].amount;
					lbps[j] = p;
				}
				dest.m_Presents = lbps;
			}
		}

		/// <summary>
		/// Returns true when no bonus has succeeded yet or when the day of month or month differs
		/// from the last success. Example: last success on the 5th of one month, server time the
		/// 5th of the next: days match but months differ, so true. The year is not compared.
		/// </summary>
		public bool IsLoginBonusCall()
		{
			if (this.m_LoginBonusSuccessCount <= 0)
			{
				// 成功したことない
				return true;
			}

			// 前回と違う日(日付が異なる)だったら通信する
			if (SingletonMonoBehaviour<GameSystem>.Inst.ServerTime.Day != this.m_LoginBonusSuccessTime.Day)
			{
				return true;
			}

			if (SingletonMonoBehaviour<GameSystem>.Inst.ServerTime.Month != this.m_LoginBonusSuccessTime.Month)
			{
				return true;
			}

			// 日付が変わらなかった
			return false;
		}

		/// <summary>
		/// True when any of the three cached bonus kinds is present from the last successful
		/// response.
		/// </summary>
		public bool IsAvailableLoginBonus()
		{
			if (this.m_LoginBonusNormal != null ||
				this.m_LoginBonusEvents != null ||
				this.m_LoginBonusTotal != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// These getters return the cached objects themselves, or null when the last response had
		/// none of that kind.
		/// </summary>
		public LoginBonus GetLoginBonusNormal()
		{
			return this.m_LoginBonusNormal;
		}

		public LoginBonus[] GetLoginBonusEvents()
		{
			return this.m_LoginBonusEvents;
		}

		public LoginBonusTotal GetLoginBonusTotal()
		{
			return this.m_LoginBonusTotal;
		}
	}
}
