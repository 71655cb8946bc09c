using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleTests : Match
{
	// Points the camera (looking straight down) at a spot, so the middle of the screen is over it.
	static void MouseOver(float x, float z)
	{
		Camera.main.transform.position = new Vector3(x, 200, z);
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
	}

	static void LeftClick()
	{
		Input.PressMouse(0);
		Engine.Frame();
	}

	Soldier RecruitInFront(int type)
	{
		Soldier recruit = Recruit(type);
		recruit.transform.position = Player.Leader.transform.position + new Vector3(6, 0, 0);
		return recruit;
	}

	[Fact]
	public void FortIsPlacedWhereTheMouseClicksLoadedByTheTailBuiltAndRaisesTheCapAndIncome()
	{
		SignIn();
		Start();
		QuietEnemy();
		// A column of four: the leader's long body is past the fort when the tail loads into it and it turns solid.
		foreach (int type in new[] { 0, 1, 2 })
		{
			RecruitInFront(type);
			Run(1.5f);
		}
		float rate = Player.CalculateResourcePointRate();

		Click("Button_AddSnowfort_Click");
		MouseOver(-40, -40);
		Engine.Frame();
		Assert.InRange((Game.PlacingBuildingGO.transform.position - new Vector3(-40, 0, -40)).magnitude, 0, 0.01f);
		Assert.True(Game.PlacingBuildingGO.GetComponent<PlacingSnowfort>().ValidPosition);
		float points = Player.ResourcePoints;
		LeftClick();
		Assert.Null(Object.FindObjectOfType<PlacingSnowfort>());
		SnowfortSoldier fort = (SnowfortSoldier)Player.SnowfortSoldiers.Single();
		Assert.InRange(points - Player.ResourcePoints, 99, 100);
		Assert.True(GameObject.Find("ButtonClick2").GetComponent<AudioSource>().isPlaying);

		// The same spot again is refused; the button again cancels.
		Click("Button_AddSnowfort_Click");
		Engine.Frame();
		Assert.False(Game.PlacingBuildingGO.GetComponent<PlacingSnowfort>().ValidPosition);
		LeftClick();
		Assert.True(GameObject.Find("ButtonClick3").GetComponent<AudioSource>().isPlaying);
		Assert.Single(Player.SnowfortSoldiers);
		Click("Button_AddSnowfort_Click");
		Engine.Frame();
		Assert.Null(Object.FindObjectOfType<PlacingSnowfort>());

		Run(12);
		Assert.True(fort.BuilderLoaded);
		Assert.Equal(3, Player.MarchingSoldiers.Count);
		Run(4);
		Assert.True(fort.SnowfortBuilt);
		Assert.Equal(6, Player.MaxSoldiers);
		Assert.True(Player.CalculateResourcePointRate() > rate);
		Assert.Equal(1, PlayerPrefs.GetInt("BuildingsBuilt"));
		Assert.Contains("progress YOUR_ACHIEVEMENT_ID_1 1", Social.Reported);
	}

	[Fact]
	public void SnowmanLoadedByTheTailReleasesAFreshSoldierOfThatKind()
	{
		Start();
		QuietEnemy();
		// A column of four, and the snowman a little off its path: the leader's long body is well past it when the
		// tail loads into it and it stands up.
		foreach (int type in new[] { 0, 0, 1 })
		{
			RecruitInFront(type);
			Run(1.5f);
		}
		Click("Button_AddSnowman_Click");
		MouseOver(-20, -37);
		Engine.Frame();
		LeftClick();
		SnowmanSoldier man = (SnowmanSoldier)Player.SnowmanSoldiers.Single();
		Run(12);
		Assert.True(man.BuilderLoaded);
		Assert.Equal(1, man.SourceSoldierType);
		// Built from a defender, not a builder, it takes its time.
		Run(20);
		Assert.True(man.SnowmanBuilt);
		Assert.Contains(Player.AllSoldiers, s => s is Defender && s.Health == s.MaxHealth);
	}

	[Fact]
	public void EnemyTailReachingAnUnloadedFortDestroysItForTwentyFivePoints()
	{
		Start();
		QuietEnemy();
		Enemy.Ready = true;
		Assert.True(Enemy.PlaceSnowfort(new Vector3(-40, 0, -40)));
		SnowfortSoldier fort = (SnowfortSoldier)Enemy.SnowfortSoldiers.Single();
		int score = Player.Score;
		Run(9);
		Assert.True(fort == null);
		Assert.Empty(Enemy.SnowfortSoldiers);
		Assert.True(Player.Score >= score + 25);
	}

	[Fact]
	public void SoldiersThrowAtEnemiesInRangeAndTheDeadAreBuriedAndCounted()
	{
		Start();
		QuietEnemy();
		Soldier enemy = Enemy.AddSoldier(0, false);
		Enemy.AddSoldierToChain(enemy);
		enemy.Idling = true;
		enemy.transform.position = Player.Leader.transform.position + new Vector3(30, 0, 25);
		Soldier leader = Player.Leader;
		int load = leader.CurrentLoad;
		Run(2);
		Assert.True(leader.Experience > 0);
		Assert.True(leader.CurrentLoad < load);
		Run(3);
		Assert.True(enemy == null);
		Assert.DoesNotContain(Enemy.MarchingSoldiers, s => s == null);
		Assert.Equal(1, PlayerPrefs.GetInt("EnemySoldiersKilled"));
	}

	[Fact]
	public void BuildersRepairTheirOwnFortsAndDigTheEnemys()
	{
		Start();
		QuietEnemy();
		Enemy.Ready = true;
		Assert.True(Player.PlaceSnowfort(new Vector3(-30, 0, -34.5f)));
		Assert.True(Enemy.PlaceSnowfort(new Vector3(0, 0, -34.5f)));
		SnowfortSoldier own = (SnowfortSoldier)Player.SnowfortSoldiers.Single();
		SnowfortSoldier theirs = (SnowfortSoldier)Enemy.SnowfortSoldiers.Single();
		foreach (SnowfortSoldier fort in new[] { own, theirs })
		{
			fort.BuilderLoaded = true;
			fort.SourceSoldierWasABuilder = true;
			fort.CurrentLoad = fort.MaxLoad = 0;
		}
		Enemy.Ready = false;
		own.FortHealth = 50;
		// Empty-handed, the column throws at nobody: the leader does not turn into the forts and the enemy's stays manned.
		RecruitInFront(2).CurrentLoad = 0;
		Player.Leader.CurrentLoad = 0;
		Run(15);
		Assert.True(own.FortHealth > 50);
		Assert.True(theirs.FortHealth < 100);
	}
}
