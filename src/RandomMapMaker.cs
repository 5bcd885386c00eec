//----------------------------------------
// ランダムマップ生成
// ゲーム毎に作る必要あり
//----------------------------------------
using UnityEngine;
using System.Collections.Generic;
// ----------------------------------------------
// ランダムマップ生成
// ----------------------------------------------
public class RandomMapMaker
{
	//Architecture Custom
	private const bool NewLogic = true;

	/// <summary>
	/// ChipType
	/// </summary>
	public enum ChipType : int
	{
		/// <summary>
		/// These values are written into the int map that Make returns. MakeMapDataWithInfoMap
		/// writes 0 for empty chips, 1 for room chips, 2 for doorways and 3 for corridors, and
		/// MakeLargeRoom writes None and Room, so these four members must keep their numeric order.
		/// </summary>
		None,
		/// <summary>
		/// ObstacleNone is an alias with the same value as Room (1). Doorway therefore continues at
		/// 2, and the obstacle and generator members run from 4 to 15.
		/// </summary>
		Room, ObstacleNone = Room,
		Doorway,
		Pathway,
		Obstacle1,
		Obstacle2,
		Obstacle3,
		Obstacle4,
		Obstacle5,
		Obstacle6,
		Generator1,
		Generator2,
		Generator3,
		Generator4,
		Generator5,
		Generator6
	};
	/// <summary>
	/// isObstacle
	/// </summary>
	public bool isObstacle(ChipType typeId)
	{
		// Only the six numbered obstacle values (4 to 9) count. ObstacleNone equals Room, so it
		// falls to the default and returns false.
		switch (typeId)
		{
			case ChipType.Obstacle1:
			case ChipType.Obstacle2:
			case ChipType.Obstacle3:
			case ChipType.Obstacle4:
			case ChipType.Obstacle5:
			case ChipType.Obstacle6:
				return true;
			default:
				return false;
		}
	}
	/// <summary>
	/// isGenerator
	/// </summary>
	public bool isGenerator(ChipType typeId)
	{
		// Only Generator1 to Generator6 (10 to 15) return true; any other value, including one
		// outside the enum, returns false.
		switch (typeId)
		{
			case ChipType.Generator1:
			case ChipType.Generator2:
			case ChipType.Generator3:
			case ChipType.Generator4:
			case ChipType.Generator5:
			case ChipType.Generator6:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// RoomInfo
	/// </summary>
	public class RoomInfo
	{
		/// <summary>
		/// Chip coordinates in the final map, from getRoomCenter. For an even width this chip is
		/// right of the middle: width 4 is filled from center.x-2 to center.x+1.
		/// </summary>
		public IPos2 m_center;			//!< 部屋の中心
		/// <summary>
		/// Exact midpoint between the room's first and last chip: width 4 at center.x 20 spans 18
		/// to 21, giving 19.5.
		/// </summary>
		public Vector2 m_centerFloat;	//!< 部屋の中心（小数点以下までの中心）
		/// <summary>
		/// Zero-based: one less than the room's number in the layout grid, and its index in
		/// m_roomInfoByRoomNo.
		/// </summary>
		public int m_no;				//!< 部屋No
		public int m_sizeX;				//!< 部屋幅X
		public int m_sizeY;				//!< 部屋幅Y
		/// <summary>
		/// Each entry is a two-element array. Element 0 is the doorway chip on this room's edge and
		/// element 1 is the doorway at the other end of the same corridor.
		/// </summary>
		public List<IPos2[]> m_doorways = new List<IPos2[]>();		//!< ドア情報（始点、終点のペアで複数あり）
		/// <summary>
		/// Kept in step with m_doorways: each corridor adds one entry to both lists, null when the
		/// corridor's far cell has no room. This lets GetNextRoomInfoFromDoor index this list by a
		/// doorway's position.
		/// </summary>
		public List<RoomInfo> m_doorToRoom = new List<RoomInfo>();	//!< ドアから部屋情報
		//Architecture Custom
		public List<PasswayInfo> m_passWayInfo = new List<PasswayInfo>();	//!< 通路情報
	}

	//Architecture Custom
	public class PasswayInfo
	{
		/// <summary>
		/// Zero-based m_no of the room at the other end of the corridor.
		/// </summary>
		public int m_nextRoomNo;							//!< 次の部屋No
		/// <summary>
		/// Set once, to the count of m_passways, when the entry is built.
		/// </summary>
		public int m_passCount;								//!< 通路数
		/// <summary>
		/// Points of the corridor in walking order from this room: its own doorway, each knot, then
		/// the far doorway. The far room stores the same points reversed.
		/// </summary>
		public List<IPos2> m_passways = new List<IPos2>();	//!< 通路情報
	}

	/// <summary>
	/// Room per layout-grid cell, null where the cell holds no room. Sized by
	/// MakeRoughRoomPosInfoMap and filled by MakeMapDataWithInfoMap.
	/// </summary>
	private RoomInfo[,] m_roomInfoByRoomXY;
	/// <summary>
	/// Indexed by layout room number minus one; its length is the room count.
	/// </summary>
	private RoomInfo[] m_roomInfoByRoomNo;
	/// <summary>
	/// Per map chip, the index of the room covering it, or -1. Only chips inside a room rectangle
	/// get an index.
	/// </summary>
	private int[,] m_roomInfoByChipXY;
	/// <summary>
	/// GetRoomInfo
	/// </summary>
	/// <param name="no">ルームNo</param>
	public RoomInfo GetRoomInfo(int no)
	{
		// Before any Make call there is no room table, so any number yields null.
		if (m_roomInfoByRoomNo == null)
		{
			return null;
		}
		// no is the zero-based m_no, not the layout-grid number. Out-of-range values return null
		// instead of throwing.
		if (no < 0 || no >= m_roomInfoByRoomNo.Length)
		{
			return null;
		}
		return m_roomInfoByRoomNo[no];
	}
	/// <summary>
	/// GetRoomInfo
	/// </summary>
	/// <param name="cx">x座標</param>
	/// <param name="cy">y座標</param>
	public RoomInfo GetRoomInfo(int cx, int cy)
	{
		// Both arrays exist only after a Make call has built the chip map.
		if (m_roomInfoByRoomXY == null)
		{
			return null;
		}
		if (m_roomInfoByChipXY == null)
		{
			return null;
		}
		// cx and cy are not range-checked, so they must lie inside the map returned by Make. Chips
		// outside every room hold -1 and give null.
		int no = m_roomInfoByChipXY[cx, cy];
		if (no == -1)
		{
			return null;
		}
		return m_roomInfoByRoomNo[no];
	}
	/// <summary>
	/// GetRoomInfoFromDoor
	/// </summary>
	/// <param name="cx">x座標</param>
	/// <param name="cy">y座標</param>
	public RoomInfo GetRoomInfoFromDoor(int cx, int cy)
	{
		if (m_roomInfoByRoomXY == null)
		{
			return null;
		}
		if (m_roomInfoByChipXY == null)
		{
			return null;
		}
		// A doorway matches when its own-side chip (element 0) is within one chip of (cx, cy) on
		// both axes, diagonals included. A door at (10,5) matches (11,4) but not (12,5). Rooms are
		// searched in number order and the first match wins.
		foreach (RoomInfo ri in m_roomInfoByRoomNo)
		{
			foreach (IPos2[] door in ri.m_doorways)
			{
				IPos2 pos0 = door[0];
				if (Mathf.Abs(pos0.x - cx) >= 2) continue;
				if (Mathf.Abs(pos0.y - cy) >= 2) continue;
				return ri;
			}
		}
		return null;
	}
	/// <summary>
	/// GetNextRoomInfoFromDoor
	/// </summary>
	/// <param name="cx">x座標</param>
	/// <param name="cy">y座標</param>
	public RoomInfo GetNextRoomInfoFromDoor(int cx, int cy)
	{
		if (m_roomInfoByRoomXY == null)
		{
			return null;
		}
		if (m_roomInfoByChipXY == null)
		{
			return null;
		}
		// Uses the same one-chip match as GetRoomInfoFromDoor, but returns the room on the far
		// side of the corridor. no counts the doorways skipped so far, so it indexes the
		// m_doorToRoom entry added together with that doorway.
		foreach (RoomInfo ri in m_roomInfoByRoomNo)
		{
			int no = 0;
			foreach (IPos2[] door in ri.m_doorways)
			{
				IPos2 pos0 = door[0];
				if (Mathf.Abs(pos0.x - cx) >= 2)
				{
					no++;
					continue;
				}
				if (Mathf.Abs(pos0.y - cy) >= 2)
				{
					no++;
					continue;
				}
				return ri.m_doorToRoom[no];
			}
		}
		return null;
	}
	/// <summary>
	/// GetRoomCount
	/// </summary>
	public int GetRoomCount()
	{
		// Zero until MakeRoughRoomPosInfoMap or MakeLargeRoom has allocated the room table.
		if (m_roomInfoByRoomNo == null)
		{
			return 0;
		}
		return m_roomInfoByRoomNo.Length;
	}
	/// <summary>
	/// Make
	/// </summary>
	public int[,] Make(MapSettingInfo settingInfo)
	{
		// An unhandled make type returns this empty 0 by 0 map.
		int[,] map = new int[0,0];

		switch (settingInfo.m_makeType)
		{
			case MapSettingInfo.MakeType.Normal:
			case MapSettingInfo.MakeType.OneTrack:
				// MakeRoughRoomPosInfoMap also allocates the room tables sized to the room count,
				// which later steps fill. Its numbers 1..n in fmap become the rooms' indices.
				int[,] fmap = MakeRoughRoomPosInfoMap(settingInfo);
				IPos2[,] smap = MakeRoomSizeInfoMap(fmap, settingInfo);

				// m_doorNum must exist before the one-track route builder runs, because that
				// builder resets it and counts into it.
				m_doorNum = new int[fmap.GetLength(0), fmap.GetLength(1)];

				List<IPos2>[,] tmap;
				//通路作成
				if (settingInfo.m_makeType == MapSettingInfo.MakeType.Normal)
				{
					// Normal gives every room one outgoing route. The one-track builder chains
					// rooms into one line and renumbers fmap in chain order, which
					// MakeMapDataWithInfoMap then reads.
					tmap = MakeRouteInfoMap(fmap);
				}
				else
				{
					tmap = NEWMakeRouteInfoMap_OneTrack(fmap);
				}

				// One random value per layout cell. The same value is reused for every position
				// computed for that cell, so a room's center, its doorways and the knots through
				// it agree.
				int[,] rndMap = MakeRandomValueInfoMap(fmap, smap);
				map = MakeMapDataWithInfoMap(fmap, smap, tmap, rndMap, settingInfo);
				break;

			case MapSettingInfo.MakeType.LargeRoom:
				map = MakeLargeRoom(settingInfo);
				break;
		}

		return map;
	}

	/// <summary>
	/// MakeRoughRoomPosInfoMap
	/// 大まかな部屋配置情報マップ生成
	/// </summary>
	public int[,] MakeRoughRoomPosInfoMap(MapSettingInfo settingInfo)
	{
		int maxXNum  = settingInfo.m_roomMaxNumX;
		int maxYNum  = settingInfo.m_roomMaxNumY;
		int maxRCnt  = maxXNum*maxYNum;

		// The corrections are written back into settingInfo, so the caller's settings change.
		// Order matters: the minimum is first raised to 2, then capped at the cell count, then the
		// maximum is raised to meet it.
		if (settingInfo.m_roomRndMin < 2)
		{
			Debug.LogWarning("部屋数ランダム幅Minは２以上で設定してください.");
			settingInfo.m_roomRndMin = 2;
		}
		if (settingInfo.m_roomRndMin > maxRCnt)
		{
			Debug.LogWarning("部屋数ランダム幅Minが、最大部屋数をオーバーしています.");
			settingInfo.m_roomRndMin = maxRCnt;
		}
		if (settingInfo.m_roomRndMax < settingInfo.m_roomRndMin)
		{
			Debug.LogWarning("部屋数ランダム幅Maxが、Minよりも下回っています.");
			settingInfo.m_roomRndMax = settingInfo.m_roomRndMin;
		}

		int[,] fmap = new int[maxXNum, maxYNum];

		// roomCnt lies between the minimum and the smaller of the maximum and the cell count. The
		// room tables are sized to it.
		int roomCnt = RMMTool.Dice(settingInfo.m_roomRndMin, Mathf.Min(settingInfo.m_roomRndMax, maxRCnt));
		Debug.Log(roomCnt + "部屋作成(" + settingInfo.m_roomRndMin + "～" + settingInfo.m_roomRndMax + ")-----------------------");

		m_roomInfoByRoomNo = new RoomInfo[roomCnt];
		m_roomInfoByRoomXY = new RoomInfo[maxXNum, maxYNum];

		// Rooms are numbered 1..roomCnt into the first cells in x-major order; the rest get 0. A 3
		// by 2 grid with 4 rooms gives (0,0)=1, (0,1)=2, (1,0)=3, (1,1)=4, and column 2 stays
		// empty.
		int no = 0;
		for (int x = 0; x < maxXNum; x++)
		{
			for (int y = 0; y < maxYNum; y++)
			{
				if (roomCnt > no)
				{
					fmap[x, y] = ++no;
				}
				else
				{
					fmap[x, y] = 0;
				}
			}
		}

		//3倍程度シャッフル
		int cnt, xx0, yy0, xx1, yy1;
		int tmp;
		// Three swaps of two random cells per cell; a swap may pick the same cell twice. Swapping
		// scatters the numbers across the grid and keeps each of 1..roomCnt exactly once.
		for (cnt = 0; cnt < maxRCnt * 3; cnt++)
		{
			xx0 = RMMTool.Dice(0, maxXNum - 1);
			yy0 = RMMTool.Dice(0, maxYNum - 1);
			xx1 = RMMTool.Dice(0, maxXNum - 1);
			yy1 = RMMTool.Dice(0, maxYNum - 1);

			tmp = fmap[xx0, yy0];
			fmap[xx0, yy0] = fmap[xx1, yy1];
			fmap[xx1, yy1] = tmp;
		}

		string dbgStr = string.Empty;
		// Logs one row per y, top row first. Prepending while x falls leaves x rising from left to
		// right.
		for (int y = maxYNum - 1; y >= 0; y--)
		{
			dbgStr = string.Empty;
			for (int x = maxXNum - 1; x >= 0; x--)
			{
				dbgStr = " " + fmap[x, y] + dbgStr;
			}
			Debug.Log(dbgStr);
		}

		return fmap;
	}

	/// <summary>
	/// MakeRoomSizeInfoMap
	/// 部屋大きさ情報マップ生成
	/// </summary>
	public IPos2[,] MakeRoomSizeInfoMap(int[,] fmap, MapSettingInfo settingInfo)
	{
		// Each layout column gets one width and each row one height. smap[x,y] pairs the column's
		// width with the row's height, so all rooms in a column start equally wide.
		int[] xrnd = new int[fmap.GetLength(0)];
		int[] yrnd = new int[fmap.GetLength(1)];

		int sx = settingInfo.m_initRoomSizeX;
		int sy = settingInfo.m_initRoomSizeY;
		int mix = settingInfo.m_minRoomSizeX;
		int miy = settingInfo.m_minRoomSizeY;
		int rroll = settingInfo.m_diceRollRate;
		// With fixed sizes no moves are made, so every room keeps the initial size.
		if (settingInfo.m_roomSizeFix)
		{
			rroll = 0;
		}

		//x初期化
		int cnt;
		for (cnt = 0; cnt < xrnd.Length; cnt++)
		{
			xrnd[cnt] = sx;
		}
		//x回シャッフル
		int xx0, xx1;
		// Each step moves one chip of width from one column to another, but never takes a column
		// below the minimum. The total width stays sx times the column count.
		for (cnt = 0; cnt < rroll * xrnd.Length; cnt++)
		{
			xx0 = RMMTool.Dice(0, xrnd.Length - 1);
			xx1 = RMMTool.Dice(0, xrnd.Length - 1);
			if (xrnd[xx0] > mix)
			{
				xrnd[xx0]--;
				xrnd[xx1]++;
			}
		}

		//y初期化
		for (cnt = 0; cnt < yrnd.Length; cnt++)
		{
			yrnd[cnt] = sy;
		}
		//y回シャッフル
		int yy0, yy1;
		// Heights follow the same rule, with miy as the floor and the total kept at sy times the
		// row count.
		for (cnt = 0; cnt < rroll * yrnd.Length; cnt++)
		{
			yy0 = RMMTool.Dice(0, yrnd.Length - 1);
			yy1 = RMMTool.Dice(0, yrnd.Length - 1);
			if (yrnd[yy0] > miy)
			{
				yrnd[yy0]--;
				yrnd[yy1]++;
			}
		}

		// ----------------

		IPos2[,] smap = new IPos2[fmap.GetLength(0), fmap.GetLength(1)];

		for (int x = 0; x < smap.GetLength(0); x++)
		{
			for (int y = 0; y < smap.GetLength(1); y++)
			{
				// Example: widths 4,7,7 and heights 6,5 give smap[1,0] = (7,6).
				smap[x, y] = new IPos2(xrnd[x], yrnd[y]);
			}
		}

		return smap;
	}

	/// <summary>
	/// MakeRouteInfoMap
	/// 通路情報マップ生成
	/// </summary>
	public List<IPos2>[,] MakeRouteInfoMap(int[,] fmap)
	{
		// tmap[x,y] holds the route chosen from the room at (x,y): a list of layout cells from
		// that cell to another room's cell. It is empty while the room has no route.
		List<IPos2>[,] tmap = new List<IPos2>[fmap.GetLength(0), fmap.GetLength(1)];
		for (int x = 0; x < tmap.GetLength(0); x++)
		{
			for (int y = 0; y < tmap.GetLength(1); y++)
			{
				tmap[x, y] = new List<IPos2>();
			}
		}

		IPos2 pos = new IPos2(0, 0);
		// Each pass takes a room without a route, gives it one and moves to the route's end, so
		// rooms tend to form chains. The loop ends once every room has a route.
		while (setNextPos(fmap, tmap, pos))
		{
			// Candidates are the L-shaped routes from pos to each other room that cross no room
			// cell on the way.
			List<IPos2>[] pwayListAll = getRouteList(fmap, pos.x, pos.y);
			int possacnt = 0;
			int possbcnt = 0;
			int px;
			// possacnt counts routes ending at a room with no route yet. possbcnt counts routes
			// ending at a room whose own route does not lead straight back to pos; routes that do
			// would make a two-room loop and are skipped.
			for (px = 0; px < pwayListAll.GetLength(0);px++)
			{
				IPos2 last = pwayListAll[px][pwayListAll[px].Count - 1];

				List<IPos2> lastroute = tmap[last.x, last.y];
				if (lastroute.Count == 0)
				{
					possacnt++;
				}
				else
				{
					if (lastroute[lastroute.Count - 1].x == pos.x
					 && lastroute[lastroute.Count - 1].y == pos.y)
					{
						continue;
					}
					possbcnt++;
				}
			}
			// Preference order: an unrouted target, then a target not pointing back, then any
			// route at random.
			if (possacnt == 0)
			{
				int rnd;
				if (possbcnt > 0)
				{
					// Every target here already has a route, so lastroute has a last element. The
					// loop stops on the rnd-th (zero-based) route that does not lead back: rnd 1
					// skips the first such route and breaks on the second.
					rnd = RMMTool.Dice(0, possbcnt - 1);
					for (px = 0; px < pwayListAll.Length; px++)
					{
						IPos2 last = pwayListAll[px][pwayListAll[px].Count - 1];

						List<IPos2> lastroute = tmap[last.x, last.y];
						if (lastroute[lastroute.Count - 1].x == pos.x
						&& lastroute[lastroute.Count - 1].y == pos.y)
						{
							continue;
						}
						if (--rnd < 0)
						{
							break;
						}
					}
				}
				else
				{
					// No other choice is left, so any route is taken, even one forming a two-room
					// loop.
					px = RMMTool.Dice(0, pwayListAll.Length - 1);
				}
				tmap[pos.x, pos.y] = pwayListAll[px];
			}
			else
			{
				// Same selection, but among routes whose target has no route yet; rnd 0 breaks on
				// the first one.
				int rnd = RMMTool.Dice(0, possacnt - 1);
				for (px = 0; px < pwayListAll.Length; px++)
				{
					IPos2 last = pwayListAll[px][pwayListAll[px].Count - 1];

					if (tmap[last.x, last.y].Count == 0)
					{
						if (--rnd < 0)
						{
							break;
						}
					}
				}
				tmap[pos.x, pos.y] = pwayListAll[px];
			}

			// The next pass starts at the chosen target. setNextPos keeps it if it still needs a
			// route and otherwise searches onward.
			pos = pwayListAll[px][pwayListAll[px].Count - 1];
		}

		return tmap;
	}

	// ----------------------
	private bool setNextPos(int[,] fmap, List<IPos2>[,] tmap, IPos2 pos)
	{
		// Returns true at once when pos is a room cell without a route.
		if (fmap[pos.x, pos.y] != 0 && tmap[pos.x, pos.y].Count == 0)
		{
			return true;
		}

		// Otherwise it scans offsets from pos, wrapping on both axes, and writes the first room
		// cell without a route into pos with Set. False means every room has a route.
		for (int x = 0; x < tmap.GetLength(0); x++)
		{
			for (int y = 0; y < tmap.GetLength(1); y++)
			{
				// X O はみ出ないように調整
				int xx = (pos.x + x) % tmap.GetLength(0);
				int yy = (pos.y + y) % tmap.GetLength(1);
				//---
				if (fmap[xx, yy] != 0 && tmap[xx, yy].Count == 0)
				{
					pos.Set(xx, yy);
					return true;
				}
			}
		}
		return false;
	}
	// ----------------------
	private int getMaxNo(int[,] map)
	{
		// Largest value in the grid, or 0 when no value is above 0.
		int maxNo = 0;
		for (int x = 0; x < map.GetLength(0); x++)
		{
			for (int y = 0; y < map.GetLength(1); y++)
			{
				if (map[x, y] > maxNo)
				{
					maxNo = map[x, y];
				}
			}
		}
		return maxNo;
	}
	// ----------------------
	private List<IPos2>[] getRouteList(int[,] fmap, int start_x, int start_y)
	{
		// Has one slot per grid cell; the filled part is copied into an exact-length array at the
		// end.
		List<IPos2>[] result = new List<IPos2>[fmap.GetLength(0) * fmap.GetLength(1)];

		int resultCount = 0;

		for (int x = 0; x < fmap.GetLength(0); x++)
		{
			for (int y = 0; y < fmap.GetLength(1); y++)
			{
				if (fmap[x, y] == 0)
				{
					continue;
				}
				if (start_x == x && start_y == y)
				{
					continue;
				}
				//--------
				if (checkRouteXY(fmap, start_x, start_y, x, y))
				{
					result[resultCount] = getRouteXY(start_x, start_y, x, y);
					resultCount++;
				}
				//--------
				if (start_x == x && start_y == y)
				{
					continue;
				}
				if (checkRouteYX(fmap, start_x, start_y, x, y))
				{
					result[resultCount] = getRouteYX(start_x, start_y, x, y);
					resultCount++;
				}
			}
		}
		//--------
		List<IPos2>[] resultTmp = new List<IPos2>[resultCount];
		for (int cnt = 0; cnt < resultCount; cnt++)
		{
			resultTmp[cnt] = result[cnt];
		}
		return resultTmp;
	}
	// ----------------------
	private bool checkRouteXY(int[,] fmap, int x0, int y0, int x1, int y1)
	{
		// Walks from (x0,y0) along x to x1, then along y to y1. It fails if any cell strictly
		// between the ends is nonzero, i.e. holds a room; the two end cells are never checked.
		// From (0,0) to (2,1) it checks (1,0) and the corner (2,0).
		int xx = x0;
		int yy = y0;

		if (xx == x1 && yy == y1)
		{
			return true;
		}

		if (xx > x1)
		{
			while ((--xx) != x1)
			{
				if (fmap[xx, yy] != 0)
				{
					return false;
				}
			}
		}
		else if(xx < x1)
		{
			while ((++xx) != x1)
			{
				if (fmap[xx, yy] != 0)
				{
					return false;
				}
			}
		}
		// The corner (x1, y0) is a middle cell only when y still has to change; otherwise it is
		// the target itself.
		if (yy != y1)
		{
			if (fmap[xx, yy] != 0)
			{
				return false;
			}
		}

		//--------
		if (yy > y1)
		{
			while ((--yy) != y1)
			{
				if (fmap[xx, yy] != 0)
				{
					return false;
				}
			}
		}
		else if(yy < y1)
		{
			while ((++yy) != y1)
			{
				if (fmap[xx, yy] != 0)
				{
					return false;
				}
			}
		}
		//--------
		return true;
	}
	// ----------------------
	private bool checkRouteYX(int[,] fmap, int x0, int y0, int x1, int y1)
	{
		// Mirror of checkRouteXY: y first, then the corner (x0, y1), then x.
		int xx = x0;
		int yy = y0;

		if (xx == x1 && yy == y1)
		{
			return true;
		}

		if (yy > y1)
		{
			while ((--yy) != y1)
			{
				if (fmap[xx, yy] != 0)
				{
					return false;
				}
			}
		}
		else if(yy < y1)
		{
			while ((++yy) != y1)
			{
				if (fmap[xx, yy] != 0)
				{
					return false;
				}
			}
		}
		if (xx != x1)
		{
			if (fmap[xx, yy] != 0)
			{
				return false;
			}
		}

		//--------
		if (xx > x1)
		{
			while ((--xx) != x1)
			{
				if (fmap[xx, yy] != 0)
				{
					return false;
				}
			}
		}
		else if(xx < x1)
		{
			while ((++xx) != x1)
			{
				if (fmap[xx, yy] != 0)
				{
					return false;
				}
			}
		}
		//--------
		return true;
	}
	// ----------------------
	private List<IPos2> getRouteXY(int start_x, int start_y, int x, int y)
	{
		// The capacity is the exact cell count, the Manhattan distance plus one. From (0,0) to
		// (2,1) the route is (0,0), (1,0), (2,0), (2,1).
		List<IPos2> result = new List<IPos2>(System.Math.Abs(x - start_x) + System.Math.Abs(y - start_y) + 1);
		// Straight routes have no corner. The helpers add only cells strictly between the two
		// ends.
		if (start_x == x || start_y == y)
		{
			result.Add(new IPos2(start_x, start_y));
			//--------
			if (start_x == x)
			{
				getRouteY(start_x, start_y, y, result);
			}
			else
			{//start_y == y
				getRouteX(start_x, x, start_y, result);
			}
			//--------
			result.Add(new IPos2(x, y));
		}
		else
		{
			result.Add(new IPos2(start_x, start_y));
			//--------
			getRouteX(start_x, x, start_y, result);
			//--------
			result.Add(new IPos2(x, start_y));
			//--------
			getRouteY(x, start_y, y, result);
			//--------
			result.Add(new IPos2(x, y));
		}
		return result;
	}
	// ----------------------
	private List<IPos2> getRouteYX(int start_x, int start_y, int x, int y)
	{
		// Turning y first, (0,0) to (2,1) gives (0,0), (0,1), (1,1), (2,1).
		List<IPos2> result = new List<IPos2>(System.Math.Abs(x - start_x) + System.Math.Abs(y - start_y) + 1);
		if (start_x == x || start_y == y)
		{
			result.Add(new IPos2(start_x, start_y));
			//--------
			if (start_x == x)
			{
				getRouteY(start_x, start_y, y, result);
			}
			else
			{//start_y == y
				getRouteX(start_x, x, start_y, result);
			}
			//--------
			result.Add(new IPos2(x, y));
		}
		else
		{
			result.Add(new IPos2(start_x, start_y));
			//--------
			getRouteY(start_x, start_y, y, result);
			//--------
			result.Add(new IPos2(start_x, y));
			//--------
			getRouteX(start_x, x, y, result);
			//--------
			result.Add(new IPos2(x, y));
		}
		return result;
	}
	// ----------------------
	private void getRouteX(int x0, int x1, int y, List<IPos2> list)
	{
		//x0 != x1, y is same
		if (x0 < x1)
		{
			// Adds cells strictly between x0 and x1 in walking order: 2 to 5 adds 3 and 4, and 5
			// to 2 adds 4 and 3. Equal ends add nothing.
			for (int cnt = 0; cnt < (x1 - x0 - 1); cnt++)
			{
				list.Add(new IPos2(x0 + cnt + 1, y));
			}
		}
		else
		{
			for (int cnt = 0; cnt < (x0 - x1 - 1); cnt++)
			{
				list.Add(new IPos2(x0 - cnt - 1, y));
			}
		}
	}
	// ----------------------
	private void getRouteY(int x, int y0, int y1, List<IPos2> list)
	{
		//y0 != y1, x is same
		if (y0 < y1)
		{
			// Same as getRouteX, along y at a fixed x.
			for (int cnt = 0; cnt < (y1 - y0 - 1); cnt++)
			{
				list.Add(new IPos2(x, y0 + cnt + 1));
			}
		}
		else
		{
			for (int cnt = 0; cnt < (y0 - y1 - 1); cnt++)
			{
				list.Add(new IPos2(x, y0 - cnt - 1));
			}
		}
	}

	/// <summary>
	/// MakeRandomValueInfoMap
	/// 乱数情報マップ生成
	/// </summary>
	public int[,] MakeRandomValueInfoMap(int[,] fmap, IPos2[,] smap)
	{
		int[,] map = new int[fmap.GetLength(0), fmap.GetLength(1)];

		for (int x = 0; x < map.GetLength(0); x++)
		{
			for (int y = 0; y < map.GetLength(1); y++)
			{
				// getRoomCenter uses these values modulo blank/2, and getDoor uses bit-shifted
				// copies of them.
				map[x, y] = RMMTool.Dice(0, 10000);
			}
		}

		return map;
	}
	//Architecture Custom
	int[,] m_doorNum;
	/// <summary>
	/// MakeMapData
	/// 実データマップ生成
	/// </summary>
	public int[,] MakeMapDataWithInfoMap(
		int[,] fmap,
		IPos2[,] smap,
		List<IPos2>[,] tmap,
		int[,] rndMap,
		MapSettingInfo settingInfo)
	{
		//2015/10/03(0)部屋の最小値は最小部屋サイズとする
		//2015/10/03(0)部屋の最大値は初期部屋サイズとする
		//---
		if (settingInfo.m_room0SizeMin)
		{
			// Room 1 is shrunk to the minimum size, and the room whose number equals the room
			// count is grown to at least the initial size. With the one-track builder these
			// numbers follow the chain, so room 1 is its start. This runs before the map is sized,
			// so getXLen, getYLen and every getRoomCenter call see the adjusted sizes.
			for (int x = 0; x < fmap.GetLength(0); x++)
			{
				for (int y = 0; y < fmap.GetLength(1); y++)
				{
					if (fmap[x, y] == 1)
					{	//start
						smap[x, y].Set(settingInfo.m_minRoomSizeX, settingInfo.m_minRoomSizeY);
					}
					else if (fmap[x, y] == m_roomInfoByRoomNo.Length)
					{	//end
						if (smap[x, y].x < settingInfo.m_initRoomSizeX)
						{
							smap[x, y].x = settingInfo.m_initRoomSizeX;	
						}
						if (smap[x, y].y < settingInfo.m_initRoomSizeY)
						{
							smap[x, y].y = settingInfo.m_initRoomSizeY;
						}
					}
				}
			}
		}

		// Width is the sum of each column's widest room plus a blank strip before, between and
		// after the columns. Widest rooms of 6, 7 and 5 with blank 4 give 18 + 4*4 = 34.
		int[,] map = new int[
			getXLen(smap) + (fmap.GetLength(0) + 1) * settingInfo.m_blankSize,
			getYLen(smap) + (fmap.GetLength(1) + 1) * settingInfo.m_blankSize];

		// Every chip starts empty (0) and belongs to no room (-1).
		m_roomInfoByChipXY = new int[map.GetLength(0), map.GetLength(1)];
		for (int x = 0; x < map.GetLength(0); x++)
		{
			for (int y = 0; y < map.GetLength(1); y++)
			{
				map[x, y] = 0;
				m_roomInfoByChipXY[x, y] = -1;
			}
		}

		//--------
		IPos2 center = default(IPos2);
		for (int x = 0; x < fmap.GetLength(0); x++)
		{
			for (int y = 0; y < fmap.GetLength(1); y++)
			{
				IPos2 pos = new IPos2(x, y);
				int roomNo = fmap[x, y];
				if (roomNo != 0)
				{
					center = getRoomCenter(smap, rndMap, pos, settingInfo.m_blankSize);
					RoomInfo ri = new RoomInfo();
					m_roomInfoByRoomXY[x, y] = ri;
					// fmap must hold each number from 1 to the room count exactly once so that
					// every slot of m_roomInfoByRoomNo is filled.
					m_roomInfoByRoomNo[roomNo - 1] = ri;
					ri.m_no = roomNo-1;
					ri.m_center = center;
					ri.m_sizeX = getRoomXLen(smap, pos);
					ri.m_sizeY = getRoomYLen(smap, pos);
					ri.m_centerFloat.x = ((float)(center.x - ri.m_sizeX / 2) + (float)(center.x - ri.m_sizeX / 2 + ri.m_sizeX - 1)) * 0.5f;
					ri.m_centerFloat.y = ((float)(center.y - ri.m_sizeY / 2) + (float)(center.y - ri.m_sizeY / 2 + ri.m_sizeY - 1)) * 0.5f;

					// Fills sizeX by sizeY chips starting at center minus half the size on each
					// axis: width 5 at center.x 20 gives 18..22.
					for (int xx = 0; xx < ri.m_sizeX; xx++)
					{
						for (int yy = 0; yy < ri.m_sizeY; yy++)
						{
							int pos_x = center.x + xx - ri.m_sizeX / 2;
							int pos_y = center.y + yy - ri.m_sizeY / 2;
							map[pos_x, pos_y] = 1;
							m_roomInfoByChipXY[pos_x, pos_y] = roomNo - 1;
						}
					}
				}
			}
		}

		// This second pass runs after all rooms exist, so each route's end room can be looked up.
		for (int x = 0; x < fmap.GetLength(0); x++)
		{
			for (int y = 0; y < fmap.GetLength(1); y++)
			{
				if (fmap[x, y] != 0)
				{
					// One point per route cell: a doorway for each end and a knot for each cell
					// passed in between.
					IPos2[] door = new IPos2[tmap[x, y].Count];
					for (int cnt = 0; cnt < tmap[x, y].Count; cnt++)
					{
						door[cnt] = new IPos2();
					}

					if (tmap[x, y].Count > 0)
					{
						// The start door faces the route's second cell. The end door lies on the
						// target room, facing the route's second-to-last cell.
						door[0] = getDoor(smap, rndMap, new IPos2(x, y), tmap[x,y][1], settingInfo.m_blankSize, settingInfo.m_noCrank);
						door[tmap[x, y].Count - 1] = getDoor(smap, rndMap, tmap[x,y][tmap[x, y].Count - 1], tmap[x, y][tmap[x, y].Count - 2], settingInfo.m_blankSize, settingInfo.m_noCrank);
						if (door.Length > 2)
						{
							for (int cnt = 1; cnt < tmap[x, y].Count - 1; cnt++)
							{
								// Middle cells hold no room, but getRoomCenter still places a
								// point for them from the grid sizes, so the corridor bends there.
								door[cnt] = getKnot(smap, rndMap, tmap[x, y][cnt], settingInfo.m_blankSize);
							}
						}
						//-------
						for (int cnt = 0; cnt < tmap[x, y].Count - 1; cnt++)
						{
							IPos2 rpos = tmap[x, y][cnt];
							if (rpos.y == tmap[x, y][cnt + 1].y)
							{
								makeRouteSX(map, door[cnt], door[cnt + 1], 3, settingInfo.m_rootsize);
							}
							else
							{
								makeRouteSY(map, door[cnt], door[cnt + 1], 3, settingInfo.m_rootsize);
							}
						}
						// Doors are marked 2 after the corridors so the corridor value 3 does not
						// overwrite them. Door chips lie on the room edges.
						map[door[0].x, door[0].y] = 2;
						map[door[door.Length - 1].x, door[door.Length - 1].y] = 2;

						// Wider corridors get widened doors, the same way the corridor is widened:
						// one row down (y-cnt) when the end step runs along x, one column right
						// (x+cnt) when it runs along y. This matches makeRouteX and makeRouteY.
						if (settingInfo.m_rootsize >= 2)
						{
							for (int cnt = 1; cnt < settingInfo.m_rootsize; cnt++)
							{
								{
									IPos2 pos = tmap[x, y][0];
									if (pos.y == tmap[x, y][1].y)
									{
										map[door[0].x, door[0].y - cnt] = 2;
									}
									else
									{
										map[door[0].x + cnt, door[0].y] = 2;
									}
								}
								{
									IPos2 pos = tmap[x, y][tmap[x, y].Count - 2];
									if (pos.y == tmap[x, y][tmap[x, y].Count - 1].y)
									{
										map[door[door.Length - 1].x, door[door.Length - 1].y - cnt] = 2;
									}
									else
									{
										map[door[door.Length - 1].x + cnt, door[door.Length - 1].y] = 2;
									}
								}
							}
						}
						
						//--------
						RoomInfo spri = m_roomInfoByRoomXY[x, y];
						// The start room records the pair (its door, far door); the far room
						// records the reverse pair below.
						IPos2[] doorOption = new IPos2[2];
						doorOption[0] = door[0];
						doorOption[1] = door[door.Length - 1];
						spri.m_doorways.Add(doorOption);

						IPos2 pos2 = tmap[x, y][tmap[x, y].Count - 1];
						// Null when the route ends on a cell without a room.
						RoomInfo epri = this.m_roomInfoByRoomXY[pos2.x, pos2.y];

						//Architecture Custom
						PasswayInfo psSpri = new PasswayInfo();
						psSpri.m_nextRoomNo = epri.m_no;
						// Doorways and knots are stored in route order.
						for (int cnt = 0; cnt < door.Length; cnt++)
						{
							psSpri.m_passways.Add(door[cnt]);
						}
						psSpri.m_passCount = psSpri.m_passways.Count;
						spri.m_passWayInfo.Add(psSpri);

						// For each room the corridor has, it adds one entry to m_doorways and one
						// to m_doorToRoom, keeping their indices in step.
						if (epri != null)
						{
							doorOption = new IPos2[2];
							doorOption[0] = door[door.Length - 1];
							doorOption[1] = door[0];
							epri.m_doorways.Add(doorOption);
							spri.m_doorToRoom.Add(epri);
							epri.m_doorToRoom.Add(spri);

							//Architecture Custom
							PasswayInfo psEpri = new PasswayInfo();
							psEpri.m_nextRoomNo = spri.m_no;
							// Reversed, so the far room's list also starts at its own doorway.
							for (int cnt = door.Length - 1; cnt >= 0; --cnt)
							{
								psEpri.m_passways.Add(door[cnt]);
							}
							psEpri.m_passCount = psEpri.m_passways.Count;
							epri.m_passWayInfo.Add(psEpri);
						}
						else
						{
							spri.m_doorToRoom.Add(null);
						}
					}
				}
			}
		}

		return map;
	}

	// ----------------------
	private IPos2 getDoor(IPos2[,] smap, int[,] rnd_map, IPos2 pos0, IPos2 pos1, int blank, bool noCrank)
	{
		IPos2 pos;
		// pos1 is the next cell on the route, and its direction from pos0 picks which edge of the
		// room at pos0 gets the door. North is the side of smaller y.
		if (pos0.x > pos1.x && pos0.y == pos1.y)
		{
			pos = getRoomWest(smap, rnd_map, pos0, blank);
			// cnt is half the perpendicular size minus one. When it is nonzero and cranks are
			// allowed, the door moves toward larger y by a value taken from the cell's random
			// number. Each side uses its own bit shift (2, 3, 4, 5), so one number gives each side
			// a different offset. Height 7 gives cnt 2 and a shift of 0 or 1; heights 2 and 3 give
			// no shift.
			int cnt = (getRoomYLen(smap, pos0) / 2) - 1;
			if (!noCrank && cnt != 0)
			{
				pos.y += (rnd_map[pos0.x, pos0.y] >> 2) % cnt;
			}
		}
		else if (pos0.x < pos1.x && pos0.y == pos1.y)
		{
			pos = getRoomEast(smap, rnd_map, pos0, blank);
			int cnt = (getRoomYLen(smap, pos0) / 2) - 1;
			if (!noCrank && cnt != 0)
			{
				pos.y += (rnd_map[pos0.x, pos0.y] >> 3) % cnt;
			}
		}
		else if (pos0.x == pos1.x && pos0.y > pos1.y)
		{
			pos = getRoomNorth(smap, rnd_map, pos0, blank);
			int cnt = (getRoomXLen(smap, pos0) / 2) - 1;
			if (!noCrank && cnt != 0)
			{
				pos.x += (rnd_map[pos0.x, pos0.y] >> 4) % cnt;
			}
		}
		else if (pos0.x == pos1.x && pos0.y < pos1.y)
		{
			pos = getRoomSouth(smap, rnd_map, pos0, blank);
			int cnt = (getRoomXLen(smap, pos0) / 2) - 1;
			if (!noCrank && cnt != 0)
			{
				pos.x += (rnd_map[pos0.x, pos0.y] >> 5) % cnt;
			}
		}
		else
		{
			// When pos1 is the same cell or a diagonal neighbour, the door falls back to the room
			// center.
			pos = getRoomCenter(smap, rnd_map, pos0, blank);
		}
		return pos;
	}
	// ----------------------
	private IPos2 getKnot(IPos2[,] smap, int[,] rnd_map, IPos2 pos0, int blank)
	{
		// A knot is the center point computed for a layout cell on the route; the corridor passes
		// through it.
		IPos2 pos = getRoomCenter(smap, rnd_map, pos0, blank);
		return pos;
	}
	// ----------------------
	private IPos2 getRoomCenter(IPos2[,] smap, int[,] rnd_map, IPos2 pos, int blank)
	{
		IPos2 center = new IPos2();
		// x adds up (column + 1) blank strips, a jitter of rnd mod blank/2, the widest room of
		// each earlier column and half the widest room of this column. With blank 4, column 1,
		// widest 6 and 7, and jitter 1: 8 + 1 + 6 + 3 = 18. Rooms in one column thus share a
		// center line apart from the jitter. blank must be at least 2, since blank/2 is a divisor.
		center.x = (pos.x + 1) * blank;
		center.x += rnd_map[pos.x, pos.y] % (blank / 2);
		// Finds the row holding the column's widest room and reads that width, which is the
		// column's maximum.
		for (int cnt = 0; cnt < pos.x; cnt++)
		{
			int max = 0;
			int cnt2 = 0;
			for (int cnt3 = 0; cnt3 < smap.GetLength(1); cnt3++)
			{
				if (max < smap[cnt, cnt3].x)
				{
					max = smap[cnt, cnt3].x;
					cnt2 = cnt3;
				}
			}
			center.x += getRoomXLen(smap, new IPos2(cnt, cnt2));
		}
		int max_x = 0;
		int max_x2 = 0;
		for (int cnt = 0; cnt < smap.GetLength(1); cnt++)
		{
			if (max_x < smap[pos.x, cnt].x)
			{
				max_x = smap[pos.x, cnt].x;
				max_x2 = cnt;
			}
		}
		center.x += getRoomXLen(smap, new IPos2(pos.x, max_x2)) / 2;
		// y is built the same way from the row heights.
		center.y = (pos.y + 1) * blank;
		center.y += rnd_map[pos.x, pos.y] % (blank / 2);
		for (int cnt = 0; cnt < pos.y; cnt++)
		{
			int num = 0;
			int cnt2 = 0;
			for (int cnt3 = 0; cnt3 < smap.GetLength(0); cnt3++)
			{
				if (num < smap[cnt3, cnt].y)
				{
					num = smap[cnt3, cnt].y;
					cnt2 = cnt3;
				}
			}
			center.y += getRoomYLen(smap, new IPos2(cnt2, cnt));
		}
		int max_y = 0;
		int max_y2 = 0;
		for (int cnt = 0; cnt < smap.GetLength(0); cnt++)
		{
			if (max_y < smap[cnt, pos.y].y)
			{
				max_y = smap[cnt, pos.y].y;
				max_y2 = cnt;
			}
		}
		center.y += getRoomYLen(smap, new IPos2(max_y2, pos.y)) / 2;
		return center;
	}
	// ----------------------
	private IPos2 getRoomNorth(IPos2[,] smap, int[,] rnd_map, IPos2 pos, int blank)
	{
		IPos2 center = getRoomCenter(smap, rnd_map, pos, blank);
		// North edge: the room's first row, center.y - height/2.
		center.y -= getRoomYLen(smap, pos) / 2;
		return center;
	}
	// ----------------------
	private IPos2 getRoomSouth(IPos2[,] smap, int[,] rnd_map, IPos2 pos, int blank)
	{
		IPos2 center = getRoomCenter(smap, rnd_map, pos, blank);
		// South edge: the last row. Height 4 at center.y 10 gives 11, with the room spanning
		// 8..11.
		center.y += getRoomYLen(smap, pos) - getRoomYLen(smap, pos) / 2 - 1;
		return center;
	}
	// ----------------------
	private IPos2 getRoomWest(IPos2[,] smap, int[,] rnd_map, IPos2 pos, int blank)
	{
		IPos2 center = getRoomCenter(smap, rnd_map, pos, blank);
		// West edge: the room's first column.
		center.x -= getRoomXLen(smap, pos) / 2;
		return center;
	}
	// ----------------------
	private IPos2 getRoomEast(IPos2[,] smap, int[,] rnd_map, IPos2 pos, int blank)
	{
		IPos2 center = getRoomCenter(smap, rnd_map, pos, blank);
		// East edge: the room's last column.
		center.x += getRoomXLen(smap, pos) - getRoomXLen(smap, pos) / 2 - 1;
		return center;
	}
	// ----------------------
	private int getRoomXLen(IPos2[,] smap, IPos2 pos)
	{
		// Size of the room at that cell, including any change made by MakeMapDataWithInfoMap.
		return smap[pos.x, pos.y].x;
	}
	// ----------------------
	private int getRoomYLen(IPos2[,] smap, IPos2 pos)
	{
		return smap[pos.x, pos.y].y;
	}
	// ----------------------
	private int getXLen(IPos2[,] smap)
	{
		// Sum over the columns of each column's widest room.
		int xLen = 0;
		for (int cnt = 0; cnt < smap.GetLength(0); cnt++)
		{
			int max = 0;
			for (int cnt2 = 0; cnt2 < smap.GetLength(1); cnt2++)
			{
				if (max < smap[cnt, cnt2].x)
				{
					max = smap[cnt, cnt2].x;
				}
			}
			xLen += max;
		}
		return xLen;
	}
	// ----------------------
	private int getYLen(IPos2[,] smap)
	{
		// Sum over the rows of each row's tallest room.
		int yLen = 0;
		for (int cnt = 0; cnt < smap.GetLength(1); cnt++)
		{
			int max = 0;
			for (int cnt2 = 0; cnt2 < smap.GetLength(0); cnt2++)
			{
				if (max < smap[cnt2, cnt].y)
				{
					max = smap[cnt2, cnt].y;
				}
			}
			yLen += max;
		}
		return yLen;
	}
	// ----------------------
	private void makeRouteSX(int[,] map, IPos2 pos0, IPos2 pos1, int no, int size)
	{
		makeRouteSX(map, pos0.x, pos0.y, pos1.x, pos1.y, no, size);
	}
	// ----------------------
	private void makeRouteSX(int[,] map, int x0, int y0, int x1, int y1, int no, int size)
	{
		// Runs horizontally to the midpoint x, vertically from y0 to y1 there, then horizontally
		// on to x1; every chip, both ends included, is set to no. From (10,5) to (20,9): x 10..15
		// at y 5, y 5..9 at x 15, then x 15..20 at y 9.
		makeRouteX(map, x0, (x0 + x1) / 2, y0, no, size);
		makeRouteY(map, (x0 + x1) / 2, y0, y1, no, size);
		makeRouteX(map, (x0 + x1) / 2, x1, y1, no, size);
	}
	// ----------------------
	private void makeRouteSY(int[,] map, IPos2 pos0, IPos2 pos1, int no, int size)
	{
		makeRouteSY(map, pos0.x, pos0.y, pos1.x, pos1.y, no, size);
	}
	// ----------------------
	private void makeRouteSY(int[,] map, int x0, int y0, int x1, int y1, int no, int size)
	{
		// Mirror of makeRouteSX: vertical to the midpoint y, then horizontal, then vertical again.
		makeRouteY(map, x0, y0, (y0 + y1) / 2, no, size);
		makeRouteX(map, x0, x1, (y0 + y1) / 2, no, size);
		makeRouteY(map, x1, (y0 + y1) / 2, y1, no, size);
	}
	// ----------------------
	private void makeRouteX(int[,] map, int x0, int x1, int y, int no, int size)
	{
		// Covers x0..x1 inclusive on row y. Size 2 or more also fills row y-1, plus one chip past
		// the larger end on row y-1, where a vertical leg's extra column x+1 meets it; y must then
		// be at least 1.
		if (x0 < x1)
		{
			for (int cnt = 0; cnt <= (x1 - x0); cnt++)
			{
				map[x0 + cnt, y] = no;
				if (size >= 2)
				{
					map[x0 + cnt, y - 1] = no;
				}
			}
			if (size >= 2)
			{
				map[x0 + (x1 - x0) + 1, y - 1] = no;
			}
		}
		else
		{
			for (int cnt = 0; cnt <= (x0 - x1); cnt++)
			{
				map[x1 + cnt, y] = no;
				if (size >= 2)
				{
					map[x1 + cnt, y - 1] = no;
				}
			}
			if (size >= 2)
			{
				map[x1 + (x0 - x1) + 1, y - 1] = no;
			}
		}
	}
	// ----------------------
	private void makeRouteY(int[,] map, int x, int y0, int y1, int no, int size)
	{
		// Covers y0..y1 inclusive in column x. Size 2 or more also fills column x+1.
		if (y0 < y1)
		{
			for (int cnt = 0; cnt <= (y1 - y0); cnt++)
			{
				map[x, y0 + cnt] = no;
				if (size >= 2)
				{
					map[x + 1, y0 + cnt] = no;
				}
			}
		}
		else
		{
			for (int cnt = 0; cnt <= (y0 - y1); cnt++)
			{
				map[x, y1 + cnt] = no;
				if (size >= 2)
				{
					map[x + 1, y1 + cnt] = no;
				}
			}
		}
	}
	// ----------------------
	private void makeRouteXY(int[,] map, int x0, int y0, int x1, int y1, int no)
	{
		// Marks the cells strictly between the ends along an x-then-y L path, with the same walk
		// as checkRouteXY; the two end cells are left unchanged.
		int xx = x0;
		int yy = y0;

		if (xx == x1 && yy == y1)
		{
			return;
		}

		if (xx > x1)
		{
			while ((--xx) != x1)
			{
				map[xx, yy] = no;
			}
		}
		else if(xx < x1)
		{
			while ((++xx) != x1)
			{
				map[xx, yy] = no;
			}
		}
		if (yy != y1)
		{
			map[xx, yy] = no;
		}

		//--------
		if (yy > y1)
		{
			while ((--yy) != y1)
			{
				map[xx, yy] = no;
			}
		}
		else if(yy < y1)
		{
			while ((++yy) != y1)
			{
				map[xx, yy] = no;
			}
		}
		//--------
	}
	// ----------------------
	private void makeRouteYX(int[,] map, int x0, int y0, int x1, int y1, int no)
	{
		// Same as makeRouteXY, but y first, then x.
		int xx = x0;
		int yy = y0;

		if (xx == x1 && yy == y1)
		{
			return;
		}

		if (yy > y1)
		{
			while ((--yy) != y1)
			{
				map[xx, yy] = no;
			}
		}
		else if(yy < y1)
		{
			while ((++yy) != y1)
			{
				map[xx, yy] = no;
			}
		}
		if (xx != x1)
		{
			map[xx, yy] = no;
		}

		//--------
		if (xx > x1)
		{
			while ((--xx) != x1)
			{
				map[xx, yy] = no;
			}
		}
		else if (xx < x1)
		{
			while ((++xx) != x1)
			{
				map[xx, yy] = no;
			}
		}
		//--------
	}

	// ------------------------------------------
	public bool Checker1(int[,] fmap, List<IPos2>[,] tmap)
	{
		// Returns false when any stored route ends on a layout cell without a room. Cells with no
		// route are skipped.
		for (int x = 0; x < fmap.GetLength(0); x++)
		{
			for (int y = 0; y < fmap.GetLength(1); y++)
			{
				int cnt = tmap[x, y].Count - 1;
				if (cnt < 0)
				{
					continue;
				}
				IPos2 last = tmap[x, y][cnt];

				if (fmap[last.x, last.y] == 0)
				{
					return false;
				}
			}
		}
		return true;
	}

	//Architecture Custom
	public List<IPos2>[,] MakeRouteInfoMap_OneTrack(int[,] fmap)
	{
		// Builds a single chain that follows a fixed snake order over the grid. Each step accepts
		// only a route from the current start to the next cell in that order.
		List<IPos2>[,] tmap = new List<IPos2>[fmap.GetLength(0), fmap.GetLength(1)];
		IPos2 startPos = new IPos2(0, 0);
		bool setStartPos = false;
		// If (0,0) has no room, the first room in x-major order becomes the start.
		if (fmap[0, 0] == 0)
		{
			setStartPos = true;
		}

		for (int x = 0; x < tmap.GetLength(0); x++)
		{
			for (int y = 0; y < tmap.GetLength(1); y++)
			{
				tmap[x, y] = new List<IPos2>();
				// m_doorNum must already be allocated by the caller; here it is reset to 0.
				m_doorNum[x, y] = 0;

				if (fmap[x, y] != 0)
				{
					if (setStartPos)
					{
						startPos.Set(x, y);
						setStartPos = false;
					}
				}
			}
		}

		int plusX = 0;
		int plusY = 0;

		int maxCount = tmap.GetLength(0);
		int addCount = tmap.GetLength(1);
		// Random.Range with int bounds excludes the upper bound, so the type is 0 or 1. A
		// single-row grid forces type 1, and a single-column grid forces type 0.
		int roadRevendType = UnityEngine.Random.Range(0, 2);
		int ccnt = 0;

		switch (roadRevendType)
		{
		case 0:
			if (1 >= addCount) roadRevendType = 1;
			break;
		case 1:
			if (1 >= maxCount) roadRevendType = 0;
			break;
		}
		Debug.Log("タイプ " + roadRevendType);

		int cnt;
		for (cnt = 0; cnt < GetRoomCount() - 1; cnt++)
		{
			// ccnt carries over between chain steps, so each step resumes the x-major scan where
			// the last one stopped. Even columns take the cell at y+1, or the next column once y
			// is the last row. Odd columns first mirror y (addCount-1-y) and take the cell below
			// that, or the next column at row 0. Type 1 then swaps the candidate's x and y.
			for (;ccnt < maxCount*addCount;ccnt++)
			{
				int sx = ccnt / addCount;
				int sy = ccnt % addCount;

				if (fmap[sx, sy] == 0)
				{
					continue;
				}
				Debug.Log("一本道作成 " + ccnt + "(" + sx + "," + sy + ")--------------");
				switch (roadRevendType)
				{
				case 0:
				case 1:
					if ((sx & 1) == 0)
					{
						if (sy < (addCount - 1))
						{
							plusX = sx;
							plusY = sy + 1;
						}
						else
						{
							plusX = sx + 1;
							plusY = sy;
						}
					}
					else
					{
						sy = addCount - (sy + 1);
						if (sy > 0)
						{
							plusX = sx;
							plusY = sy - 1;
						}
						else
						{
							plusX = sx + 1;
							plusY = sy;
						}
					}
					break;
				}

				int work = 0;
				switch (roadRevendType)
				{
				case 0:
					break;
				case 1:
					work = plusX;
					plusX = plusY;
					plusY = work;
					break;
				}

				// The scan stops, moving past this cell, at the first candidate that holds a room.
				if (fmap[plusX, plusY] != 0)
				{
					ccnt++;
					break;
				}
			}

			Debug.Log(plusX + "," + plusY);

			// Accepts only routes that end at the candidate, whose room has no route and no door
			// yet, and none of whose inner cells already appears in a stored route. This keeps
			// corridors from sharing cells.
			List<IPos2>[] pwayListAll = getRouteList(fmap, startPos.x, startPos.y);
			List<int> pwayList = new List<int>();
			bool routeCheck = false;
			int pwayListAllCnt;
			for (pwayListAllCnt = 0; pwayListAllCnt < pwayListAll.GetLength(0); pwayListAllCnt++)
			{
				IPos2 last = pwayListAll[pwayListAllCnt][pwayListAll[pwayListAllCnt].Count - 1];
				Debug.Log("Check :" + last.x + "," + last.y);

				if (last.x == plusX && last.y == plusY)
				{
					Debug.Log("Hit ");
					List<IPos2> lastroute = tmap[last.x, last.y];
					
					if ((lastroute.Count == 0) && (m_doorNum[last.x, last.y] == 0))
					{
						routeCheck = false;
						int pathCnt;
						for (pathCnt = 1; pathCnt < pwayListAll[pwayListAllCnt].Count - 1; pathCnt++)
						{
							for (int xx = 0; xx < tmap.GetLength(0); xx++)
							{
								for (int yy = 0; yy < tmap.GetLength(1); yy++)
								{
									if (tmap[xx, yy].Contains(pwayListAll[pwayListAllCnt][pathCnt]))
									{
										routeCheck = true;
										break;
									}
								}
								if (routeCheck)
								{
									break;
								}
							}
							if (routeCheck)
							{
								break;
							}

						}

						if (!routeCheck)
						{
							pwayList.Add(pwayListAllCnt);
						}
					}
				}
			}

			// One accepted route is chosen at random. Both ends' door counts rise, so the target
			// is not chosen again, and the chain continues from it; with no candidate the chain
			// ends short.
			if (pwayList.Count > 0)
			{
				int a = pwayList[RMMTool.Dice(0, pwayList.Count - 1)];
				tmap[startPos.x, startPos.y] = pwayListAll[a];

				m_doorNum[startPos.x, startPos.y]++;

				startPos = pwayListAll[a][pwayListAll[a].Count - 1];

				m_doorNum[startPos.x, startPos.y]++;
			}
			else
			{
				break;
			}

		}

		return tmap;
	}

	//Architecture Custom
	public List<IPos2>[,] NEWMakeRouteInfoMap_OneTrack(int[,] fmap)
	{
		// Builds one chain through the rooms by depth-first search with backtracking, renumbering
		// fmap in chain order. fmap is the caller's array, so MakeMapDataWithInfoMap later sees
		// the new numbers.
		List<IPos2>[,] tmap = new List<IPos2>[fmap.GetLength(0), fmap.GetLength(1)];

		//各位置で取得できる経路
		List<IPos2>[,][] pwayListAll = new List<IPos2>[tmap.GetLength(0), tmap.GetLength(1)][];
		//各位置から選んだ経路番号
		List<int>[,] pwayNum = new List<int>[tmap.GetLength(0), tmap.GetLength(1)];

		IPos2 startPos = new IPos2(0, 0);
		//部屋番号
		int roomNum = 1;
		bool setStartPos = false;
		// The first room in x-major order starts the chain and gets number 1. Other rooms keep
		// their old numbers until they join the chain or the final pass renumbers them.
		if (fmap[0, 0] == 0)
		{
			setStartPos = true;
		}
		else
		{
			fmap[0, 0] = roomNum;
		}

		for (int x = 0; x < tmap.GetLength(0); x++)
		{
			for (int y = 0; y < tmap.GetLength(1); y++)
			{
				tmap[x, y] = new List<IPos2>();
				m_doorNum[x, y] = 0;

				if (fmap[x, y] != 0)
				{
					if (setStartPos)
					{
						fmap[x, y] = roomNum;
						startPos.Set(x, y);
						setStartPos = false;
					}
				}

				// Candidate routes depend only on which cells are nonzero, so renumbering never
				// changes them and they are computed once up front.
				if (fmap[x, y] != 0)
				{
					pwayNum[x, y] = new List<int>();
					//ここの返却値は重複の可能性がある
					List<IPos2>[] pwayList = getRouteList(fmap, x, y);
					pwayListAll[x, y] = pwayList;
				}
			}
		}

		int cnt = 0;
		List<IPos2> posList = new List<IPos2>();
		int count = 0;
		// posList holds, in order, the cnt rooms already left behind. The chain is complete when
		// cnt reaches the room count minus one.
		while (cnt < GetRoomCount() - 1)
		{
			List<IPos2>[] nowPwayListAll = pwayListAll[startPos.x, startPos.y];
			List<int> pwayList = new List<int>();

			bool routeCheck = false;
			// A route qualifies if it has not been tried from this room before (pwayNum), its end
			// room has no route and no door (it is not on the chain), and none of its inner cells
			// lies in a stored route.
			for (int pwayListAllCnt = 0; pwayListAllCnt < nowPwayListAll.GetLength(0); pwayListAllCnt++)
			{
				if (!pwayNum[startPos.x, startPos.y].Contains(pwayListAllCnt))
				{
					IPos2 last = nowPwayListAll[pwayListAllCnt][nowPwayListAll[pwayListAllCnt].Count - 1];

					List<IPos2> lastroute = tmap[last.x, last.y];

					if ((lastroute.Count == 0) && (m_doorNum[last.x, last.y] == 0))
					{
						routeCheck = false;
						int pathCnt;
						for (pathCnt = 1; pathCnt < nowPwayListAll[pwayListAllCnt].Count - 1; pathCnt++)
						{
							for (int xx = 0; xx < tmap.GetLength(0); xx++)
							{
								for (int yy = 0; yy < tmap.GetLength(1); yy++)
								{
									if (tmap[xx, yy].Contains(nowPwayListAll[pwayListAllCnt][pathCnt]))
									{
										routeCheck = true;
										break;
									}
								}
								if (routeCheck)
								{
									break;
								}
							}
							if (routeCheck)
							{
								break;
							}

						}

						if (!routeCheck)
						{
							pwayList.Add(pwayListAllCnt);
						}
					}
				}
			}

			if (pwayList.Count > 0)
			{
				int a = pwayList[RMMTool.Dice(0, pwayList.Count - 1)];

				pwayNum[startPos.x, startPos.y].Add(a);
				posList.Add(new IPos2(startPos.x, startPos.y));

				// Cells are copied into this room's own list instead of storing the shared list,
				// so the Clear during backtracking leaves pwayListAll intact.
				IPos2[] work = new IPos2[nowPwayListAll[a].Count];
				nowPwayListAll[a].CopyTo(work);
				for (int i = 0; i < work.Length; i++)
				{
					tmap[startPos.x, startPos.y].Add(work[i]);
				}

				// A door count above zero marks a room as being on the chain.
				m_doorNum[startPos.x, startPos.y]++;

				startPos = nowPwayListAll[a][nowPwayListAll[a].Count - 1];

				m_doorNum[startPos.x, startPos.y]++;

				cnt++;
				roomNum++;
				// After k steps the current room is numbered k+1.
				fmap[startPos.x, startPos.y] = roomNum;
			}
			else if (cnt > 0 && cnt<GetRoomCount()-1)
			{
				Debug.Log("止まった場所:" + startPos.x + "," + startPos.y);
				Debug.Log("count:" + cnt + " < GetRoomCount():" + (GetRoomCount() - 1));
				// posList[cnt - 1] needs cnt >= 1; a dead end at the very first room ends the
				// search.
				Debug.Log("再開する部屋:[" + posList[cnt - 1].x + "," + posList[cnt - 1].y + "]");

				// Backs up one step. The dead-end room forgets its tried routes, since it may be
				// reached again from elsewhere; the previous room's route is removed and both door
				// counts drop. The previous room still lists the failed route in pwayNum, so it
				// will not try it again.
				pwayNum[startPos.x, startPos.y].Clear();
				tmap[posList[cnt - 1].x, posList[cnt - 1].y].Clear();

				m_doorNum[startPos.x, startPos.y]--;
				m_doorNum[posList[cnt - 1].x, posList[cnt - 1].y]--;

				startPos = posList[cnt - 1];

				posList.RemoveAt(cnt - 1);

				cnt--;
				roomNum--;

				// count totals the backtracks over the whole search; past 50 the chain is left as
				// it stands.
				count++;
				if (count > 50)
				{
					Debug.Log("無限ループの可能性なので抜け");
					break;
				}
			}
			else
			{
				break;
			}

		}

		// Rooms left off the chain are numbered after it, so every room keeps a unique number.
		for (int x = 0; x < fmap.GetLength(0); x++)
		{
			for (int y = 0; y < fmap.GetLength(1); y++)
			{
				// startPos is the chain's last room and posList holds the rooms before it.
				if (fmap[x, y] != 0 && !(startPos.x == x && startPos.y == y)
				 && !posList.Exists(p => p.x == x && p.y == y))
				{
					fmap[x, y] = ++roomNum;
				}
			}
		}

		Debug.Log("count:" + cnt);
		Debug.Log("リトライ回数:" + count);
		return tmap;
	}

	//Architecture Custom
	int[,] MakeLargeRoom(MapSettingInfo settingInfo)
	{
		// Builds one room filling the map except for a blank border on every side, with no
		// corridors or doorways.
		Debug.Log("大部屋作成（" + settingInfo.m_largeRoomSizeX + "x" + settingInfo.m_largeRoomSizeY + ")");

		m_roomInfoByRoomNo = new RoomInfo[1];
		m_roomInfoByRoomXY = new RoomInfo[1, 1];
		int[,] map = new int[
			settingInfo.m_largeRoomSizeX + settingInfo.m_blankSize * 2,
			settingInfo.m_largeRoomSizeY + settingInfo.m_blankSize * 2];

		m_roomInfoByChipXY = new int[map.GetLength(0), map.GetLength(1)];

		RoomInfo ri = new RoomInfo();
		m_roomInfoByRoomXY[0, 0] = ri;
		m_roomInfoByRoomNo[0] = ri;
		ri.m_no = 0;
		// Center of the whole map by integer division. Room width 10 with blank 3 gives map width
		// 16 and center 8, with the room spanning 3..12. m_centerFloat is computed with the same
		// integer division.
		ri.m_center.x = (settingInfo.m_largeRoomSizeX + settingInfo.m_blankSize * 2) / 2;
		ri.m_center.y = (settingInfo.m_largeRoomSizeY + settingInfo.m_blankSize * 2) / 2;
		ri.m_centerFloat.x = (settingInfo.m_largeRoomSizeX + settingInfo.m_blankSize * 2) / 2;
		ri.m_centerFloat.y = (settingInfo.m_largeRoomSizeY + settingInfo.m_blankSize * 2) / 2;
		ri.m_sizeX = settingInfo.m_largeRoomSizeX;
		ri.m_sizeY = settingInfo.m_largeRoomSizeY;

		for (int x = 0; x < map.GetLength(0); x++)
		{
			for (int y = 0; y < map.GetLength(1); y++)
			{

				// Chips within blank of any edge are empty and belong to no room; all others are
				// room chips of room 0.
				if (x < settingInfo.m_blankSize ||
					x > settingInfo.m_largeRoomSizeX -1 + settingInfo.m_blankSize ||
					y < settingInfo.m_blankSize ||
					y > settingInfo.m_largeRoomSizeY - 1 + settingInfo.m_blankSize)
				{
					map[x, y] = (int)ChipType.None;
					m_roomInfoByChipXY[x, y] = -1;
				}
				else
				{
					map[x, y] = (int)ChipType.Room;
					m_roomInfoByChipXY[x, y] = 0;
				}

			}
		}

		return map;
	}

}
