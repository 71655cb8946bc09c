/*
 * Runs a scripted tutorial match on top of the base game manager. Each frame, Update first runs
 * the base logic, then reads CurrentStep and forces UI visibility, faction resources and leader
 * movement flags to suit that step. A step advances when Continue is called or when an in-game
 * condition is met, such as the leader's rotation, a soldier count, or time elapsed since
 * TimerStart. The step blocks are tested in order inside one Update, so a block that increments
 * CurrentStep lets the next block run in the same frame. When the game ends, one of two
 * achievements is reported through Unity's Social API, and the Reported callback tints the menu
 * button for a while.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;

public class TutorialGameManager : GameManager
{
	public Camera MainCamera;
	public Button Button_TutorialContinue;
	/// <summary>
	/// Tutorial stage index. 0 starts the sequence, and a finished game is forced to 31. Step 31's
	/// block moves it to 32, after which no step block matches any more.
	/// </summary>
	public int CurrentStep;
	public GameObject LeftButton;
	public GameObject RightButton;
	public GameObject SoldierButtons;
	public GameObject ActionButtons;
	public TMP_Text ScoreText;
	public TMP_Text ResourcePoints;
	public TMP_Text Population;
	/// <summary>
	/// Time.time snapshot that the timed steps compare against (2, 4, 10, 15 and 20 seconds).
	/// Time.time is scaled game time, so a wait that overlaps a slowed step lasts longer in real
	/// time.
	/// </summary>
	public float TimerStart;
	public GameObject ScrollView_SoldierInfo;
	/// <summary>
	/// Each step shows at most the entry whose GameObject name matches that step's string and hides
	/// the others. The names must match the literals used in Update exactly.
	/// </summary>
	public TMP_Text[] PositionedTexts;
	public GameObject FinalScore;
	public GameObject HighScore;

	/// <summary>
	/// Only bumps the index. The next Update applies the new step's state. Steps that wait on an
	/// in-game condition deactivate Button_TutorialContinue.
	/// </summary>
	public void Continue()
	{
		CurrentStep++;
	}

	public override void Update()
	{
		// Runs before the tutorial logic, so the forced values below are applied after the base
		// game's own per-frame work.
		base.Update();

		if (GameOver)
		{
			// The sent flag limits this to a single report. This branch needs a leader that exists
			// with Health above zero.
			if (Faction1.Leader != null && Faction1.Leader.Health > 0 && !sent)
			{
				Social.ReportProgress("ACHIEVEMENT_ID_1", 100, Reported);
				sent = true;
			}


			if (!sent)
			{
				// Reached only if nothing was sent above. It covers a missing leader, zero or
				// negative health, or a leader flagged Dead.
				if (Faction1.Leader == null || (Faction1.Leader != null && (Faction1.Leader.Health <= 0 || Faction1.Leader.Dead)))
				{
					Social.ReportProgress("ACHIEVEMENT_ID_2", 100, Reported);
					sent = true;
				}
			}
		}


		// A game that ends mid-tutorial jumps to step 31, whose block clears the labels and
		// restores normal time scale.
		if (GameOver && CurrentStep < 31)
		{
			CurrentStep = 31;
		}

		// Hidden every frame. The steps that show the reload hint reactivate it later in this same
		// Update, so it stays visible only while such a step keeps doing so.
		ScoreText.gameObject.SetActive(false);

		// Steps 0 to 11 freeze both leaders (idle, range 0), keep Faction1 at 100 points and
		// Faction2 at 0, and hide the HUD. Steps 10 and 11 run later in the frame and re-show the
		// info panel after this block.
		if (CurrentStep <= 11)
		{
			Faction2.StandingSoldiersEnabled = false;
			FinalScore.SetActive(false);
			HighScore.SetActive(false);
			Faction2.ResourcePoints = 0;
			Faction2.Leader.Idling = true;
			Faction2.Leader.Walking = false;
			Faction2.Leader.Moving = false;
			Faction2.Leader.Range = 0;
			Faction1.ResourcePoints = 100;
			Faction1.Leader.Idling = true;
			Faction1.Leader.Walking = false;
			Faction1.Leader.Moving = false;
			Faction1.Leader.Range = 0;
			LeftButton.SetActive(false);
			RightButton.SetActive(false);
			SoldierButtons.SetActive(false);
			ActionButtons.SetActive(false);
			ResourcePoints.text = Population.text = string.Empty;
			Faction1.Leader.InfoButton.gameObject.SetActive(false);
			Button_TutorialContinue.gameObject.SetActive(false);

			// GameObject.Find returns only active objects, so the lookup has to happen before the
			// panel is deactivated just below. After that, the cached field is reused.
			if (ScrollView_SoldierInfo == null)
			{
				ScrollView_SoldierInfo = GameObject.Find("ScrollView_SoldierInfo");
			}

			ScrollView_SoldierInfo.gameObject.SetActive(false);
		}

		// Runs once. It hides every label, starts the timer and moves to step 1.
		if (CurrentStep == 0)
		{
			foreach (var text in PositionedTexts)
			{
				text.gameObject.SetActive(false);
			}

			CurrentStep = 1;
			TimerStart = Time.time;
		}

		// Waits 2 seconds of game time with no label shown.
		if (CurrentStep == 1 && Time.time - TimerStart > 2)
		{
			CurrentStep = 2;
			TimerStart = Time.time;
		}

		if (CurrentStep == 2)
		{
			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "YourLeader")
				{
					text.gameObject.SetActive(true);
					// The label floats at height 5, 5 units behind the player's leader on the z
					// axis.
					text.gameObject.transform.position = new Vector3(Faction1.Leader.transform.position.x, 5, Faction1.Leader.transform.position.z - 5);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
		}

		if (CurrentStep == 3)
		{
			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "EnemyLeader")
				{
					text.gameObject.SetActive(true);
					// x follows the enemy leader, while z uses Faction1's leader minus 5, so this
					// label sits in the same z row as the previous one.
					text.gameObject.transform.position = new Vector3(Faction2.Leader.transform.position.x, 5, Faction1.Leader.transform.position.z - 5);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
		}

		if (CurrentStep == 4)
		{
			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "AlwaysWalking")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(0, 15, 5);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);

			TimerStart = Time.time;
		}

		if (CurrentStep == 5)
		{
			LeftButton.SetActive(true);

			// Blink effect. The parity of the rounded time flips about once a second. For example,
			// 3.6 rounds to 4, which is even, giving alpha 1 of 255 (nearly invisible); 4.6 rounds
			// to 5, giving alpha 150.
			if (Mathf.RoundToInt(Time.time) % 2 == 0)
			{
				LeftButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 1);
			}
			else
			{
				LeftButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 150);
			}

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "LeftTurns")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(0, 5, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(false);

			if (Mathf.RoundToInt(Faction1.Leader.transform.rotation.y) == 0)
			{
				CurrentStep++;
			}
		}

		// Pass-through step, so step 7 starts in the same frame.
		if (CurrentStep == 6)
		{
			CurrentStep++;
		}

		if (CurrentStep == 7)
		{
			RightButton.SetActive(true);
			if (Mathf.RoundToInt(Time.time) % 2 == 0)
			{
				RightButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 1);
			}
			else
			{
				RightButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 150);
			}

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "RightTurns")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(0, 5, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(false);

			// Advances when the leader's Euler yaw rounds to 90 degrees. For example, 89.6 rounds
			// to 90 and passes, but 89.4 does not.
			if (Mathf.RoundToInt(Faction1.Leader.transform.rotation.eulerAngles.y) == 90)
			{
				CurrentStep++;
			}
		}

		if (CurrentStep == 8)
		{
			CurrentStep++;
		}

		if (CurrentStep == 9)
		{
			// Both turn buttons are held at alpha 150, so neither keeps blinking.
			LeftButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 150);
			RightButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 150);

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Experience")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(0, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
		}

		if (CurrentStep == 10)
		{
			LeftButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 150);
			RightButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 150);

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "SoldierInfoBar")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(0, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
			// Experience is held at 0 for as long as this step lasts.
			Faction1.Leader.Experience = 0;
			ScrollView_SoldierInfo.SetActive(true);
			Faction1.Leader.InfoButton.gameObject.SetActive(true);
		}

		if (CurrentStep == 11)
		{
			LeftButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 1);
			RightButton.GetComponentInChildren<Image>().color = new Color32(0, 0, 0, 1);

			// Find returns null while no active btn_IncreaseHealth exists. So the SoldierInfoBar2
			// label shows only until that button appears, and from then on every label is hidden.
			GameObject button_increaseHealth = GameObject.Find("btn_IncreaseHealth");

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "SoldierInfoBar2" && button_increaseHealth == null)
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(0, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(false);
			ScrollView_SoldierInfo.SetActive(true);
			Faction1.Leader.InfoButton.gameObject.SetActive(true);
			// Experience is pinned at 50 and ResourcePoints at 750 every frame. The step ends once
			// the leader's CurrentLevel rises above 0.
			Faction1.Leader.Experience = 50;

			if (Faction1.Leader.CurrentLevel > 0)
			{
				CurrentStep++;
			}

			Faction1.ResourcePoints = 750;
		}

		// Steps 12 to 17 reveal the counters and soldier buttons while both leaders stay frozen.
		// The later step 12 and 13 blocks hide some of these again in the same frame.
		if (CurrentStep >= 12 && CurrentStep <= 17)
		{
			Population.gameObject.SetActive(true);
			ResourcePoints.gameObject.SetActive(true);
			Faction2.ResourcePoints = 0;
			Faction2.Leader.Idling = true;
			Faction2.Leader.Walking = false;
			Faction2.Leader.Moving = false;
			Faction2.Leader.Range = 0;
			Faction1.Leader.Idling = true;
			Faction1.Leader.Walking = false;
			Faction1.Leader.Moving = false;
			Faction1.Leader.Range = 0;
			LeftButton.SetActive(true);
			RightButton.SetActive(true);
			SoldierButtons.SetActive(true);
			ActionButtons.SetActive(false);
			Button_TutorialContinue.gameObject.SetActive(false);
		}

		if (CurrentStep == 12)
		{
			// Blinks the resource counter: visible on odd rounded seconds, hidden on even ones.
			if (Mathf.RoundToInt(Time.time) % 2 == 0)
			{
				ResourcePoints.gameObject.SetActive(false);
			}
			else
			{
				ResourcePoints.gameObject.SetActive(true);
			}


			SoldierButtons.SetActive(false);
			Population.gameObject.SetActive(false);

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "ResourcePoints")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(12, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
		}

		if (CurrentStep == 13)
		{
			if (Mathf.RoundToInt(Time.time) % 2 == 0)
			{
				Population.gameObject.SetActive(false);
			}
			else
			{
				Population.gameObject.SetActive(true);
			}

			SoldierButtons.SetActive(false);

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Population")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(12, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
		}


		if (CurrentStep == 14)
		{
			// All three ready meters are held at 0 while this step is active.
			Faction1.BuilderReadyMeter = 0;
			Faction1.HurlerReadyMeter = 0;
			Faction1.DefenderReadyMeter = 0;
			Button_HoldPosition.gameObject.SetActive(false);

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Soldiers")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(12, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
		}

		if (CurrentStep == 15)
		{
			Faction1.BuilderReadyMeter = 0;
			Faction1.HurlerReadyMeter = 0;
			Faction1.DefenderReadyMeter = 0;
			Button_HoldPosition.gameObject.SetActive(false);

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Soldiers2")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(12, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
		}

		// Fills the three ready meters to 100 and moves to 16 in the same frame as the step 15
		// block above.
		if (CurrentStep == 15)
		{
			Faction1.BuilderReadyMeter = 100;
			Faction1.HurlerReadyMeter = 100;
			Faction1.DefenderReadyMeter = 100;
			CurrentStep++;
		}


		if (CurrentStep == 16)
		{
			Button_HoldPosition.gameObject.SetActive(false);
			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Soldiers3")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(12, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(false);

			// Waits until at least three soldiers are in DraftedSoldiers.
			if (Faction1.DraftedSoldiers.Count >= 3)
			{
				CurrentStep++;
			}
		}

		if (CurrentStep == 17)
		{
			Button_HoldPosition.gameObject.SetActive(false);
			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Soldiers4")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(12, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
		}

		// Steps 18 to 24 keep Faction2's leader frozen and its points at 0.
		if (CurrentStep >= 18 && CurrentStep <= 24)
		{
			Faction2.ResourcePoints = 0;
			Faction2.Leader.Idling = true;
			Faction2.Leader.Walking = false;
			Faction2.Leader.Moving = false;
			Faction2.Leader.Range = 0;
		}


		// Releases the player's leader to walk with range 40. This runs for one frame, then hands
		// over to step 19.
		if (CurrentStep == 18)
		{
			Faction1.Leader.Idling = false;
			Faction1.Leader.Range = 40;
			Faction1.Leader.Moving = Faction1.Leader.Walking = true;
			Button_HoldPosition.gameObject.SetActive(false);

			foreach (var text in PositionedTexts)
			{
				text.gameObject.SetActive(false);
			}

			Button_TutorialContinue.gameObject.SetActive(false);
			CurrentStep++;
		}

		if (CurrentStep == 19)
		{
			Button_HoldPosition.gameObject.SetActive(false);
			foreach (var text in PositionedTexts)
			{
				text.gameObject.SetActive(false);
			}

			Button_TutorialContinue.gameObject.SetActive(false);

			// With no load left, shows the reload hint and the hold-position button.
			if (Faction1.Leader.CurrentLoad == 0)
			{
				ScoreText.gameObject.SetActive(true);
				ScoreText.text = "You can use the hold position button to reload snowballs!";
				Button_HoldPosition.gameObject.SetActive(true);
			}

			// Advances once Faction1 has at least 4 entries in AllSoldiers and none left in
			// DraftedSoldiers.
			if (Faction1.AllSoldiers.Count >= 4 && Faction1.DraftedSoldiers.Count == 0)
			{
				CurrentStep++;
			}
		}

		if (CurrentStep == 20)
		{
			// Acts as a floor, not a fixed value: points below 250 are raised to 250, and higher
			// amounts are kept. Steps 21 and 22 do the same.
			if (Faction1.ResourcePoints < 250)
			{
				Faction1.ResourcePoints = 250;
			}

			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(false);
			Button_Sprint.gameObject.SetActive(false);
			Button_Overdrive.gameObject.SetActive(false);
			// The fort and snowman buttons are visible but not interactable here. Step 21 enables
			// them.
			Button_Snowfort.interactable = false;
			Button_Snowman.interactable = false;

			// 0.01 nearly pauses play. Game time advances at one hundredth of real speed while
			// this label is up.
			Time.timeScale = 0.01f;

			Button_HoldPosition.gameObject.SetActive(true);

			if (Faction1.Leader.CurrentLoad == 0)
			{
				ScoreText.text = string.Empty;
			}
			else
			{
				ScoreText.text = string.Empty;
			}

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Building")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(12, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);

		}


		if (CurrentStep == 21)
		{
			if (Faction1.ResourcePoints < 250)
			{
				Faction1.ResourcePoints = 250;
			}

			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(false);
			Button_Sprint.gameObject.SetActive(false);
			Button_Overdrive.gameObject.SetActive(false);
			Button_Snowfort.interactable = true;
			Button_Snowman.interactable = true;

			Time.timeScale = 0.09f;

			Button_HoldPosition.gameObject.SetActive(true);

			if (Faction1.Leader.CurrentLoad == 0)
			{
				ScoreText.text = string.Empty;
			}
			else
			{
				ScoreText.text = string.Empty;
			}

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Building2")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(12, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(false);

			// Advances once either build list holds at least one soldier.
			if (Faction1.SnowfortSoldiers.Count > 0 || Faction1.SnowmanSoldiers.Count > 0)
			{
				CurrentStep++;
			}
		}

		if (CurrentStep == 22)
		{
			if (Faction1.ResourcePoints < 250)
			{
				Faction1.ResourcePoints = 250;
			}

			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(false);
			Button_Sprint.gameObject.SetActive(false);
			Button_Overdrive.gameObject.SetActive(false);
			Time.timeScale = 0.09f;
			Button_HoldPosition.gameObject.SetActive(true);

			if (Faction1.Leader.CurrentLoad == 0)
			{
				ScoreText.text = string.Empty;
			}
			else
			{
				ScoreText.text = string.Empty;
			}

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Building3")
				{
					text.gameObject.SetActive(true);
					text.gameObject.transform.position = new Vector3(12, 20, 0);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			Button_TutorialContinue.gameObject.SetActive(true);
		}

		if (CurrentStep == 23)
		{
			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(false);
			Button_Sprint.gameObject.SetActive(false);
			Button_Overdrive.gameObject.SetActive(false);

			// Back to normal speed. Step 23 hides every label and passes straight on to 24.
			Time.timeScale = 1;

			Button_HoldPosition.gameObject.SetActive(true);

			if (Faction1.Leader.CurrentLoad == 0)
			{
				ScoreText.text = string.Empty;
			}
			else
			{
				ScoreText.text = string.Empty;
			}

			foreach (var text in PositionedTexts)
			{
				text.gameObject.SetActive(false);
			}

			CurrentStep++;
		}

		if (CurrentStep == 24)
		{
			// Starts the clock that step 25's 4 and 20 second checks measure from, then advances
			// in the same frame.
			TimerStart = Time.time;
			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(false);
			Button_Sprint.gameObject.SetActive(false);
			Button_Overdrive.gameObject.SetActive(false);

			Time.timeScale = 1;

			CurrentStep++;
		}

		if (CurrentStep == 25)
		{
			if (Time.time - TimerStart > 4)
			{
				// The Idling check makes this a one-shot release, since Idling is cleared inside.
				// The enemy gets 1000 points, starts moving, and has leader respawn turned off.
				if (Faction2.Leader.Idling)
				{
					Faction2.ResourcePoints = 1000;
					Faction2.Leader.Walking = Faction2.Leader.Moving = true;
					Faction2.Leader.Idling = false;
					Faction2.RespawnLeader = false;
				}
			}

			// After 20 seconds, fills the three ability meters and restarts the timer for the next
			// step.
			if (Time.time - TimerStart > 20)
			{
				TimerStart = Time.time;

				Faction1.MedicReadyMeter = 100;
				Faction1.SprintReadyMeter = 100;
				Faction1.OverdriveReadyMeter = 100;

				CurrentStep++;
			}

			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(false);
			Button_Sprint.gameObject.SetActive(false);
			Button_Overdrive.gameObject.SetActive(false);

			Time.timeScale = 1;

			Button_HoldPosition.gameObject.SetActive(true);

			if (Faction1.Leader.CurrentLoad == 0)
			{
				ScoreText.gameObject.SetActive(true);
				ScoreText.text = "You can use the hold position button to reload snowballs!";
			}
			else
			{
				ScoreText.text = string.Empty;
			}

			foreach (var text in PositionedTexts)
			{
				text.gameObject.SetActive(false);
			}

			Button_TutorialContinue.gameObject.SetActive(false);
		}


		if (CurrentStep == 26)
		{
			// From step 26 on, Faction2's standing soldiers are enabled again; only steps 0 to 11
			// turned them off.
			Faction2.StandingSoldiersEnabled = true;
			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(false);
			Button_Sprint.gameObject.SetActive(false);
			Button_Overdrive.gameObject.SetActive(false);

			Button_HoldPosition.gameObject.SetActive(true);

			if (Faction1.Leader.CurrentLoad == 0)
			{
				ScoreText.gameObject.SetActive(true);
				ScoreText.text = "You can use the hold position button to reload snowballs!";
			}
			else
			{
				ScoreText.text = string.Empty;
			}

			if (Time.time - TimerStart > 15)
			{
				TimerStart = Time.time;
				CurrentStep++;
			}
		}

		if (CurrentStep == 26)
		{
			// Slows play to 0.09 while the Abilities label and the continue button are shown.
			Time.timeScale = 0.09f;
			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(false);
			Button_Sprint.gameObject.SetActive(false);
			Button_Overdrive.gameObject.SetActive(false);

			Button_HoldPosition.gameObject.SetActive(true);

			ScoreText.text = string.Empty;

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Abilities")
				{
					text.gameObject.SetActive(true);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			TimerStart = Time.time;
			Button_TutorialContinue.gameObject.SetActive(true);

		}

		// Restores normal speed and starts the 10-second clock for step 28, then advances in the
		// same frame.
		if (CurrentStep == 27)
		{
			Time.timeScale = 1;
			TimerStart = Time.time;
			Button_TutorialContinue.gameObject.SetActive(false);
			CurrentStep++;
		}

		if (CurrentStep == 28)
		{
			ActionButtons.SetActive(true);
			if (Mathf.RoundToInt(Time.time) % 1 == 0)
			{
				Button_Medic.gameObject.SetActive(true);
			}
			else
			{
				Button_Medic.gameObject.SetActive(false);
			}
			Button_Sprint.gameObject.SetActive(false);
			Button_Overdrive.gameObject.SetActive(false);

			Button_HoldPosition.gameObject.SetActive(true);

			ScoreText.text = string.Empty;

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Medic")
				{
					text.gameObject.SetActive(true);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			// Each ability step lasts 10 seconds of game time, then restarts the timer for the
			// next one.
			if (Time.time - TimerStart > 10)
			{
				TimerStart = Time.time;
				CurrentStep++;
			}

			Button_TutorialContinue.gameObject.SetActive(false);

		}

		if (CurrentStep == 29)
		{
			Time.timeScale = 1;
			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(true);

			if (Mathf.RoundToInt(Time.time) % 1 == 0)
			{
				Button_Sprint.gameObject.SetActive(true);
			}
			else
			{
				Button_Sprint.gameObject.SetActive(false);
			}


			Button_Overdrive.gameObject.SetActive(false);

			Button_HoldPosition.gameObject.SetActive(true);

			ScoreText.text = string.Empty;

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Sprint")
				{
					text.gameObject.SetActive(true);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			if (Time.time - TimerStart > 10)
			{
				TimerStart = Time.time;
				CurrentStep++;
			}
		}

		if (CurrentStep == 30)
		{
			Time.timeScale = 1;
			ActionButtons.SetActive(true);
			Button_Medic.gameObject.SetActive(true);
			Button_Sprint.gameObject.SetActive(true);
			if (Mathf.RoundToInt(Time.time) % 1 == 0)
			{
				Button_Overdrive.gameObject.SetActive(true);
			}
			else
			{
				Button_Overdrive.gameObject.SetActive(false);
			}


			Button_HoldPosition.gameObject.SetActive(true);

			ScoreText.text = string.Empty;

			foreach (var text in PositionedTexts)
			{
				if (text.gameObject.name == "Berserk")
				{
					text.gameObject.SetActive(true);
				}
				else
				{
					text.gameObject.SetActive(false);
				}
			}

			// Leaves the Berserk step after 10 seconds and moves on to step 31.
			if (Time.time - TimerStart > 10)
			{
				TimerStart = Time.time;
				CurrentStep++;
			}
		}

		// Final cleanup. Incrementing to 32 leaves only the base logic, the ScoreText hide and the
		// achievement check running each frame.
		if (CurrentStep == 31)
		{
			Button_TutorialContinue.gameObject.SetActive(false);

			Time.timeScale = 1;

			ScoreText.text = string.Empty;

			foreach (var text in PositionedTexts)
			{
				text.gameObject.SetActive(false);
			}

			CurrentStep++;
		}
	}

	/// <summary>
	/// Set once an achievement report has been issued, so the GameOver block does not report again
	/// on later frames.
	/// </summary>
	bool sent = false;

	/// <summary>
	/// Callback passed to Social.ReportProgress. On success it turns Button_Menu black. Either way,
	/// it schedules the reset after 4 seconds; Invoke looks the method up by name and counts scaled
	/// time.
	/// </summary>
	public void Reported(bool success)
	{
		if (success)
		{
			GameObject.Find("Button_Menu").GetComponent<Image>().color = Color.black;
		}

		Invoke("ClearMenuAfterReport", 4f);
	}

	public void ClearMenuAfterReport()
	{
		// Returns the menu button to half-transparent black.
		GameObject.Find("Button_Menu").GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
	}

	/// <summary>
	/// Forwards the order to the faction returned by GetCurrentPlayerFaction, with the second
	/// argument fixed to true.
	/// </summary>
	public override void SetPlayerFactionMarchingOrder(int order)
	{
		GetCurrentPlayerFaction().SetMarchingOrder(order, true);
	}
}
