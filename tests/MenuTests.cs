using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void SplashActivatesThePlatformResetsTheAdTimerAndOpensTheMenuAfterThreeSeconds()
	{
		PlayerPrefs.SetFloat("TimeSinceLastAdvertisement", 50);
		Load("Splash");
		Run(2.5f);
		Assert.Equal("Splash", SceneManager.GetActiveScene().name);
		Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
		Assert.Equal(0f, PlayerPrefs.GetFloat("TimeSinceLastAdvertisement", -1));
		Run(1);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}
}
