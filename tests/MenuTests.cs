/*
 * Checks the splash and main-menu scenes. Each test seeds PlayerPrefs or the sign-in user, loads a
 * scene, runs simulated time, then reads the MainMenu's panels, buttons, text colours, the audio
 * mutes and the local platform's Reported list. Menu() looks the MainMenu up afresh on every call,
 * because each Load brings a new scene instance. SignIn puts a name in SOCIAL_USER before
 * authenticating; tests that leave it unset see sign-in fail. Advertisement.ShowCount is read
 * before and after a load to count the ads it showed.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
	static MainMenu Menu()
	{
		return UnityEngine.Object.FindObjectOfType<MainMenu>();
	}

	static void SignIn(string user)
	{
		Environment.SetEnvironmentVariable("SOCIAL_USER", user);
		Social.localUser.Authenticate(success => { });
	}

	[Fact]
	public void SplashActivatesThePlatformResetsTheAdTimerAndOpensTheMenuAfterThreeSeconds()
	{
		// The splash must reset a stored timer of 50 to 0. The -1 default would reveal a deleted
		// key.
		PlayerPrefs.SetFloat("TimeSinceLastAdvertisement", 50);
		Load("Splash");
		// At 2.5 s the splash is still showing and Play Games is already the active platform. One
		// more second reaches Menu, so the switch falls between 2.5 and 3.5 s.
		Run(2.5f);
		Assert.Equal("Splash", SceneManager.GetActiveScene().name);
		Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
		Assert.Equal(0f, PlayerPrefs.GetFloat("TimeSinceLastAdvertisement", -1));
		Run(1);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void MenuRevealsItsButtonsInStagesSeedsHighScoresAndShowsLogin()
	{
		Load("Menu");
		Run(0.1f);
		MainMenu m = Menu();
		Assert.False(m.ToggleMusic.gameObject.activeSelf);
		Assert.True(m.Login.gameObject.activeSelf);
		// Loading the menu seeds missing high-score keys with 0; the -1 default tells an absent
		// key apart.
		Assert.Equal(0, PlayerPrefs.GetInt("HighScore_1VSAI_Playground", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("HighScore_Survival_OpenField", -1));
		// The buttons come in stages. At 2.1 s the music toggle shows and the background expands;
		// single player appears by 4.1 s and multiplayer by 4.6 s, each still hidden at the check
		// before.
		Run(2);
		Assert.True(m.ToggleMusic.gameObject.activeSelf);
		Assert.True(m.MainMenuBackground.GetComponent<Animator>().GetBool("expand"));
		Assert.False(m.SinglePlayer.gameObject.activeSelf);
		Run(2);
		Assert.True(m.SinglePlayer.gameObject.activeSelf);
		Assert.False(m.Multiplayer.gameObject.activeSelf);
		Run(0.5f);
		Assert.True(m.Multiplayer.gameObject.activeSelf);
	}

	[Fact]
	public void MenuAppliesStoredSettingsAndShowsAnAdOnlyAfterTheGap()
	{
		// Music stored as 0 mutes the music source and tints its icon red, while sound keeps its
		// black icon.
		PlayerPrefs.SetInt("Music", 0);
		// A stored -100 leaves ShowCount unchanged, while -300 adds exactly one, so the ad
		// threshold lies between these two values.
		PlayerPrefs.SetFloat("TimeSinceLastAdvertisement", -100);
		int ads = Advertisement.ShowCount;
		Load("Menu");
		Run(0.6f);
		Assert.True(GameObject.FindGameObjectWithTag("music").GetComponent<AudioSource>().mute);
		Assert.False(Find<AudioSource>("ButtonClick").mute);
		Assert.Equal(Color.red, Menu().ToggleMusic.transform.GetChild(0).GetComponent<Image>().color);
		Assert.Equal(Color.black, Menu().ToggleSound.transform.GetChild(0).GetComponent<Image>().color);
		Assert.Equal(ads, Advertisement.ShowCount);

		PlayerPrefs.SetFloat("TimeSinceLastAdvertisement", -300);
		Load("Menu");
		Run(0.1f);
		Assert.Equal(ads + 1, Advertisement.ShowCount);
		Assert.Equal(Color.yellow, Menu().Text_Username.color);
	}

	[Fact]
	public void StoredUsernameSignsInAgainAfterTwoSeconds()
	{
		// A stored Username makes the menu sign in by itself. Nothing has changed at 1.5 s; by 2.5
		// s the greeting and the leaderboards button are shown.
		Environment.SetEnvironmentVariable("SOCIAL_USER", "ana");
		PlayerPrefs.SetString("Username", "ana");
		Load("Menu");
		Run(1.5f);
		Assert.False(Menu().Login.gameObject.activeSelf);
		Assert.Equal("", Menu().Text_Username.text);
		Run(1);
		Assert.Equal("Hi ana!", Menu().Text_Username.text);
		Assert.True(Menu().LeaderBoardsButton.gameObject.activeSelf);
	}

	[Fact]
	public void DaysInARowGrowOnConsecutiveDaysAndReportTheirAchievements()
	{
		SignIn("ana");
		// LastDayPlayed set to yesterday's day of year extends the streak from 6 to 7 and stores
		// today. Both achievement ids below are reported.
		int today = DateTime.Now.DayOfYear;
		PlayerPrefs.SetInt("LastDayPlayed", today - 1);
		PlayerPrefs.SetInt("DaysPlayedInARow", 6);
		Load("Menu");
		Run(0.1f);
		Assert.Equal(7, PlayerPrefs.GetInt("DaysPlayedInARow"));
		Assert.Equal(today, PlayerPrefs.GetInt("LastDayPlayed"));
		Assert.Contains("progress ACHIEVEMENT_ID_COME_BACK 100", Social.Reported);
		Assert.Contains("progress ACHIEVEMENT_ID_SEASONED_COMMANDER 100", Social.Reported);

		// The same day again keeps the streak; a gap resets it.
		Load("Menu");
		Run(0.1f);
		Assert.Equal(7, PlayerPrefs.GetInt("DaysPlayedInARow"));
		// LastDayPlayed three days back is a gap, so the count drops to 0.
		PlayerPrefs.SetInt("LastDayPlayed", today - 3);
		Load("Menu");
		Run(0.1f);
		Assert.Equal(0, PlayerPrefs.GetInt("DaysPlayedInARow"));
	}

	[Fact]
	public void FirstStartBeginsTheStreakWithoutReports()
	{
		// With no LastDayPlayed stored, the streak starts at 1 and nothing for COME_BACK is
		// reported.
		SignIn("ana");
		Load("Menu");
		Run(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("DaysPlayedInARow"));
		Assert.DoesNotContain(Social.Reported, r => r.Contains("COME_BACK"));
	}

	[Fact]
	public void PanelsSwitchAndShowOnlyScoredMaps()
	{
		// Only maps with a score show their highscore text. OpenField shows 42, while the maps the
		// menu seeded with 0 stay hidden.
		PlayerPrefs.SetInt("HighScore_1VSAI_OpenField", 42);
		Load("Menu");
		Run(0.1f);
		MainMenu m = Menu();
		// Each Display call hides the panel it leaves and shows the one it opens.
		m.DisplaySinglePlayerMenu();
		Assert.False(m.MainMenuPanel.activeSelf);
		Assert.True(m.SinglePlayerMenuPanel.activeSelf);
		m.Display1VSAIMaps();
		Assert.True(m.VSAIMaps.activeSelf);
		Assert.False(m.SinglePlayerMenuPanel.activeSelf);
		Assert.Equal("Highscore: 42", m.Text_1VSAI_OpenField_Highscore.text);
		Assert.True(m.Text_1VSAI_OpenField_Highscore.gameObject.activeSelf);
		Assert.False(m.Text_1VSAI_Playground_Highscore.gameObject.activeSelf);
		m.DisplaySurvivalMaps();
		Assert.True(m.SurvivalMaps.activeSelf);
		Assert.False(m.VSAIMaps.activeSelf);
		Assert.False(m.Text_Survival_OpenField_Highscore.gameObject.activeSelf);
		m.DisplayMainMenu();
		Assert.True(m.MainMenuPanel.activeSelf);
		Assert.False(m.SurvivalMaps.activeSelf);
	}

	[Fact]
	public void SignInStoresTheUserGreetsAndReportsEachAchievementOnce()
	{
		// With 60 kills and 20 buildings stored, signing in reports SNOW_VETERAN_1 and BUILDER_1
		// but nothing for SNOW_VETERAN_2 or DEMOLITION.
		Environment.SetEnvironmentVariable("SOCIAL_USER", "ana");
		PlayerPrefs.SetInt("EnemySoldiersKilled", 60);
		PlayerPrefs.SetInt("BuildingsBuilt", 20);
		Load("Menu");
		Run(0.1f);
		GameObject.Find("MainMenu").SendMessage("LoginGooglePlay");
		Assert.Equal("ana", PlayerPrefs.GetString("Username"));
		Assert.Equal("Hi ana!", Menu().Text_Username.text);
		Assert.False(Menu().Login.gameObject.activeSelf);
		Assert.True(Menu().AchievementsButton.gameObject.activeSelf);
		Assert.Contains("progress ACHIEVEMENT_ID_SNOW_VETERAN_1 100", Social.Reported);
		Assert.Contains("progress ACHIEVEMENT_ID_BUILDER_1 100", Social.Reported);
		Assert.DoesNotContain(Social.Reported, r => r.Contains("SNOW_VETERAN_2") || r.Contains("DEMOLITION"));

		// After the list is cleared, a second sign-in reports nothing, so achievements already
		// sent are not sent again.
		Social.Reported.Clear();
		Menu().LoginGooglePlay();
		Assert.Empty(Social.Reported);
	}

	[Fact]
	public void FailedSignInStoresNothingAndKeepsTheLoginButton()
	{
		// No SOCIAL_USER is set, so authentication fails: Username stays empty and the login
		// button remains.
		Load("Menu");
		Run(0.1f);
		Menu().LoginGooglePlay();
		Assert.False(Social.localUser.authenticated);
		Assert.Equal("", PlayerPrefs.GetString("Username"));
		Assert.True(Menu().Login.gameObject.activeSelf);
	}

	[Fact]
	public void LeaderboardsAndAchievementsScreensShowWhatWasReported()
	{
		SignIn("ana");
		// The leaderboard and achievement screens write to the console. Console.Out is captured
		// around them and restored in finally, so later tests keep normal output even if a screen
		// throws.
		Social.ReportScore(321, "LEADERBOARD_ID_PLACEHOLDER_1", ok => { });
		Load("Menu");
		Run(0.1f);
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			Menu().showLeaderBoard();
			Menu().showAchievements();
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("321", output.ToString());
		Assert.Contains("achievement", output.ToString(), StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// A map of -1 marks modes that are sent without an argument; the others pass map index 0 or 1
	/// to pick the scene.
	/// </summary>
	[Theory]
	[InlineData("StartGame_TutorialMode", -1, "Tutorial")]
	[InlineData("StartGame_SurvivalMode", 0, "Endless_OpenField")]
	[InlineData("StartGame_SurvivalMode", 1, "Endless_Playground")]
	[InlineData("StartGame_1VSAI", 0, "1VSAI_OpenField")]
	[InlineData("StartGame_1VSAI", 1, "1VSAI_Playground")]
	public void EachModeLoadsItsScene(string method, int map, string scene)
	{
		Load("Menu");
		Run(0.1f);
		if (map < 0)
		{
			GameObject.Find("MainMenu").SendMessage(method);
		}
		else
		{
			GameObject.Find("MainMenu").SendMessage(method, map);
		}
		Run(0.1f);
		Assert.Equal(scene, SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("GameManager"));
	}

	[Fact]
	public void MusicAndSoundTogglesMuteAndTintTheirIcons()
	{
		Load("Menu");
		// 2.1 s lets the toggle buttons appear before use. Toggling each once mutes both and tints
		// sound's second child red; toggling music again unmutes it and turns its icon black.
		Run(2.1f);
		Menu().Toggle_Music();
		Menu().Toggle_Sound();
		Run(0.5f);
		Assert.True(GameObject.FindGameObjectWithTag("music").GetComponent<AudioSource>().mute);
		Assert.True(Find<AudioSource>("ButtonClick").mute);
		Assert.Equal(Color.red, Menu().ToggleSound.transform.GetChild(1).GetComponent<Image>().color);
		Menu().Toggle_Music();
		Run(0.5f);
		Assert.False(GameObject.FindGameObjectWithTag("music").GetComponent<AudioSource>().mute);
		Assert.Equal(Color.black, Menu().ToggleMusic.transform.GetChild(0).GetComponent<Image>().color);
	}

	[Fact]
	public void QualityDropsWhileFramesAreSlowAndRisesWhenFastInTheNextScene()
	{
		// Starting at level 5, six seconds at 15 fps make the menu's QualityAdaption lower the
		// level. The finally block restores 60 fps even if the assertion fails.
		QualitySettings.SetQualityLevel(5);
		Load("Menu");
		Run(2.1f);
		Assert.NotNull(Menu().GetComponent<QualityAdaption>());
		Engine.FrameRate = 15;
		try
		{
			Run(6);
			Assert.True(QualitySettings.GetQualityLevel() < 5);
		}
		finally
		{
			Engine.FrameRate = 60;
		}
		// The match's own QualityAdaption keeps the ceiling that the menu's found.
		Load("1VSAI_OpenField");
		// After 12 s at 60 fps in the match, the level is back at 5.
		Run(12);
		Assert.Equal(5, QualitySettings.GetQualityLevel());
	}
}
