/*
 * Defines the command objects the town passes to its helpers, and TownComManager, a fixed-size
 * table they are pushed into. Each command type gives its command ID through GetHashCode, cast
 * from MainCommandID, so every instance of one type returns the same value. The manager keeps
 * commands in push order until Flush empties the table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// 街コマンド基底
	public class IMainComCommand
	{
		public IMainComCommand()
		{
		
		}
	}
	
	// 街->ヘルパー:結果アイテム表示.
	public class MainComResultItem : IMainComCommand
	{
		private delegate void CallbackResult(MainComResultItem pup);

		public int	m_ResultNo;
		public int	m_AddNum;

		public MainComResultItem( int fresultno , int faddnum )
		{
			this.m_ResultNo = fresultno;
			this.m_AddNum = faddnum;
		}

		// コマンドID.
		public override int GetHashCode()
		{
			// GetHashCode serves as the command ID here, not as a per-instance hash.
			return (int)MainCommandID.ResultItem;
		}

	}

	// 街->ヘルパー:結果POINT表示.
	public class MainComResultPlayerItem : IMainComCommand
	{
		// 種別.
		public enum eCategory
		{
			Money,
			KRRPoint,
			Stamina,
		}

		public eCategory		m_Category;
		/// <summary>
		/// A long, unlike the int count in MainComResultItem; m_Category picks which player total
		/// it applies to.
		/// </summary>
		public long				m_AddNum;

		public MainComResultPlayerItem( eCategory fcategory , long faddnum )
		{
			this.m_Category = fcategory;
			this.m_AddNum = faddnum;
		}
	
		// コマンドID.
		public override int GetHashCode()
		{
			return (int)MainCommandID.ResultPlayerItem;
		}
	}

	//  街->全体:　建造物 建造完了演出に移行.
	public class TownComAddBuildComEnd : IMainComCommand
	{
		// 建造完了パラメータリスト.
		public List<FldComBuildScript.BuildUpParam>	m_BuildUpParamList;

		//!< コンストラクタ
		public TownComAddBuildComEnd( List<FldComBuildScript.BuildUpParam> list )
		{
			this.m_BuildUpParamList = list;
		}

		//!< 建物コマンドID.
		public override int GetHashCode(){ return (int)MainCommandID.TutorialComplete; }
	};

	//  街->ヘルパー:　建物建築指令.
	public class TownComBuild : IMainComCommand
	{
		public int		m_BuildPoint;
		public int		m_ObjID;

		public eTownCommand		m_BuildType;

		//!< コンストラクタ
		public TownComBuild( eTownCommand fcommand )
		{
			this.m_BuildType = fcommand;
		}

		//!< 建物コマンドID.
		public override int GetHashCode(){ return (int)MainCommandID.Build; }
	};

	//  街->ヘルパー:　開発:修復:再建完了.
	public class TownComComplete : IMainComCommand
	{
		//!< コンストラクタ
		public TownComComplete( TownUtility.eResCategory fcategory )
		{
			m_Type = fcategory;

			m_ManageID = 0;
			m_BuildPoint = 0;
			m_ObjID = 0;
		}

		//!< 建物コマンドID.
		public override int GetHashCode() { return (int)MainCommandID.Complete; }

		public long					m_ManageID;
		public int					m_BuildPoint;
		public int					m_ObjID;
		public TownUtility.eResCategory		m_Type;				//!< カテゴリ.

	};

	//  街->ヘルパー:　キャラ選択.
	public class TownComCharaPopup : IMainComCommand
	{
	    public int m_CharaID;

        public int m_MessageID;

        public long m_ManageID;

	    public int m_TownObjectID;

	    public int m_SpecialNo;

	    public Vector3 m_Position;

        public List<TownPartsGetItem> m_PartsGetItemList;
		
		//!< コンストラクタ
		public TownComCharaPopup()
		{

		}

		//!< 建物コマンドID.
		public override int GetHashCode(){ return (int)MainCommandID.CharaPopup; }
	}

	//  街->ヘルパー:　建物移動用指令.
	public class TownComMoveDecision : IMainComCommand
	{
		public int		m_BaseBuildPoint;		//!< 移動開始位置.
		public long		m_BaseMngID;			//!< 移動元管理ID.
		public int		m_TargetBuildPoint;		//!< 移動先位置.
		public long		m_ChangeMngID;			//!< 入れ替え先管理ID.
		
		//!< コンストラクタ
		public TownComMoveDecision()
		{

		}

		//!< コマンドID.
		public override int GetHashCode(){ return (int)MainCommandID.MoveDecision; }
	};


	// 街コマンド管理
	public class TownComManager
	{
		/// <summary>
		/// m_Num counts the filled slots from index 0; m_Max is the fixed capacity passed to the
		/// constructor.
		/// </summary>
		public int 				m_Num;
		public int 				m_Max;
		public IMainComCommand[] 	m_Table;

		public TownComManager( int ftablenum )
		{
			this.m_Table = new IMainComCommand[ftablenum];
			this.m_Num = 0;
			this.m_Max = ftablenum;
		}

		// プッシュ
		public void PushComCommand( IMainComCommand pcmd )
		{
			// Once m_Num reaches m_Max, further commands are dropped with no error: with a
			// capacity of 4, a fifth push leaves the table unchanged.
			if( this.m_Num < this.m_Max ){
				this.m_Table[this.m_Num] = pcmd;
				this.m_Num++;
			}
		}

		public int GetComCommandNum()
		{
			return this.m_Num;
		}

		public IMainComCommand GetComCommand( int findex )
		{
			// Valid indexes run from 0 to GetComCommandNum() - 1. An index at or past the array
			// length throws IndexOutOfRangeException.
			return this.m_Table[findex];
		} 

		public void Flush()
		{
			// Only the used slots are cleared, which drops their references so the same array can
			// hold the next batch.
			for( int i = 0 ; i < this.m_Num ; i++ ){
				this.m_Table[i] = null;
			}
			this.m_Num = 0;
		}

	}

}
