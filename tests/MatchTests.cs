/*
 * Drives whole matches through the Match helpers: each test loads a scene, advances simulated time
 * with Run or Engine.Frame, then reads or sets the GameManager, the two factions and HUD objects,
 * or sends the button messages a click would. Time moves only inside those calls, so every
 * assertion sees the state left by the last one, and the ranges absorb frame granularity. Most
 * tests call Start and then QuietEnemy, so only the player's column moves. The clean engine,
 * PlayerPrefs and social platform come from Play's constructor, which runs before each test.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchTests : Match
{
	[Fact]
	public void MatchStartsBothSidesWithTheirLeadersHudAndScore()
	{
		// The scene is loaded directly instead of through Start, so the leaders are checked after
		// one frame, before they have left their home locations.
		Load("1VSAI_OpenField");
		Engine.Frame();
		Game = Object.FindObjectOfType<GameManager>();
		// One-point ranges leave room for the income earned during that first frame.
		Assert.InRange(Game.Faction1.ResourcePoints, 900, 901);
		Assert.InRange(Game.Faction2.ResourcePoints, 1300, 1301);
		Assert.True(Game.Faction1.Player);
		Assert.Equal(Game.Faction1.HomeLocation, Game.Faction1.Leader.transform.position);
		Assert.Equal(Game.Faction2.HomeLocation, Game.Faction2.Leader.transform.position);
		// Canvas and text colour are read only after a few frames have run.
		Run(0.2f);
		Assert.True(Game.Canvas_UI.enabled);
		Assert.Equal(Color.red, Game.Text_ResourcePoints.color);
		// Over five seconds the score must grow by exactly one, and the Score label must show the
		// new value.
		int score = Game.Faction1.Score;
		Run(5);
		Assert.Equal(score + 1, Game.Faction1.Score);
		Assert.Equal("Score: " + Game.Faction1.Score, Text("Score"));
	}

	[Fact]
	public void ColumnMarchesOnAndTurnsByKeys()
	{
		Start();
		QuietEnemy();
		Soldier leader = Player.Leader;
		Vector3 from = leader.transform.position;
		// With the enemy quiet, the leader marches along +x: one second covers more than 3 units
		// while z drifts less than half a unit.
		Run(1);
		Assert.True(leader.transform.position.x > from.x + 3);
		Assert.InRange(leader.transform.position.z, from.z - 0.5f, from.z + 0.5f);

		// LeftArrow turns the column to +z. A frame is run so the key takes effect before the new
		// starting point is read.
		Input.PressKey(KeyCode.LeftArrow);
		Engine.Frame();
		from = leader.transform.position;
		Run(1);
		Assert.True(leader.transform.position.z > from.z + 3);
		Assert.InRange(leader.transform.position.x, from.x - 0.5f, from.x + 0.5f);

		// Setting the order to 90 directly sends the march back along +x, the heading it had at
		// the start.
		Game.SetPlayerFactionMarchingOrder(90);
		from = leader.transform.position;
		Run(1);
		Assert.True(leader.transform.position.x > from.x + 3);
	}

	[Fact]
	public void RecruitWaitsIsDraftedByTheTailAndFollowsTheLeadersPath()
	{
		Start();
		QuietEnemy();
		// The recruit waits to be drafted, the points fall to 700–702 and the hurler meter drops
		// to zero.
		Soldier recruit = Recruit(0);
		Assert.True(recruit.WaitingToBeDrafted);
		Assert.InRange(Player.ResourcePoints, 700, 702);
		Assert.Equal(0, Player.HurlerReadyMeter, 0);
		// The recruit musters ahead of the leader on its lane.
		recruit.transform.position = Player.Leader.transform.position + new Vector3(10, 0, 0);
		// Three seconds let the tail draft it: the recruit leaves both waiting states, joins
		// MarchingSoldiers, and the advance trumpet plays.
		Run(3);
		Assert.Contains(recruit, Player.MarchingSoldiers);
		Assert.False(recruit.WaitingToBeDrafted || recruit.WaitingToJoinChain);
		Assert.True(GameObject.Find("AdvanceTrumpetCall").GetComponent<AudioSource>().isPlaying);

		// The corner is read one frame after RightArrow. Three seconds later the follower must be
		// at that x, heading away in -z, and 3–8 units from the leader, so it traced the leader's
		// path instead of cutting across.
		Input.PressKey(KeyCode.RightArrow);
		Engine.Frame();
		Vector3 corner = Player.Leader.transform.position;
		Run(3);
		// The follower turns where the leader turned, a marching spacing behind.
		Assert.InRange(recruit.transform.position.x, corner.x - 1, corner.x + 1);
		Assert.True(recruit.transform.position.z < corner.z - 3);
		Assert.InRange((recruit.transform.position - Player.Leader.transform.position).magnitude, 3, 8);
	}

	[Fact]
	public void HudShowsPointsSoldiersAndMetersAndGreysWhatCannotBeBought()
	{
		Start();
		QuietEnemy();
		Run(0.2f);
		// The label's number is parsed back; it may trail the live value by up to two points of
		// income.
		Assert.InRange(int.Parse(Game.Text_ResourcePoints.text.Replace("Resource Points: ", "")), Player.ResourcePoints - 2, Player.ResourcePoints);
		// With only the leader in play, the count reads 1 of a cap of 5. The defender button
		// starts non-interactable, while the hurler and snowman buttons are live.
		Assert.Equal("Soldiers: 1 / 5", Game.Text_SoldierCount.text);
		Assert.True(Game.Button_Hurler.interactable);
		Assert.False(Game.Button_Defender.interactable);
		Assert.True(Game.Button_Snowman.interactable);
		Assert.Equal(new Vector2(125, 120), Game.Button_Hurler_Meter.sizeDelta);

		// At 150 points the hurler and snowman buttons go grey and the snowfort stays buyable. The
		// hurler meter image turns gray as well.
		Player.ResourcePoints = 150;
		Run(0.2f);
		Assert.False(Game.Button_Hurler.interactable);
		Assert.True(Game.Button_Snowfort.interactable);
		Assert.False(Game.Button_Snowman.interactable);
		Assert.Equal(Color.gray, Game.Button_Hurler.transform.Find("Meter").GetComponent<Image>().color);
	}

	[Fact]
	public void HoldingKneelsAndReloadsWhileTheMeterDrainsThenMarchesOn()
	{
		// The hold meter starts empty and fills in 5 s.
		Start(seconds: 5.5f);
		QuietEnemy();
		Soldier leader = Player.Leader;
		// Emptying the load first shows that kneeling reloads: after two seconds of holding, the
		// load is above zero.
		leader.CurrentLoad = 0;
		// After two seconds of holding, the meter reads 55–65, and half a second more must leave
		// the leader within 0.1 units of where it knelt.
		Click("Button_HoldPosition_Down");
		Run(2);
		Vector3 held = leader.transform.position;
		Assert.True(leader.Kneeling);
		Assert.True(leader.CurrentLoad > 0);
		Assert.InRange(Player.HoldPositionMeter, 55, 65);
		Run(0.5f);
		Assert.InRange((leader.transform.position - held).magnitude, 0, 0.1f);

		// Releasing stands the leader up and resumes the march. The meter starts refilling, so it
		// ends above 60.
		Click("Button_HoldPosition_Up");
		Run(1);
		Assert.False(leader.Kneeling);
		Assert.True((leader.transform.position - held).magnitude > 3);
		Assert.True(Player.HoldPositionMeter > 60);
	}

	[Fact]
	public void AnEmptyHoldMeterEndsTheHoldAndLocksItOutUntilFull()
	{
		Start(seconds: 5.5f);
		QuietEnemy();
		Click("Button_HoldPosition_Down");
		// 5.2 s of holding drains the meter: the hold ends by itself, the start time resets to 0
		// and the leader stands.
		Run(5.2f);
		Assert.True(Player.HoldPositionMeterDepleted);
		Assert.Equal(0f, Player.HoldPositionStartTime);
		Assert.False(Player.Leader.Kneeling);
		// A press while the meter is depleted must not start a hold, so the start time stays 0.
		Click("Button_HoldPosition_Down");
		Run(2);
		Assert.Equal(0f, Player.HoldPositionStartTime);
		// By 5.5 s after depletion the meter has refilled, and calling HoldPositionCommand
		// directly records a start time above zero.
		Run(3.5f);
		Assert.False(Player.HoldPositionMeterDepleted);
		Player.HoldPositionCommand();
		Assert.True(Player.HoldPositionStartTime > 0);
	}

	[Fact]
	public void MedicHealsTheWoundedNearbyLeavesFootprintsAndGoes()
	{
		Start();
		QuietEnemy();
		// A full ready meter lets the click spawn one medic within 60 units of the leader, and the
		// click spends the meter.
		Player.MedicReadyMeter = 100;
		Player.Leader.Health = 3;
		Click("Button_Medic_Click");
		Medic medic = Player.Medics.Single();
		Assert.Equal(0, Player.MedicReadyMeter, 0);
		Assert.True((medic.transform.position - Player.Leader.transform.position).magnitude <= 60);
		// The range is widened so the heal does not depend on where the medic landed. Four seconds
		// take the leader from 3 to 5 health and leave footprints.
		medic.Range = 1000;
		Run(4);
		Assert.Equal(5, Player.Leader.Health);
		Assert.True(GameObject.Find("FootPrintHolder").transform.childCount > 0);
		// After twelve more seconds the medic has been destroyed, which Unity's overloaded ==
		// reports as null, and the faction list is empty.
		Run(12);
		Assert.True(medic == null);
		Assert.Empty(Player.Medics);
	}

	[Fact]
	public void MedicsShareFourFootstepsAndOneWithNoSpotIsNotLeftBehind()
	{
		Start();
		QuietEnemy();
		// The meter is refilled before each click so that two medics are sent.
		for (int i = 0; i < 2; i++)
		{
			Player.MedicReadyMeter = 100;
			Click("Button_Medic_Click");
		}
		Run(0.1f);
		Assert.Equal(2, Player.Medics.Count);
		// The first medic's third animation clip (index 2) must carry four events.
		Assert.Equal(4, Player.Medics[0].GetComponent<Animator>().runtimeAnimatorController.animationClips[2].events.Length);

		// With no free spot in the field the medic made for the search goes again, and the meter stays full.
		Player.PlayableAreaBottomRight = Player.PlayableAreaTopLeft;
		Player.MedicReadyMeter = 100;
		Click("Button_Medic_Click");
		Run(0.1f);
		// FindObjectsOfType counts every live Medic, not only the faction list, so a searcher left
		// behind would show up as a third.
		Assert.Equal(2, Object.FindObjectsOfType<Medic>().Length);
		Assert.Equal(100, Player.MedicReadyMeter, 0);
	}

	[Fact]
	public void MedicSentFromTheWestHalfStaysInTheFieldAndHealsAgain()
	{
		Start();
		QuietEnemy();
		// The leader idles at 1 health, so the medic must find it while moving about the field.
		Player.Leader.Idling = true;
		Player.Leader.Health = 1;
		Player.MedicReadyMeter = 100;
		Click("Button_Medic_Click");
		Medic medic = Player.Medics.Single();
		// A spawn at negative x is the case this test guards.
		Assert.True(medic.transform.position.x < 0);
		for (int i = 0; i < 14; i++)
		{
			Run(1);
			// The field is 300 x 200; a medic may overshoot an edge a little before it has turned back.
			Assert.True(Mathf.Abs(medic.transform.position.x) < 190 && Mathf.Abs(medic.transform.position.z) < 140);
		}
		// By the end the leader has been healed above 1.
		Assert.True(Player.Leader.Health > 1);
	}

	[Fact]
	public void SprintAndOverdriveSpeedTheColumnForTheirTime()
	{
		Start();
		QuietEnemy();
		Soldier leader = Player.Leader;
		float x = leader.transform.position.x;
		Run(1);
		// One plain second gives the baseline distance. With both boosts, the next second must
		// cover over 1.5 times as much.
		float walked = leader.transform.position.x - x;

		Click("Button_Sprint_Click");
		Click("Button_Overdrive_Click");
		// A short run lets the boosts take effect before the new start point is read.
		Run(0.1f);
		x = leader.transform.position.x;
		Run(1);
		Assert.True(leader.Sprint && leader.Overdrive);
		// The sprint meter is spent at once and the sprint sound plays.
		Assert.Equal(0, Player.SprintReadyMeter, 0);
		Assert.True(leader.transform.position.x - x > walked * 1.5f);
		Assert.True(GameObject.Find("SprintSound").GetComponent<AudioSource>().isPlaying);
		// Sprint ends within the next 7.5 s, while overdrive lasts up to two seconds longer. By
		// then the sprint meter has started refilling.
		Run(7.5f);
		Assert.False(leader.Sprint);
		Assert.True(leader.Overdrive);
		Run(2);
		Assert.False(leader.Overdrive);
		Assert.True(Player.SprintReadyMeter > 0);
	}

	[Fact]
	public void InfoButtonShowsTheSoldierAndLevelsItUp()
	{
		Start();
		QuietEnemy();
		// Picks, from every info button in the scene, the one whose CurrentSoldier is the leader.
		SoldierInfoButton button = Object.FindObjectsOfType<SoldierInfoButton>().Single(b => b.CurrentSoldier == Player.Leader);
		Run(0.2f);
		// Six hearts and one snowball per point of MaxLoad are lit, and rank 0 shows. The button
		// is not clickable until the soldier can level.
		Assert.Equal(6, button.Image_Hearts.Count(h => h.enabled));
		Assert.Equal(Player.Leader.MaxLoad, button.Image_Snowballs.Count(s => s.enabled));
		Assert.True(button.Image_Ranks[0].enabled);
		Assert.False(button.GetComponent<Button>().interactable);

		// 50 experience makes the leader ready: the button becomes clickable and rank 1 lights,
		// then 0.6 s later it is off again.
		Player.Leader.Experience = 50;
		Run(0.2f);
		Assert.True(button.GetComponent<Button>().interactable);
		Assert.True(button.Image_Ranks[1].enabled);
		Run(0.6f);
		Assert.False(button.Image_Ranks[1].enabled);

		// Sent to the button, DisplayLevelUpInterface opens the level-0 choice, which offers load
		// but not range.
		button.gameObject.SendMessage("DisplayLevelUpInterface");
		Assert.True(Game.Button_Upgrade_IncreaseLoad.gameObject.activeSelf);
		Assert.False(Game.Button_Upgrade_IncreaseRange.gameObject.activeSelf);
		Assert.Equal("Increase Ammo Capacity\r\nCost: 50 R Points", Game.Button_Upgrade_IncreaseLoad.transform.Find("Description").GetComponent<TextMeshProUGUI>().text);
		int load = Player.Leader.MaxLoad;
		// Argument 0 picks the load upgrade: MaxLoad grows by one, the level becomes 1, readiness
		// clears and the upgrade button hides.
		Click("UpgradeSoldier", 0);
		Assert.Equal(load + 1, Player.Leader.MaxLoad);
		Assert.Equal(1, Player.Leader.CurrentLevel);
		Assert.False(Player.Leader.ReadyToLevel);
		Assert.False(Game.Button_Upgrade_IncreaseLoad.gameObject.activeSelf);
	}

	[Fact]
	public void InGameMenuOpensTogglesAndSurrenders()
	{
		Start();
		InGameMenu menu = Object.FindObjectOfType<InGameMenu>();
		// GameObject.Find returns only active objects, so Buttons being found shows the menu open,
		// and a null result after the second toggle shows it closed.
		menu.ToggleMenu();
		Assert.True(GameObject.Find("Buttons") != null);
		// The toggles are sent as messages, the way the menu's buttons would. Half a second later
		// both sources are muted and the music icon is red.
		GameObject.Find("InGameMenu").SendMessage("ToggleMusic");
		GameObject.Find("InGameMenu").SendMessage("ToggleSound");
		Run(0.5f);
		Assert.True(GameObject.FindGameObjectWithTag("music").GetComponent<AudioSource>().mute);
		Assert.True(GameObject.Find("ButtonClick2").GetComponent<AudioSource>().mute);
		Assert.Equal(Color.red, GameObject.Find("Button_Music").transform.GetChild(0).GetComponent<Image>().color);
		menu.ToggleMenu();
		Assert.Null(GameObject.Find("Buttons"));

		// Surrendering ends the game within three seconds and shows the game-over canvas.
		menu.Surrender();
		Run(3);
		Assert.True(Game.GameOver);
		Assert.True(Game.Canvas_GameOver.enabled);
	}

	[Fact]
	public void GameOverShowsScoresKeepsTheHighScoreAndCountsWins()
	{
		// Reports need a signed-in user. A high score of 3 and a streak of 4 wins are stored
		// before the scene loads.
		SignIn();
		PlayerPrefs.SetInt("HighScore_1VSAI_OpenField", 3);
		PlayerPrefs.SetInt("SinglePlayerWinsInARow", 4);
		Start();
		Player.Score = 40;
		// A score of 40 beats the stored 3, so the new high score is 40. The streak becomes 5, and
		// an achievement and a leaderboard score are recorded.
		Game.DisplayGameOver();
		Assert.True(Game.Canvas_GameOver.enabled);
		Assert.False(Game.Canvas_UI.enabled);
		Assert.Null(GameObject.Find("Score"));
		Assert.Equal("Your Score: 40", GameObject.Find("FinalScore").GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("Your High Score: 40", GameObject.Find("HighScore").GetComponent<TextMeshProUGUI>().text);
		Assert.Equal(5, PlayerPrefs.GetInt("SinglePlayerWinsInARow"));
		Assert.Contains("progress ACHIEVEMENT_ID_PLACEHOLDER_3 100", Social.Reported);
		Assert.Contains("score LEADERBOARD_ID_PLACEHOLDER_2 40", Social.Reported);
		// TotalPlayTime holds about the 0.5 s that Start ran.
		Assert.InRange(PlayerPrefs.GetFloat("TotalPlayTime"), 0.4f, 0.6f);
		Run(1);
		Assert.True(Time.timeScale < 0.9f);

		// New Game reloads the same scene and restores time scale 1.
		Game.btn_NewGame_Click();
		Run(0.1f);
		Assert.Equal("1VSAI_OpenField", SceneManager.GetActiveScene().name);
		Assert.Equal(1f, Time.timeScale);
		// The GameManager is looked up again because the reload replaced the one held in Game;
		// LoadMenu on it opens Menu after one frame.
		Object.FindObjectOfType<GameManager>().LoadMenu();
		Engine.Frame();
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}
}
