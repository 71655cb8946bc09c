/*
 * Each test starts a match through Match, in a named scene where one is given, and often quiets
 * the enemy. It then edits soldiers, positions or counters directly and advances time with Run.
 * Assertions cover deaths and game over, scores, resource points and reported progress after an
 * enemy respawn, and the AI's steering, drafting, building, holding and care of its leader.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaderTests : Match
{
	[Fact]
	public void RunningIntoAnObstacleKillsAndALostLeaderEndsTheMatch()
	{
		Start("1VSAI_Playground");
		QuietEnemy();
		Soldier leader = Player.Leader;
		// Heading north, straight at the tree at (-50, 10).
		leader.transform.position = new Vector3(-50, 1, -20);
		leader.Rotate(-90);
		Run(4);
		Assert.True(leader == null);
		Assert.True(Game.GameOver);
		Assert.True(Game.Canvas_GameOver.enabled);
		// A lost match leaves the stored win streak at zero.
		Assert.Equal(0, PlayerPrefs.GetInt("SinglePlayerWinsInARow"));
	}

	[Fact]
	public void RunningIntoAnEnemySoldierKillsBoth()
	{
		Start();
		QuietEnemy();
		Soldier enemy = Enemy.AddSoldier(1, false, true);
		Enemy.AddSoldierToChain(enemy);
		enemy.Idling = true;
		// With no snowballs on either side, neither soldier throws, so only the collision 20 units
		// ahead can end them. The enemy may be destroyed or only marked Dead.
		enemy.CurrentLoad = Player.Leader.CurrentLoad = 0;
		enemy.transform.position = Player.Leader.transform.position + new Vector3(20, 0, 0);
		Run(3);
		Assert.True(enemy == null || enemy.Dead);
		Assert.True(Game.GameOver);
	}

	[Fact]
	public void EndlessEnemyLeaderRespawnsWithPointsForBothSides()
	{
		SignIn();
		Start("Endless_OpenField", 6);
		QuietEnemy();
		Enemy.Ready = true;
		// One respawn must raise the counter from 20 to 21. It must also give the enemy at least
		// 800 points and the player at least 100 score.
		Enemy.RespawnCounter = 20;
		Soldier first = Enemy.Leader;
		float points = Enemy.ResourcePoints;
		int score = Player.Score;
		first.Health = 0;
		Run(3);
		Assert.True(first == null);
		Assert.NotNull(Enemy.Leader);
		Assert.NotEqual(first, Enemy.Leader);
		Assert.True(Enemy.ResourcePoints >= points + 800);
		Assert.True(Player.Score >= score + 100);
		Assert.Equal(21, Enemy.RespawnCounter);
		Assert.Contains("progress ACHIEVEMENT_ID_PLACEHOLDER 100", Social.Reported);
		Assert.False(Game.GameOver);
		// Each respawn queues that many standing soldiers, two seconds apart.
		Run(45);
		// Only standing soldiers still present count. Ten within 45 seconds is a loose lower bound
		// on the queue.
		Assert.True(Enemy.SnowfortSoldiers.Count(s => s != null && ((SnowfortSoldier)s).StandingOnly) >= 10);
	}

	[Fact]
	public void SpaceAddsAStandingSoldierToTheEnemy()
	{
		Start();
		Input.PressKey(KeyCode.Space);
		Engine.Frame();
		SnowfortSoldier standing = (SnowfortSoldier)Enemy.SnowfortSoldiers.Single();
		Assert.True(standing.StandingOnly && standing.SnowfortBuilt);
		Assert.Equal(LayerMask.NameToLayer("Obstacles"), standing.gameObject.layer);
	}

	[Fact]
	public void AiMovesItsTargetOffAnInvalidSpotEveryThreeSeconds()
	{
		Start();
		GameObject target = GameObject.Find("AITarget");
		// Far outside the field, the target is on an invalid spot until the AI moves it. So after
		// 4.5 seconds it must sit where CheckSnowfortValidPosition accepts it.
		target.transform.position = new Vector3(1000, 1, 1000);
		// Frame times that never add up to exactly three seconds, as on a device.
		Time.timeScale = 0.7f;
		Run(4.5f);
		Assert.True(Enemy.CheckSnowfortValidPosition(target.transform.position));
	}

	[Fact]
	public void AiSteersRoundAnObstacleRecruitsDraftsBuildsAndHolds()
	{
		Start("1VSAI_Playground");
		// The player stands aside in a corner, out of reach.
		Player.Leader.Idling = true;
		Player.Leader.CurrentLoad = 0;
		Player.Leader.transform.position = new Vector3(-140, 1, -95);
		Soldier leader = Enemy.Leader;
		// Heading north, straight at the tree at (50, -10).
		leader.transform.position = new Vector3(50, 1, -40);
		leader.Rotate(90);
		Run(10);
		Assert.False(leader.Dead);
		Assert.InRange(leader.transform.position.z, -40, -5);
		// The leader stays alive and short of the tree's z. Its heading no longer rounds to 0
		// degrees, so it turned off its northward line.
		Assert.NotEqual(0, Mathf.RoundToInt(leader.transform.eulerAngles.y));

		bool drafted = false, built = false;
		// Up to 55 one-second steps, stopping early once both have been seen. The flags are ORed,
		// so a draft or build counts even if it is later gone.
		for (int i = 0; i < 55 && !(drafted && built); i++)
		{
			Run(1);
			drafted |= Enemy.MarchingSoldiers.Count > 1;
			built |= Enemy.SnowfortSoldiers.Count + Enemy.SnowmanSoldiers.Count > 0;
		}
		Assert.True(drafted);
		Assert.True(built);

		// Out of snowballs, it holds to reload.
		leader.CurrentLoad = 0;
		Run(1);
		Assert.True(Enemy.HoldPositionStartTime > 0);
		Assert.True(leader.Kneeling);
	}

	[Fact]
	public void AiPromotesItsWoundedAndSendsAMedicToItsLeader()
	{
		Start();
		Soldier leader = Enemy.Leader;
		leader.Experience = 50;
		Run(1.1f);
		// Experience alone at full health does not promote the leader. At 1 health it is promoted
		// to level 1 and healed to full, which leaves no medic to send.
		Assert.Equal(0, leader.CurrentLevel);
		leader.Health = 1;
		Run(1.1f);
		Assert.Equal(1, leader.CurrentLevel);
		Assert.Equal(leader.MaxHealth, leader.Health);
		Assert.Empty(Enemy.Medics);

		leader.Health = 3;
		Enemy.MedicReadyMeter = 100;
		// With the meter full and the leader hurt again, exactly one medic appears and it belongs
		// to the enemy faction.
		Run(1.1f);
		Assert.Single(Enemy.Medics);
		Assert.Same(Enemy, Enemy.Medics[0].CurrentFaction);
	}
}
