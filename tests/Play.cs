/*
 * Gives every test a fresh, repeatable start, because the engine, PlayerPrefs, time scale and
 * social platform are static and the assembly attribute runs tests one at a time. The constructor
 * points PlayerPrefs at a temp file and wipes it, unsets the sign-in user and resets the engine
 * before any scene loads. Subclasses then drive scenes only through Load and Run.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does, from a clean engine, clean PlayerPrefs and no signed-in player.
public abstract class Play
{
	protected Play()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "snowball-tests-playerprefs.txt"));
		Environment.SetEnvironmentVariable("SOCIAL_USER", null);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Social.Active = new Local();
		Social.Reported.Clear();
		// A fixed seed makes the random draws of each test repeat from run to run.
		UnityEngine.Random.InitState(7);
		Time.timeScale = 1;
		Scenes.Register();
	}

	protected static void Load(string scene)
	{
		SceneManager.LoadNow(scene);
	}

	protected static void Run(float seconds)
	{
		Engine.Run(seconds);
	}

	protected static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static string Text(string name)
	{
		return GameObject.Find(name).GetComponentInChildren<TMP_Text>().text;
	}
}
