/*
 * Keeps the list of building handles placed in the town in step with the user's town data and with
 * server commands. Building changes are stacked as commands on a FldComBuildScript and sent with
 * PlaySend. Private callbacks then update m_BuildList as each step replies. Add and remove
 * requests that report back to a caller are also put on the shared FieldBuildCmdQue, and those
 * callbacks look them up again by type. Character moves come in through a FieldBuildMapReq, and
 * the search helpers at the end pick a destination building for a character by management ID.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
	public class FieldBuildMap
	{

		//通知系　呼ぶ相手がビルドマップなのでここで持つ
		private BuildUpCallback m_BuildUpCallback;
		/// <summary>
		/// Called from CallbackBuildStateChg for each building whose object and management IDs were
		/// rewritten; null means no notice.
		/// </summary>
		private BuildUpCallback m_ChangeCallback;

		/// <summary>
		/// Request holder passed to BackBuildToRemove whenever a handle leaves m_BuildList.
		/// </summary>
		private FieldBuildMapReq m_ReqManage;

		/// <summary>
		/// Pending add and remove commands; the completion callbacks fetch them back by type and
		/// remove them once reported.
		/// </summary>
		private FieldBuildCmdQue m_ComQue;

		//建物配置リスト
		public List<FieldObjHandleBuild> m_BuildList = new List<FieldObjHandleBuild>();



		/// <summary>
		/// Both objects come from the caller and are kept as given; m_BuildList starts empty.
		/// </summary>
		public FieldBuildMap(FieldBuildMapReq prequest,FieldBuildCmdQue pcmdque)
		{
			m_ReqManage = prequest;	
			m_ComQue = pcmdque;
		}


		/// <summary>
		/// 通知ハンドラ登録.
		/// </summary>
		/// <param name="pbuildup">Pbuildup.</param>
		public void EntryCallbackBuildUp(BuildUpCallback pbuildup,BuildUpCallback pchangeup)
		{
			// Registering replaces any earlier pair; either may be null, as both are null-checked
			// before each use.
			m_BuildUpCallback = pbuildup;
			m_ChangeCallback = pchangeup;
		}


		/// <summary>
		/// キャラ移動状態リクエストを実施する.
		/// </summary>
		/// <param name="prequest">Prequest.</param>
		public void PlayRequest(FieldBuildMapReq prequest,long ftimekey)
		{
			// Work runs in three passes. First every requested character is taken out of its old
			// building, so no destination check sees a character still counted at its origin, even
			// when origin and destination are the same building. Then each request's
			// before-callback fills rresult, and the character is added to the building whose
			// management ID matches. Last, each handle whose m_StateUp became true after the reset
			// below gets a StayChange notice. The requests are not cleared here.
			int i;
			int num;

			FieldObjHandleBuild rhit;
			TownSearchResult rresult = new TownSearchResult();

			//ビルド状態情報取得したいね
			num = this.m_BuildList.Count;
			// Reset so the final pass reports only buildings changed during this call.
			for(i = 0; i < num; i++)
			{
				this.m_BuildList[i].m_StateUp = false;
			}


			//まず、駒情報を除外
			num = prequest.GetRequestNum();
			for(i = 0; i < num; i ++)
			{
				// The old location is matched by the handle's user management ID, not by build
				// point; an unknown ID is skipped.
				rhit = this.GetBuildPointState(prequest.GetRequest(i).m_OldPointMngID);
				if(rhit != null)
				{
					rhit.DelCharaManageID(prequest.GetRequest(i).m_ManageID);
				}
			}

			//つぎに、そのリクエストそれぞれの移動先をチェック
			for(i = 0; i < num; i ++)
			{
				// Each search starts from NonPointMove with the room access ID as target, so a
				// callback that finds nothing leaves those defaults. If no handle has the
				// resulting target ID, the after-callback is not called for this request.
				rresult.ClearParam();

				//検索コールバック内にて検索して、帰るだけ
				prequest.GetRequest(i).m_BfCallback(this,ref rresult);

				//指定移動先情報を見て、こまの追加処理をしないとね。
				rhit = this.GetBuildPointState(rresult.m_MoveTargetMngID);

				//もしも移動先が見つからない場合がゼロだよ。
				if(rhit != null)
				{
					// A true CheckBuildInChara adds the character ID and reports the searched
					// state; otherwise None is reported with the same building's ID and nothing is
					// added.
					if(rhit.CheckBuildInChara(prequest.GetRequest(i).m_ManageID ) == true)
					{
						rhit.AddCharaManageID(prequest.GetRequest(i).m_ManageID);  
						//追加されているときは処理する
						prequest.GetRequest(i).m_AfCallBack(rresult.m_UpState,rhit.m_UserMngID,ftimekey);
					}else{
						//ずれちゃった？すでにいない場合のハンドリング
						prequest.GetRequest(i).m_AfCallBack(eTownMoveState.None,rhit.m_UserMngID,ftimekey);
					}
				}
			}

			num = this.m_BuildList.Count;
			for(i = 0; i < num; i++)
			{
				// The last argument is true here, while the swap, move and level-up notices pass
				// false.
				if(this.m_BuildList[i].m_StateUp == true)
				{
					//ビルド状態変わっている場合
					//ビルド状態変更
					if(this.m_BuildList[i].m_Callback!=null)
					{
						this.m_BuildList[i].m_Callback(eCallBackType.StayChange,this.m_BuildList[i],true);
					}
				}
			}


		}

		/// <summary>
		/// Creates one handle per build object in UserDataUtil.TownData, in stored order, and
		/// appends each to m_BuildList without clearing it first.
		/// </summary>
		public void SetUpTownData()
		{

			int i;
			int num;
			FieldObjHandleBuild rbase;
			UserTownData rtdata = UserDataUtil.TownData;

			num = rtdata.GetBuildObjectDataNum();

			for(i = 0; i < num; i++)
			{
				UserTownData.BuildObjectData rbuild = rtdata.GetBuildObjectDataAt(i);

				rbase = new FieldObjHandleBuild();

				//設定
				rbase.SetUpBuild(rbuild.m_ManageID,rbuild.m_BuildPointIndex);

				this.m_BuildList.Add(rbase);

			}
		}

		/// <summary>
		/// Builds the town-data record without touching m_BuildList. The fourth argument is the
		/// negation of the mark check, and that check runs only for new buildings: fnewup false
		/// gives true; fnewup true gives false when IsBuildMarks(fobjid) is true, and true
		/// otherwise.
		/// </summary>
		public static UserTownData.BuildObjectData CreateTownBuildData(int fbuildpoint, int fobjid, long fsetmngid, bool fnewup,long fsettime)
		{

			UserTownData.BuildObjectData retValue;

			bool fnewmark = false;

			if (fnewup)
			{
				fnewmark = UserTownUtil.IsBuildMarks(fobjid);
			}


			retValue = UserTownUtil.CreateUserTownBuildData(fsetmngid, fbuildpoint, fobjid, !fnewmark, fsettime, 0L);

			return retValue;
		}

	

		/// <summary>
		/// 村状態配置の追加(UniqueID得ながら)
		/// </summary>
		/// <param name="fbuild">Fbuild.</param>
		private void CallbackCompleteAddTownBuild(IFldNetComModule pmodule)
		{
			// Only a FldComBuildScript reply is handled; its m_BuildUp list is wrapped and handed
			// to the first TownMain found in the scene, and nothing happens if none exists.
			FldComBuildScript rsript = pmodule as FldComBuildScript;
			if (rsript != null)
			{
				TownMain[] findtownmain = GameObject.FindObjectsOfType<TownMain>();
				if (findtownmain != null && findtownmain.Length > 0)
				{
					TownComAddBuildComEnd commodule = new TownComAddBuildComEnd(rsript.m_BuildUp);

					findtownmain[0].OnComEvent(commodule);
				}
			}
		}


		/// <summary>
		/// 建物追加（ID指定）
		/// </summary>
		/// <param name="fbuildpoint">Fbuildpoint.</param>
		/// <param name="fobjid">Fobjid.</param>
		/// <param name="fsetmngid">Fsetmngid.</param>
		/// <param name="fnewup">If set to <c>true</c> fnewup.</param>
		public void AddTownBuildInMakeID(int fbuildpoint,int fobjid,long fsetmngid ,bool fnewup)
		{
			// Commands are stacked in call order and sent together by PlaySend at the end, so the
			// AddBuildIn step with CallbackAddTownBuildIn is always last. The mark time is taken
			// once for the whole batch.
			FldComBuildScript rsript = new FldComBuildScript();
			rsript.SetMarkTime(ScheduleTimeUtil.GetSystemTimeMs());

			// Only point type 0 adds work here; the buf, menu and content types go on to the
			// shared steps unchanged.
			switch(TownUtility.GetPointToBuildType(fbuildpoint))
			{
				case TownUtility.POINT_BUF:

					break;
				case TownUtility.POINT_MENU:
					break;

				case TownUtility.POINT_CONTENT:
					

					break;
				// For type 0, a base object is requested first when nothing occupies the point
				// yet. Then fbuildpoint becomes its content ID, so every command stacked after
				// this switch targets the content point rather than the base point.
				case 0:
					//あったら作るって感じで作る

					if(  this.GetFieldBuildPointState(fbuildpoint) == null)
					{
						//なかったら作る
						rsript.StackSendCmd(FldComBuildScript.eCmd.AddObj, 1L, UserTownUtil.GetSettingOptionKey(1), fbuildpoint, this.CallbackCompleteAddTownBuild);//追加
						rsript.StackSendCmd(FldComBuildScript.eCmd.AddBuildIn, -1L, 1, fbuildpoint, null);//組み込みようにする
																							
					}

					fbuildpoint = TownUtility.MakeBuildContentID(fbuildpoint);
				

					break;


			}

			// A new building is requested as its own object. Otherwise the existing object
			// fsetmngid is reopened locally and moved to the point before its state change is
			// stacked. If fsetmngid has no object data, only the final AddBuildIn goes out.
			if(fnewup == true)
			{
				//No1：新規時は新規建物ごと上げる
				rsript.StackSendCmd(FldComBuildScript.eCmd.AddObj, fobjid,0,fbuildpoint,this.CallbackCompleteAddTownBuild);//追加
			}
			else
			{
				UserTownObjectData rbufdata = UserTownUtil.GetTownObjData(fsetmngid);

				//Cビルドポイントへこの建物管理IDで建てます。このIDがフリーフリーなら新規建物で諸々する。
				if(rbufdata!=null )
				{
					//ビルドポイント指定、ここから建物更新
						
					rbufdata.OpenState = UserTownObjectData.eOpenState.Open; 
					rbufdata.BuildPoint = fbuildpoint;
					//管理テーブル情報書き換え（更新システム）
					//オープン情報を無条件で更新する
					rsript.StackSendCmd(FldComBuildScript.eCmd.ObjStateChg, fsetmngid, fobjid,fbuildpoint, null);
				}

			}

			//クライアント管理補足
			rsript.StackSendCmd(FldComBuildScript.eCmd.AddBuildIn, fsetmngid, fobjid, fbuildpoint, this.CallbackAddTownBuildIn);//組み込みようにする

			// Sending happens before any local list change; handles are added only in
			// CallbackAddTownBuildIn when the AddBuildIn step replies.
			rsript.PlaySend();

		}

		/// <summary>
		/// 建物組み込みID作った？
		/// </summary>
		private void CallbackAddTownBuildIn(IFldNetComModule pmodule )
		{
			// Each entry in the reply's m_BuildUp becomes a new handle appended to m_BuildList.
			// m_BuildUpCallback then gets its point, object ID and management ID, in that order.
			FldComBuildScript rsript = pmodule as FldComBuildScript;

			for(int i = 0; i < rsript.m_BuildUp.Count;i++)
			{
				FieldObjHandleBuild baseBuild= new FieldObjHandleBuild();

				baseBuild.SetUpBuild(rsript.m_BuildUp[i].m_ManageID,rsript.m_BuildUp[i].m_BuildPoint);

				this.m_BuildList.Add(baseBuild);

				if(this.m_BuildUpCallback!=null)
				{
					this.m_BuildUpCallback(rsript.m_BuildUp[i].m_BuildPoint,rsript.m_BuildUp[i].m_ObjID , rsript.m_BuildUp[i].m_ManageID);
				}
			}


		}


		/// <summary>
		/// 建物入れ替え（管理IDでではなく（ほぼ）新規建物として作る）
		/// </summary>
		/// <param name="fbuildpoint">Fbuildpoint.</param>
		/// <param name="fobjid">Fobjid.</param>
		public void ChangeTownBuildObject(int fbuildpoint,int fobjid,long fmanageid, System.Action<bool> pcallback = null)
		{
			// Point -1 or a failed CheckPointToBuilding only logs a warning: no command is sent
			// and pcallback is never called. Otherwise the batch places the incoming object,
			// detaches what sits on the point, adds a build-in step if something was detached,
			// then stacks CallEvt and ChangeBuild.
			if( fbuildpoint != -1 && UserTownUtil.CheckPointToBuilding(fbuildpoint,fobjid) == true)
			{
				//入れ替え自体はクライアントで実施する。管理番号いじる
				//通信シーケンスはビルド、ベース、ビルド再構築

				FldComBuildScript rsript = new FldComBuildScript();
				rsript.SetMarkTime(ScheduleTimeUtil.GetSystemTimeMs());

				//まず新規一個建ててもらいましょう。
				if(fmanageid == -1)
				{
				
					//まず割り振りは必ず管理番号を作っておく（あとで更新）
					if( UserTownUtil.IsAddTownObjData(fobjid) == true)
					{
						//新規作成
						rsript.StackSendCmd(FldComBuildScript.eCmd.AddObj, fobjid, 0,fbuildpoint,this.CallbackCompleteAddTownBuild);//追加
					}else{
						//今の設置物から探て帰ってもらう
						fmanageid = UserTownUtil.GetStoreTownObj(fobjid);

						// When a new object cannot be added, a stored object of the same kind is
						// reused: its management ID replaces -1 and its data is reopened at this
						// point.
						UserTownObjectData rbufdata = UserTownUtil.GetTownObjData(fmanageid);

						rbufdata.OpenState = UserTownObjectData.eOpenState.Open; 
						rbufdata.BuildPoint = fbuildpoint;

						//管理テーブル情報書き換え（更新システム）
						rsript.StackSendCmd(FldComBuildScript.eCmd.ObjStateChg,fmanageid , fobjid,fbuildpoint, null);
					}

				}else{
					// With a given management ID, that existing object is reopened and moved to
					// this point directly.
					UserTownObjectData rbufdata = UserTownUtil.GetTownObjData(fmanageid);

					//既存っぽい
					rbufdata.OpenState = UserTownObjectData.eOpenState.Open; 
					rbufdata.BuildPoint = fbuildpoint;

					//管理テーブル情報書き換え（更新システム）
					rsript.StackSendCmd(FldComBuildScript.eCmd.ObjStateChg,fmanageid , fobjid,fbuildpoint, null);
				}

				//つぎにのせた物を外す（削除ではなく解除する感じ）
				//ビルド上の配置から情報を見て返してもらう。(内部情報も変えるよ)
				long removeid = this.RemoveTownBuildObject(-1,fbuildpoint, null);

				//あれば削除動作
				if(removeid != -1)
				{
					// RemoveTownBuildObject was called with -1 above, so the old handle has
					// already left m_BuildList and only its ID is sent back to storage here. The
					// incoming handle is made by CallbackBuildMake when AddBuildIn replies. If the
					// point was empty, no AddBuildIn is stacked.
					rsript.StackSendCmd(FldComBuildScript.eCmd.StoreObjState,removeid,0,-1, null);
					//新規建物情報もつぎに作る
					rsript.StackSendCmd(FldComBuildScript.eCmd.AddBuildIn, fmanageid, fobjid,fbuildpoint,this.CallbackBuildMake);//出来立てをビルドへ入れる
				}

				//最後にビルドマップへの更新
				rsript.StackSendCmd(FldComBuildScript.eCmd.CallEvt,0,0,0,this.CallbackBuildStateChg);
				// CallEvt runs CallbackBuildStateChg ahead of the ChangeBuild step; that callback
				// writes the new IDs into the handle at the point and closes the queued add.
				rsript.StackSendCmd(FldComBuildScript.eCmd.ChangeBuild,0,0,0, null);


				rsript.PlaySend();


				// Queued after PlaySend, with fmanageid as it stands after any reuse above.
				// CallbackBuildStateChg finds it by type, so pcallback receives true only through
				// that callback.
				FieldBuildCmdAdd rcombuild = new FieldBuildCmdAdd( fmanageid, fbuildpoint,fobjid);

				m_ComQue.AddComQue(rcombuild,pcallback);


			}else
			{
				//ポイント異常
				Debug.LogWarning("Town Buildding Point Error\n");
			}
		}

		//建物作るコールバック
		private void CallbackBuildMake(IFldNetComModule pmodule)
		{
			// Each reply entry becomes a new handle at its point; unlike CallbackAddTownBuildIn,
			// no build-up notice is sent.
			FldComBuildScript rsript = pmodule as FldComBuildScript;

			for(int i = 0; i < rsript.m_BuildUp.Count;i++)
			{
				FieldObjHandleBuild baseBuild= new FieldObjHandleBuild();

				baseBuild.SetUpBuild(rsript.m_BuildUp[i].m_ManageID,rsript.m_BuildUp[i].m_BuildPoint);

				this.m_BuildList.Add(baseBuild);
			}
		}

		//ビルド状態コールバック：ビルドマップ使うのでここで終了させる
		private void CallbackBuildStateChg(IFldNetComModule pmodule)
		{
			// For each reply entry, the handle at that point gets the new object and management
			// IDs before m_ChangeCallback hears of it, so listeners read the updated handle.
			FldComBuildScript rsript = pmodule as FldComBuildScript;

			//先に、入れ替え
			for(int i = 0; i < rsript.m_BuildUp.Count;i++)
			{
				//ビルドへ設定、管理情報の更新もいれます
				this.ChangeTownBuildInMakeID(rsript.m_BuildUp[i].m_BuildPoint,rsript.m_BuildUp[i].m_ObjID , rsript.m_BuildUp[i].m_ManageID);

				if(this.m_ChangeCallback!=null)
				{
					this.m_ChangeCallback(rsript.m_BuildUp[i].m_BuildPoint,rsript.m_BuildUp[i].m_ObjID  , rsript.m_BuildUp[i].m_ManageID);
				}

			}

			// The add command is checked and then removed from the queue here.
			FieldBuildCmdAdd rcom = this.m_ComQue.GetQue(typeof(FieldBuildCmdAdd)) as FieldBuildCmdAdd;

			if(rcom != null)
			{
				//入れ替えシーケンス終了
				rcom.CheckCallback(true);
				this.m_ComQue.RemoveQue(typeof(FieldBuildCmdAdd));
			}
		}


		/// <summary>
		/// ビルド入れ替え（既存建物を設置）
		/// </summary>
		/// <param name="fbuildpoint">Fbuildpoint.</param>
		/// <param name="fobjid">Fobjid.</param>
		/// <param name="fsetmngid">Fsetmngid.</param>
		public void ChangeTownBuildInMakeID(int fbuildpoint,int fobjid,long fsetmngid)
		{

			//管理情報内の変更
			int i;
			// Only the first handle at the point is changed; if none is there, nothing happens and
			// no handle is created.
			int num = this.m_BuildList.Count;
			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i].m_BuildPoint == fbuildpoint )
				{

					this.m_BuildList[i].m_TownObjectID = fobjid;
					this.m_BuildList[i].m_UserMngID = fsetmngid;
					break;
				}
			}
		}

		/// <summary>
		/// 建物削除
		/// </summary>
		/// <returns>外した建物の管理ID（なければ-1）</returns>
		/// <param name="fbuildpoint">Fbuildpoint.</param>
		public long RemoveTownBuildObject(long fmanageid,int fbuildpoint, System.Action<bool> pcallback = null)
		{
			//建物からポインタ位置を取って帰る
			int i;
			// Returns -1 when no handle sits at fbuildpoint. Otherwise it returns the management
			// ID the handle held on entry, even if a new free ID is made for it below.
			int num = this.m_BuildList.Count;
			long retvalue = -1;

			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i].m_BuildPoint == fbuildpoint )
				{
					retvalue = this.m_BuildList[i].m_UserMngID;
					//建物を強制解除（管理IDはのこる）
					//ビルドIDを意図的に飛ばしでリストから除外
					UserTownObjectData userData = UserTownUtil.GetTownObjData(this.m_BuildList[i].m_UserMngID);
					//がない場合は、解除対象の作成を行う
					if (userData == null)
					{
						// With no object data for the handle, a free management ID is made and
						// registered with the handle's object ID, so the open state set below has
						// a record to write to.
						this.m_BuildList[i].m_UserMngID = UserTownUtil.MakeBuildObjectToFreeManageID();
						UserTownUtil.AddTownObjData(new UserTownObjectData(this.m_BuildList[i].m_TownObjectID, this.m_BuildList[i].m_UserMngID));
						userData = UserTownUtil.GetTownObjData(this.m_BuildList[i].m_UserMngID);
					}

					// Town data for the point is dropped in both branches before the server is
					// asked; only the timing of the handle's removal differs.
					userData.OpenState  = UserTownObjectData.eOpenState.Non;
					UserDataUtil.TownData.RemoveBuildObjectDataAtBuildPointIndex(this.m_BuildList[i].m_BuildPoint);

					// A real management ID sends that object to storage and deletes the building
					// on the server. The handle stays in m_BuildList until CallbackBuildRemove
					// runs, and the queued remove command carries the point to look for.
					if(fmanageid != -1)
					{
						//平時は「在庫状態で帰るんだよー」
						FldComBuildScript rsript = new FldComBuildScript();
						rsript.StackSendCmd(FldComBuildScript.eCmd.StoreObjState, fmanageid,0,-1, null);
						//管理IDを逃がして建物を削除するわー


						rsript.StackSendCmd(FldComBuildScript.eCmd.DelBuild, 0, 0,0,this.CallbackBuildRemove);//あったら破棄
						rsript.PlaySend();

						FieldBuildCmdRemove rcom = new FieldBuildCmdRemove( fmanageid, fbuildpoint);

						m_ComQue.AddComQue(rcom, pcallback);

					}else{
						//ここもある、強制解除したい場合のハンドリング
						this.m_BuildList[i].BackBuildToRemove(this.m_ReqManage,false);
						this.m_BuildList.RemoveAt(i);
					}




					// The loop stops at the first handle at the point, so RemoveAt never shifts an
					// index still to be visited.
					break;
				}
			}

			return retvalue;
		}

		//強制解除するときの削除コールバック
		//通信後に帰ってくる感じ
		private void CallbackBuildRemove(IFldNetComModule pmodule)
		{

			// Without a queued remove command the reply is ignored. Otherwise the first handle at
			// the command's point is removed, and the caller's callback gets true even if no
			// handle was found.
			FieldBuildCmdRemove rcom = this.m_ComQue.GetQue(typeof(FieldBuildCmdRemove)) as FieldBuildCmdRemove;

			if(rcom != null)
			{
				int i;
				int num = this.m_BuildList.Count;

				for(i = 0; i < num; i++)
				{
					if(this.m_BuildList[i].m_BuildPoint == rcom.m_BuildPoint )
					{
						//ここで削除を実施
						//内部index消えて、管理IDは生きている状態。
						this.m_BuildList[i].BackBuildToRemove(this.m_ReqManage, true);
						this.m_BuildList.RemoveAt(i);
						break;
					}
				}

				rcom.CheckCallback(true);
				this.m_ComQue.RemoveQue(typeof(FieldBuildCmdRemove));
			}
		}

		/// <summary>
		/// 操作状態情報を取得します
		/// </summary>
		/// <returns>The build point state.</returns>
		/// <param name="fbuildmngid">Fbuildmngid.</param>
		public FieldObjHandleBuild GetBuildPointState(long fbuildmngid)
		{
			// Linear search on the user management ID that returns the first hit, or null if there
			// is none; PlayRequest and the level-up code look up handles this way.
			int i;
			int num;
			FieldObjHandleBuild rbase = null;

			num = this.m_BuildList.Count;

			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i].m_UserMngID == fbuildmngid)
				{
					rbase = this.m_BuildList[i];
					break;
				}
			}

			return rbase;
		}

		/// <summary>
		/// 村設置の場所をスワップする（同エリア）
		/// </summary>
		/// <param name="fpointindex1">Fpointindex1.</param>
		/// <param name="fpointindex2">Fpointindex2.</param>
		public void AreaSwapBuildTable(int fpointindex1,int fpointindex2)
		{ 
			// Swaps two whole areas in three passes, using area 255 as a parking value. Example
			// with areas 3 and 5: every handle in area 3 moves to 255, then every handle in area 5
			// moves to 3, then every handle in 255 moves to 5. Parking keeps the second pass from
			// picking up handles just moved out of area 3.
			int i;
			int num;
			List<CBuildStateEvent> rbufpoint = new List<CBuildStateEvent>();
			num = this.m_BuildList.Count;
			for(i = 0; i < num; i++)
			{
				if(TownUtility.GetBuildAreaID(this.m_BuildList[i].m_BuildPoint) == fpointindex1)
				{
					// Town data is not updated while a handle is parked; the third pass writes its
					// final point.
					this.m_BuildList[i].m_BuildPoint = TownUtility.ChangeBuildAreaID(this.m_BuildList[i].m_BuildPoint,255);
					
				}
			}

			for(i = 0; i < num; i++)
			{
				if(TownUtility.GetBuildAreaID(this.m_BuildList[i].m_BuildPoint) == fpointindex2)
				{
					int bufvalue;
					bufvalue = TownUtility.ChangeBuildAreaID(this.m_BuildList[i].m_BuildPoint,fpointindex1);
					this.m_BuildList[i].m_BuildPoint = bufvalue;

					UserDataUtil.TownData.GetBuildObjectDataAtBuildMngID(this.m_BuildList[i].m_UserMngID).ChangeBuildPoint(bufvalue, true);

					if(this.m_BuildList[i].m_Callback != null)
					{
						// Notices are collected rather than fired, so every listener runs only
						// after all handles have their final points.
						rbufpoint.Add(new CBuildStateEvent( this.m_BuildList[i],eCallBackType.SwapBuild));
					}

				}
			}


			for(i = 0; i < num; i++)
			{
				if(TownUtility.GetBuildAreaID(this.m_BuildList[i].m_BuildPoint) == 255)
				{
					int bufvalue;
					bufvalue = TownUtility.ChangeBuildAreaID(this.m_BuildList[i].m_BuildPoint,fpointindex2);
					this.m_BuildList[i].m_BuildPoint = bufvalue;

					UserDataUtil.TownData.GetBuildObjectDataAtBuildMngID(this.m_BuildList[i].m_UserMngID).ChangeBuildPoint(bufvalue, true);

					if(this.m_BuildList[i].m_Callback != null)
					{
						rbufpoint.Add(new CBuildStateEvent( this.m_BuildList[i],eCallBackType.SwapBuild));
					}

				}
			}


			num = rbufpoint.Count;
			for(i = 0; i < num; i++)
			{
				rbufpoint[i].m_Base.m_Callback(rbufpoint[i].m_Type,rbufpoint[i].m_Base,false);
			}
			rbufpoint.Clear();

			//y通信、ビルド状態の更新、全ビルド帰ってくるからすべてのチェックも就ける
			FldComBuildScript rsript = new FldComBuildScript();
			// A single CheckBuildState is sent after all local changes.
			rsript.StackSendCmd(FldComBuildScript.eCmd.CheckBuildState,0,0,0, null);
			rsript.PlaySend();

		}

		/// <summary>
		/// Moves every handle in area fpointindex1 to fpointindex2 and updates town data for each
		/// one. Unlike the area swap, MoveBuild notices fire inside the loop, followed by a single
		/// CheckBuildState.
		/// </summary>
		public void AreaMoveBuild(int fpointindex1,int fpointindex2)
		{ 
			int i;
			int num;
			num = this.m_BuildList.Count;
			for(i = 0; i < num; i++)
			{
				if(TownUtility.GetBuildAreaID(this.m_BuildList[i].m_BuildPoint) == fpointindex1)
				{
					this.m_BuildList[i].m_BuildPoint = TownUtility.ChangeBuildAreaID(this.m_BuildList[i].m_BuildPoint,fpointindex2);
					UserDataUtil.TownData.GetBuildObjectDataAtBuildMngID(this.m_BuildList[i].m_UserMngID).ChangeBuildPoint(this.m_BuildList[i].m_BuildPoint, true);

					if(this.m_BuildList[i].m_Callback != null)
					{
						this.m_BuildList[i].m_Callback(eCallBackType.MoveBuild,this.m_BuildList[i],false);
					}
				}
			}

			//y通信、ビルド状態の更新、全ビルド帰ってくるからすべてのチェックも就ける
			FldComBuildScript rsript = new FldComBuildScript();
			rsript.StackSendCmd(FldComBuildScript.eCmd.CheckBuildState,0,0,0, null);
			rsript.PlaySend();


		}

		/// <summary>
		/// Pairs a handle with its notice type so AreaSwapBuildTable can fire the notices after its
		/// passes.
		/// </summary>
		public class CBuildStateEvent
		{
			public FieldObjHandleBuild m_Base;
			public eCallBackType m_Type;
			public CBuildStateEvent(FieldObjHandleBuild pbase,eCallBackType ftype)
			{
				m_Base = pbase;
				m_Type = ftype;
			}
		}

		public class ListUpCheckState
		{
			public int m_PointIndex;
			public float m_Per;
			public bool m_FitMove;

		}

		/// <summary>
		/// ビルド設置位置をスワップする
		/// </summary>
		/// <param name="fpoint1">Fpoint1.</param>
		/// <param name="fpoint2">Fpoint2.</param>
		public void BuildSwapPointTable(int fpoint1,int fpoint2)
		{
			//フィールド全体にわたるスワップ
			int i;
			// Swaps two single points, using -1 as a parking value. The first handle at fpoint1 is
			// parked, the first handle at fpoint2 moves to fpoint1, then the parked handle moves
			// to fpoint2. If fpoint2 is empty, the fpoint1 handle still ends up at fpoint2.
			int num;
			num = this.m_BuildList.Count;
	
			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i].m_BuildPoint  == fpoint1)
				{
					// The parked handle's town data is left unchanged until the third pass gives
					// it fpoint2.
					this.m_BuildList[i].m_BuildPoint = -1;
					break;
				}
			}

			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i].m_BuildPoint == fpoint2)
				{

					//中の建物情報を変更
					UserTownData.BuildObjectData bufdata = UserDataUtil.TownData.GetBuildObjectDataAtBuildMngID(this.m_BuildList[i].m_UserMngID);

					bufdata.ChangeBuildPoint(fpoint1, true);

					this.m_BuildList[i].m_BuildPoint = fpoint1;
					//たまたま空いているときも処理させる
					if(this.m_BuildList[i].m_Callback != null)
					{
						//切り替わりコールバック
						this.m_BuildList[i].m_Callback(eCallBackType.SwapBuild,this.m_BuildList[i],false);
					}
					break;
				}
			}


			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i].m_BuildPoint == -1)
				{
					UserTownData.BuildObjectData bufdata = UserDataUtil.TownData.GetBuildObjectDataAtBuildMngID(this.m_BuildList[i].m_UserMngID);
					bufdata.ChangeBuildPoint(fpoint2, true);			
					this.m_BuildList[i].m_BuildPoint = fpoint2;
					//たまたま空いているときも処理させる
					if(this.m_BuildList[i].m_Callback != null)
					{
						//切り替わりコールバック
						this.m_BuildList[i].m_Callback(eCallBackType.SwapBuild,this.m_BuildList[i],false);
					}
					break;
				}
			}

			//y通信、ビルド状態の更新、全ビルド帰ってくるからすべてのチェックも就ける
			FldComBuildScript rsript = new FldComBuildScript();
			// CheckBuildState is sent even when neither point held a handle.
			rsript.StackSendCmd(FldComBuildScript.eCmd.CheckBuildState,0,0,0, null);
			rsript.PlaySend();

		}

		/// <summary>
		/// 設置位置を移動させる
		/// </summary>
		/// <param name="fnowpoint">Fnowpoint.</param>
		/// <param name="fnextpoint">Fnextpoint.</param>
		public void BuildMovePoint(int fnowpoint,int fnextpoint)
		{
			int i;
			int num;
			// Only the first handle at fnowpoint moves; when none is found, no CheckBuildState is
			// sent.
			num = this.m_BuildList.Count;

			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i].m_BuildPoint  == fnowpoint)
				{
					this.m_BuildList[i].m_BuildPoint = fnextpoint;

					UserTownData.BuildObjectData bufdata = UserDataUtil.TownData.GetBuildObjectDataAtBuildMngID(this.m_BuildList[i].m_UserMngID);
					bufdata.ChangeBuildPoint(fnextpoint, true);	

					if(this.m_BuildList[i].m_Callback != null)
					{
						//切り替わりコールバック
						this.m_BuildList[i].m_Callback(eCallBackType.MoveBuild,this.m_BuildList[i],false);
					}
				


					//y通信、ビルド状態の更新、全ビルド帰ってくるからすべてのチェックも就ける
					FldComBuildScript rsript = new FldComBuildScript();
					rsript.StackSendCmd(FldComBuildScript.eCmd.CheckBuildState,0,0,0, null);
					rsript.PlaySend();

					break;
				}
			}
		}



		public void ChangeBuildLevelUp(int fbuildpoint ,long fmanageid,bool fopen)
		{
			// Does nothing unless a handle with fmanageid exists. The town-data entry is then
			// found by build point, not by management ID, and only the first match is changed.
			UserTownData bufdata = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;
			int i;
			long bufTimeKey;

			FieldObjHandleBuild rTarget = null;
			rTarget = GetBuildPointState(fmanageid);

			if(rTarget != null)
			{
				for(i = 0; i  < bufdata.GetBuildObjectDataNum();i++)
				{
					UserTownData.BuildObjectData bufbuild = bufdata.GetBuildObjectDataAt(i);

					if(bufbuild.m_BuildPointIndex == fbuildpoint)
					{
						// One time key is shared by the local level-up change and the batch mark
						// time, so both record the same moment.
						bufTimeKey = ScheduleTimeUtil.GetSystemTimeMs();

						bufbuild.ChangeLevelUp(bufTimeKey,fopen);

						FldComBuildScript rsript = new FldComBuildScript();

						rsript.SetMarkTime(bufTimeKey);

						// An open level-up sends LevelUpBuild and notifies handles in
						// CallbackLevelUpBuild; a wait only records the wait, and no handle notice
						// follows.
						if(fopen == true)
						{
							//レベルアップしちゃう
							rsript.StackSendCmd(FldComBuildScript.eCmd.LevelUpBuild, fmanageid,1,0,this.CallbackLevelUpBuild);
						}else{
							//レベルアップ待機
							rsript.StackSendCmd(FldComBuildScript.eCmd.LevelUpWait, fmanageid,0,0, null);
							// 街の配置にも待ちの始まりを記録する: ログイン時は配置の時刻が施設の buildTime に代わる
							rsript.StackSendCmd(FldComBuildScript.eCmd.ChangeBuild, fmanageid,0,0, null);
						}
						rsript.PlaySend();
						break;

					}

				}



			}
			
		}

		private void CallbackLevelUpBuild(IFldNetComModule pmodule)
		{
			// Each reply entry is looked up by management ID; entries with no handle or no
			// m_Callback are skipped.
			FldComBuildScript rsript = pmodule as FldComBuildScript;
			for(int i = 0; i < rsript.m_BuildUp.Count;i++)
			{
				FieldObjHandleBuild rTarget = null;
				rTarget = GetBuildPointState(rsript.m_BuildUp[i].m_ManageID);

				if(rTarget != null)
				{
					if(rTarget.m_Callback != null)
					{
						rTarget.m_Callback(eCallBackType.LevelUp,rTarget,false);
			
					}


				}
			}
		}


		/// <summary>
		/// Fmanageidで管理している配置物を返す
		/// </summary>
		/// <returns>The field build state.</returns>
		/// <param name="fmanageid">Fmanageid.</param>
		public FieldObjHandleBuild GetFieldBuildState(long fmanageid)
		{
			// Same lookup as GetBuildPointState, except that null list entries are skipped.
			FieldObjHandleBuild retValue = null;

			int i;
			int num;

			num = this.m_BuildList.Count;

			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i] != null)
				{
					if(this.m_BuildList[i].m_UserMngID == fmanageid)
					{
						retValue = this.m_BuildList[i];
						break;
					}
				}
			}
			return retValue;
		}


		/// <summary>
		/// Fpointの場所を管理する配置法を返す
		/// </summary>
		/// <returns>The field build state.</returns>
		/// <param name="fbuildpoint">Fpoint.</param>
		public FieldObjHandleBuild GetFieldBuildPointState(int fbuildpoint)
		{
			// Returns the first non-null handle whose build point equals fbuildpoint, or null;
			// AddTownBuildInMakeID uses it to tell whether a point is empty.
			FieldObjHandleBuild retValue = null;

			int i;
			int num;

			num = this.m_BuildList.Count;

			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i] != null)
				{
					if(this.m_BuildList[i].m_BuildPoint == fbuildpoint)
					{
						retValue = this.m_BuildList[i];
						break;
					}
				}
			}
			return retValue;
		}

		/// <summary>
		/// 指定したキャラクタが格納されている対象の操作状態ビルド予定情報を返します
		/// fブールだと目標とする情報
		/// </summary>
		/// <returns><c>true</c>, if build area mng I was checked, <c>false</c> otherwise.</returns>
		/// <param name="fchrmngid">Fchrmngid.</param>
		public bool GetCheckBuildAreaMngID(long fchrmngid,int fscheduletag,ref TownSearchResult presult)
		{

			// presult is cleared before the search, so on false it holds ClearParam's defaults. On
			// success it names the chosen building's management ID with TargetMove.
			int i;
			int num;
			UserTownData.BuildObjectData bufOneBuild;
			bool retValue = false;

			UserTownData bufdata =  SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;


			//先にデータセットのインスタンスを作っておく）
			TownAccessCheck.ChrCheckDataBase bufChrDataBase = new TownAccessCheck.ChrCheckDataBase(fchrmngid); 
			TownAccessCheck.BuildCheckDataBase bufBuildDataBase = new TownAccessCheck.BuildCheckDataBase();

			num = m_BuildList.Count;

			presult.ClearParam();
			//とりあえず全探索かけてみよう
			for(i = 0; i < num; i++)
			{
				// Only open buildings whose point type is POINT_MENU are tried. The first one that
				// passes IsAccessSearchBuild is chosen.
				if(this.m_BuildList[i].CheckBuildInChara(fchrmngid) == true)
				{
					//該当
					bufOneBuild = bufdata.GetBuildObjectDataAtBuildMngID(this.m_BuildList[i].m_UserMngID);

					if(bufOneBuild.m_IsOpen == true && TownUtility.GetPointToBuildType( bufOneBuild.m_BuildPointIndex) == TownUtility.POINT_MENU)
					{
		
						bufBuildDataBase.SetBuildParam( bufOneBuild.m_ManageID);

						if(TownAccessCheck.IsAccessSearchBuild(ref bufChrDataBase,ref bufBuildDataBase,fscheduletag) == true)
						{
							presult.m_MoveTargetMngID = bufOneBuild.m_ManageID;
							presult.m_UpState = eTownMoveState.TargetMove;
							retValue = true;

							break;
						}
					}
				}


			}

			return retValue;
		}

		/// <summary>
		/// Fbは空いているビルドからアクセスするときの情報を作る
		/// </summary>
		/// <returns><c>true</c>, if free buf access mng I was checked, <c>false</c> otherwise.</returns>
		/// <param name="fchrmngid">Fchrmngid.</param>
		/// <param name="presult">Presult.</param>
		public bool GetFreeBufAccessMngID(long fchrmngid,int fscheduletag,ref TownSearchResult presult)
		{
			// Works in two passes. First it collects the indexes of open buildings that hold the
			// character, then it tests each for access in that order. Unlike
			// GetCheckBuildAreaMngID, no point-type filter applies, and the access-check objects
			// are made only when a candidate exists.
			UserTownData bufdata =  SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;

			UserTownData.BuildObjectData bufOneBuild;

			//先にデータセットのインスタンスを作っておく）
			TownAccessCheck.ChrCheckDataBase bufChrDataBase;
			TownAccessCheck.BuildCheckDataBase bufBuildDataBase;

			int i;
			int num;
			List<int> bufaccess;
			bool retValue = false;

			bufaccess = new List<int>();

			num = m_BuildList.Count;

			presult.ClearParam();


			//駒がいるビルドを割り出し
			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i].CheckBuildInChara(fchrmngid) == true)
				{
					//該当
					bufOneBuild = bufdata.GetBuildObjectDataAtBuildMngID(this.m_BuildList[i].m_UserMngID);

					if(bufOneBuild.m_IsOpen == true)
					{
						bufaccess.Add(i);
					}
				}

			}	

			//リスト内から探す
			num = bufaccess.Count;
			if(num != 0)
			{
				bufChrDataBase = new TownAccessCheck.ChrCheckDataBase(fchrmngid); 
				bufBuildDataBase = new TownAccessCheck.BuildCheckDataBase();

				//とりあえず全探索かけてみよう
				for(i = 0; i < num; i++)
				{
					//バッファデータから取得
					bufOneBuild = bufdata.GetBuildObjectDataAtBuildMngID(this.m_BuildList[bufaccess[i]].m_UserMngID);

					bufBuildDataBase.SetBuildParam( bufOneBuild.m_ManageID);

					if(TownAccessCheck.IsAccessSearchBuild(ref bufChrDataBase,ref bufBuildDataBase,fscheduletag) == true)
					{
						presult.m_MoveTargetMngID = bufOneBuild.m_ManageID;
						presult.m_UpState = eTownMoveState.TargetMove;
						retValue = true;
						break;
					}

				}
			}

			bufaccess.Clear();
			bufaccess = null;

			return retValue;
		}

		/// <summary>
		/// 移動対象がビルド内にいる場合に呼ばれる　メニューにいる場合は対象
		/// </summary>
		/// <param name="fchrmngid">Fchrmngid.</param>
		/// <param name="presult">Presult.</param>
		public bool GetCheckBuildMenuMngID(long fchrmngid,int fscheduletag,ref TownSearchResult presult)
		{
			// Tries every building holding the character, with no open-state or point-type check,
			// and returns at the first one that passes the access check. On false, presult keeps
			// ClearParam's defaults.
			UserTownData bufdata =  SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;

			UserTownData.BuildObjectData bufOneBuild;
			//先にデータセットのインスタンスを作っておく）
			TownAccessCheck.ChrCheckDataBase bufChrDataBase = new TownAccessCheck.ChrCheckDataBase(fchrmngid); 
			TownAccessCheck.BuildCheckDataBase bufBuildDataBase;
			bufBuildDataBase = new TownAccessCheck.BuildCheckDataBase();


			int i;
			int num;

			num = m_BuildList.Count;

			presult.ClearParam();
			//とりあえず全探索かけてみよう
			for(i = 0; i < num; i++)
			{
				if(this.m_BuildList[i].CheckBuildInChara(fchrmngid) == true)
				{
					//該当
					bufOneBuild = bufdata.GetBuildObjectDataAtBuildMngID(this.m_BuildList[i].m_UserMngID);

					bufBuildDataBase.SetBuildParam( bufOneBuild.m_ManageID);

					if(TownAccessCheck.IsAccessSearchBuild(ref bufChrDataBase,ref bufBuildDataBase,fscheduletag) == true)
					{
						presult.m_MoveTargetMngID = bufOneBuild.m_ManageID;
						presult.m_UpState = eTownMoveState.TargetMove;	
						return true;
					}

				}
			}
			return false;
		}
		}
}
