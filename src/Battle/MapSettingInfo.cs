using UnityEngine;

/// <summary>
/// Settings of a randomly made map: room grid, room sizes, passages and obstacles. PhotonStageManager
/// fills the quest's values in and RandomMapMaker builds the map from it.
/// </summary>
[System.Serializable]
public class MapSettingInfo
{
	public enum MakeType
	{
		Normal,
		OneTrack,
		LargeRoom,
		Fixed,
		Space,
	}

	public MakeType m_makeType = MakeType.Normal;
	public int m_roomMaxNumX = 3;			// 部屋の最大数(横)
	public int m_roomMaxNumY = 3;			// 部屋の最大数(縦)
	public int m_roomRndMin = 2;			// 部屋数ランダム幅Min
	public int m_roomRndMax = 4;			// 部屋数ランダム幅Max
	public int m_initRoomSizeX = 7;			// 部屋の初期サイズ
	public int m_initRoomSizeY = 7;
	public int m_minRoomSizeX = 5;			// 部屋の最小サイズ
	public int m_minRoomSizeY = 5;
	public int m_diceRollRate = 2;			// 部屋サイズを散らす回数(部屋数あたり)
	public bool m_roomSizeFix = false;		// 部屋サイズ固定
	public int m_largeRoomSizeX = 3;
	public int m_largeRoomSizeY = 3;
	public int m_blankSize = 2;				// 部屋と部屋の間隔
	public int m_rootsize = 2;				// 通路の幅
	public bool m_noCrank = false;			// 通路を曲げない
	public bool m_room0SizeMin = true;		// 開始部屋を最小サイズにする
	public bool m_obstacleOffInRoom0 = true;	// 開始部屋に障害物を置かない
	public int m_objectPercentage = 0;		// 障害物の配置率(%)
	public int m_objHP = 100;				// 障害物のHP
	public bool m_objJumpOver = false;		// 障害物を飛び越えられる
	public bool m_objInvincible = false;	// 障害物が壊れない
}
