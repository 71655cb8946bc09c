// Starts the game at a scene (Splash unless named; a second argument seeds Random so a run can be repeated) and plays
// the commands read from standard input, one a line:
//   wait SECONDS | fps N | send OBJECT METHOD [ARG] | key KEYCODE | click X Y | show OBJECT     (# comments, blank lines
//   skipped; show's OBJECT is the rest of the line)
using System;
using System.Globalization;
using ProBuilder2.Common;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the registered scenes, optionally seeds the random generator, loads one scene, then
/// treats each non-blank, non-comment input line as a command. Each command is echoed and
/// dispatched in Run; malformed input prints an error line and the loop moves on to the next
/// command. Key and click press their input and then run one engine frame so scripts can see the
/// press. Show prints one line about an object, found even when it is inactive.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		if (args.Length > 1)
		{
			// Seeded before loading, so random draws made while the scene is built and run follow
			// the seed too.
			UnityEngine.Random.InitState(int.Parse(args[1]));
		}
		SceneManager.LoadNow(args.Length > 0 ? args[0] : "Splash");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so runs of spaces collapse: "  click  10 20 " becomes
			// click, 10, 20.
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + string.Join(" ", w));
			// Only errors from bad input are caught: a missing word ("wait" alone) gives
			// IndexOutOfRangeException, a non-number FormatException, an unknown key name
			// ArgumentException; anything else propagates out of Main.
			try
			{
				Run(w);
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	static void Run(string[] w)
	{
		switch (w[0])
		{
			case "wait":
				Engine.Run(Number(w[1]));
				break;
			case "send":
				GameObject target = GameObject.Find(w[1]);
				if (target == null)
				{
					Console.WriteLine("error: no active object " + w[1]);
				}
				else if (w.Length > 3)
				{
					// Only the fourth word is passed on, converted by Argument; any further words
					// are ignored.
					target.SendMessage(w[2], Argument(w[3]));
				}
				else
				{
					target.SendMessage(w[2]);
				}
				break;
			case "fps":
				// Clamped to at least 1, so "fps 0" or "fps -5" give 1; "fps 30.5" fails int.Parse
				// with FormatException.
				Engine.FrameRate = Math.Max(1, int.Parse(w[1]));
				break;
			case "key":
				// Key names match case-insensitively ("leftarrow" works); the frame that follows
				// is where Update code sees the press.
				Input.PressKey(Enum.Parse<KeyCode>(w[1], true));
				Engine.Frame();
				break;
			case "click":
				Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
				Input.PressMouse(0);
				Engine.Frame();
				break;
			case "show":
				// The object name is the rest of the line rejoined with single spaces, so "show
				// Sphere  Bottom" looks up "Sphere Bottom".
				Show(string.Join(" ", w, 1, w.Length - 1));
				break;
			default:
				Console.WriteLine("error: unknown command " + w[0]);
				break;
		}
	}

	// The object's state: active, position, texts on it and its children, and what a Canvas, Button (its icons' colours),
	// AudioSource, Camera, QualityAdaption (the quality level), ProBuilder plane (its blue faces), Faction or soldier adds.
	static void Show(string name)
	{
		GameObject go = FindAny(name);
		if (go == null)
		{
			Console.WriteLine(name + ": not found");
			return;
		}
		string s = name + ": " + (go.activeInHierarchy ? "active" : "inactive") + " at " + go.transform.position;
		foreach (TMP_Text t in go.GetComponentsInChildren<TMP_Text>())
		{
			s += t.text != "" ? " | " + t.text.Replace("\r\n", " ").Replace("\n", " ") : "";
		}
		foreach (TextMesh t in go.GetComponentsInChildren<TextMesh>())
		{
			s += t.text != "" ? " | " + t.text : "";
		}
		if (go.GetComponent<Canvas>() != null)
		{
			s += go.GetComponent<Canvas>().enabled ? ", shown" : ", hidden";
		}
		if (go.GetComponent<Button>() != null)
		{
			s += go.GetComponent<Button>().interactable ? ", interactable" : ", greyed";
			foreach (Transform icon in go.transform)
			{
				s += icon.name.StartsWith("Icon") ? ", " + icon.name + " " + icon.GetComponent<Image>().color : "";
			}
		}
		if (go.GetComponent<AudioSource>() != null)
		{
			s += go.GetComponent<AudioSource>().mute ? ", muted" : ", sounding";
		}
		if (go.GetComponent<Camera>() != null)
		{
			s += ", field of view " + go.GetComponent<Camera>().fieldOfView;
		}
		if (go.GetComponent<QualityAdaption>() != null)
		{
			s += ", quality level " + QualitySettings.GetQualityLevel();
		}
		pb_Object plane = go.GetComponent<pb_Object>();
		if (plane != null)
		{
			int blue = 0;
			string where = "";
			foreach (pb_Face face in plane.faces)
			{
				// A face counts as blue by its first distinct vertex's colour alone, compared
				// exactly to Color.blue.
				if (plane.colors[face.distinctIndices[0]] == Color.blue)
				{
					Vector3 centre = Vector3.zero;
					foreach (int i in face.distinctIndices)
					{
						// The centre is the mean of the face's distinct vertices in local space:
						// corners (0,0,0), (2,0,0), (0,0,2), (2,0,2) each add a quarter, giving
						// (1,0,1), which TransformPoint then takes to world space.
						centre += plane.vertices[i] / face.distinctIndices.Length;
					}
					blue++;
					where += " " + plane.transform.TransformPoint(centre);
				}
			}
			s += ", " + blue + " of " + plane.faces.Length + " faces blue" + (blue > 0 ? ", at" + where : "");
		}
		Faction f = go.GetComponent<Faction>();
		if (f != null)
		{
			s += ", points " + Mathf.FloorToInt(f.ResourcePoints) + ", soldiers " + f.AllInPlaySoldiers.Count + " / " + f.MaxSoldiers
				+ ", marching " + f.MarchingSoldiers.Count + ", forts " + f.AllBuiltSnowfortCount + ", snowmen " + f.AllBuiltSnowmenCount
				+ ", score " + f.Score + (f.Leader != null ? ", leader at " + f.Leader.transform.position : ", no leader");
			foreach (Soldier w in f.DraftedSoldiers)
			{
				s += ", waiting " + w.GetType().Name + " health " + w.Health + "/" + w.MaxHealth + " at " + w.transform.position;
			}
		}
		TutorialGameManager tutorial = go.GetComponent<TutorialGameManager>();
		if (tutorial != null)
		{
			s += ", tutorial step " + tutorial.CurrentStep;
		}
		// For an info button, the soldier reported is the one it shows; its position is added
		// because it lives on another object.
		Soldier soldier = go.GetComponent<SoldierInfoButton>() != null ? go.GetComponent<SoldierInfoButton>().CurrentSoldier : go.GetComponent<Soldier>();
		if (soldier != null)
		{
			s += ", " + soldier.GetType().Name + " health " + soldier.Health + "/" + soldier.MaxHealth + " load " + soldier.CurrentLoad + "/" + soldier.MaxLoad
				+ " level " + soldier.CurrentLevel + " experience " + soldier.Experience + (soldier.ReadyToLevel ? " ready to level" : "")
				+ (soldier.gameObject != go ? " at " + soldier.transform.position : "");
		}
		Console.WriteLine(s);
	}

	// GameObject.Find sees active objects only; this also looks under them for inactive ones.
	static GameObject FindAny(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null)
		{
			return go;
		}
		// Fallback: every Transform that FindObjectsOfType returns is searched with its whole
		// subtree, inactive children included, and the first name match in that order wins.
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			foreach (Transform c in t.GetComponentsInChildren<Transform>(true))
			{
				if (c.name == name)
				{
					return c.gameObject;
				}
			}
		}
		return null;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static object Argument(string s)
	{
		// Integers are tried before floats, so "3" is sent as int 3, "3.5" as float 3.5, and
		// "left" stays a string.
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
		{
			return i;
		}
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
		{
			return f;
		}
		return s;
	}
}
