/*
 * Drives one soldier's UI button. Setup and UpdateStats both pick a portrait sprite by the
 * soldier's subtype and mark the button Ready. UpdateStats also redraws the health, snowball and
 * rank icons, and lets the button be clicked only while the soldier is ready to level.
 * DisplayLevelUpInterface passes the soldier to the GameManager object found by name. Once Ready
 * is set, Update destroys the button when the soldier reference reads as null.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SoldierInfoButton : MonoBehaviour {

	public Soldier CurrentSoldier;
	public Image Image_Soldier;

	public Sprite sprite_Hurler;
	public Sprite sprite_Builder;
	public Sprite sprite_Defender;
	public Sprite sprite_SnowfortBuilder;

	public Sprite sprite_Rank1;
	public Sprite sprite_Rank2;
	public Sprite sprite_Rank3;

	public List<Image> Image_Ranks;
	public List<Image> Image_Hearts;
	public List<Image> Image_Snowballs;

	/// <summary>
	/// Stays false until Setup or UpdateStats runs, so Update leaves alone a button whose soldier
	/// has not been assigned yet.
	/// </summary>
	public bool Ready = false;
	public float BlinkTime = -1f;

	public void Setup(Soldier incomingSoldier) {

		CurrentSoldier = incomingSoldier;

		if (CurrentSoldier is Hurler) {

			Image_Soldier.sprite = sprite_Hurler;

		} else if (CurrentSoldier is Builder) {

			Image_Soldier.sprite = sprite_Builder;}

		else if (CurrentSoldier is Defender) {

			Image_Soldier.sprite = sprite_Defender;}

        else if (CurrentSoldier is SnowfortSoldier)
        {

        Image_Soldier.sprite = sprite_SnowfortBuilder;}


		Ready = true;
	
	}

	public void UpdateStats(Soldier mySoldier) {

		CurrentSoldier = mySoldier;

		Ready = true;

		if (CurrentSoldier is Hurler) {

			Image_Soldier.sprite = sprite_Hurler;

		} else if (CurrentSoldier is Builder) {

			Image_Soldier.sprite = sprite_Builder;}

		else if (CurrentSoldier is Defender) {

			Image_Soldier.sprite = sprite_Defender;}

        else if (CurrentSoldier is SnowfortSoldier)
        {

            Image_Soldier.sprite = sprite_SnowfortBuilder;
        }

        GetComponent<Button>().interactable = CurrentSoldier.ReadyToLevel;

		// A slot below MaxHealth is shown: red while it is below Health, black otherwise. Slots
		// past MaxHealth are hidden. Example: with MaxHealth 3, Health 2 and five images, the
		// slots are red, red, black, hidden, hidden.
		for(int a = 0; a < Image_Hearts.Count; a++) {

			if (a < CurrentSoldier.MaxHealth) {

				Image_Hearts[a].enabled = true;

				if (a < CurrentSoldier.Health) {

					Image_Hearts[a].color = Color.red;

				} else {

					Image_Hearts[a].color = Color.black;}

			} else {

				Image_Hearts[a].enabled = false;

			}


		}

		// Snowballs follow the same scheme, white below CurrentLoad and black up to MaxLoad.
		for(int a = 0; a < Image_Snowballs.Count; a++) {

			if (a < CurrentSoldier.MaxLoad) {

				Image_Snowballs[a].enabled = true;

				if (a < CurrentSoldier.CurrentLoad) {

					Image_Snowballs[a].color = Color.white;

				} else {

					Image_Snowballs[a].color = Color.black;}

			} else {

				Image_Snowballs[a].enabled = false;

			}


		}

		for(int a = 0; a < Image_Ranks.Count; a++) {

			Image_Ranks[a].enabled = (a == CurrentSoldier.CurrentLevel);

			// When the soldier can level, only the next rank icon shows, and it blinks. It is
			// hidden while 0.5 to 1 second has passed since BlinkTime, then the cycle restarts.
			// Example: with BlinkTime 10, it shows at 10.3, hides at 10.7 and resets at 11.1.
			if (CurrentSoldier.ReadyToLevel) {

				Image_Ranks[a].enabled = (a == CurrentSoldier.CurrentLevel +1);

				if (BlinkTime == -1f) {
					
					BlinkTime = Time.time;
				}

				if (Time.time - BlinkTime > 1f) {

					BlinkTime = Time.time;

				} else if (Time.time - BlinkTime > 0.5f) {

					Image_Ranks[CurrentSoldier.CurrentLevel +1].enabled = false;}




			} else {

				// The reset to -1 lets the next level-up start a fresh blink cycle.
				BlinkTime = -1f;}
		}
	}
		
	// Update is called once per frame
	public void Update () {

		if (Ready && CurrentSoldier == null) {

			Destroy(this.gameObject);}

	}

	public void DisplayLevelUpInterface() {

		GameObject.Find("GameManager").GetComponent<GameManager>().DisplayLevelUpInterface(CurrentSoldier);

	}


}
