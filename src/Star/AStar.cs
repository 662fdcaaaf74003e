/*
 * Grid path search over the four neighbours, ranking cells by steps taken plus Manhattan distance
 * to the goal. SetData must first supply a grid indexed [x, y] of the constructor's size; until
 * then GetCost reports every cell as blocked and Find returns null. Find returns the cells from
 * start to goal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 部屋のグリッド上の経路探索(上下左右). 空きマス(GRID_STATUS_EMPTY)の移動コストが1、それ以外は通れない(0)
	/// </summary>
	public class AStar
	{
		private int m_SizeX;
		private int m_SizeY;
		private int[,] m_Grid;

		public AStar(int fsizex, int fsizey)
		{
			m_SizeX = fsizex;
			m_SizeY = fsizey;
		}

		public void SetData(int[,] pgrid)
		{
			m_Grid = pgrid;
		}

		public int GetCost(Vector2 fpos)
		{
			// Coordinates are truncated, so 2.9 reads cell 2.
			int x = (int)fpos.x;
			int y = (int)fpos.y;
			if (m_Grid == null || x < 0 || y < 0 || x >= m_SizeX || y >= m_SizeY)
			{
				return 0;
			}
			return m_Grid[x, y] == RoomDefine.GRID_STATUS_EMPTY ? 1 : 0;
		}

		/// <summary>始点から終点までのマスの列(始点を含む). 届かなければnull</summary>
		public List<Vector2> Find(Vector2 fstart, Vector2 fend)
		{
			int sx = (int)fstart.x, sy = (int)fstart.y;
			int ex = (int)fend.x, ey = (int)fend.y;
			// Only the goal cell must be free; the start cell is bounds-checked but may be
			// occupied.
			if (GetCost(fend) != 1 || sx < 0 || sy < 0 || sx >= m_SizeX || sy >= m_SizeY)
			{
				return null;
			}
			int[,] cost = new int[m_SizeX, m_SizeY];
			int[,] from = new int[m_SizeX, m_SizeY];
			bool[,] closed = new bool[m_SizeX, m_SizeY];
			for (int x = 0; x < m_SizeX; x++)
			{
				for (int y = 0; y < m_SizeY; y++)
				{
					cost[x, y] = int.MaxValue;
					// -1 marks no predecessor; the start keeps this value, which ends the walk
					// back along the path.
					from[x, y] = -1;
				}
			}
			List<int> open = new List<int>();
			cost[sx, sy] = 0;
			// Cells are keyed as x + y * SizeX: with width 10, (3, 2) is 23, decoded as 23 % 10
			// and 23 / 10.
			open.Add(sx + sy * m_SizeX);
			int[] dx = { 1, -1, 0, 0 };
			int[] dy = { 0, 0, 1, -1 };
			while (open.Count > 0)
			{
				int best = 0;
				int bestScore = int.MaxValue;
				// A linear scan picks the lowest score; on a tie, the earlier entry wins.
				for (int i = 0; i < open.Count; i++)
				{
					int ox = open[i] % m_SizeX, oy = open[i] / m_SizeX;
					int score = cost[ox, oy] + Mathf.Abs(ex - ox) + Mathf.Abs(ey - oy);
					if (score < bestScore)
					{
						bestScore = score;
						best = i;
					}
				}
				int node = open[best];
				open.RemoveAt(best);
				int cx = node % m_SizeX, cy = node / m_SizeX;
				if (cx == ex && cy == ey)
				{
					List<Vector2> path = new List<Vector2>();
					// Walks back through predecessors, inserting at the front so the path runs
					// from start to goal; a start equal to a free goal returns just that cell.
					for (int n = node; n != -1; n = from[n % m_SizeX, n / m_SizeX])
					{
						path.Insert(0, new Vector2(n % m_SizeX, n / m_SizeX));
					}
					return path;
				}
				closed[cx, cy] = true;
				for (int d = 0; d < 4; d++)
				{
					int nx = cx + dx[d], ny = cy + dy[d];
					if (nx < 0 || ny < 0 || nx >= m_SizeX || ny >= m_SizeY || closed[nx, ny] || m_Grid[nx, ny] != RoomDefine.GRID_STATUS_EMPTY)
					{
						continue;
					}
					// Open cells always have a finite cost, so adding 1 cannot overflow; a shorter
					// route overwrites the predecessor.
					if (cost[cx, cy] + 1 < cost[nx, ny])
					{
						cost[nx, ny] = cost[cx, cy] + 1;
						from[nx, ny] = node;
						int key = nx + ny * m_SizeX;
						if (!open.Contains(key))
						{
							open.Add(key);
						}
					}
				}
			}
			// The open list ran out without reaching the goal.
			return null;
		}
	}
}
