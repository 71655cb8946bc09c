using UnityEngine;

public class Splash : MonoBehaviour {


	// Use this for initialization
	void Start () {

       GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

       // Activate the Google Play Games platform
       GooglePlayGames.PlayGamesPlatform.Activate();
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;


        // Resets the stored ad timer on every launch.
        PlayerPrefs.SetFloat("TimeSinceLastAdvertisement", 0);


    }

    // Update is called once per frame
    void Update () {

		// Time.time counts from app start, so the menu loads about three seconds after launch.
		if (Time.time > 3f) {

			UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");

		}
	
	}
}
