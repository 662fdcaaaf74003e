/*
 * Describes room layout and tracks grid occupancy. RoomFloorCateory is a serializable record of a
 * room's category, camera position, size and offsets. RoomGridState, after SetUp, keeps a status
 * value and a group bitmask for each cell of an (X+Z) by (Y+Z) grid; most categories are checked
 * against the first X by Y cells, while wall decorations may use the whole grid. SetGridStatus
 * writes both maps and adjusts one of two free-space counters, SetGridGroup writes only the mask,
 * and IsAnyGridStatus tests a rectangle against bounds and mask.
 */
using System;
using UnityEngine;

namespace Star
{
	//=============================================================================
	/**
	 * フロアカテゴリ
	 */
	//=============================================================================
	[Serializable]
	public class RoomFloorCateory
	{
		public int							m_RoomID;								//	部屋番号
		public eCategory					m_Type;									//	カテゴリ
		public float						m_PosX;									//	カメラの位置
		public float						m_PosY;									//	カメラの位置
		public int							m_SizeX, m_SizeY, m_SizeZ;				//	部屋の大きさ
		public Vector2						m_RoomOffset;							//	グリッドの位置
		public Vector2						m_WallOffset;							//	壁の代わりの正射影オフセット

		public enum eCategory{														//	部屋カテゴリ
			Main,
			Sleep,
		}
	}

	//=============================================================================
	/**
	 * グリッド状態
	 */
	//=============================================================================
	public class RoomGridState
	{
		public int[,]				m_GridStatus;							//	グリッド用マップ
		public byte[,]				m_GroupStatus;							//	グリッドグループ
		public int					m_SizeX, m_SizeY, m_SizeZ;				//	グリッドのサイズ
		public int					m_Max;									//	グリッドのマックス数
		public int					m_MoveFreeSpaceNum;						//	移動可能な空きグリッド
		public int					m_SubMoveFreeSpaceNum;					//	カベの移動可能な空きグリッド

		public struct GridState {											//	グリッドの状態
			public int						m_Status;								//	グリッドの状態
		}

		//-------------------------------------------------------------
		//	コンストラクタ
		public RoomGridState() 
		{
		}

		//-------------------------------------------------------------
		//	カテゴリ初期化
		public void SetUp (int fgridx, int fgridy, int fgridz)
		{
			m_SizeX = fgridx;
			m_SizeY = fgridy;
			m_SizeZ = fgridz;

			// With sizes 6, 6, 2 this is 8 * 12 = 96.
			m_Max = (fgridx + fgridz) * (fgridy * fgridz);

			// Sizes 6, 6, 2 give an 8 by 8 array; every cell starts EMPTY with no group bits.
			m_GridStatus = new int[fgridx + fgridz, fgridy + fgridz];
			m_GroupStatus = new byte[fgridx + fgridz, fgridy + fgridz];
			//	全部空いてる
			for(int y = 0;y < fgridy + fgridz;y++){
				for(int x = 0;x < fgridx + fgridz;x++){
					m_GridStatus[x, y] = RoomDefine.GRID_STATUS_EMPTY;
					m_GroupStatus[x, y] = 0;
				}
			}

			// The floor count is X*Y and the other is X*Z + (Y+Z): 36 and 20 for sizes 6, 6, 2.
			m_MoveFreeSpaceNum = m_SizeX * m_SizeY;
			m_SubMoveFreeSpaceNum = m_SizeX * m_SizeZ + (m_SizeY+m_SizeZ);
		}

		//-------------------------------------------------------------
		//	カテゴリの終了処理
		public void Destroy ()
		{
			// Only the status map is released; the group map and counters stay.
			m_GridStatus = null;
		}

		//-------------------------------------------------------------
		//	マップ直接取得
		public int[,]	GetGridMap ()
		{
			return m_GridStatus;
		}

		//-------------------------------------------------------------
		//	フリーでヒットしない場所を計算
		public Vector2 CalcFreeMovePoint ()
		{
			Vector2 ret = Vector2.zero;

			int startx, starty;
			int	x = startx = UnityEngine.Random.Range (0, m_SizeX);
			int y = starty = UnityEngine.Random.Range (0, m_SizeY);
			int	state = 0;					//	1だったら移動する状態
			bool	finder = true;
			bool	findy = false;			//	上下を探すかどうか

			while (finder)
			{
				if (m_GridStatus[x, y] == RoomDefine.GRID_STATUS_EMPTY)
				{
					ret.x = x;
					ret.y = y;
					finder = false;
					break;
				}

				switch (state)
				{
					case 0:		//	→
					{
						x++;
						if (x >= m_SizeX)
						{
							x = startx;
							state++;
						}
					}break;

					case 1:		//	←
					{
						x--;
						if (x < 0)
						{
							x = startx;
							if (findy == true)
							{
								state = 3;
							}
							else
							{
								state = 2;
							}
						}
					}break;

					case 2:		//	↓
					{
						y++;
						if (y >= m_SizeY)
						{
							y = starty;
							findy = true;
							state++;
						}
						else
						{
							state = 0;
						}
					}break;

					case 3:		//	↑
					{
						y--;
						if (y < 0)
						{
							y = starty;
							state++;
						}
						else
						{
							state = 0;
						}
					}break;

					case 4:		//	空きがなかったんで、違う場所から
					{
						startx = x = UnityEngine.Random.Range (0, m_SizeX - 1);
						starty = y = UnityEngine.Random.Range (0, m_SizeY - 1);
						state = 0;

						finder = false;

					}break;
				}
			}

			return ret;
		}

		//-------------------------------------------------------------
		//	指定箇所のグリッド状態を変更
		public void SetGridStatus (int gridX, int gridY, int sizeX, int sizeY, int status, byte fgroupkey)
		{
			byte	andstatus, orstatus;

			// A start outside the grid is clamped to the nearest edge cell, and the end is clipped
			// to the array size.
			gridX = Mathf.Clamp (gridX, 0, m_SizeX + m_SizeZ - 1);
			gridY = Mathf.Clamp (gridY, 0, m_SizeY + m_SizeZ - 1);

			// Status -1 ORs the group key into each cell; any other status clears those bits. With
			// key 2, a mask of 3 stays 3 for -1 and becomes 1 otherwise.
			if (status == RoomDefine.GRID_STATUS_ANY)
			{
				andstatus = 0xff;
				orstatus = fgroupkey;
			}
			else
			{
				andstatus = (byte)(~fgroupkey);
				orstatus = 0x00;
			}

			var sx = gridX + sizeX;
			var sy = gridY + sizeY;

			if (sx > m_SizeX + m_SizeZ)
			{
				sx = m_SizeX + m_SizeZ;
			}
			if (sy > m_SizeY + m_SizeZ)
			{
				sy = m_SizeY + m_SizeZ;
			}

			for (int y = gridY; y < sy ; y++)
			{
				for (int x = gridX; x < sx; x++)
				{
					m_GridStatus[x, y] = status;
					m_GroupStatus[x, y] = (byte)((m_GroupStatus[x, y] & andstatus) | orstatus);
				}
			}

			// The start cell chooses the counter: inside the X by Y floor area the main count
			// changes, otherwise the other one, by the clipped area. EMPTY adds and any other
			// status subtracts, so occupying 2 by 2 at (1, 1) removes 4 from the main count.
			if (gridX < m_SizeX && gridY < m_SizeY)
			{
                if (status == RoomDefine.GRID_STATUS_EMPTY)
                {
                    m_MoveFreeSpaceNum += (sy - gridY) * (sx - gridX);
                }
                else
                {
                    m_MoveFreeSpaceNum -= (sy - gridY) * (sx - gridX);
                }
			}
			else
			{
                if (status == RoomDefine.GRID_STATUS_EMPTY)
                {
                    m_SubMoveFreeSpaceNum += (sy - gridY) * (sx - gridX);
                }
                else
                {
                    m_SubMoveFreeSpaceNum -= (sy - gridY) * (sx - gridX);
                }
			}

        }
		//-------------------------------------------------------------
		//	指定箇所のグリッドグループを変更
		public void SetGridGroup (int gridX, int gridY, int sizeX, int sizeY, int status, byte fgroupkey)
		{
			// Same clamping and masking as SetGridStatus, but status values and counters are left
			// alone.
			byte	andstatus, orstatus;

			gridX = Mathf.Clamp (gridX, 0, m_SizeX + m_SizeZ - 1);
			gridY = Mathf.Clamp (gridY, 0, m_SizeY + m_SizeZ - 1);

			var sx = gridX + sizeX;
			var sy = gridY + sizeY;

			if (status == RoomDefine.GRID_STATUS_ANY)
			{
				andstatus = 0xff;
				orstatus = fgroupkey;
			}
			else
			{
				andstatus = (byte)(~fgroupkey);
				orstatus = 0x00;
			}

			if (sx > m_SizeX + m_SizeZ)
			{
				sx = m_SizeX + m_SizeZ;
			}
			if (sy > m_SizeY + m_SizeZ)
			{
				sy = m_SizeY + m_SizeZ;
			}

			for (int y = gridY; y < sy ; y++)
			{
				for (int x = gridX; x < sx; x++)
				{
					m_GroupStatus[x, y] = (byte)((m_GroupStatus[x, y] & andstatus) | orstatus);
				}
			}
		}
		//-------------------------------------------------------------
		//	指定箇所のグリッド状態を確認
		public bool IsAnyGridStatus (int gridX, int gridY, int sizeX, int sizeY, eRoomObjectCategory fobjcategory, byte fobjgroup)
		{
			bool	ret = false;
			gridX = Mathf.Clamp (gridX, 0, m_SizeX + m_SizeZ - 1);
			gridY = Mathf.Clamp (gridY, 0, m_SizeY + m_SizeZ - 1);

			var sx = gridX + sizeX;
			var sy = gridY + sizeY;

			// WallDecoration may extend into the full grid; other categories must stay within X by
			// Y. For X = 6, a desk at column 5 with width 2 ends at 7 and is rejected without
			// reading the map.
			if (fobjcategory == eRoomObjectCategory.WallDecoration)
			{
				if (sx > m_SizeX + m_SizeZ)
				{
					ret = true;
				}
				if (sy > m_SizeY + m_SizeZ)
				{
					ret = true;
				}
			}
			else
			{
				if (sx > m_SizeX)
				{
					ret = true;
				}

				if (sy > m_SizeY)
				{
					ret = true;
				}
			}

			if (ret == false)
			{
				// Returns at the first cell whose mask shares a bit with fobjgroup.
				for (int y = gridY; y < sy ; y++)
				{
					for (int x = gridX; x < sx; x++)
					{
						if ((m_GroupStatus[x, y] & fobjgroup) != 0)
						{
							return true;
						}
					}
				}
			}

			return ret;
		}
	}
}
