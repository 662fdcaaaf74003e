/*
 * Walk action. RequestMoveMode gets a grid path from the character's A* search, and UpdateMode
 * moves along it, interpolating from m_MoveBase to m_MoveTarget over a fixed step time for each
 * segment. When a step time runs out, the character snaps to the target cell and the next segment
 * begins. The walk stops instead when an interrupt is pending or the next cell's cost is not 1.
 * The facing is set to R or L from each segment's direction, and the walk motion restarts whenever
 * the facing changes.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace Star
{
	//移動.
	public class RoomCharaActMove : IRoomCharaAct
	{
		private List<UnityEngine.Vector2> m_Paths;					//移動パス.
		private int m_PathIndex;									//現在地.
		private UnityEngine.Vector2 m_MoveBase;						//起点.
		private UnityEngine.Vector2 m_MoveTarget;					//終点.
		private float m_MoveTime;									//移動時間.

		public RoomCharaActMove(){}

		//現在地が事故ってないかをチェックする.
		public override bool IsMoveCost( RoomObjectCtrlChara pbase )
		{
			int	fmovecost = 0;
			int	fmovetarget = 0;

			fmovecost = pbase.GetAStar().GetCost(m_MoveBase);
			fmovetarget = pbase.GetAStar().GetCost(m_MoveTarget);

			// True when either end of the current segment has a cost other than 1.
			if( fmovecost != 1 || fmovetarget != 1 )
			{
				return true;
			}
			return false;
		}

		public bool RequestMoveMode( RoomObjectCtrlChara pbase ,UnityEngine.Vector2 fendPos )
		{
			UnityEngine.Vector2 fpos = pbase.BlockData.Pos;
			// A null path means no route: no motion starts and the method returns false.
			m_Paths = pbase.GetAStar().Find( fpos ,fendPos);

			if( m_Paths != null )
			{
				m_PathIndex = 0;
				m_MoveTime = 1.24226f;
				m_MoveBase = m_Paths[0];
				if( m_Paths.Count > 1 )		//ターゲットポジションを探す.
				{
					m_MoveTarget = m_Paths[1];
				}
				else						//存在しないものにしておく.
				{
					// With a one-cell path, the first UpdateMode ends the walk at once, since
					// index 0 is already the last cell.
					m_MoveTarget = m_MoveBase;
				}

				pbase.PlayMotion(RoomDefine.eAnim.Walk,WrapMode.Loop);
				pbase.SetBlink(true);
				return true;
			}
			return false;
		}

		public override bool UpdateMode(  RoomObjectCtrlChara pbase )
		{
			bool flg = false;
			float fintervalTime;
			Vector2 fposbase;
			// Caps how many step boundaries one frame can pass, so a long frame advances at most
			// four cells.
			int loopcnt = 4;
			int	fmovecost = 0;
			bool fcontloop = true;

			m_MoveTime-=Time.deltaTime;

			while( loopcnt > 0 )
			{
				if( m_Paths == null ||  m_PathIndex >= (m_Paths.Count-1) )
				{
					// Reaching the last cell of the path ends the walk.
					flg = true;
				}

				if( flg )
				{
					pbase.SetBlink(false);
					fcontloop = false;
					break;
				}

				Vector3 vs = pbase.GetHandle().CacheTransform.localPosition;
				vs.z = 0.0f;

				bool fupcheck = false;
				if( m_MoveTime <= 0.0f )
				{
					// Adding instead of resetting keeps the overshoot, so the next segment starts
					// partly done.
					m_MoveTime+= 1.24226f;
					Vector3 fstdPos = RoomUtility.GridToTilePos(m_MoveTarget.x,m_MoveTarget.y);
					fstdPos.z = 0.0f;
					pbase.GetHandle().CacheTransform.localPosition = fstdPos;
					// The footprint moves together with the transform, so grid queries see the new
					// cell.
					pbase.BlockData.SetPos(m_MoveTarget.x,m_MoveTarget.y);
					m_PathIndex++;
					//移動先でイベント予約.
					if( pbase.IsIrqRequest() )
					{
						fupcheck = true;
					}
					//目的地にあるかを確認
					else if((m_PathIndex+1) < m_Paths.Count )
					{
						//目的地の更新.
						m_MoveBase = m_MoveTarget;
						m_MoveTarget = m_Paths[m_PathIndex+1];
						//現在あ移動目標地点にいるとき.
						fmovecost = pbase.GetAStar().GetCost(m_Paths[m_PathIndex+1]);
						// A next cell whose cost is not 1 stops the walk at the current cell.
						if( fmovecost != 1 )
						{
							fupcheck = true;
						}
					}
				}
				else
				{
					// Example: with 0.31 left, the fraction is (1.24226 - 0.31) / 1.24226, about
					// 0.75, so the character stands three quarters of the way from base to target.
					fintervalTime = ( 1.24226f-m_MoveTime)/ 1.24226f;
					fposbase = (m_MoveTarget-m_MoveBase)*fintervalTime+m_MoveBase;

					Vector3 fstdPos = RoomUtility.GridToTilePos(fposbase.x,fposbase.y);
					fstdPos.z = 0.0f;
					pbase.GetHandle().CacheTransform.localPosition = fstdPos;
					pbase.BlockData.SetPos( fposbase.x,fposbase.y );

					// Mid-segment, one interpolation per frame is enough, so the loop ends after
					// this pass.
					loopcnt = 0;
				}
				//次に手動移動があるか
				if( fupcheck == false )
				{
					// Moving toward larger x or smaller y counts as facing R; any other case,
					// including no movement, counts as facing L.
					if( m_MoveTarget.x > m_MoveBase.x ||  m_MoveTarget.y < m_MoveBase.y )
					{
						if( pbase.GetDir() != CharacterDefine.eDir.R )
						{
							pbase.SetBlink(true);
							pbase.SetDir(CharacterDefine.eDir.R);
							pbase.PlayMotion(RoomDefine.eAnim.Walk,WrapMode.Loop);
						}
					}
					else if( pbase.GetDir() != CharacterDefine.eDir.L )
					{
						pbase.SetBlink(true);
						pbase.SetDir(CharacterDefine.eDir.L);
						pbase.PlayMotion(RoomDefine.eAnim.Walk,WrapMode.Loop);
					}
				}
				else
				{
					pbase.SetBlink(false);
					fcontloop = false;
					break;
				}
				loopcnt--;
			}
			// False once the walk has finished or been stopped; true while it goes on.
			return fcontloop;
		}
	
	}
}
