/*
 * Writes settings to a fresh temporary data folder and overwrites them in memory. Load must bring
 * back the saved values, including the string that was set to null in between.
 */
using System.IO;
using Star;
using UnityEngine;
using Xunit;

public class LocalSaveDataTests
{
	[Fact]
	public void SavedSettingsReadBackFromTheFile()
	{
		EngineLoop.Reset();
		EngineLoop.DataFolder = Directory.CreateTempSubdirectory().FullName;
		LocalSaveData save = LocalSaveData.Inst;
		save.BgmVolume = 0.25f;
		save.BattleAutoMode = true;
		// Each field gets a value different from the overwrite below, so a field Load leaves alone
		// fails its assertion.
		save.SelectedPartyIndex = 3;
		save.StoreReviewAppVersion = "1.0.3";
		save.Save();

		save.BgmVolume = 0.9f;
		save.BattleAutoMode = false;
		save.SelectedPartyIndex = 0;
		save.StoreReviewAppVersion = null;
		save.Load();

		Assert.Equal(0.25f, save.BgmVolume);
		Assert.True(save.BattleAutoMode);
		Assert.Equal(3, save.SelectedPartyIndex);
		Assert.Equal("1.0.3", save.StoreReviewAppVersion);
	}
}
