/*
 * Runs one match between two factions and drives the player's HUD from the player faction's state.
 * Start resets the time scale and calls StartGame, which empties both marching lists, sets up both
 * factions and raises Ready. The first Update after that makes faction 1 the player if neither
 * faction is, adds any missing leaders, and sets GameActive so this setup happens only once. Later
 * frames move a building preview under the mouse, pass arrow and space keys to the factions, and
 * refresh button colours, meters and availability every fifth or tenth frame. DisplayGameOver
 * stores and reports scores, then sets GameOver, and Update uses that flag to slow time towards a
 * stop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;



public class GameManager : MonoBehaviour
{
	public Canvas Canvas_GameOver;
	public Canvas Canvas_UI;
	public Canvas Canvas_UpgradeUI;
	public Button Button_Upgrade_IncreaseLoad;
	public List<UnityEngine.UI.Image> Button_Upgrade_IncreaseLoad_Snowballs;
	public Button Button_Upgrade_IncreaseRange;
	public Button Button_Upgrade_IncreaseHealth;
	public Soldier CurrentSoldier;
	/// <summary>
	/// Preview object handed back by the faction's AddSnowfort or AddSnowman. While it is non-null,
	/// Update moves it under the mouse each frame and a left click tries to place it there.
	/// </summary>
	public GameObject PlacingBuildingGO;
	public TMP_Text Text_ResourcePoints;
	public TMP_Text Text_SoldierCount;
	public Button Button_Hurler;
	public RectTransform Button_Hurler_Meter;
	public Button Button_Defender;
	public RectTransform Button_Defender_Meter;
	public Button Button_Builder;
	public RectTransform Button_Builder_Meter;
	public Button Button_HoldPosition;
	public RectTransform HoldPositionMeterRectTransform;
	public Button Button_Snowfort;
	public Button Button_Snowman;
	public Button Button_Medic;
	public RectTransform Button_Medic_Meter;
	public Button Button_Overdrive;
	public RectTransform Button_Overdrive_Meter;
	public Button Button_Sprint;
	public RectTransform Button_Sprint_Meter;
	public GameObject SoldierMenu;
	public Soldier SelectedSoldier;
	public Faction Faction1;
	public Faction Faction2;
	/// <summary>
	/// Ready is set by StartGame. GameActive keeps the leader setup in Update to one frame.
	/// GameOver starts the slow-down. RespawningEnemyLeaders is passed only to faction 2's Setup.
	/// </summary>
	public bool Ready = false;
	bool GameActive = false;
	public bool GameOver = false;
	public bool RespawningEnemyLeaders = false;

	private void Start()
	{
		// Time.timeScale is global and survives a scene reload, so a reload after the game-over
		// slow-down would stay almost frozen without this reset.
		Time.timeScale = 1.0f;
		StartGame ();
	}

	private void StartGame()
	{
		// Both factions get fresh, empty marching lists before Setup, so no soldiers are carried
		// over from a previous match.
		Faction1.MarchingSoldiers = new List<Soldier>();
		Faction2.MarchingSoldiers = new List<Soldier>();

		// Faction 1 never gets leader respawning here. Faction 2 gets the value of the
		// RespawningEnemyLeaders field.
		Faction1.Setup(1, 900, null, false);
		Faction2.Setup(2, 1300, null, RespawningEnemyLeaders);

		Ready = true;


		Analytics.CustomEvent("Starting a Game" + SceneManager.GetActiveScene().name);
        // Invoke looks the method up by its name string, so renaming LaunchQualityControl would
        // silently stop the QualityAdaption component from being added two seconds after the
        // start.
        Invoke("LaunchQualityControl", 2.0f);
    }


    public void LaunchQualityControl()
    {
        gameObject.AddComponent<QualityAdaption>();
    }

    /// <summary>
    /// Virtual, so a subclass can change how turns are sent. The arrow keys pass -90 and 90.
    /// </summary>
    public virtual void SetPlayerFactionMarchingOrder(int order)
	{
		GetCurrentPlayerFaction().SetMarchingOrder(order, false);
	}

	public void SelectSoldier(Soldier selectedSoldier){
		SelectedSoldier = selectedSoldier;
	}


	public virtual void Update()
	{
		// Fallback when no faction is flagged as the player. Faction 1 takes the role and loses
		// leader respawning.
		if (Ready && !GameActive && GetCurrentPlayerFaction() == null) {
			Faction1.Player = true;
			Faction1.RespawnLeader = false;
		}

		// GameActive becomes true at the end of this block, so leaders are added and the soldier
		// info panel is enabled only once. The Find call throws if no object named
		// ScrollView_SoldierInfo exists.
		if (Ready && !GameActive) {
			if (Ready && Faction1.Leader == null) {
				Faction1.AddLeader (false);
			}
			if (Ready && Faction2.Leader == null) {
				Faction2.AddLeader (false);
			}
			GameObject.Find("ScrollView_SoldierInfo").GetComponent<Image>().enabled = true;
			GameActive = true;
		}



		// All input and HUD work waits until the player faction has a leader. If the leader
		// becomes null, this whole block stops running.
		if (Ready && GetCurrentPlayerFaction() != null && GetCurrentPlayerFaction().Leader != null) {

			if (PlacingBuildingGO != null) {
				Ray ray;
				RaycastHit hit;

				ray = Camera.main.ScreenPointToRay (Input.mousePosition);

				// The ray reaches up to 600 units. The preview is moved to the hit point with its
				// height flattened to 0.
				if (Physics.Raycast (ray, out hit, 600f)) {
					PlacingBuildingGO.transform.position = new Vector3 (hit.point.x, 0, hit.point.z);
					// Only a hit on an object named "Terrain" can place a building. A click on any
					// other hit, or when the ray misses, just plays the rejection sound.
					if (hit.transform.gameObject.name == "Terrain") {
                        if (PlacingBuildingGO.GetComponent<PlacingSnowfort>() != null) {
						    // Validity is recomputed every frame so the preview can show it.
						    // PlaceSnowfort then makes the final decision on click. The snowman
						    // branch below uses the same snowfort position check.
						    PlacingBuildingGO.GetComponent<PlacingSnowfort> ().ValidPosition = GetCurrentPlayerFaction ().CheckSnowfortValidPosition (PlacingBuildingGO.transform.position, true);
						    if (Input.GetMouseButtonDown (0)) {
							    if (GetCurrentPlayerFaction ().PlaceSnowfort (PlacingBuildingGO.transform.position)) {
								    // After a successful placement the preview is destroyed. Unity
								    // then treats the field as null, so placement mode ends
								    // without the field being cleared.
								    Destroy (PlacingBuildingGO);
								    GameObject.Find ("ButtonClick2").GetComponent<AudioSource> ().Play ();
							    } else {
								    GameObject.Find ("ButtonClick3").GetComponent<AudioSource> ().Play ();
							    }
						    }
                        }
                        if (PlacingBuildingGO.GetComponent<PlacingSnowman>() != null)
                        {
                            PlacingBuildingGO.GetComponent<PlacingSnowman>().ValidPosition = GetCurrentPlayerFaction().CheckSnowfortValidPosition(PlacingBuildingGO.transform.position, true);
                            if (Input.GetMouseButtonDown(0))
                            {
                                if (GetCurrentPlayerFaction().PlaceSnowman(PlacingBuildingGO.transform.position))
                                {
                                    Destroy(PlacingBuildingGO);
                                    GameObject.Find("ButtonClick2").GetComponent<AudioSource>().Play();
                                }
                                else
                                {
                                    GameObject.Find("ButtonClick3").GetComponent<AudioSource>().Play();
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            GameObject.Find("ButtonClick3").GetComponent<AudioSource>().Play();
                        }
                    }
                }
				else{
                    if (Input.GetMouseButtonDown(0))
                    {
                        GameObject.Find("ButtonClick3").GetComponent<AudioSource>().Play();
                    }
                }
			}



			if (Input.GetKeyDown (KeyCode.LeftArrow)) {
				SetPlayerFactionMarchingOrder (-90);
			}
			if (Input.GetKeyDown (KeyCode.RightArrow)) {
				SetPlayerFactionMarchingOrder (90);
			}
			// Space adds a standing soldier to faction 2 whichever faction the player controls.
			if (Input.GetKeyDown (KeyCode.Space)) {
				Faction2.AddStandingSoldier ();
			}

			// Runs on the first frame that has a leader. Faction number 1 gets red UI and any
			// other number gets blue.
			if (!Canvas_UI.enabled) {
				Canvas_UI.enabled = true;
				if (GetCurrentPlayerFaction().FactionNumber == 1) {
					Text_ResourcePoints.color = Color.red;
					Text_SoldierCount.color = Color.red;
					SetSoldierButtonColors (Color.red);
					SetActionButtonColors (Color.red);
				} else {
					Text_ResourcePoints.color = Color.blue;
					Text_SoldierCount.color = Color.blue;
					SetSoldierButtonColors (Color.blue);
					SetActionButtonColors (Color.blue);
				}
			}

			// Every tenth frame the colours are reset and then greyed out. At the soldier cap all
			// three soldier meters turn grey. Otherwise, for example, 220 points leaves the hurler
			// meter coloured but greys out the defender and builder meters, which need 250.
			if (Time.frameCount % 10 == 0) {

				if (GetCurrentPlayerFaction().FactionNumber == 1) {
					SetSoldierButtonColors (Color.red);
					SetActionButtonColors (Color.red);
				} else {
					SetSoldierButtonColors (Color.blue);
					SetActionButtonColors (Color.blue);
				}

				if (GetCurrentPlayerFaction().AllInPlaySoldiers.Count >= GetCurrentPlayerFaction().MaxSoldiers) {
					SetSoldierButtonColors (Color.gray);
				} else {
					if (GetCurrentPlayerFaction().ResourcePoints < 200) {
						Button_Hurler.transform.Find ("Meter").GetComponent<Image> ().color = Color.gray;
					}
					if (GetCurrentPlayerFaction().ResourcePoints < 250) {
						Button_Defender.transform.Find ("Meter").GetComponent<Image> ().color = Color.gray;
						Button_Builder.transform.Find ("Meter").GetComponent<Image> ().color = Color.gray;
					}
				}
			}

			// Every fifth frame each button is enabled only when its ready meter has reached 100
			// and, for soldiers, the faction has the point cost: 200 for a hurler, 250 for a
			// defender or builder.
			if (Time.frameCount % 5 == 0) {



				Button_Hurler.interactable = GetCurrentPlayerFaction().HurlerReadyMeter >= 100f && GetCurrentPlayerFaction().ResourcePoints >= 200;
				Button_Defender.interactable = GetCurrentPlayerFaction().DefenderReadyMeter >= 100f && GetCurrentPlayerFaction().ResourcePoints >= 250;
				Button_Builder.interactable = GetCurrentPlayerFaction().BuilderReadyMeter >= 100f && GetCurrentPlayerFaction().ResourcePoints >= 250;

				Text_ResourcePoints.text = "Resource Points: " + Mathf.FloorToInt(GetCurrentPlayerFaction().ResourcePoints);
				Text_SoldierCount.text = "Soldiers: " + GetCurrentPlayerFaction().AllInPlaySoldiers.Count + " / " + GetCurrentPlayerFaction().MaxSoldiers;

				// Meters map the range 0–100 onto a height of 0–120 and are clamped. For example,
				// 50 becomes 60 and 150 is capped at 120. The hold bar is 300 wide and the other
				// meters are 125 wide.
				HoldPositionMeterRectTransform.sizeDelta = new Vector2 (300, (Mathf.Clamp (GetCurrentPlayerFaction().HoldPositionMeter / 100f * 120f, 0, 120)));
				Button_Hurler_Meter.sizeDelta = new Vector2 (125, Mathf.Clamp ((GetCurrentPlayerFaction().HurlerReadyMeter / 100f) * 120f, 0, 120));
				Button_Defender_Meter.sizeDelta = new Vector2 (125, Mathf.Clamp ((GetCurrentPlayerFaction().DefenderReadyMeter / 100f) * 120f, 0, 120));
				Button_Builder_Meter.sizeDelta = new Vector2 (125, Mathf.Clamp ((GetCurrentPlayerFaction().BuilderReadyMeter / 100f) * 120f, 0, 120));

				// Points are floored before the check, so 99.9 points still disables the snowfort
				// button, which needs 100.
				Button_Snowfort.interactable = (Mathf.FloorToInt (GetCurrentPlayerFaction().ResourcePoints) >= 100);
				Button_Snowman.interactable = (Mathf.FloorToInt (GetCurrentPlayerFaction().ResourcePoints) >= 200);
                Button_Sprint.interactable = (GetCurrentPlayerFaction().SprintReadyMeter >= 100f);
                Button_Overdrive.interactable = (GetCurrentPlayerFaction().OverdriveReadyMeter >= 100f);
                
				Button_Medic.interactable = (GetCurrentPlayerFaction().MedicReadyMeter >= 100f);

				Button_Sprint_Meter.sizeDelta = new Vector2 (125, Mathf.Clamp ((GetCurrentPlayerFaction().SprintReadyMeter / 100f) * 120f, 0, 120));
				Button_Overdrive_Meter.sizeDelta = new Vector2 (125, Mathf.Clamp ((GetCurrentPlayerFaction().OverdriveReadyMeter / 100f) * 120f, 0, 120));
				Button_Medic_Meter.sizeDelta = new Vector2 (125, Mathf.Clamp ((GetCurrentPlayerFaction().MedicReadyMeter / 100f) * 120f, 0, 120));

			}

		}

		// Each frame multiplies the scale by 0.995 until it falls to 0.0001 or below. That takes
		// about 1838 frames, so the slow-down lasts longer in real time at lower frame rates.
		if (GameOver && Time.timeScale > 0.0001f) {
			Time.timeScale *= 0.995f;
		}

		// Every 200 frames, once the level has run past 600 and then 1800 seconds, the matching
		// achievement is reported as 100% complete again.
		if (Time.frameCount % 200 == 0) {
			if (Time.timeSinceLevelLoad > 600) {
				UnityEngine.Social.ReportProgress ("ACHIEVEMENT_ID_PLACEHOLDER_1", 100.0, ScoreSent);
			}
			if (Time.timeSinceLevelLoad > 1800) {
				UnityEngine.Social.ReportProgress ("ACHIEVEMENT_ID_PLACEHOLDER_2", 100.0, ScoreSent);
			}

		}

	}
	/// <summary>
	/// Each button's child named "Meter" is looked up on every call. Update overrides these colours
	/// with grey right after calling this.
	/// </summary>
	public void SetSoldierButtonColors(Color color){


		Button_Hurler.transform.Find ("Meter").GetComponent<Image> ().color = color;
		Button_Builder.transform.Find ("Meter").GetComponent<Image> ().color = color;
		Button_Defender.transform.Find ("Meter").GetComponent<Image> ().color = color;
	}

	public void SetActionButtonColors(Color color){

		Button_Snowfort.GetComponent<Image> ().color = color;
		Button_Snowman.GetComponent<Image> ().color = color;
		Button_Medic.GetComponent<Image> ().color = color;
		Button_Medic.transform.Find ("Meter").GetComponent<Image> ().color = color;
		Button_Sprint.GetComponent<Image> ().color = color;
		Button_Sprint_Meter.GetComponent<Image> ().color = color;
		Button_Overdrive.GetComponent<Image> ().color = color;
		Button_Overdrive_Meter.GetComponent<Image> ().color = color;
		Button_Medic.GetComponent<Image> ().color = color;

	}
		
		

	/// <summary>
	/// Works as a toggle. With no preview it asks the faction for a snowfort preview. With a
	/// preview of either kind it clears the field and calls both of the faction's cancel methods,
	/// so it cancels a snowman preview instead of switching to a snowfort.
	/// </summary>
	public void Button_AddSnowfort_Click(){
		if (PlacingBuildingGO == null) {
			PlacingBuildingGO = GetCurrentPlayerFaction ().AddSnowfort ();
		} else {
			PlacingBuildingGO = null;
			GetCurrentPlayerFaction ().CancelAddSnowfort ();
			GetCurrentPlayerFaction().CancelAddSnowman ();
		}

	}

	public void Button_AddSnowman_Click(){
		if (PlacingBuildingGO == null) {
			PlacingBuildingGO = GetCurrentPlayerFaction().AddSnowman ();
		} else {
			PlacingBuildingGO = null;
			GetCurrentPlayerFaction().CancelAddSnowfort ();
			GetCurrentPlayerFaction().CancelAddSnowman ();
		}

	}

	/// <summary>
	/// Both pending placements are cancelled on the faction, but unlike the other handlers this one
	/// leaves PlacingBuildingGO set.
	/// </summary>
	public void Button_AddSoldier_Click(int soldierType){
		GetCurrentPlayerFaction().CancelAddSnowfort ();
		GetCurrentPlayerFaction().CancelAddSnowman ();
		
		GetCurrentPlayerFaction().AddSoldier (soldierType, true, false, false);
	}

	public void Button_Medic_Click(){
		PlacingBuildingGO = null;
		GetCurrentPlayerFaction().CancelAddSnowfort ();
		GetCurrentPlayerFaction().CancelAddSnowman ();
		
		GetCurrentPlayerFaction().SpawnMedic();
	}

    /// <summary>
    /// Only records the start time on the faction. Availability is gated by the button's
    /// interactable state, which Update sets from the overdrive meter.
    /// </summary>
    public void Button_Overdrive_Click()
    {
        PlacingBuildingGO = null;
        GetCurrentPlayerFaction().CancelAddSnowfort();
        GetCurrentPlayerFaction().CancelAddSnowman();

        GetCurrentPlayerFaction().OverdriveStartTime = Time.time;
    }

    public void Button_Sprint_Click()
    {
        PlacingBuildingGO = null;
        GetCurrentPlayerFaction().CancelAddSnowfort();
        GetCurrentPlayerFaction().CancelAddSnowman();

        GetCurrentPlayerFaction().SprintStartTime = Time.time;
    }



    /// <summary>
    /// Paired with Button_HoldPosition_Up, which resets the faction's HoldPositionStartTime to 0
    /// when the button is released.
    /// </summary>
    public void Button_HoldPosition_Down(){

		GetCurrentPlayerFaction().HoldPositionCommand ();

	}

	/// <summary>
	/// Shows upgrade buttons for levels 0 to 2, with descriptions costing (level + 1) × 50. Level 0
	/// offers ammo and health, level 1 offers health and range, and level 2 offers ammo and health.
	/// For any other level the buttons keep their previous state.
	/// </summary>
	public void DisplayLevelUpInterface(Soldier currentSoldier)
	{
		CurrentSoldier = currentSoldier;

		if(CurrentSoldier.CurrentLevel == 0){
			Button_Upgrade_IncreaseLoad.gameObject.SetActive (true);		
			Button_Upgrade_IncreaseLoad.transform.Find ("Description").GetComponent<TextMeshProUGUI> ().text = "Increase Ammo Capacity\r\nCost: 50 R Points";
		
			Button_Upgrade_IncreaseHealth.gameObject.SetActive (true);
			Button_Upgrade_IncreaseHealth.transform.Find ("Description").GetComponent<TextMeshProUGUI> ().text = "Increase Maximum Health\r\nCost: 50 R Points";

			Button_Upgrade_IncreaseRange.gameObject.SetActive (false);
			Button_Upgrade_IncreaseRange.transform.Find ("Description").GetComponent<TextMeshProUGUI> ().text = "Increase Maximum Range\r\nCost: 50 R Points";
		}
			if (CurrentSoldier.CurrentLevel == 1){
			Button_Upgrade_IncreaseLoad.gameObject.SetActive (false);		
			Button_Upgrade_IncreaseLoad.transform.Find ("Description").GetComponent<TextMeshProUGUI> ().text = "Increase Ammo Capacity\r\nCost: 100 R Points";

			Button_Upgrade_IncreaseHealth.gameObject.SetActive (true);
			Button_Upgrade_IncreaseHealth.transform.Find ("Description").GetComponent<TextMeshProUGUI> ().text = "Increase Maximum Health\r\nCost: 100 R Points";

			Button_Upgrade_IncreaseRange.gameObject.SetActive (true);
			Button_Upgrade_IncreaseRange.transform.Find ("Description").GetComponent<TextMeshProUGUI> ().text = "Increase Maximum Range\r\nCost: 100 R Points";
		}
		if (CurrentSoldier.CurrentLevel == 2){
			Button_Upgrade_IncreaseLoad.gameObject.SetActive (true);		
			Button_Upgrade_IncreaseLoad.transform.Find ("Description").GetComponent<TextMeshProUGUI> ().text = "Increase Ammo Capacity\r\nCost: 150 R Points";

			Button_Upgrade_IncreaseHealth.gameObject.SetActive (true);
			Button_Upgrade_IncreaseHealth.transform.Find ("Description").GetComponent<TextMeshProUGUI> ().text = "Increase Maximum Health\r\nCost: 150 R Points";

			Button_Upgrade_IncreaseRange.gameObject.SetActive (false);
			Button_Upgrade_IncreaseRange.transform.Find ("Description").GetComponent<TextMeshProUGUI> ().text = "Increase Maximum Range\r\nCost: 150 R Points";
		}
	}

	public void UpgradeSoldier(int upgradeType){

		// With no CurrentSoldier nothing happens and the upgrade buttons stay as they were.
		// upgradeType is passed unchanged to Promote.
		if (CurrentSoldier != null) {
			
			// The gate compares the shown cost, (level + 1) × 50, against the faction's current
			// points, using a strict less-than. For example, a level 1 soldier needs more than 100
			// points. The buttons are hidden afterwards whether or not the promotion happened.
			if ((CurrentSoldier.CurrentLevel + 1) * 50 < CurrentSoldier.CurrentFaction.ResourcePoints) {
				CurrentSoldier.Promote (upgradeType);
			}
		
			Button_Upgrade_IncreaseLoad.gameObject.SetActive (false);	
			Button_Upgrade_IncreaseHealth.gameObject.SetActive (false);
			Button_Upgrade_IncreaseRange.gameObject.SetActive (false);

		}
	
	}

	public void Button_HoldPosition_Up(){
		GetCurrentPlayerFaction().HoldPositionStartTime = 0f;
	}


	/// <summary>
	/// Empty callback for the social reports, so the success flag is ignored.
	/// </summary>
	public void ScoreSent(bool success){}

	/// <summary>
	/// Swaps to the game-over canvas, adds this level's time to the stored total, and then handles
	/// scores by scene name. A scene not listed here gets only the canvas swap and the play-time
	/// update. GameOver is set last, which starts the slow-down in Update.
	/// </summary>
	public void DisplayGameOver()
	{


		Canvas_GameOver.enabled = true;
		Canvas_UI.enabled = false;
		Canvas_UpgradeUI.enabled = false;

		PlayerPrefs.SetFloat ("TotalPlayTime", PlayerPrefs.GetFloat ("TotalPlayTime", 0f) + Time.timeSinceLevelLoad);

		if (GameObject.Find("Score") != null) {
			GameObject.Find ("Score").SetActive (false);
		}

		// Each known scene reports the score to two leaderboards and keeps its own high-score key.
		// GetInt defaults to 0, so a first positive score is always saved. Only the 1VSAI scenes
		// update the win streak.
		if(SceneManager.GetActiveScene ().name == "1VSAI_OpenField"){
		UnityEngine.Social.ReportScore (GetCurrentPlayerFaction().Score, "LEADERBOARD_ID_PLACEHOLDER_1", ScoreSent);
			UnityEngine.Social.ReportScore (GetCurrentPlayerFaction().Score, "LEADERBOARD_ID_PLACEHOLDER_2", ScoreSent);
		GameObject.Find ("FinalScore").GetComponent<TextMeshProUGUI> ().text = "Your Score: " + GetCurrentPlayerFaction().Score;

		if (GetCurrentPlayerFaction().Score > PlayerPrefs.GetInt ("HighScore_1VSAI_OpenField")) {
			PlayerPrefs.SetInt ("HighScore_1VSAI_OpenField", GetCurrentPlayerFaction().Score);
		}
		GameObject.Find ("HighScore").GetComponent<TextMeshProUGUI> ().text = "Your High Score: " + PlayerPrefs.GetInt ("HighScore_1VSAI_OpenField");

				CheckAndReportForWinsInARow ();
		}else if(SceneManager.GetActiveScene ().name == "Endless_OpenField"){
				UnityEngine.Social.ReportScore (GetCurrentPlayerFaction().Score, "LEADERBOARD_ID_PLACEHOLDER_3", ScoreSent);
				UnityEngine.Social.ReportScore (GetCurrentPlayerFaction().Score, "LEADERBOARD_ID_PLACEHOLDER_4", ScoreSent);
				GameObject.Find ("FinalScore").GetComponent<TextMeshProUGUI> ().text = "Your Score: " + GetCurrentPlayerFaction().Score;

				if (GetCurrentPlayerFaction().Score > PlayerPrefs.GetInt ("HighScore_Survival_OpenField")) {
					PlayerPrefs.SetInt ("HighScore_Survival_OpenField", GetCurrentPlayerFaction().Score);
				}
				GameObject.Find ("HighScore").GetComponent<TextMeshProUGUI> ().text = "Your High Score: " + PlayerPrefs.GetInt ("HighScore_Survival_OpenField");

		}else if(SceneManager.GetActiveScene ().name == "1VSAI_Playground"){
				UnityEngine.Social.ReportScore (GetCurrentPlayerFaction().Score, "LEADERBOARD_ID_PLACEHOLDER_1", ScoreSent);
				UnityEngine.Social.ReportScore (GetCurrentPlayerFaction().Score, "LEADERBOARD_ID_PLACEHOLDER_5", ScoreSent);
				GameObject.Find ("FinalScore").GetComponent<TextMeshProUGUI> ().text = "Your Score: " + GetCurrentPlayerFaction().Score;

				if (GetCurrentPlayerFaction().Score > PlayerPrefs.GetInt ("HighScore_1VSAI_Playground")) {
					PlayerPrefs.SetInt ("HighScore_1VSAI_Playground", GetCurrentPlayerFaction().Score);
				}
				GameObject.Find ("HighScore").GetComponent<TextMeshProUGUI> ().text = "Your High Score: " + PlayerPrefs.GetInt ("HighScore_1VSAI_Playground");

				CheckAndReportForWinsInARow ();
		}else if(SceneManager.GetActiveScene ().name == "Endless_Playground"){
				UnityEngine.Social.ReportScore (GetCurrentPlayerFaction().Score, "LEADERBOARD_ID_PLACEHOLDER_3", ScoreSent);
				UnityEngine.Social.ReportScore (GetCurrentPlayerFaction().Score, "LEADERBOARD_ID_PLACEHOLDER_6", ScoreSent);
				GameObject.Find ("FinalScore").GetComponent<TextMeshProUGUI> ().text = "Your Score: " + GetCurrentPlayerFaction().Score;

				if (GetCurrentPlayerFaction().Score > PlayerPrefs.GetInt ("HighScore_Survival_Playground")) {
					PlayerPrefs.SetInt ("HighScore_Survival_Playground", GetCurrentPlayerFaction().Score);
				}
				GameObject.Find ("HighScore").GetComponent<TextMeshProUGUI> ().text = "Your High Score: " + PlayerPrefs.GetInt ("HighScore_Survival_Playground");
		}

		GameOver = true;
	}

	public void CheckAndReportForWinsInARow(){

		// A match counts as a win when the player leader exists, has health above 0 and is not
		// dead. Any other ending resets the streak to 0. The checks against 5 and 10 use at-least,
		// so every later win reports the same achievements again, for example the 6th win reports
		// the 5-win one.
		if (GetCurrentPlayerFaction ().Leader != null && GetCurrentPlayerFaction ().Leader.Health > 0 && !GetCurrentPlayerFaction ().Leader.Dead) {
			PlayerPrefs.SetInt ("SinglePlayerWinsInARow", PlayerPrefs.GetInt ("SinglePlayerWinsInARow", 0) + 1);

			if (PlayerPrefs.GetInt ("SinglePlayerWinsInARow", 0) >= 5) {

				UnityEngine.Social.ReportProgress ("ACHIEVEMENT_ID_PLACEHOLDER_3", 100, ScoreSent);
			}

			if (PlayerPrefs.GetInt ("SinglePlayerWinsInARow", 0) >= 10) {

				UnityEngine.Social.ReportProgress ("ACHIEVEMENT_ID_PLACEHOLDER_4", 100, ScoreSent);
			}

		} else {
			PlayerPrefs.SetInt ("SinglePlayerWinsInARow", 0);
		}
	}

	public void btn_NewGame_Click(){

		// An ad can be shown only when more than 120 seconds have passed since the stored time,
		// and then only half the time. Every other case reloads the scene at once.
		if (Time.time - PlayerPrefs.GetFloat ("TimeSinceLastAdvertisement", 0f) > 120f) {
			if(UnityEngine.Random.value < 0.5f){
				Advertisement.Show();
				PlayerPrefs.SetFloat ("TimeSinceLastAdvertisement", Time.time);
				// The reload is delayed by 5 seconds so the ad can be shown before the scene is
				// replaced. The stored time is updated only on the branch that shows an ad. The
				// game-over slow-down ends here, so those 5 seconds pass at full speed.
				GameOver = false;
				Time.timeScale = 1f;
				Invoke ("LoadCurrentScene", 5f);
			}else{
				LoadCurrentScene();
			}
		}else{
			LoadCurrentScene();
		}
	}

	public void LoadCurrentScene(){
		// Reloads whichever scene is active, which restarts the match through Start.
		SceneManager.LoadScene (SceneManager.GetActiveScene().name);
	}

	public void LoadMenu(){
		SceneManager.LoadScene ("Menu");
	}

	/// <summary>
	/// Faction 1 wins if both factions are flagged as the player. The method returns null when
	/// neither is flagged, and the button handlers call into the result without checking it.
	/// </summary>
	public Faction GetCurrentPlayerFaction(){
		if (Faction1.Player) {
			return Faction1;
		} else {
			if (Faction2.Player) {
			return Faction2;
			} else {
				return null;
			}
		}
	}
}
