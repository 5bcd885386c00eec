using System;
using System.IO;
using GssSiteSystem.GameConnectProt;
using UnityEngine;
using Xunit;

// StorageData keeps the player's data through PlayerPrefs: what Save writes, a fresh Load reads back.
public class StorageDataTests
{
	static s_ms_save_data Unit(string userMsId, int mstId, int level)
	{
		s_ms_save_data unit = new s_ms_save_data();
		unit.user_ms_id = userMsId;
		unit.ms_mst_id = mstId;
		unit.level = level;
		return unit;
	}

	[Fact]
	public void PlayerDataSurvivesSaveAndFreshLoad()
	{
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "storagedata-test-" + Guid.NewGuid().ToString("N"));
		EngineHost.Reset();

		StorageData.saveData.Initialize();
		StorageData.MyUserId = 1234;
		StorageData.MyUserAuthKey = "auth-key-5678";
		StorageData.MyUserName = "Tester";
		s_player_save_data user = new s_player_save_data();
		user.ms_save_array = new s_ms_save_data[] { Unit("101", 4, 12), Unit("102", 47, 3) };
		StorageData.SetDownloadUserData(user);
		StorageData.Save();

		// Forget everything held in memory, then read the saved data back as a new start would.
		EngineHost.Reset();
		StorageData.saveData.Initialize();
		StorageData.m_msSaveDataList = null;
		StorageData.m_userData = null;
		StorageData.Load();

		Assert.Equal(1234, StorageData.MyUserId);
		Assert.Equal("auth-key-5678", StorageData.MyUserAuthKey);
		Assert.Equal("Tester", StorageData.MyUserName);
		Assert.Equal(2, StorageData.m_msSaveDataList.Count);
		Assert.Equal("102", StorageData.m_msSaveDataList[1].user_ms_id);
		Assert.Equal(47, StorageData.m_msSaveDataList[1].ms_mst_id);
		Assert.Equal(12, StorageData.GetSaveDataMsm("101").level);
	}

	// The repair screen's time left when fewer HP are missing than minutes remain: 10 HP over two hours, a 5 HP kit takes an hour off.
	[Fact]
	public void RepairTimeLeftWithLessThanOneHpAMinute()
	{
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "storagedata-test-" + Guid.NewGuid().ToString("N"));
		EngineHost.Reset();

		StorageData.saveData.Initialize();
		s_ms_save_data unit = Unit("101", 4, 12);
		unit.max_hp = 100;
		unit.hp = 90;
		DateTime now = AppMainScript.NowDateTimeJST;
		unit.hp_update_time = now.ToString("yyyyMMddHHmmss");
		unit.max_hp_estimated_time = now.AddHours(2).ToString("yyyyMMddHHmmss");
		s_player_save_data user = new s_player_save_data();
		user.ms_save_array = new s_ms_save_data[] { unit };
		StorageData.SetDownloadUserData(user);
		StorageData.resetHpRecoverTimer(false);

		Assert.Equal("01:00", StorageData.GetMAXRepairTimeString("101", 5));
	}
}
