using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A match as the example builds it, with the HUD clicks a player makes.
public abstract class Match : Play
{
	protected GameManager Game;
	protected Faction Player;
	protected Faction Enemy;

	protected void Start(string scene = "1VSAI_OpenField", float seconds = 0.5f)
	{
		Load(scene);
		Run(seconds);
		Game = Object.FindObjectOfType<GameManager>();
		Player = Game.Faction1;
		Enemy = Game.Faction2;
	}

	// What the host's click on a HUD button does: the button's message to the GameManager.
	protected static void Click(string method, object argument = null)
	{
		if (argument == null)
		{
			GameObject.Find("GameManager").SendMessage(method);
		}
		else
		{
			GameObject.Find("GameManager").SendMessage(method, argument);
		}
	}

	// Stops the enemy side from steering, recruiting and throwing, so a test sees only the player's column.
	protected void QuietEnemy()
	{
		Enemy.Player = false;
		Enemy.Ready = false;
		Enemy.Leader.transform.position = new Vector3(140, 1, 90);
		Enemy.Leader.Idling = true;
	}

	protected Soldier Recruit(int type)
	{
		Click("Button_AddSoldier_Click", type);
		return Player.DraftedSoldiers.Last();
	}

	protected static void SignIn()
	{
		System.Environment.SetEnvironmentVariable("SOCIAL_USER", "ana");
		Social.localUser.Authenticate(success => { });
	}
}
