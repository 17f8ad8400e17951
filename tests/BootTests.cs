using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootingLoadsStableWithServicesAndModelsSetUp()
	{
		Boot();

		Assert.Equal("Stable", Application.loadedLevelName);
		Assert.Equal("1x", tk2dSystem.CurrentPlatform);
		Assert.Equal(44.3808f, FlagBearerModel.GetFlagBearerTime(Mountain.Eagle, Medal.Gold));
		Assert.NotEmpty(MarketConstants.GetCurrencies());
		Assert.NotNull(PlayerService.GetPlayerIDs());
		Assert.NotNull(GameObject.Find("Persistants(Clone)") ?? GameObject.Find("Persistants"));
		Assert.NotNull(GameObject.Find("SceneManager(Clone)"));
	}
}
