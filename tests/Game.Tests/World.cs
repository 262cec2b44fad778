using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One fresh game per test: a new persistentDataPath, a fixed seed, the game's static state as at
/// the first start, then the host's boot.
/// </summary>
public sealed class World : IDisposable
{
	static List<(FieldInfo f, object v)> initial;
	public readonly string DataPath;

	public World(bool boot = true, string urlMap = "", string dataPath = null)
	{
		DataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
		RestoreStatics();
		if (boot) Program.Boot(DataPath, 7, urlMap);
	}

	/// <summary>A fresh game whose GAME_PARAMETERS table (read from the save folder first) has these switches on.</summary>
	public static World WithParameters(params string[] switchesOn)
	{
		var w = new World(boot: false);
		w.Table("GAME_PARAMETERS.txt", t => switchesOn.Aggregate(t, (table, s) => table.Replace(s + "\tFalse", s + "\tTrue")));
		Program.Boot(w.DataPath, 7);
		return w;
	}

	/// <summary>A game saved by earlier sessions: a first launch saves, edit changes that save, then the game starts on it.</summary>
	public static World Saved(Action<JsonObject> edit)
	{
		string path;
		using (var first = new World())
		{
			PastPolicy();
			path = first.DataPath;
		}
		var save = JsonNode.Parse(PlayerPrefs.GetString("PrefsV1")).AsObject();   // the device's saved prefs
		save["dailyReward"] = DateTime.Now.ToString();             // today's daily reward taken: the menu opens the map
		edit(save);
		PlayerPrefs.SetString("PrefsV1", save.ToJsonString());
		var w = new World(dataPath: path);
		Step("wait 5");
		return w;
	}

	/// <summary>One star won on each of these tracks, which were opened.</summary>
	public static Action<JsonObject> Stars(int firstTrack, int lastTrack, Action<JsonObject> more = null)
	{
		return save =>
		{
			for (int i = firstTrack; i <= lastTrack; i++)
			{
				save["star"][i * 3] = 1;
				save["trackUnlocked"][i] = 1;
			}
			more?.Invoke(save);
		};
	}

	/// <summary>Starts the host again on the same saves, as a new launch of the app.</summary>
	public void Restart(string urlMap = "")
	{
		Engine.Shutdown();
		RestoreStatics();
		Program.Boot(DataPath, 7, urlMap);
	}

	public static void Step(params string[] steps)
	{
		foreach (var s in steps) Steps.Run(s);
	}

	public static object Show(string path) { return Steps.Show(path); }

	/// <summary>Back on the first run's privacy policy, then the loader brings up the main menu.</summary>
	public static void PastPolicy()
	{
		Step("key Escape", "wait 10");
	}

	/// <summary>A new day's launch opens the daily wheel first: its free spin, then on to the map.</summary>
	public static void ToMap()
	{
		if (DailyRewardPane.instance.pane.activeSelf) Step("call DailyRewardPane.Spin", "wait 11", "key Escape");
	}

	/// <summary>Past the policy, the first pin (selected on a first run) tapped, Race on its stage info: the boosts pane waits.</summary>
	public static void ToBoosts()
	{
		PastPolicy();
		Step(TouchPin(0), "wait 1", "call StageInfo.Race", "wait 3");
	}

	/// <summary>The touch step on pin n, where the map's camera shows it.</summary>
	public static string TouchPin(int n)
	{
		var p = MainMap.instance.tierSwipe.swipeCamera.WorldToScreenPoint(MainMap.instance.track[n].transform.position);
		return FormattableString.Invariant($"touch {p.x} {p.y}");
	}

	/// <summary>A finger on each of those HUD buttons (none: all lifted), as the touch screen reports it.</summary>
	public static void Touch(params Component[] buttons)
	{
		var cam = TouchManager.instance.interfaceCamera;
		Input.SetTouches(buttons.Select((b, i) => new Touch { fingerId = i, position = cam.WorldToScreenPoint(b.transform.position), phase = TouchPhase.Stationary }).ToArray());
	}

	/// <summary>Steers the race's car with its turn buttons towards the lane z that target gives each frame, until the
	/// condition holds (or that many seconds pass); returns whether it held.</summary>
	public static bool Steer(Func<float> target, Func<bool> done, float seconds)
	{
		var turns = UnityEngine.Object.FindObjectsOfType<TurnButton>();
		for (float t = 0; t < seconds && !done(); t += 1f / 60f)
		{
			float d = GameController.instance.playerObj.transform.position.z - target();
			Touch(Math.Abs(d) < 0.3f ? new Component[0] : new Component[] { turns.First(b => b.turnSide == (d > 0 ? TurnButton.TurnSide.right : TurnButton.TurnSide.left)) });
			Engine.Frame(1f / 60f);
		}
		Touch();
		return done();
	}

	/// <summary>Runs frames until the condition holds (or that many seconds pass); returns whether it held.</summary>
	public static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 1f / 60f)
			Engine.Frame(1f / 60f);
		return done();
	}

	/// <summary>Writes an edited copy of a shipped table into the save folder, which the game reads before its own.</summary>
	public void Table(string name, Func<string, string> edit)
	{
		var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/text/" + name));
		File.WriteAllText(Path.Combine(DataPath, name), edit(text));
	}

	/// <summary>A first start on a German device whose save folder holds a German table (the English one edited) in that font.</summary>
	public static World German(Func<string, string> edit, string font = "Roboto")
	{
		var w = new World(boot: false);
		var lang = Directory.CreateDirectory(Path.Combine(w.DataPath, "lang")).FullName;
		File.WriteAllText(Path.Combine(lang, "language_config.txt"), "language\tfont\tsize\nEnglish\tRoboto\t1\nGerman\t" + font + "\t1");
		File.WriteAllText(Path.Combine(lang, "German.txt"), edit(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/text/lang/English.txt"))));
		Program.Boot(w.DataPath, 7, "", "German");
		return w;
	}

	public void Dispose()
	{
		Engine.Shutdown();
	}

	static IEnumerable<FieldInfo> StaticFields()
	{
		return typeof(Global).Assembly.GetTypes()
			.Where(t => !t.IsGenericTypeDefinition && (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")))
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
	}

	static object Copy(object v)
	{
		if (v is Array a) return a.Clone();
		if (v is IList l && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), l);
		return v;
	}

	static void RestoreStatics()
	{
		if (initial == null)
		{
			initial = StaticFields().Select(f => (f, Copy(f.GetValue(null)))).ToList();
			return;
		}
		foreach (var (f, v) in initial) f.SetValue(null, Copy(v));
	}
}
