/*
 * Brings up the game's systems before the logo is shown. When returning to the title it first
 * cleans up, then asks the server for the asset-bundle version. It then prepares network, asset
 * bundles, database, the sound ACF install and sound in a fixed order, and each stage starts only
 * after the one before reports complete. The loading bar moves through hard-coded fractions of 0,
 * 0.25, 0.4, 0.55, 0.7, 0.85 and 1. At the end it closes the loading UI and returns STATE_LOGO.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Galvitia;

namespace Star
{
	/// <summary>
	/// タイトルの状態 : 拡張アセット初期化
	/// </summary>
	public class TitleState_Init : TitleState
	{
		private enum eStep
		{
			None = -1,

			First = 0,

			FromReturnTitle_Wait,

			VersionGet,
			VersionGet_Wait,

			SystemPrepare0,
			SystemPrepare0_Wait,
			/// <summary>
			/// Stages 1 to 4 have no separate start step: each *_Wait case starts the next stage
			/// once its own completion check passes.
			/// </summary>
			SystemPrepare1_Wait,
			SystemPrepare2_Wait,
			SystemPrepare3_Wait,
			SystemPrepare4_Wait,
		}

		private eStep m_Step = eStep.None;
		
		//=================================================================================
		// PUBLIC FUNCTIONS.
		//=================================================================================
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TitleState_Init(TitleMain owner) : base(owner)
		{
		
		}
		
		/// <summary>
		/// このステートのIDを取得
		/// </summary>
		public override int GetStateID()
		{
			return TitleMain.STATE_INIT;
		}
		
		/// <summary>
		/// ステート開始時のコールバック
		/// </summary>
		public override void OnStateEnter()
		{
			this.m_Step = eStep.First;
		}
		
		/// <summary>
		/// ステート終了時のコールバック
		/// </summary>
		public override void OnStateExit()
		{

		}

		/// <summary>
		/// 破棄のタイミングで呼ばれるコールバック
		/// </summary>
		public override void OnDispose()
		{
			
		}

		/// <summary>
		/// ステート毎の更新
		/// </summary>
		public override int OnStateUpdate()
		{
			var GameSys = GameSystem.Inst;

			switch(this.m_Step)
			{
				case eStep.First:
					{
						if (GameSys == null || GameSys.IsAvailable() == false)
						{
							break;
						}

						// Returning from the game stops the BGM and clears the flag, so a later
						// pass through First takes the normal branch. It also requests an
						// unused-asset unload, which FromReturnTitle_Wait then waits on.
						if (GameSys.GlobalParam.IsRequestedReturnTitle)
						{
							GameSys.SoundMng.StopBGM();
							GameSys.GlobalParam.IsRequestedReturnTitle = false;

							// アセットの破棄.
							GameSys.RequesetUnloadUnusedAssets(true);

							// ローディングを消す.
							GameSys.LoadingUI.Abort();
							
							this.m_Step = eStep.FromReturnTitle_Wait;
						}
						else
						{
							this.m_Step = eStep.VersionGet;
						}
					}
					break;

				case eStep.FromReturnTitle_Wait:
					{
						if (GameSys.IsCompleteUnloadUnusedAssets() == false)
						{
							break;
						}

						this.m_Step = eStep.VersionGet;
					}break;

				case eStep.VersionGet:
					{
						// The step is set before the request is sent, so a response that arrives,
						// even during the call, leaves its SystemPrepare0 in place.
						this.m_Step = eStep.VersionGet_Wait;

						// ローディング表示
						GameSys.LoadingUI.Open(Star.UI.LoadingUI.eDisplayMode.NowLoadingOnly, eTipsCategory.None);
						GameSys.LoadingUI.UpdateProgress(0.0f);

						// バージョン取得通信を開始.
						this.Request_VersionGet(this.OnResponse_VersionGet);
					}break;

				// Idle until OnResponse_VersionGet moves to SystemPrepare0.
				case eStep.VersionGet_Wait:
					{
						
					}break;

				// システム部品の初期化.
				case eStep.SystemPrepare0:
					{
						this.m_Step = eStep.SystemPrepare0_Wait;
						GameSys.PrepareNetwork();
						GameSys.LoadingUI.UpdateProgress(0.25f);
					}
					break;

				case eStep.SystemPrepare0_Wait:
					{
						if (GameSys.IsCompletePrepareNetowrk() == false)
						{
							break;
						}

						this.m_Step = eStep.SystemPrepare1_Wait;
						GameSys.PrepareAssetBundles();
						GameSys.LoadingUI.UpdateProgress(0.4f);
					}
					break;

				case eStep.SystemPrepare1_Wait:
					{
						if (GameSys.IsCompletePrepareAssetBundles() == false)
						{
							break;
						}

						this.m_Step = eStep.SystemPrepare2_Wait;
						GameSys.PrepareDatabase();
						GameSys.LoadingUI.UpdateProgress(0.55f);
					}
					break;

				case eStep.SystemPrepare2_Wait:
					{
						if (GameSys.IsCompletePrepareDatabase() == false)
						{
							break;
						}

						this.m_Step = eStep.SystemPrepare3_Wait;

						// This reads CRIFileVersionDB from DbMng, so it runs only after database
						// preparation has completed.
						GameSys.CRIFileInstaller.InstallAcf(GameSys.DbMng.CRIFileVersionDB);
						GameSys.LoadingUI.UpdateProgress(0.7f);

					}break;

				case eStep.SystemPrepare3_Wait:
					{
						// Checked on every update: while installing it waits, on an error it calls
						// RetryInstall and stays in this step, and otherwise it sets up sound and
						// moves on.
						CRIFileInstaller installer = GameSys.CRIFileInstaller;

						// インストール中なら終了を待つ.
						if(installer.IsInstalling)
						{

						}
						// インストールがエラーならリトライする
						else if(installer.IsError)
						{
							// エラーなのでリトライする
							installer.RetryInstall();
						}else{

							// サウンドファイルのパスを設定する.
							// インストールとは関係なくサウンドを利用するのでこのタイミングで設定する.
							GameSystem.Inst.PrepareSound(true);

							// 次へ.
							GameSys.LoadingUI.UpdateProgress(0.85f);
							this.m_Step = eStep.SystemPrepare4_Wait;
						}
					}break;

				case eStep.SystemPrepare4_Wait:
					{
						if (GameSys.IsCompletePrepareSound() == false)
						{
							break;
						}

						GameSys.LoadingUI.UpdateProgress(1.0f);

                        GameSys.LoadingUI.Close();

                        // The step is cleared before returning, so a further update does not reach
                        // this case again.
                        this.m_Step = eStep.None;

						// 次へ.
						return TitleMain.STATE_LOGO;
					}
			}

			return -1;
		}

		/// <summary>
		/// 戻るボタン押下時の処理
		/// ショートカット経由の場合は引数が true になる
		/// </summary>
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);
		}

		/// <summary>
		/// Any AB header left from an earlier session is removed first, so the version request goes
		/// out without it. The same app version string is given to both the request and
		/// NetworkQueueManager.
		/// </summary>
		private void Request_VersionGet(MeigewwwParam.Callback callback)
		{
			// ABバージョンのヘッダーが残っている場合は一旦削除する.
			if (GalvitiaWWW.HttpHeaderCommon.ContainsKey("X-STAR-AB"))
			{
				GalvitiaWWW.HttpHeaderCommon.Remove("X-STAR-AB");
			}

			var param = new AppRequestTypes.Versionget();
			param.platform = Platform.Get();
			param.version = "1.0.3";
			
			NetworkQueueManager.SetAppVersion("1.0.3");
			
			var wwwParam = Star.AppRequest.Versionget(param, callback);
			NetworkQueueManager.Request(wwwParam);
		}
		
		private void OnResponse_VersionGet(MeigewwwParam wwwParam)
		{
			// Parsed with DialogType.None, so no automatic dialog appears; a null result returns
			// without advancing the step.
			var param = AppResponse.Versionget(wwwParam, ResponseCommon.DialogType.None, null);
			if(param == null) return;
			
			switch(param.GetResult())
			{
				// 成功.
				case WWWTypes.ResultCode.SUCCESS:
					// The AB version from the server is stored and added as the X-STAR-AB common
					// header for later requests.
					Version.ABVersion = param.abVer;
					GalvitiaWWW.HttpHeaderCommon.AddOrReplace("X-STAR-AB", Version.ABVersion.ToString());
					break;
				
				// アプリ更新が必要.
				case WWWTypes.ResultCode.APPLYING:
					{
						Star.APIUtility.ApplyingOn(param.applyUrl, param.applys3Url);
					} break;

				default:
					break;
			}

			// Every non-null response moves on to SystemPrepare0, including APPLYING and unlisted
			// result codes.
			this.m_Step = eStep.SystemPrepare0;
		}
				
	}
}
