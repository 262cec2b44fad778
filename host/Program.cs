using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: plays the engine's part. Boots the first scene, runs to the main menu, then runs the
/// steps given as arguments or on standard input, one per line:
///   wait S | key NAME | call Type.Method [args] | show Type.member[.member...]
/// Settings (host/settings.txt, or environment variables of the same names): GAME_DATA (the
/// persistentDataPath folder) and GAME_URL_MAP ("from=to;from=to": the code's addresses pointed at
/// this machine).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		var settings = Settings.Load();
		Boot(settings["GAME_DATA"], 1, settings["GAME_URL_MAP"]);
		var steps = args.Length > 0 ? string.Join(" ", args).Split(new[] { ';', '\n' }, StringSplitOptions.RemoveEmptyEntries)
			: Console.IsInputRedirected ? Console.In.ReadToEnd().Split('\n') : new string[0];
		foreach (var line in steps)
		{
			if (Engine.QuitRequested) break;
			if (line.Trim().Length > 0) Steps.Run(line.Trim());
		}
		Engine.Shutdown();
		return 0;
	}

	/// <summary>Starts the first scene and runs until the loader is done (the main menu is up).</summary>
	public static void Boot(string dataPath, int seed, string urlMap = "")
	{
		Engine.Reset(dataPath, seed);
		foreach (var pair in (urlMap ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			var kv = pair.Split('=', 2);
			Engine.UrlMap[kv[0].Trim()] = kv[1].Trim();
		}
		Scenes.Register();
		Engine.LoadScene(Scenes.First);
		for (float t = 0; t < 20f && !Global.loaderDone && !Engine.QuitRequested; t += 0.1f)
			Engine.Run(0.1f);
		Engine.Run(Global.loaderDone ? 4f : 0.5f);	// the menu's panes finish their LateStart 3 s after the loader
		if (!Global.loaderDone) Console.WriteLine("[host] the loader waits (first run: the privacy policy; `key Escape` closes it)");
	}
}

/// <summary>key=value lines of host/settings.txt, overridden by environment variables.</summary>
public static class Settings
{
	public static Dictionary<string, string> Load()
	{
		var d = new Dictionary<string, string> { { "GAME_DATA", "save" }, { "GAME_URL_MAP", "" } };
		var file = Path.Combine(AppContext.BaseDirectory, "settings.txt");
		if (File.Exists(file))
			foreach (var line in File.ReadAllLines(file))
			{
				var kv = line.Split('=', 2);
				if (kv.Length == 2 && !line.StartsWith("#")) d[kv[0].Trim()] = kv[1].Trim();
			}
		foreach (var k in d.Keys.ToList())
			if (Environment.GetEnvironmentVariable(k) != null) d[k] = Environment.GetEnvironmentVariable(k);
		return d;
	}
}

/// <summary>The step commands.</summary>
public static class Steps
{
	public static void Run(string line)
	{
		var parts = line.Split(' ', 2);
		var arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
		case "wait":
			Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "key":
			var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
			Input.SetKey(key, true);
			Engine.Frame(1f / 60f);
			Input.SetKey(key, false);
			Engine.Frame(1f / 60f);
			break;
		case "call":
			Call(arg);
			Engine.Run(0.1f);
			break;
		case "show":
			Console.WriteLine(arg + " = " + Format(Show(arg)));
			break;
		default:
			Console.WriteLine("unknown step: " + line);
			break;
		}
	}

	/// <summary>Type.Method [args]: as the scene's Button with that methodName does on a tap.</summary>
	public static void Call(string arg)
	{
		var parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var dot = parts[0].LastIndexOf('.');
		var typeName = parts[0].Substring(0, dot);
		var name = parts[0].Substring(dot + 1);
		var target = Live(typeName);
		// a static method needs no live object (a device stand-in: `call TouchScreenKeyboard.Type text`)
		var type = target != null ? target.GetType() : GameType(typeName);
		// Payments and rewards come only through the SDKs' answers: no step pays or credits by hand.
		if (type == typeof(AdPayCallback) || type == typeof(AdVedioCallBack) || type.Namespace == "AndroidDevice" || (type == typeof(ShopManager) && name.StartsWith("Credit")))
		{
			Console.WriteLine("call: " + parts[0] + " is answered by the SDK, not by a tap");
			return;
		}
		if (target == null && type.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) == null) { Console.WriteLine("call: no live " + typeName); return; }
		if (parts.Length == 1 && target is MonoBehaviour mb) { mb.Invoke(name, 0f); return; }
		var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.First(x => x.Name == name && x.GetParameters().Length == parts.Length - 1);
		var values = m.GetParameters().Select((p, i) => Convert(parts[i + 1], p.ParameterType)).ToArray();
		m.Invoke(m.IsStatic ? null : target, values);
	}

	static object Convert(string s, Type t)
	{
		if (t.IsEnum) return Enum.Parse(t, s, true);
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	public static Type GameType(string name)
	{
		return typeof(Global).Assembly.GetTypes().FirstOrDefault(t => t.FullName == name)
			?? typeof(Global).Assembly.GetTypes().First(t => t.Name == name);
	}

	public static Component Live(string typeName)
	{
		var t = GameType(typeName);
		return Object.FindObjectOfType(t) as Component;
	}

	/// <summary>Type.member.member...: static members first, else those of the live component.</summary>
	public static object Show(string path)
	{
		var parts = path.Split('.');
		var type = GameType(parts[0]);
		object cur = null;
		bool first = true;
		foreach (var name in parts.Skip(1))
		{
			var t = first ? type : cur?.GetType();
			if (t == null) return null;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			var f = t.GetField(name, flags);
			var p = f == null ? t.GetProperty(name, flags) : null;
			bool isStatic = f != null ? f.IsStatic : p?.GetGetMethod(true)?.IsStatic ?? false;
			if (first && !isStatic) cur = Live(parts[0]);
			if (f == null && p == null)
			{
				int index;
				if (cur is Array a && int.TryParse(name, out index)) { cur = a.GetValue(index); first = false; continue; }
				return "no member " + name;
			}
			cur = f != null ? f.GetValue(isStatic ? null : cur) : p.GetValue(isStatic ? null : cur);
			first = false;
		}
		return cur;
	}

	static string Format(object v)
	{
		if (v is Array a) return "[" + string.Join(", ", a.Cast<object>().Select(Format)) + "]";
		if (v is float f) return f.ToString(CultureInfo.InvariantCulture);
		return v?.ToString() ?? "null";
	}
}
