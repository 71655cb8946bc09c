using UnityEngine;
using Xunit;

public class TutorialTests : Match
{
	// Plays the tutorial as a player would: Continue when it is offered, and each lesson's action when asked.
	[Fact]
	public void TutorialRunsThroughItsStepsAndReportsAtTheEnd()
	{
		SignIn();
		Start("Tutorial");
		TutorialGameManager tutorial = (TutorialGameManager)Game;
		for (int i = 0; i < 3000 && tutorial.CurrentStep < 32; i++)
		{
			if (tutorial.Button_TutorialContinue.gameObject.activeSelf)
			{
				GameObject.Find("GameManager").SendMessage("Continue");
			}
			else if (tutorial.CurrentStep == 5)
			{
				tutorial.SetPlayerFactionMarchingOrder(-90);
			}
			else if (tutorial.CurrentStep == 7)
			{
				tutorial.SetPlayerFactionMarchingOrder(90);
			}
			else if (tutorial.CurrentStep == 11)
			{
				tutorial.DisplayLevelUpInterface(Player.Leader);
				tutorial.UpgradeSoldier(1);
			}
			else if (tutorial.CurrentStep == 16)
			{
				Game.Button_AddSoldier_Click(0);
			}
			else if (tutorial.CurrentStep == 19 && Player.DraftedSoldiers.Count > 0 && i % 20 == 0)
			{
				// The player steers over the waiting recruits; here they step into the column's path.
				Player.DraftedSoldiers[0].transform.position = Player.Leader.transform.position + Player.Leader.transform.forward * 8;
			}
			else if (tutorial.CurrentStep == 21)
			{
				Player.PlaceSnowfort(Player.Leader.transform.position + Player.Leader.transform.forward * 30);
			}
			Run(0.1f);
		}
		Assert.Equal(32, tutorial.CurrentStep);
		Assert.True(Game.GameOver);
		Assert.Contains("progress ACHIEVEMENT_ID_1 100", Social.Reported);
		Assert.Equal("", tutorial.ScoreText.text);
	}

	[Fact]
	public void TutorialStepsWaitForTheirLessons()
	{
		Start("Tutorial", 3);
		TutorialGameManager tutorial = (TutorialGameManager)Game;
		Assert.Equal(2, tutorial.CurrentStep);
		Assert.True(Player.Leader.Idling);
		Assert.InRange(Player.ResourcePoints, 100, 100.1f);
		tutorial.Continue();
		tutorial.Continue();
		tutorial.Continue();
		Run(1);
		// The left-turn lesson waits for a left turn.
		Assert.Equal(5, tutorial.CurrentStep);
		tutorial.SetPlayerFactionMarchingOrder(90);
		Run(0.2f);
		Assert.Equal(5, tutorial.CurrentStep);
		tutorial.SetPlayerFactionMarchingOrder(-180);
		Run(0.2f);
		Assert.Equal(7, tutorial.CurrentStep);

		// Losing the match during a lesson skips to the end.
		tutorial.DisplayGameOver();
		Run(0.1f);
		Assert.Equal(32, tutorial.CurrentStep);
	}
}
