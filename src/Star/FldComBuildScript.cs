/*
 * Queues town-building server commands and plays them back one at a time. StackSendCmd finds or
 * creates the single command object for an eCmd in m_Table and adds the parameters to it, so the
 * queue runs in the order each kind was first stacked. After PlaySend registers the script, UpFunc
 * starts the head command with MakeSendCom. It then waits until that command's response callback
 * clears m_Active, removes the command and moves on. The commands share m_TimeUp, m_CreateObj and
 * the m_BuildUp registry, which lets a placement stacked after a purchase resolve manage IDs that
 * the purchase response assigned.
 */
using System;
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// ＴＯＷＮ建物用の並びを保証してしまうチェックを行う為のクラス
	/// </summary>
	public class FldComBuildScript:IFldNetComModule
	{
		/// <summary>
		/// CreateBuildCommand maps ChangeBuild and DelBuild to BuildStateChange, and ObjStateChg
		/// and StoreObjState to BuildPointSet. CallEvt gets a plain StackScriptCommand, which sends
		/// nothing and leaves m_Active false, so UpFunc drops it on the next update.
		/// </summary>
		public enum	eCmd
		{
			AddObj		=0,			// 建物の追加
			AddBuildIn,				// 建物の配置
			ChangeBuild,			// 建物の状態の変更
			CheckBuildState,		// 建物状態チェック

			LevelUpBuild,			// 建物のレベルアップ開始
			GemLevelUpBuild,		// 建物のレベルアップ開始
			LevelUpWait,			// 建物のレベルアップ待ち
			DelBuild,				// 建物の削除
			ObjStateChg,			// 建物の状態変更
			StoreObjState,			// ストア建物の状態変更
			ItemUp,					// アイテム使った建物のレベルアップ
			CallEvt,				// ギルドイベント口上通知
		};
		/// <summary>
		/// Check starts the head command, ComCheck waits for it to finish, and End is terminal:
		/// UpFunc returns false from then on.
		/// </summary>
		public enum eStep
		{
			Check=0,
			ComCheck,
			End,
		};
		/// <summary>
		/// Time stamp set through SetMarkTime and read by each command when it sends, so it must be
		/// set before the command runs.
		/// </summary>
		public long					m_TimeUp;
		/// <summary>
		/// Set by AddObjectCode and passed by AddBuildObject into CreateTownBuildData.
		/// </summary>
		public bool					m_CreateObj;
		/// <summary>
		/// Registry that links server manage IDs to object ID and build point; AddBuildUpParam
		/// keeps one entry per manage ID.
		/// </summary>
		public List<BuildUpParam>	m_BuildUp=new List<BuildUpParam>();
		private eStep			m_Step;
		/// <summary>
		/// Holds at most one command per eCmd because CreateBuildCommand reuses existing entries;
		/// index 0 is the command being executed.
		/// </summary>
		public List<StackScriptCommand>	m_Table;
		/// <summary>
		/// Created lazily by BuildItemUp's callback and exposed through GetUpItemState.
		/// </summary>
		public ComItemUpState		m_UpUserData;

		public class BuildUpParam
		{
			public int	m_ObjID;
			public int	m_BuildPoint;
			public long	m_ManageID;
		};

		/// <summary>
		/// Base command: MakeSendCom sets m_Active and sends a request, and the response callback
		/// clears m_Active, which is what UpFunc polls. IsAddCode is true for subclasses that
		/// collect one entry per AddCode call; the others overwrite their single parameter set. The
		/// base versions do nothing.
		/// </summary>
		public class StackScriptCommand
		{
			/// <summary>
			/// The eCmd this command was created for; CreateBuildCommand looks commands up by it.
			/// </summary>
			public eCmd			m_NextStep;
			public IFldNetComModule.CallBack	m_Callback;
			public bool			m_Active;
			/// <summary>
			/// Owning script, stored in MakeSendCom so that the response callbacks can reach shared
			/// state.
			/// </summary>
			public FldComBuildScript	m_IO;

			public StackScriptCommand() {}
			public virtual void	MakeSendCom(FldComBuildScript pbase){}
			public virtual void AddCode( long fkeycode , int fsuboption , int fsubkey ){}
			public virtual bool IsAddCode(){ return false; }
		};

		/// <summary>
		/// 建物追加
		/// </summary>
		public class AddBuildObject : StackScriptCommand
		{
			/// <summary>
			/// Parallel lists, one index per AddCode call; a manage ID of -1 means the ID must be
			/// looked up at send time.
			/// </summary>
			public List<Int64>		m_ManageID=new List<Int64>();
			public List<int>		m_ObjID=new List<int>();
			public List<int>		m_BuildPoint=new List<int>();

			public AddBuildObject(): base()
			{}
			public override bool IsAddCode() { return true; }

			public override void AddCode( long fkeycode , int fsuboption , int fsubkey )
			{
				m_ManageID.Add( fkeycode );
				m_ObjID.Add( fsuboption );
				m_BuildPoint.Add( fsubkey );
			}
			public override void MakeSendCom(FldComBuildScript pbase)
			{
				m_Active=true;

				UserTownData	ud=GameSystem.Inst.UserDataMng.UserTownData;
		
				for( int i=0 ; i<m_ManageID.Count ; i++ )
				{
					// Example: AddObj buys object 5 at point 3 and its response registers manage
					// ID 1001 under (5,3), so a later entry (-1,5,3) here becomes 1001. If no
					// match exists, the ID stays -1.
					if( m_ManageID[i] == -1 )
					{
						// マネージＩＤを探してやる必要あり
						BuildUpParam up=pbase.SearchBuildUpParam( m_ObjID[i] , m_BuildPoint[i] );
						if( up != null )
							m_ManageID[i]=up.m_ManageID;
					}
					else
						pbase.AddBuildUpParam( m_ManageID[i] , m_ObjID[i] , m_BuildPoint[i] );

					// Local build data is registered before the request is sent, so the grid
					// string built below already includes these objects.
					UserTownData.BuildObjectData bd=FieldBuildMap.CreateTownBuildData( m_BuildPoint[i], m_ObjID[i] , m_ManageID[i] , pbase.m_CreateObj , pbase.m_TimeUp );

					//	データの登録
					UserDataUtil.TownData.AddBuildObjectData( bd );
				}

				TownComAPISet	set=new TownComAPISet();
				set.managedTownId=ud.MngID;
				set.gridData=UserTownUtil.CreateTownBuildListString();
				pbase.m_NetMng.SendCom( set , CallbackBuildSet , true );
			}
			/// <summary>
			/// Clears m_Active without reading the response.
			/// </summary>
			private void	CallbackBuildSet( INetComHandle phandle )
			{
				m_Active=false;
			}
		};
		
		/// <summary>
		/// 置く建物の再配置
		/// </summary>
		public class BuildStateChange : StackScriptCommand
		{
			public BuildStateChange():base(){}
			
			/// <summary>
			/// AddCode is not overridden, so the parameters stacked for ChangeBuild or DelBuild are
			/// ignored; only the current local grid is sent.
			/// </summary>
			public override void MakeSendCom(FldComBuildScript pbase)
			{
				m_Active=true;

				UserTownData	ud=GameSystem.Inst.UserDataMng.UserTownData;

				//	最終的にデータを送って終了
				TownComAPISet	set=new TownComAPISet();
				set.managedTownId=ud.MngID;
				set.gridData=UserTownUtil.CreateTownBuildListString();

				pbase.m_NetMng.SendCom( set , CallbackBuildSet , true );
			}
			private void	CallbackBuildSet( INetComHandle phandle )
			{
				m_Active=false;
			}
		};

		/// <summary>
		/// 置く建物のステータスのチェック
		/// </summary>
		public class BuildStateCheck : StackScriptCommand
		{
			public BuildStateCheck():base(){}
			
			/// <summary>
			/// Works in two stages: changed facility states are sent first, then the full grid, and
			/// m_Active clears only after the second response.
			/// </summary>
			public override void MakeSendCom(FldComBuildScript pbase)
			{
				m_IO=pbase;
				//現在持っている建物を探して再配置
				UserTownData	ud=GameSystem.Inst.UserDataMng.UserTownData;
				List<int>		chk=new List<int>();

				for( int i=0 ; i<ud.GetBuildObjectDataNum() ; i++ )
				{
					UserTownData.BuildObjectData	bod=ud.GetBuildObjectDataAt( i );
					if( bod.IsCheckStateChenge() )
						chk.Add( i );
				}
				TownComAPIObjbuildPointSetAll	trans=null;
				// With no changed objects the first request is skipped and the second stage starts
				// at once, with a null handle.
				if( chk.Count == 0 )
				{
					//送る必要なし
					m_Active=true;
					CallbackBuildPointSet( null );
				}
				else
				{
					m_Active=true;
					trans=new TownComAPIObjbuildPointSetAll();
					trans.townFacilitySetStates=new WWWTypes.TownFacilitySetState[chk.Count];

					for( int i=0 ; i<chk.Count ; i++ )
					{
						UserTownData.BuildObjectData	bd=ud.GetBuildObjectDataAt( chk[i] );
						UserTownObjectData				ut=UserTownUtil.GetTownObjData( bd.m_ManageID );

						trans.townFacilitySetStates[i]=new WWWTypes.TownFacilitySetState();
						trans.townFacilitySetStates[i].managedTownFacilityId=bd.m_ManageID;
						trans.townFacilitySetStates[i].buildPointIndex=ut.BuildPoint;
						trans.townFacilitySetStates[i].openState=(int)ut.OpenState;
						trans.townFacilitySetStates[i].buildTime=ut.BuildTime;
						trans.townFacilitySetStates[i].actionNo=0;
						// The change flag is cleared as each entry is packed, so a later check
						// does not pick the same object up again.
						bd.ClearChangeState();
					}
					pbase.m_NetMng.SendCom( trans , CallbackBuildPointSet , true );
				}
			}
			private void	CallbackBuildPointSet( INetComHandle phandle )
			{
				//最終的にデータを送って終了
				UserTownData		ud=GameSystem.Inst.UserDataMng.UserTownData;
				TownComAPISet	set=new TownComAPISet();
				set.managedTownId=ud.MngID;
				set.gridData=UserTownUtil.CreateTownBuildListString();

				// Uses m_IO, which MakeSendCom stored, to reach the network manager from the
				// callback.
				m_IO.m_NetMng.SendCom( set , CallbackBuildSet , true );
			}
			private void	CallbackBuildSet( INetComHandle phandle )
			{
				m_Active=false;
			}
		};

		/// <summary>
		/// 建物のステータスチェック（送る情報を記録しておくだけ）
		/// </summary>
		public class BuildPointSet : StackScriptCommand
		{
			/// <summary>
			/// Parallel lists filled by AddCode, one index per stacked entry.
			/// </summary>
			public List<Int64>		m_ManageID=new List<Int64>();
			public List<int>		m_ObjID=new List<int>();
			public List<int>		m_BuildPoint=new List<int>();

			public BuildPointSet():base(){}

			public override bool IsAddCode() { return true; }

			public override void AddCode( long fkeycode , int fsuboption , int fsubkey )
			{
				m_ManageID.Add( fkeycode );
				m_ObjID.Add( fsuboption );
				m_BuildPoint.Add( fsubkey );
			}
			public override void MakeSendCom( FldComBuildScript pbase )
			{
				m_Active=true;
				m_IO=pbase;
				
				//ＡＤＤ情報の記録
				for( int i=0 ; i<m_ManageID.Count ; i++ )
				{
					// -1はセットネーム
					if( m_BuildPoint[i] >= 0 )
						pbase.AddBuildUpParam( m_ManageID[i] , m_ObjID[i] , m_BuildPoint[i] );
				}

				{
					TownComAPIObjbuildPointSetAll	trans=new TownComAPIObjbuildPointSetAll();
					trans.townFacilitySetStates=new WWWTypes.TownFacilitySetState[m_ManageID.Count];

					for( int i=0 ; i<m_ManageID.Count ; i++ )
					{
						UserTownObjectData				ud=UserTownUtil.GetTownObjData( m_ManageID[i] );
						// The new point is written into local object data first, so the request
						// and local state agree.
						ud.BuildPoint=m_BuildPoint[i];

						trans.townFacilitySetStates[i]=new WWWTypes.TownFacilitySetState();
						trans.townFacilitySetStates[i].managedTownFacilityId=m_ManageID[i];
						trans.townFacilitySetStates[i].buildPointIndex=ud.BuildPoint;
						trans.townFacilitySetStates[i].openState=(int)ud.OpenState;
						trans.townFacilitySetStates[i].buildTime=ud.BuildTime;
						// A nonzero m_TimeUp replaces the build time both in the request and
						// locally; zero keeps the object's existing build time.
						if( pbase.m_TimeUp != 0 )
						{
							trans.townFacilitySetStates[i].buildTime=pbase.m_TimeUp;
							ud.BuildTime=pbase.m_TimeUp;
						}
						trans.townFacilitySetStates[i].actionNo=0;
					}
					pbase.m_NetMng.SendCom( trans , CallbackObjectStateChg , true );
				}
			}
			/// <summary>
			/// 状態を送って、ＯＢＪのお引越し
			/// </summary>
			private void	CallbackObjectStateChg( INetComHandle phandle )
			{
				// m_Active clears only when the response casts to Buildpointsetall; otherwise
				// UpFunc keeps waiting in ComCheck.
				TownFacilityResponseTypes.Buildpointsetall pdata=phandle.GetResponse() as TownFacilityResponseTypes.Buildpointsetall;
				if( pdata != null )
				{
					APIUtility.wwwToUserData( pdata.player , GameSystem.Inst.UserDataMng.UserData );
					m_Active=false;
				}
			}
		};

		/// <summary>
		/// 建物のレベルアップコマンド
		/// </summary>
		public class BuildLevelUp : StackScriptCommand
		{
			/// <summary>
			/// Each AddCode overwrites these, so only the last stacked call for this command takes
			/// effect.
			/// </summary>
			public Int64	m_ManageID;
			public int		m_OptionCode;
			/// <summary>
			/// Captured at send time so that the callback can register the object after the server
			/// responds.
			/// </summary>
			private int		m_UpObjID;
			private int		m_UpBuildPoint;

			public BuildLevelUp():base(){}
			
			public override void AddCode( long fkeycode , int fsuboption , int fsubkey )
			{
				m_ManageID=fkeycode;
				m_OptionCode=fsuboption;
			}
			public override void MakeSendCom(FldComBuildScript pbase)
			{
				m_Active=true;
				m_IO=pbase;

				UserTownObjectData	uto=UserTownUtil.GetTownObjData( m_ManageID );
				m_UpObjID=uto.ObjID;
				m_UpBuildPoint=uto.BuildPoint;

				// Option 0 sends a level-up request with actionTime. Any other value sends a
				// prepare-level-up request with buildTime. Both mark the local object Open and
				// send openState 1 with the current Lv as nextLevel.
				if( m_OptionCode == 0 )
				{
					TownComAPIObjLeveUp	leveup=new TownComAPIObjLeveUp();

					leveup.managedTownFacilityId=m_ManageID;
					leveup.nextLevel=uto.Lv;
					uto.OpenState=UserTownObjectData.eOpenState.Open;
					leveup.openState=1;
					leveup.actionTime=pbase.m_TimeUp;

					pbase.m_NetMng.SendCom( leveup , CallbackBuildLevelUp , true );
				}
				else
				{
					TownComAPIObjPreLeveUp	preleveup=new TownComAPIObjPreLeveUp();

					preleveup.managedTownFacilityId=m_ManageID;
					preleveup.nextLevel=uto.Lv;
					uto.OpenState=UserTownObjectData.eOpenState.Open;
					preleveup.openState=1;
					preleveup.buildTime=pbase.m_TimeUp;

					pbase.m_NetMng.SendCom( preleveup , CallbackBuildLevelWait , true );
				}
			}
			private void	CallbackBuildLevelUp( INetComHandle phandle )
			{
				m_Active=false;
				// After success the manage ID is recorded in m_BuildUp with the object ID and
				// point captured before sending.
				m_IO.AddBuildUpParam( m_ManageID , m_UpObjID , m_UpBuildPoint );
			}
			private void	CallbackBuildLevelWait( INetComHandle phandle )
			{
				TownFacilityResponseTypes.Preparelevelup	pdata=phandle.GetResponse() as TownFacilityResponseTypes.Preparelevelup;
				APIUtility.wwwToUserData( pdata.player , GameSystem.Inst.UserDataMng.UserData );
				m_IO.AddBuildUpParam( m_ManageID , m_UpObjID , m_UpBuildPoint );
				m_Active=false;
			}
		};

		/// <summary>
		/// 建物のレベルアップコマンド
		/// </summary>
		public class BuildGemLevelUp : StackScriptCommand
		{
			public Int64	m_ManageID;
			public int		m_OptionCode;
			public BuildGemLevelUp():base(){}
			
			public override void AddCode( long fkeycode , int fsuboption , int fsubkey )
			{
				m_ManageID=fkeycode;
				m_OptionCode=fsuboption;
			}
			public override void MakeSendCom(FldComBuildScript pbase)
			{
				m_Active=true;

				UserTownObjectData			uto=UserTownUtil.GetTownObjData( m_ManageID );
				TownComAPIObjGemLeveUp		leveup=new TownComAPIObjGemLeveUp();

				leveup.managedTownFacilityId=m_ManageID;
				leveup.nextLevel=uto.Lv;
				uto.OpenState=UserTownObjectData.eOpenState.Open;
				leveup.openState=1;
				leveup.actionTime=pbase.m_TimeUp;
				// Remaining time is asked for the level below the current one; for example, Lv 3
				// queries level 2.
				leveup.remainingTime=UserTownUtil.GetRemainingTime( m_ManageID , uto.Lv-1 );

				pbase.m_NetMng.SendCom( leveup , CallbackBuildGemLevelUp , true );
			}
			private void	CallbackBuildGemLevelUp( INetComHandle phandle )
			{
				TownFacilityResponseTypes.Gemlevelup	pdata=phandle.GetResponse() as TownFacilityResponseTypes.Gemlevelup;
				APIUtility.wwwToUserData( pdata.player , GameSystem.Inst.UserDataMng.UserData );
				m_Active=false;
			}
		};

		/// <summary>
		/// 建物のレベルアップ待ちコマンド
		/// </summary>
		public class BuildLevelUpWait : StackScriptCommand
		{
			public Int64	m_ManageID;
			public int		m_OptionCode;

			public BuildLevelUpWait():base(){}
			public override void AddCode( long fkeycode , int fsuboption , int fsubkey )
			{
				m_ManageID=fkeycode;
				m_OptionCode=fsuboption;
			}
			public override void MakeSendCom(FldComBuildScript pbase)
			{
				m_Active=true;

				UserTownObjectData		uto=UserTownUtil.GetTownObjData( m_ManageID );
				TownComAPIObjPreLeveUp	preleveup=new TownComAPIObjPreLeveUp();

				preleveup.managedTownFacilityId=m_ManageID;
				// nextLevel comes from AddChkLevel(1), and the local OnWait state is sent as
				// openState 4.
				preleveup.nextLevel=uto.AddChkLevel(1);
				uto.OpenState=UserTownObjectData.eOpenState.OnWait;
				preleveup.openState=4;
				preleveup.buildTime=pbase.m_TimeUp;

				pbase.m_NetMng.SendCom( preleveup , CallbackBuildLevelWait , true );
			}
			private void	CallbackBuildLevelWait( INetComHandle phandle )
			{
				TownFacilityResponseTypes.Preparelevelup	pdata=phandle.GetResponse() as TownFacilityResponseTypes.Preparelevelup;
				APIUtility.wwwToUserData( pdata.player , GameSystem.Inst.UserDataMng.UserData );
				m_Active=false;
			}
		};

		/// <summary>
		/// アイテムを消費する建物レベルアップコマンド
		/// </summary>
		public class BuildItemUp : StackScriptCommand
		{
			/// <summary>
			/// Index of the next m_List entry to send; AddCode resets it to the first entry.
			/// </summary>
			private int						m_SendNo;

			public  class UpItemKey
			{
				public long	m_ManageID;
				public int	m_ItemNo;
				public	int m_ItemNum;
			};

			/// <summary>
			/// Each entry is sent as its own request, strictly one after another.
			/// </summary>
			private List<UpItemKey>	m_List=new List<UpItemKey>();

			public BuildItemUp():base(){}
			public override bool IsAddCode() { return true; }

			public override void AddCode( long fkeycode , int fsuboption , int fsubkey )
			{
				UpItemKey	ik=new UpItemKey();
				ik.m_ManageID=fkeycode;
				ik.m_ItemNo=fsuboption;
				ik.m_ItemNum=fsubkey;
				m_List.Add( ik );
				m_SendNo=0;
			}
			public override void MakeSendCom(FldComBuildScript pbase)
			{
				m_Active=true;
				m_IO=pbase;

				TownComAPIObjItemUp	upitem=new TownComAPIObjItemUp();
				upitem.managedTownFacilityId=m_List[m_SendNo].m_ManageID;
				upitem.itemNo=m_List[m_SendNo].m_ItemNo;
				upitem.amount=m_List[m_SendNo].m_ItemNum;
				upitem.actionTime=pbase.m_TimeUp;

				pbase.m_NetMng.SendCom( upitem , CallbackTownObjItemUp , true );
			}
			private void	CallbackTownObjItemUp( INetComHandle phandle )
			{
				TownFacilityResponseTypes.Itemup po=phandle.GetResponse() as TownFacilityResponseTypes.Itemup;

				// Results of every item-up in the run accumulate in this shared object rather than
				// being replaced.
				if( m_IO.m_UpUserData == null )
					m_IO.m_UpUserData=new ComItemUpState();
				m_IO.m_UpUserData.CalcPlayerDataNewParam( po.player );
				m_IO.m_UpUserData.CalcPlayerItemNewParam( po.itemSummary );
				APIUtility.wwwToUserData( po.player , GameSystem.Inst.UserDataMng.UserData );
				m_SendNo++;

				// Example: with 3 entries m_SendNo goes 1, 2, 3 across three responses, and
				// m_Active clears only after the third; until then the next request is sent from
				// here.
				if( m_SendNo >= m_List.Count )
					m_Active=false;
				else
					MakeSendCom( m_IO );
			}
		};

		
		/// <summary>
		/// buyallコマンド
		/// </summary>
		public class AddObjectCode : StackScriptCommand
		{
			/// <summary>
			/// m_OpenState and m_Level are filled in while the request is built and read back in
			/// the response callback.
			/// </summary>
			public class AddObjState
			{
				public int	m_ObjID;
				public int	m_OptionCode;
				public int	m_BuildPoint;
				public int	m_OpenState;
				public int	m_Level;
			};
			public List<AddObjState>	m_List=new List<AddObjState>();
			public AddObjectCode():base(){}
			
			public override void AddCode( long fkeycode , int fsuboption , int fsubkey )
			{
				AddObjState	aos=new AddObjState();
				// The key code carries the object ID here; manage IDs come from the server
				// response.
				aos.m_ObjID=(int)fkeycode;
				aos.m_BuildPoint=fsubkey;
				aos.m_OptionCode=fsuboption;
				m_List.Add( aos );
			}

			public override bool IsAddCode() { return true; }
			public override void MakeSendCom(FldComBuildScript pbase)
			{
				m_Active=true;
				m_IO=pbase;
				// Flags later AddBuildObject entries in the same script as newly created objects.
				pbase.m_CreateObj=true;

				TownComAPIObjBuyAll	buy=new TownComAPIObjBuyAll();

				buy.townFacilityBuyStates=new WWWTypes.TownFacilityBuyState[m_List.Count];
				for( int i=0 ; i<m_List.Count ; i++ )
				{
					buy.townFacilityBuyStates[i]=new WWWTypes.TownFacilityBuyState();
					buy.townFacilityBuyStates[i].facilityId=m_List[i].m_ObjID;
					buy.townFacilityBuyStates[i].actionNo=m_List[i].m_OptionCode;
					buy.townFacilityBuyStates[i].actionTime=buy.townFacilityBuyStates[i].buildTime=pbase.m_TimeUp;
					buy.townFacilityBuyStates[i].buildPointIndex=m_List[i].m_BuildPoint;
					// Objects for which IsBuildMarks is true start with openState 2, all others
					// with 1.
					buy.townFacilityBuyStates[i].openState=2;
					buy.townFacilityBuyStates[i].nextLevel=1;
					if( !UserTownUtil.IsBuildMarks( m_List[i].m_ObjID ) )				// 旗が立たない場合
						buy.townFacilityBuyStates[i].openState=1;
					m_List[i].m_OpenState=buy.townFacilityBuyStates[i].openState;
					m_List[i].m_Level=buy.townFacilityBuyStates[i].nextLevel;
				}
				pbase.m_NetMng.SendCom( buy , CallbackObjectAdd , true );
			}
			private void	CallbackObjectAdd( INetComHandle phandle )
			{
				TownFacilityResponseTypes.Buyall	po=phandle.GetResponse() as TownFacilityResponseTypes.Buyall;
				APIUtility.wwwToUserData( po.player , GameSystem.Inst.UserDataMng.UserData );

				// The returned IDs are matched to m_List by position; an ID that fails to parse
				// becomes 0.
				string[]	managedTownFacilityIds=po.managedTownFacilityIds.Split(',');
				for( int i=0 ; i<managedTownFacilityIds.Length ; i++ )
				{
					long mid;
					long.TryParse( managedTownFacilityIds[i] , out mid );
					// Registering each new ID lets a following AddBuildIn entry with manage ID -1
					// find it by object ID and build point.
					m_IO.AddBuildUpParam
						( mid , 
						m_List[i].m_ObjID , m_List[i].m_BuildPoint );

					UserTownObjectData	ud=new UserTownObjectData( m_List[i].m_ObjID , mid );
					ud.ActionTime=ud.BuildTime=m_IO.m_TimeUp;
					ud.BuildPoint=m_List[i].m_BuildPoint;
					ud.OpenState=(UserTownObjectData.eOpenState)m_List[i].m_OpenState;
					// Level stays 0 unless the recorded open state converts to eOpenState.Open, in
					// which case it takes the recorded level of 1.
					ud.Lv=0;
					if( ud.OpenState == UserTownObjectData.eOpenState.Open )
						ud.Lv=m_List[i].m_Level;
					UserTownUtil.AddTownObjData( ud );
				}
				m_Active=false;
			}
		};

		/// <summary>
		/// 初期設定
		/// </summary>
		public FldComBuildScript() : base( IFldNetComManager.Instance )
		{
			m_Table=new List<StackScriptCommand>();
			m_Step=eStep.Check;
		}
		public ComItemUpState	GetUpItemState()
		{
			return m_UpUserData;
		}
		/// <summary>
		/// 適用時間の設定
		/// </summary>
		public void	SetMarkTime( long fbuildtime )
		{
			m_TimeUp=fbuildtime;
		}
		/// <summary>
		/// 建物の配置時にＯＢＪＩＤを要求してくる場合の対処（-1での配置時専用）
		/// </summary>
		public void		AddBuildUpParam( Int64 fmanageid , int fobjid , int fbuildpoint)
		{
			// The first registration for a manage ID wins; later calls with the same ID are
			// ignored even if the object or point differs.
			int		num=m_BuildUp.Count;
			bool	samechk=false;

			for( int i=0 ; i<num ; i++ )
			{
				if( m_BuildUp[i].m_ManageID == fmanageid )
				{
					samechk=true;
					break;
				}
			}
			if( !samechk )
			{
				BuildUpParam	up=new BuildUpParam();
				up.m_ManageID=fmanageid;
				up.m_ObjID=fobjid;
				up.m_BuildPoint=fbuildpoint;
				m_BuildUp.Add( up );
			}
		}
		/// <summary>
		/// Returns the first match in insertion order, or null if none matches.
		/// </summary>
		public BuildUpParam SearchBuildUpParam( int fobjid , int fbuildpoint )
		{
			int		num=m_BuildUp.Count;
			for( int i=0 ; i<num ; i++ )
			{
				if( (m_BuildUp[i].m_ObjID == fobjid) &&
					(m_BuildUp[i].m_BuildPoint == fbuildpoint) )
					return m_BuildUp[i];
			}
			return null;
		}
		public int GetBuildUpNum()
		{
			return m_BuildUp.Count;
		}
		public BuildUpParam GetIndexToBuildUpParam( int findex )
		{
			// No range check; an index outside 0 to GetBuildUpNum()-1 makes the List indexer
			// throw.
			return m_BuildUp[ findex ];
		}

		/// <summary>
		/// コマンドの作成
		/// </summary>
		private	StackScriptCommand	CreateBuildCommand( eCmd fcalc )
		{
			// Returns the existing command for this eCmd, if any, so repeated stacking adds to it
			// and its place in the queue does not change.
			StackScriptCommand	script=null;

			for( int i=0 ; i<m_Table.Count ; i++ )
			{
				if( m_Table[i].m_NextStep == fcalc )
				{
					script=m_Table[i];
					return script;
				}
			}
			if( script == null )
			{
				switch( fcalc )
				{
				case eCmd.AddObj:
					script=new AddObjectCode();
					break;
				case eCmd.AddBuildIn:
					script=new AddBuildObject();
					break;
				case eCmd.ChangeBuild:
				case eCmd.DelBuild:
					script=new BuildStateChange();
					break;
				case eCmd.CheckBuildState:
					script=new BuildStateCheck();
					break;
				case eCmd.LevelUpBuild:
					script=new BuildLevelUp();
					break;
				case eCmd.GemLevelUpBuild:
					script=new BuildGemLevelUp();
					break;
				case eCmd.LevelUpWait:
					script=new BuildLevelUpWait();
					break;
				case eCmd.ObjStateChg:
				case eCmd.StoreObjState:
					script=new BuildPointSet();
					break;
				case eCmd.ItemUp:
					script=new BuildItemUp();
					break;
				default:
					script=new StackScriptCommand();
					break;
				}
				// New commands are tagged and appended, fixing their execution order at first use.
				script.m_NextStep=fcalc;
				m_Table.Add( script );
			}
			return script;
		}
		/// <summary>
		/// コマンドのスタック
		/// </summary>
		public	void	StackSendCmd( eCmd fcalc , Int64 fkeycode , int foption , int fsubkey , CallBack pcallback=null )
		{
			// Example: stacking AddObj twice and then AddBuildIn gives a table of one
			// AddObjectCode with two entries, followed by one AddBuildObject.
			StackScriptCommand	script=CreateBuildCommand( fcalc );
		
			script.AddCode( fkeycode , foption , fsubkey );
			// Each stack call replaces the command's callback, so the last one passed is used.
			script.m_Callback=pcallback;
		}
		/// <summary>
		/// スクリプトの再生開始
		/// </summary>
		public void	PlaySend()
		{
			// Registers this script with m_NetMng; the commands are started later by UpFunc.
			m_NetMng.AddModule( this );
		}
		/// <summary>
		/// 更新
		/// </summary>
		public override bool UpFunc()
		{
			// Returns true while there is work in progress and false once the table is empty and
			// End is reached.
			bool	chk=true;
			switch( m_Step )
			{
			case eStep.Check:
				if( m_Table.Count !=0 )
				{
					m_Step=eStep.ComCheck;
					// The request is sent before the head command's callback is handed to
					// EntryCallback.
					m_Table[0].MakeSendCom( this );
					EntryCallback( m_Table[0].m_Callback );
				}
				else
				{
					m_Step=eStep.End;
					chk=false;
				}
				break;
			case eStep.ComCheck:
				// Polls the head command until its response callback clears m_Active.
				if( !m_Table[0].m_Active )
				{
					m_Table.RemoveAt(0);
					if( m_Callback != null )
						m_Callback( this );
					// Returning to Check starts the next head command on the following update.
					m_Step=eStep.Check;
				}
				break;
			case eStep.End:
				chk=false;
				break;
			}
			return chk;
		}
	}
}
