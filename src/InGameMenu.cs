/*
 * Drives the in-game menu. It shows or hides the Buttons child, and surrenders by setting the
 * current player's leader Health to 0. It flips the Sound and Music flags in PlayerPrefs and mutes
 * audio sources to match. While the menu is open it recolors the two button icons to show those
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameMenu : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		// The icons refresh only on every 30th frame, so a changed setting can take up to 29
		// frames to show.
		if (Time.frameCount % 30 != 0) {
			return;
		}

		if (transform.Find ("Buttons").gameObject.activeInHierarchy) {

			// A missing key defaults to 1 (on). Black icons mean on and red means off.
			if (PlayerPrefs.GetInt ("Music", 1) == 1) {
				GameObject.Find("Button_Music").transform.GetChild(0).GetComponent<Image>().color = Color.black;
			}
			else {
				GameObject.Find("Button_Music").transform.GetChild(0).GetComponent<Image>().color = Color.red;
			}

			if (PlayerPrefs.GetInt ("Sound", 1) == 1) {
				GameObject.Find("Button_Sound").transform.GetChild(0).GetComponent<Image>().color = Color.black;
				GameObject.Find("Button_Sound").transform.GetChild(1).GetComponent<Image>().color = Color.black;
			}
			else {
				GameObject.Find("Button_Sound").transform.GetChild(0).GetComponent<Image>().color = Color.red;
				GameObject.Find("Button_Sound").transform.GetChild(1).GetComponent<Image>().color = Color.red;
			}
		}
	}

	public void ToggleMenu() {
		bool isOpen = transform.Find ("Buttons").gameObject.activeInHierarchy;
		transform.Find ("Buttons").gameObject.SetActive (!isOpen);
	}

	public void Surrender() {
		FindObjectOfType<GameManager> ().GetCurrentPlayerFaction ().Leader.Health = 0;
	}

	public void ToggleSound() {
		if (PlayerPrefs.GetInt ("Sound", 1) == 1) {
			PlayerPrefs.SetInt ("Sound", 0);
		} else {
			PlayerPrefs.SetInt ("Sound", 1);
		}

		// The new setting goes to every AudioSource except those tagged music, whose muting
		// ToggleMusic handles.
		foreach (AudioSource a in FindObjectsOfType<AudioSource>()) {
			if (a.gameObject.tag != "music")
				a.mute = PlayerPrefs.GetInt ("Sound") == 0;
		}
	}

	public void ToggleMusic() {
		if (PlayerPrefs.GetInt ("Music", 1) == 1) {
			PlayerPrefs.SetInt ("Music", 0);
		} else {
			PlayerPrefs.SetInt ("Music", 1);
		}

		// Only the single object this lookup returns for the music tag is muted or unmuted.
		GameObject.FindGameObjectWithTag ("music").GetComponent<AudioSource> ().mute = PlayerPrefs.GetInt ("Music") == 0;
	}

}
