/*
 * Checks that Boot, run after a new racer is saved and the prefs are reloaded, loads Stable. It
 * also checks the platform, flag-bearer times, currencies, player ids and the persistent objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootingLoadsStableWithServicesAndModelsSetUp()
	{
		NewRacer();
		int stored = PlayerModel.id;
		PlayerPrefs.Reload();

		Boot();

		Assert.Equal("Stable", Application.loadedLevelName);
		Assert.Equal("1x", tk2dSystem.CurrentPlatform);
		Assert.Equal(44.3808f, FlagBearerModel.GetFlagBearerTime(Mountain.Eagle, Medal.Gold));
		Assert.Equal(750, MarketConstants.GetCurrencies()["com.lorranor.yak.coins1"].coins);
		Assert.Equal(new List<int> { stored }, PlayerService.GetPlayerIDs());
		Assert.NotNull(GameObject.Find("SceneManager(Clone)"));
		Assert.NotNull(GameObject.Find("Persistants"));
	}
}
