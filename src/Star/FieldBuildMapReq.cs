using UnityEngine;
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// Holds pending character move requests. FieldBuildMap.PlayRequest consumes them, and clearing
	/// them is left to the caller.
	/// </summary>
	public class FieldBuildMapReq
	{
		//（ビルドマップのリクエスト処理用
		//ビルドマップ側は基本Reqの処理のみ！

		public List<CCharaMoveState> m_StateList = new List<CCharaMoveState>();

		public FieldBuildMapReq()
		{

		}

		/// <summary>
		/// キャラクタ移動リクエスト.
		/// </summary>
		/// <param name="fcharamngid">Fcharamngid.</param>
		/// <param name="foldpointmngid">Foldpointmngid.</param>
		/// <param name="pbfcallback">Pbfcallback.</param>
		/// <param name="pafcallback">Pafcallback.</param>
		public void CharaMoveBuildPoint(long fcharamngid,long foldpointmngid,MoveBeforeCallback pbfcallback,MoveResultCallback pafcallback)
		{
			// Requests are kept in arrival order, which is the order PlayRequest runs their
			// callbacks.
			CCharaMoveState rbuf = new CCharaMoveState();

			rbuf.m_ManageID = fcharamngid;
			rbuf.m_OldPointMngID = foldpointmngid;
			rbuf.m_BfCallback = pbfcallback;
			rbuf.m_AfCallBack = pafcallback;

			this.m_StateList.Add(rbuf);
		}


		/// <summary>
		/// リクエストがあるかを返す
		/// </summary>
		public bool IsRequest()
		{
			// Same as GetRequestNum() != 0.
			bool retValue = true;

			if(this.m_StateList.Count == 0)
			{
				retValue = false;
			}
			return retValue;
		}

		/// <summary>
		/// リクエスト数を取得する.
		/// </summary>
		/// <returns>The request number.</returns>
		public int GetRequestNum()
		{
			return this.m_StateList.Count;
		}

		/// <summary>
		/// リクエストを返す.
		/// </summary>
		/// <returns>The request.</returns>
		/// <param name="findex">Findex.</param>
		public CCharaMoveState GetRequest(int findex)
		{
			return m_StateList[findex];
		}

		/// <summary>
		/// リクエストをクリアします
		/// </summary>
		public void ClearRequest()
		{
			this.m_StateList.Clear();
		}


		/// <summary>
		/// 移動結果によるアクション（演出側）.
		/// </summary>
		/// <param name="fup">Fup.</param>
		/// <param name="fnextpoint">Fnextpoint.</param>
		public delegate void MoveResultCallback(eTownMoveState fup,long fnextpoint,long ftimekey);


		/// <summary>
		/// 移動前ビルドマップに投げられるデータは一個
		/// 検索結果は前に投げて、ビルド側は壊さないようにする(一応
		/// </summary>
		public class CCharaMoveState
		{
			/// <summary>
			/// The character is removed from the building with m_OldPointMngID before m_BfCallback
			/// picks its new target.
			/// </summary>
			public long m_ManageID;//キャラクタの検索ID
			public long m_OldPointMngID;//移動配置物の管理ID

			public MoveBeforeCallback m_BfCallback;
			public MoveResultCallback m_AfCallBack;
		}

		/// <summary>
		/// Fills presult with the target management ID. PlayRequest ignores the bool return.
		/// </summary>
		public delegate bool MoveBeforeCallback(FieldBuildMap pbuild, ref TownSearchResult presult);
	}
}
