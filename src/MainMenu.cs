/*
 * Runs the title screen: it seeds saved score keys, updates a daily play streak, applies the
 * stored music and sound settings, may show an ad, and then reveals the menu buttons on a timed
 * schedule in Update. The Display methods switch which of four panels is visible, and the
 * StartGame methods load the chosen scene. When a username is saved, Start schedules
 * LoginGooglePlay two seconds later, and a successful login runs SuccessfulLogin, which stores the
 * name and reports achievements whose counters have crossed their thresholds. All persistent
 * state, including the Music and Sound flags shared with the toggles, lives in PlayerPrefs.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Holds 0 until Update triggers the background expansion, then the timeSinceLevelLoad at which
    /// it did, so the animator bool is set once per scene load.
    /// </summary>
    public float MainMenuExpanded;
    public GameObject MainMenuBackground;
    public GameObject MainMenuPanel;
    public Button ToggleMusic;
    public Button ToggleSound;
    public Button Login;
    public Button SinglePlayer;
    public Button Multiplayer;
    public Button Button_Login;

    public GameObject SinglePlayerMenuPanel;
    public Button SinglePlayerBack;
    public Button SinglePlayerSurvival;
    public Button SinglePlayerVSAI;

    public GameObject SurvivalMaps;
    public GameObject VSAIMaps;

    public TextMeshProUGUI Text_Survival_OpenField_Highscore;
    public TextMeshProUGUI Text_Survival_Playground_Highscore;
    public TextMeshProUGUI Text_1VSAI_OpenField_Highscore;
    public TextMeshProUGUI Text_1VSAI_Playground_Highscore;
    
    public Button LeaderBoardsButton;
    public Button AchievementsButton;
    public TextMeshProUGUI Text_Username;

    // Start is called before the first frame update
    void Start()
    {
        // Hidden so Update can reveal them on its schedule: the toggles after 2 seconds, single
        // player after 4, multiplayer after 4.5.
        ToggleMusic.gameObject.SetActive(false);
        ToggleSound.gameObject.SetActive(false);
        Login.gameObject.SetActive(false);
        SinglePlayer.gameObject.SetActive(false);
        Multiplayer.gameObject.SetActive(false);

        MainMenuExpanded = 0;
        MainMenuPanel.SetActive(true);
        SinglePlayerMenuPanel.SetActive(false);

        // Each key is created with 0 only if absent, so existing scores survive.
        if (!PlayerPrefs.HasKey("HighScore_Survival"))
        {
            PlayerPrefs.SetInt("HighScore_Survival", 0);
        }
        if (!PlayerPrefs.HasKey("HighScore_Survival_OpenField"))
        {
            PlayerPrefs.SetInt("HighScore_Survival_OpenField", 0);
        }
        if (!PlayerPrefs.HasKey("HighScore_Survival_Playground"))
        {
            PlayerPrefs.SetInt("HighScore_Survival_Playground", 0);
        }

        if (!PlayerPrefs.HasKey("HighScore_1VSAI"))
        {
            PlayerPrefs.SetInt("HighScore_1VSAI", 0);
        }
        if (!PlayerPrefs.HasKey("HighScore_1VSAI_OpenField"))
        {
            PlayerPrefs.SetInt("HighScore_1VSAI_OpenField", 0);
        }
        if (!PlayerPrefs.HasKey("HighScore_1VSAI_Playground"))
        {
            PlayerPrefs.SetInt("HighScore_1VSAI_Playground", 0);
        }
        if (!PlayerPrefs.HasKey("HighScore_GamesPlayed"))
        {
            PlayerPrefs.SetInt("HighScore_GamesPlayed", 0);
        }

        //Retention Achievements
        int LastDayPlayed = PlayerPrefs.GetInt("LastDayPlayed", DateTime.Now.DayOfYear);
        // LastDayPlayed was read with today as its default, so on a first launch the gap below is
        // 0 and the streak keeps its seeded 1.
        if (!PlayerPrefs.HasKey("LastDayPlayed"))
        {
            PlayerPrefs.SetInt("LastDayPlayed", LastDayPlayed);
        }
        
        if (!PlayerPrefs.HasKey("DaysPlayedInARow"))
        {
            PlayerPrefs.SetInt("DaysPlayedInARow", 1);
        }
        // The streak comes from the day-of-year gap: last played on day 100 and opened on day 101
        // gives 1, so the count grows by one; opened on day 103 gives 3, so it drops to 0; opened
        // again on day 100 gives 0 and leaves it unchanged, so several launches in one day count
        // once.
        if (DateTime.Now.DayOfYear - LastDayPlayed == 1)
        { //if player played the last 2 days in a row
            PlayerPrefs.SetInt("DaysPlayedInARow", PlayerPrefs.GetInt("DaysPlayedInARow") + 1);
        }
        else if (DateTime.Now.DayOfYear - LastDayPlayed > 1)
        { //if player didnt play yesterday
            PlayerPrefs.SetInt("DaysPlayedInARow", 0);
        }
        PlayerPrefs.SetInt("LastDayPlayed", DateTime.Now.DayOfYear);

        // These reports repeat on every launch while the streak meets the threshold, and a streak
        // of 7 or more reports both.
        if (PlayerPrefs.GetInt("DaysPlayedInARow") >= 2)
        { //Come Back
            Social.ReportProgress("ACHIEVEMENT_ID_COME_BACK", 100.0, ProgressSent);
        }
        if (PlayerPrefs.GetInt("DaysPlayedInARow") >= 7)
        { //Seasoned Commander if played 7 days in a row
            Social.ReportProgress("ACHIEVEMENT_ID_SEASONED_COMMANDER", 100.0, ProgressSent);
        }

        Analytics.CustomEvent("Entered Menu" + SceneManager.GetActiveScene().name);

        //play music depending on user choice
        GameObject.FindGameObjectWithTag("music").GetComponent<AudioSource>().mute = PlayerPrefs.GetInt("Music",1) == 0;
        // Every AudioSource not tagged music follows the Sound flag, which like Music counts as on
        // (1) when never set.
        foreach (AudioSource a in FindObjectsOfType<AudioSource>())
        {
            if (a.gameObject.tag != "music")
                a.mute = PlayerPrefs.GetInt("Sound",1) == 0;
        }

        // The threshold is a random 120 to 240 seconds, so an ad shows only when Time.time is at
        // least that far past the stored time; storing the current time restarts the wait.
        if (Time.time - PlayerPrefs.GetFloat("TimeSinceLastAdvertisement") > (2*60) + UnityEngine.Random.value * (2*60))
        {
            Text_Username.color = Color.yellow;
            Advertisement.Show();
            PlayerPrefs.SetFloat("TimeSinceLastAdvertisement", Time.time);
        }

        Time.timeScale = 1;

        // A saved username means an earlier login, so the login is retried after 2 seconds instead
        // of showing the Login button.
        Text_Username.text = string.Empty;
        
       if (PlayerPrefs.GetString("Username") != string.Empty)
        {
            Invoke("LoginGooglePlay", 2);
            Text_Username.gameObject.SetActive(true);
        }
        else
            Login.gameObject.SetActive(true);

        // Called by name after the same two-second delay; it adds one QualityAdaption component to
        // this object.
        Invoke("LaunchQualityControl", 2.0f);
    }

    public void LaunchQualityControl()
    {
        gameObject.AddComponent<QualityAdaption>();
    }

    // Update is called once per frame
    void Update()
    {
        Time.timeScale = 1;

        // After 2 seconds the expand bool is set; storing the nonzero time in MainMenuExpanded
        // keeps this branch from running again.
        if (MainMenuExpanded==0 && Time.timeSinceLevelLoad>2)
        {
            MainMenuExpanded = Time.timeSinceLevelLoad;
            MainMenuBackground.GetComponent<Animator>().SetBool("expand", true);
        }
        // The reveal checks run only in the first 6 seconds, after which every threshold has
        // passed.
        if (Time.timeSinceLevelLoad < 6)
        {
            if (Time.timeSinceLevelLoad > 2)
            {
                ToggleMusic.gameObject.SetActive(true);
                ToggleSound.gameObject.SetActive(true);
            }
            if (Time.timeSinceLevelLoad > 4)
            {
                //show singleplayer button after 4s
                SinglePlayer.gameObject.SetActive(true);
            }
            if (Time.timeSinceLevelLoad > 4.5f)
            {
                //show multiplayer button after 4.5s
                Multiplayer.gameObject.SetActive(true);
            }
        }

        // Every 30th frame the buttons are refreshed from PlayerPrefs, which picks up a login or a
        // toggle.
        if (Time.frameCount % 30 == 0)
        {

            if (PlayerPrefs.GetString("Username") != string.Empty)
            {
                LeaderBoardsButton.gameObject.SetActive(true);
                AchievementsButton.gameObject.SetActive(true);
            }


            // Icons are black when a setting is on and red when off; the music button tints one
            // child Image and the sound button two, so those children must exist.
            if (PlayerPrefs.GetInt("Music",1) == 1)
            {
                ToggleMusic.gameObject.transform.GetChild(0).GetComponent<Image>().color = Color.black;
            }
            else
            {
                ToggleMusic.gameObject.transform.GetChild(0).GetComponent<Image>().color = Color.red;
            }

            if (PlayerPrefs.GetInt("Sound",1) == 1)
            {
                ToggleSound.gameObject.transform.GetChild(0).GetComponent<Image>().color = Color.black;
                ToggleSound.gameObject.transform.GetChild(1).GetComponent<Image>().color = Color.black;
            }
            else
            {
                ToggleSound.gameObject.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                ToggleSound.gameObject.transform.GetChild(1).GetComponent<Image>().color = Color.red;
            }

        }
    }

    /// <summary>
    /// Each Display method activates exactly one of the four panels and deactivates the other
    /// three.
    /// </summary>
    public void DisplayMainMenu()
    {
        MainMenuPanel.SetActive(true);
        SinglePlayerMenuPanel.SetActive(false);
        SurvivalMaps.SetActive(false);
        VSAIMaps.SetActive(false);

        Debug.Log("PlayerPrefs.GetInt(\"EnemySoldiersKilled\", 0):" + PlayerPrefs.GetInt("EnemySoldiersKilled", 0));
        Debug.Log("PlayerPrefs.GetInt(\"BuildingsBuilt\", 0):" + PlayerPrefs.GetInt("BuildingsBuilt", 0));
        Debug.Log("PlayerPrefs.GetInt(\"BuildingsDestroyed\", 0):" + PlayerPrefs.GetInt("BuildingsDestroyed", 0));
    }

    public void DisplaySinglePlayerMenu()
    {
        MainMenuPanel.SetActive(false);
        SinglePlayerMenuPanel.SetActive(true);
        SurvivalMaps.SetActive(false);
        VSAIMaps.SetActive(false);
    }

    public void DisplaySurvivalMaps()
    {
        // A stored score of 0 counts as never played, so its label is hidden; any other value
        // shows as "Highscore: " and the number.
        if (PlayerPrefs.GetInt("HighScore_Survival_OpenField", 0) == 0)
            Text_Survival_OpenField_Highscore.gameObject.SetActive(false);
        else
        {
            Text_Survival_OpenField_Highscore.gameObject.SetActive(true);
            Text_Survival_OpenField_Highscore.text = "Highscore: " + PlayerPrefs.GetInt("HighScore_Survival_OpenField");
        }

        if (PlayerPrefs.GetInt("HighScore_Survival_Playground", 0) == 0)
            Text_Survival_Playground_Highscore.gameObject.SetActive(false);
        else
        {
            Text_Survival_Playground_Highscore.gameObject.SetActive(true);
            Text_Survival_Playground_Highscore.text = "Highscore: " + PlayerPrefs.GetInt("HighScore_Survival_Playground");
        }

        MainMenuPanel.SetActive(false);
        SinglePlayerMenuPanel.SetActive(false);
        SurvivalMaps.SetActive(true);
        VSAIMaps.SetActive(false);
    }

    public void Display1VSAIMaps()
    {
        if (PlayerPrefs.GetInt("HighScore_1VSAI_OpenField", 0) == 0)
            Text_1VSAI_OpenField_Highscore.gameObject.SetActive(false);
        else
        {
            Text_1VSAI_OpenField_Highscore.gameObject.SetActive(true);
            Text_1VSAI_OpenField_Highscore.text = "Highscore: " + PlayerPrefs.GetInt("HighScore_1VSAI_OpenField");
        }

        if (PlayerPrefs.GetInt("HighScore_1VSAI_Playground", 0) == 0)
            Text_1VSAI_Playground_Highscore.gameObject.SetActive(false);
        else
        {
            Text_1VSAI_Playground_Highscore.gameObject.SetActive(true);
            Text_1VSAI_Playground_Highscore.text = "Highscore: " + PlayerPrefs.GetInt("HighScore_1VSAI_Playground");
        }

        MainMenuPanel.SetActive(false);
        SinglePlayerMenuPanel.SetActive(false);
        SurvivalMaps.SetActive(false);
        VSAIMaps.SetActive(true);
    }

    /// <summary>
    /// Callback given to every ReportProgress call here; it ignores the result.
    /// </summary>
    public void ProgressSent(bool result)
    {
    }

    public void showLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    public void showAchievements()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Called by name through Invoke. An authenticated user goes straight to SuccessfulLogin;
    /// otherwise Authenticate runs asynchronously and SuccessfulLogin runs only from its success
    /// callback, with an analytics event for each outcome.
    /// </summary>
    public void LoginGooglePlay()
    {
            if (!Social.localUser.authenticated)
            {
                // Login
                Social.localUser.Authenticate((bool success) => {

                    if (success)
                    {
                        Analytics.CustomEvent("SuccessfulLogin");
                        SuccessfulLogin();
                    }
                    else
                        Analytics.CustomEvent("FailedLogin");
                });
            }
            else
            {
                SuccessfulLogin();
            }
    }


    public void SuccessfulLogin()
    {
        // GameObject.Find returns only active objects, so an already hidden Login object is
        // skipped.
        if (GameObject.Find("Login") != null)
            GameObject.Find("Login").SetActive(false);

        Debug.Log("Authentication successful");

        PlayerPrefs.SetInt("GooglePlayActive", 1);
        // The saved name makes later launches retry the login and makes Update show the
        // leaderboard and achievement buttons.
        PlayerPrefs.SetString("Username",Social.localUser.userName);
        

        string userInfo = Social.localUser.userName +
            " | \nUser ID: " + Social.localUser.id;
        Debug.Log(userInfo);
        Button_Login.gameObject.SetActive(false);
        Text_Username.gameObject.SetActive(true);

        Text_Username.text = "Hi " + Social.localUser.userName + "!";
        LeaderBoardsButton.gameObject.SetActive(true);
        AchievementsButton.gameObject.SetActive(true);

        //Achievements
        //kills
        if (PlayerPrefs.GetInt("SnowVeteran1Sent", 0) == 0 && PlayerPrefs.GetInt("EnemySoldiersKilled", 0)>=50)
        {
            // Each achievement pairs a Sent flag with a counter threshold: kills at 50 and 200,
            // buildings built at 20 and 100, destroyed at 100 and 250. The flag stops repeat
            // reports, so with 60 kills only the first veteran report goes out, and the second
            // waits for 200.
            Social.ReportProgress("ACHIEVEMENT_ID_SNOW_VETERAN_1", 100.0, ProgressSent);
            PlayerPrefs.SetInt("SnowVeteran1Sent", 1);
        }
        if (PlayerPrefs.GetInt("SnowVeteran2Sent", 0) == 0 && PlayerPrefs.GetInt("EnemySoldiersKilled", 0) >= 200)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_SNOW_VETERAN_2", 100.0, ProgressSent);
            PlayerPrefs.SetInt("SnowVeteran2Sent", 1);
        }

        //Builder Achievements
        if (PlayerPrefs.GetInt("Builder1Sent", 0) == 0 && PlayerPrefs.GetInt("BuildingsBuilt", 0) >= 20)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_BUILDER_1", 100.0, ProgressSent);
            PlayerPrefs.SetInt("Builder1Sent", 1);
        }
        if (PlayerPrefs.GetInt("Builder2Sent", 0) == 0 && PlayerPrefs.GetInt("BuildingsBuilt", 0) >= 100)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_BUILDER_2", 100.0, ProgressSent);
            PlayerPrefs.SetInt("Builder2Sent", 1);
        }

        //Demolition Achievements
        if (PlayerPrefs.GetInt("Demolition1Sent", 0) == 0 && PlayerPrefs.GetInt("BuildingsDestroyed", 0) >= 100)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_DEMOLITION_1", 100.0, ProgressSent);
            PlayerPrefs.SetInt("Demolition1Sent", 1);
        }
        if (PlayerPrefs.GetInt("Demolition2Sent", 0) == 0 && PlayerPrefs.GetInt("BuildingsDestroyed", 0) >= 250)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_DEMOLITION_2", 100.0, ProgressSent);
            PlayerPrefs.SetInt("Demolition2Sent", 1);
        }
        
    }

    public void StartGame_TutorialMode()
    {
        SceneManager.LoadScene("Tutorial");
    }

    /// <summary>
    /// Index 0 loads the open field scene and 1 the playground; any other value loads nothing, as
    /// in StartGame_1VSAI.
    /// </summary>
    public void StartGame_SurvivalMode(int mapIndex)
    {
        if (mapIndex == 0)
            SceneManager.LoadScene("Endless_OpenField");
        else if (mapIndex == 1)
            SceneManager.LoadScene("Endless_Playground");
    }

    public void StartGame_1VSAI(int mapIndex)
    {
        if (mapIndex == 0)
            SceneManager.LoadScene("1VSAI_OpenField");
        else if (mapIndex == 1)
            SceneManager.LoadScene("1VSAI_Playground");
    }

    /// <summary>
    /// The flag counts as on when never set, so the first toggle turns music off; only the object
    /// tagged music is muted.
    /// </summary>
    public void Toggle_Music()
    {
        if (PlayerPrefs.GetInt("Music",1) == 1)
            PlayerPrefs.SetInt("Music", 0);
        else
            PlayerPrefs.SetInt("Music", 1);

        GameObject.FindGameObjectWithTag("music").GetComponent<AudioSource>().mute = PlayerPrefs.GetInt("Music") == 0;

    }
    /// <summary>
    /// Flips Sound the same way and reapplies it to every AudioSource not tagged music.
    /// </summary>
    public void Toggle_Sound()
    {
        if (PlayerPrefs.GetInt("Sound",1) == 1)
            PlayerPrefs.SetInt("Sound", 0);
        else
            PlayerPrefs.SetInt("Sound", 1);

        foreach (AudioSource a in FindObjectsOfType<AudioSource>())
        {
            if(a.gameObject.tag != "music")
                a.mute = PlayerPrefs.GetInt("Sound") == 0;
        }
    }
}
