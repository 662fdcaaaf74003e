/*
 * Holds the three push notification toggles as a bool array indexed by ePush, sends them to the
 * server, and schedules or cancels the local stamina-full notification through
 * LocalNotificationService. Save snapshots the flags so a settings screen can detect changes with
 * IsDirty and roll back with RestoreFromSave. LoginManager fills the flags from the full data
 * response. The stamina notification always uses ID_StaminaFull, so each reschedule cancels and
 * replaces the same entry.
 */
using System;
using System.Collections;

namespace Star
{
	public class NotificationController
	{
		/// <summary>
		/// Values are used as array indexes and Num sizes the array, so any new entry must go
		/// before Num.
		/// </summary>
		public enum ePush
		{
			ForUIFlag = 0,
			InfoFromMng,
			StaminaFull,
			//---
			Num,
		};

		/// <summary>
		/// The only local notification id this class schedules or cancels.
		/// </summary>
		public const int ID_StaminaFull = 100;

		public bool[] PushFlags { get; set; }

		/// <summary>
		/// Null until Save is first called; it holds a copy, so later changes to PushFlags do not
		/// alter it.
		/// </summary>
		private bool[] m_SavedPushFlags;

		private event Action m_OnResponse_SetPushNotification;

		private UnityEngine.Coroutine m_Coroutine_StaminaFull;

		public NotificationController()
		{
			this.PushFlags = new bool[(int)ePush.Num];
		}

		//control save restore

		public void Save()
		{
			// Copied element by element so the snapshot is separate from the live array.
			this.m_SavedPushFlags = new bool[this.PushFlags.Length];
			for (int i = 0; i < this.m_SavedPushFlags.Length; ++i)
			{
				this.m_SavedPushFlags[i] = this.PushFlags[i];
			}
		}

		public void RestoreFromSave()
		{
			// Restoring before any Save leaves PushFlags unchanged.
			if (this.m_SavedPushFlags == null)
			{
				return;
			}

			this.PushFlags = new bool[m_SavedPushFlags.Length];
			for (int i = 0; i < this.PushFlags.Length; ++i)
			{
				this.PushFlags[i] = this.m_SavedPushFlags[i];
			}
		}

		public bool IsDirty()
		{
			// With no snapshot, or a snapshot of a different length, nothing counts as changed.
			// Example: saved [true, false, true] and current [true, true, true] return true at
			// index 1.
			if (this.m_SavedPushFlags == null ||
				this.PushFlags == null)
			{
				return false;
			}
			if (this.m_SavedPushFlags.Length != this.PushFlags.Length)
			{
				return false;
			}

			for (int i = 0; i < this.m_SavedPushFlags.Length; ++i)
			{
				if (this.m_SavedPushFlags[i] != this.PushFlags[i])
				{
					return true;
				}
			}

			return false;
		}

		// flag getter

		public bool GetPushFlag(ePush type)
		{
			if (this.PushFlags != null)
			{
				int index = (int)type;
				// PushFlags has a public setter, so the index is checked against its current
				// length; an out-of-range flag reads as off.
				if (index < this.PushFlags.Length && this.PushFlags[index])
				{
					return true;
				}
			}

			return false;
		}

		public void SetPushFlag(ePush type, bool isOn)
		{
			if (this.PushFlags != null)
			{
				int index = (int)type;
				if (index < this.PushFlags.Length)
				{
					this.PushFlags[index] = isOn;
				}
			}
		}

		public void SetPushFlagsAll(bool isOn)
		{
			if (this.PushFlags != null)
			{
				for (int i = 0; i < this.PushFlags.Length; ++i)
				{
					this.PushFlags[i] = isOn;
				}
			}
		}

		// request/response

		public void Request_SetPushNotification(Action response)
		{
			this.m_OnResponse_SetPushNotification = response;
			// The server fields do not follow the enum order: flag3 carries ForUIFlag, flag1
			// InfoFromMng and flag2 StaminaFull.
			PlayerRequestTypes.Setpushnotification param = new PlayerRequestTypes.Setpushnotification()
			{
				flag3 = GetPushFlag(ePush.ForUIFlag) ? 1 : 0,
				flag1 = GetPushFlag(ePush.InfoFromMng) ? 1 : 0,
				flag2 = GetPushFlag(ePush.StaminaFull) ? 1 : 0,
			};
			Galvitia.MeigewwwParam wwwParam = PlayerRequest.Setpushnotification(param, OnResponse_SetPushNotification);
			Galvitia.NetworkQueueManager.Request(wwwParam);

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		public void OnResponse_SetPushNotification(Galvitia.MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Setpushnotification ret = PlayerResponse.Setpushnotification(wwwParam, ResponseCommon.DialogType.None, null);
			if (ret == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = ret.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					// The callback is cleared after success so a later response cannot run it
					// again; on error the field keeps it and a retry window is shown.
					Action_Ext.Call(this.m_OnResponse_SetPushNotification);
					this.m_OnResponse_SetPushNotification = null;
					break;

				default:
					APIUtility.ShowErrorWindowRetry(wwwParam, resultCode.ToString());
					break;
			}
		}

		// local noti		

		public void OnAwake()
		{
			//起動時の時間が入っていても確認するまで削除しないので一旦リセット
			Cancel_StaminaFull();
		}

		public void OnQuit()
		{
		}

		/// <summary>
		/// GameSystem runs the coroutine because this class is not a MonoBehaviour; any pending run
		/// is stopped first so only one is ever waiting.
		/// </summary>
		public void LocalPush_StaminaFull()
		{
			if (SingletonMonoBehaviour<GameSystem>.Inst != null)
			{
				if (this.m_Coroutine_StaminaFull != null)
				{
					SingletonMonoBehaviour<GameSystem>.Inst.StopCoroutine(this.m_Coroutine_StaminaFull);
					this.m_Coroutine_StaminaFull = null;
				}

				this.m_Coroutine_StaminaFull = SingletonMonoBehaviour<GameSystem>.Inst.StartCoroutine(StaminaFullProc());
			}
		}

		IEnumerator StaminaFullProc()
		{
			Cancel_StaminaFull();

			// 時間的な余裕を持たせつつ、毎回リセットしてから入れ直します
			// これが無いとクイックメニューの遷移時に通知出ちゃう
			yield return new UnityEngine.WaitForSeconds(0.5f);

			Push_StaminaFull();
		}

		/// <summary>
		/// 全ての通知を取消す
		/// </summary>
		public void CancelAll()
		{
			// Cancels every id that LocalNotificationService has recorded in its saved list, not
			// just the stamina notification.
			LocalNotificationService.CancellAll();
		}

		/// <summary>
		/// 通知を登録(スタミナ満タン)
		/// </summary>
		public void Push_StaminaFull()
		{
			// DbMng is needed for the title and message texts.
			if (SingletonMonoBehaviour<GameSystem>.Inst != null && SingletonMonoBehaviour<GameSystem>.Inst.DbMng != null)
			{
				GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;

				if (GetPushFlag(ePush.StaminaFull))
				{
					// スタミナ回復発送
					if (!gameSystem.UserDataMng.UserData.Stamina.IsFull())
					{
						System.TimeSpan completedTime = gameSystem.UserDataMng.UserData.Stamina.GetTimeToCompleteRecovery();
						string title = gameSystem.DbMng.GetTextMessage(eText_MessageDB.PushNotifiStaminaFullTitle);
						string message = gameSystem.DbMng.GetTextMessage(eText_MessageDB.PushNotifiStaminaFull);
						// The delay is cut to whole seconds before sending: a recovery time of
						// 90.7 seconds becomes 90, sent to the plugin as 90000 milliseconds.
						LocalNotificationService.SimpleNotification(ID_StaminaFull, completedTime, title, message);
					}
				}
			}
		}

		/// <summary>
		/// スタミナ満タンを出さないようにする
		/// </summary>
		public void Cancel_StaminaFull()
		{
			// Uses the same guard as Push_StaminaFull; with no GameSystem or DbMng the cancel is
			// skipped.
			if (SingletonMonoBehaviour<GameSystem>.Inst != null && SingletonMonoBehaviour<GameSystem>.Inst.DbMng != null)
			{
				LocalNotificationService.CancelNotification(ID_StaminaFull);
			}
		}

		public void LocalPush_Test()
		{
		}
	}
}
