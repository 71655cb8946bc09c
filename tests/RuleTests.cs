/*
 * Checks the numbers behind match rules by calling the factions' and GameManager's own methods
 * directly instead of going through the HUD. Each test starts a match with Start, and most then
 * quiet the enemy so only the player's side changes. Points, experience and building flags are set
 * by hand so that each rule's threshold can be probed on both sides.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

// The rules the match jobs rest on, through the scripts' own methods.
public class RuleTests : Match
{
	[Fact]
	public void RecruitsCostTheirPriceAndStopAtTheCap()
	{
		// 199 points buy nothing. At 249 types 1 and 2 are refused and type 0 succeeds, leaving
		// 49, so type 0 costs 200.
		Start();
		QuietEnemy();
		Player.ResourcePoints = 199;
		Assert.Null(Player.AddSoldier(0));
		Player.ResourcePoints = 249;
		Assert.Null(Player.AddSoldier(1));
		Assert.Null(Player.AddSoldier(2));
		Assert.NotNull(Player.AddSoldier(0));
		Assert.Equal(49, Player.ResourcePoints, 2);

		Player.ResourcePoints = 5000;
		// Type 2 is added until five soldiers are in play; a further type 0 is refused without
		// taking points.
		while (Player.AllInPlaySoldiers.Count < 5)
		{
			Assert.NotNull(Player.AddSoldier(2));
		}
		float points = Player.ResourcePoints;
		Assert.Null(Player.AddSoldier(0));
		Assert.Equal(points, Player.ResourcePoints);
		// Snowmen do not take a recruit's place; a free leader ignores both cost and cap.
		Assert.True(Player.PlaceSnowman(new Vector3(0, 0, -60)));
		Assert.NotNull(Player.AddSoldier(0, true, true));
	}

	[Fact]
	public void BuiltFortsAndSnowmenRaiseTheCapAndIncomeUpToFifteen()
	{
		Start();
		QuietEnemy();
		Assert.Equal(5, Player.MaxSoldiers);
		// The starting rate is 2.25 × 1.33 ≈ 2.99 for the player and 2.5 × 1.43 = 3.575 for the
		// enemy.
		Assert.Equal((1 + 1.25f) * 1.33f, Player.CalculateResourcePointRate(), 3);
		Assert.Equal((1 + 1.5f) * 1.43f, Enemy.CalculateResourcePointRate(), 3);
		Player.ResourcePoints = 100000;
		// Six forts and six snowmen are placed 40 units apart on two rows, then marked built by
		// hand so no build time is needed.
		for (int i = 0; i < 6; i++)
		{
			Player.PlaceSnowfort(new Vector3(-120 + 40 * i, 0, 60));
			Player.PlaceSnowman(new Vector3(-120 + 40 * i, 0, -60));
		}
		foreach (SnowfortSoldier fort in Player.SnowfortSoldiers)
		{
			fort.SnowfortBuilt = true;
		}
		foreach (SnowmanSoldier man in Player.SnowmanSoldiers)
		{
			man.SnowmanBuilt = true;
		}
		// Twelve built structures lift the cap to 15 while AllBuiltSnowfortCount still reads 0.
		// The rate becomes 2.25 × ((6×0.7+1)(6×0.8+1)+0.33) = 2.25 × 30.49 ≈ 68.6.
		Assert.Equal(15, Player.MaxSoldiers);
		Assert.Equal(0, Player.AllBuiltSnowfortCount);
		Assert.Equal((1 + 1.25f) * ((6 * 0.7f + 1) * (6 * 0.8f + 1) + 0.33f), Player.CalculateResourcePointRate(), 2);

		// Two seconds must add twice that rate, within 5 percent.
		float before = Player.ResourcePoints;
		float rate = Player.CalculateResourcePointRate();
		Run(2);
		Assert.InRange(Player.ResourcePoints - before, rate * 1.9f, rate * 2.1f);
	}

	[Fact]
	public void BuildingSpotsKeepClearOfFortsSnowmenSoldiersHazardsAndTheEdge()
	{
		Start("1VSAI_Playground");
		QuietEnemy();
		Vector3 open = new Vector3(-100, 0, 0);
		// On Playground an open spot passes, while the other fixed points are refused.
		Assert.True(Player.CheckSnowfortValidPosition(open));
		Assert.False(Player.CheckSnowfortValidPosition(new Vector3(-90, 0, 45)));
		Assert.False(Player.CheckSnowfortValidPosition(new Vector3(-155, 0, 0)));
		Assert.False(Player.CheckSnowfortValidPosition(new Vector3(0, 0, 105)));
		Vector3 nearLeader = Player.Leader.transform.position + new Vector3(0, 0, 8);
		// A spot 8 units from the leader fails, but passing false as the second argument lets it
		// pass.
		Assert.False(Player.CheckSnowfortValidPosition(nearLeader));
		Assert.True(Player.CheckSnowfortValidPosition(nearLeader, false));

		// After a fort is placed, a spot 14 units along x is refused and one at 16 allowed. Beside
		// the snowman the z boundary lies between 9 and 11.
		Assert.True(Player.PlaceSnowfort(open));
		Run(0.1f);
		Assert.False(Player.CheckSnowfortValidPosition(open + new Vector3(14, 0, 0), false));
		Assert.True(Player.CheckSnowfortValidPosition(open + new Vector3(16, 0, 0), false));
		Assert.True(Player.PlaceSnowman(open + new Vector3(-30, 0, 0)));
		Run(0.1f);
		Assert.False(Player.CheckSnowfortValidPosition(open + new Vector3(-30, 0, -9), false));
		Assert.True(Player.CheckSnowfortValidPosition(open + new Vector3(-30, 0, -11), false));
		Player.ResourcePoints = 50;
		// At 50 points a fort cannot be placed.
		Assert.False(Player.PlaceSnowfort(new Vector3(100, 0, -80)));
	}

	[Fact]
	public void ADeadStandingSoldierLeavesTheListsAndNoLongerRaisesTheCap()
	{
		Start();
		// The enemy is left active here. After one frame with Space pressed, it has a single fort
		// and a cap of 6; killing the fort empties the list within five seconds, and the cap falls
		// back to 5.
		Input.PressKey(KeyCode.Space);
		Engine.Frame();
		Assert.Equal(6, Enemy.MaxSoldiers);
		Enemy.SnowfortSoldiers.Single().Kill(false);
		Run(5);
		Assert.Empty(Enemy.SnowfortSoldiers);
		Assert.Equal(5, Enemy.MaxSoldiers);
	}

	[Fact]
	public void PromotionNeedsReadinessAndMoreThanFiftyPointsALevel()
	{
		Start();
		QuietEnemy();
		Soldier leader = Player.Leader;
		// At level 0, readiness starts at exactly 50 experience.
		leader.Experience = 49;
		Assert.False(leader.ReadyToLevel);
		leader.Experience = 50;
		Assert.True(leader.ReadyToLevel);
		// The gate asks for more points than the shown cost, 50 at level 0.
		Game.DisplayLevelUpInterface(leader);
		// 50 points fail and 51 succeed. Upgrade 1 leaves MaxHealth and Health at 7.
		Player.ResourcePoints = 50;
		Game.UpgradeSoldier(1);
		Assert.Equal(0, leader.CurrentLevel);
		Player.ResourcePoints = 51;
		Game.DisplayLevelUpInterface(leader);
		Game.UpgradeSoldier(1);
		Assert.Equal(1, leader.CurrentLevel);
		Assert.Equal(7, leader.MaxHealth);
		Assert.Equal(7, leader.Health);

		// The next rank asks for more experience, and the gate compares (level + 1) x 50 with the points.
		leader.Experience = 99;
		Assert.False(leader.ReadyToLevel);
		leader.Experience = 100;
		Assert.True(leader.ReadyToLevel);
		// At level 1 the interface offers range instead of load. 100 points fail and 101 succeed,
		// and 50 is charged, leaving 51.
		Game.DisplayLevelUpInterface(leader);
		Assert.False(Game.Button_Upgrade_IncreaseLoad.gameObject.activeSelf);
		Assert.True(Game.Button_Upgrade_IncreaseRange.gameObject.activeSelf);
		Player.ResourcePoints = 100;
		Game.UpgradeSoldier(2);
		Assert.Equal(1, leader.CurrentLevel);
		Player.ResourcePoints = 101;
		Game.DisplayLevelUpInterface(leader);
		float range = leader.Range;
		Game.UpgradeSoldier(2);
		Assert.Equal(2, leader.CurrentLevel);
		Assert.True(leader.Range > range);
		Assert.Equal(51, Player.ResourcePoints, 2);
	}

	[Fact]
	public void RecruitMetersRefillAtTheirRatesAndGateTheButtons()
	{
		Start();
		QuietEnemy();
		// Recruiting empties the hurler meter. At 5.2 s it reads 44–49, roughly 9 a second, and
		// 6.5 s later it is full with the button live. The defender and sprint meters read 33–35
		// and 7–8 at the same moment.
		Recruit(0);
		Run(0.2f);
		Assert.False(Game.Button_Hurler.interactable);
		Run(5);
		Assert.InRange(Player.HurlerReadyMeter, 44, 49);
		Assert.InRange(Player.DefenderReadyMeter, 33, 35);
		Assert.InRange(Player.SprintReadyMeter, 7, 8);
		Run(6.5f);
		Assert.Equal(100, Player.HurlerReadyMeter);
		Assert.True(Game.Button_Hurler.interactable);
	}

	[Fact]
	public void SurvivalHighScoresAreKeptPerMapWithoutWinsInARow()
	{
		// On a survival map the stored 50 beats the new 40 and stays shown. The streak stays at 3
		// and the 1VSAI Playground key keeps its seeded 0.
		PlayerPrefs.SetInt("HighScore_Survival_Playground", 50);
		PlayerPrefs.SetInt("SinglePlayerWinsInARow", 3);
		Start("Endless_Playground");
		Player.Score = 40;
		Game.DisplayGameOver();
		Assert.Equal("Your Score: 40", GameObject.Find("FinalScore").GetComponent<TMPro.TextMeshProUGUI>().text);
		Assert.Equal("Your High Score: 50", GameObject.Find("HighScore").GetComponent<TMPro.TextMeshProUGUI>().text);
		Assert.Equal(3, PlayerPrefs.GetInt("SinglePlayerWinsInARow"));
		Assert.Equal(0, PlayerPrefs.GetInt("HighScore_1VSAI_Playground"));
	}

	[Fact]
	public void NewGameAfterTheGapShowsAnAdAndReloadsFiveSecondsLater()
	{
		// A stored -200 makes New Game show one ad at once.
		PlayerPrefs.SetFloat("TimeSinceLastAdvertisement", -200);
		Start();
		int ads = Advertisement.ShowCount;
		Game.DisplayGameOver();
		// The game-over slow-down is well under way when New Game is clicked.
		Run(3);
		// Seed 3 gives a first value below 0.5, checked here; the seed is set again so New Game
		// draws that same value.
		UnityEngine.Random.InitState(3);
		Assert.True(UnityEngine.Random.value < 0.5f);
		UnityEngine.Random.InitState(3);
		Game.btn_NewGame_Click();
		Assert.Equal(ads + 1, Advertisement.ShowCount);
		// The old GameManager is still there after 4.9 s and gone by 5.1 s, when a new one exists.
		Run(4.9f);
		Assert.Same(Game, Object.FindObjectOfType<GameManager>());
		Run(0.2f);
		Assert.True(Game == null);
		Assert.NotNull(Object.FindObjectOfType<GameManager>());
	}

	[Fact]
	public void PlayTimeAchievementsComeAfterTenAndThirtyMinutes()
	{
		SignIn();
		// 5 fps means fewer frames for the 650 s run, and finally restores 60. Nothing is reported
		// at 590.5 s of play; the first achievement arrives by 650.5 s, while the second has not
		// yet come.
		Engine.FrameRate = 5;
		try
		{
			Start();
			QuietEnemy();
			Player.Leader.Idling = true;
			Run(590);
			Assert.DoesNotContain("progress ACHIEVEMENT_ID_PLACEHOLDER_1 100", Social.Reported);
			Run(60);
			Assert.Contains("progress ACHIEVEMENT_ID_PLACEHOLDER_1 100", Social.Reported);
			Assert.DoesNotContain("progress ACHIEVEMENT_ID_PLACEHOLDER_2 100", Social.Reported);
		}
		finally
		{
			Engine.FrameRate = 60;
		}
	}
}
