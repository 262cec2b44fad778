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
///   wait S | key NAME | hold NAME | release NAME | touch X Y [S [X2 Y2]] | tilt X Y [Z]
///   | pad in [NAME] | pad out | stick X [Y] | call Type[which].Method | show Type[which].member[.member...]
/// Settings (host/settings.txt, or environment variables of the same names): GAME_DATA (the
/// persistentDataPath folder), GAME_URL_MAP ("from=to;from=to": the code's addresses pointed at
/// this machine) and LANGUAGE (the device's language, a SystemLanguage name).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		var settings = Settings.Load();
		Boot(settings["GAME_DATA"], 1, settings["GAME_URL_MAP"], settings["LANGUAGE"]);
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
	public static void Boot(string dataPath, int seed, string urlMap = "", string language = "English")
	{
		Engine.Reset(dataPath, seed);
		Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language, true);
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
		var d = new Dictionary<string, string> { { "GAME_DATA", "save" }, { "GAME_URL_MAP", "" }, { "LANGUAGE", "English" } };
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
	/// <summary>One step; a slip (nothing live, an unknown type, a missing argument) prints one line and the run goes on.</summary>
	public static void Run(string line)
	{
		try { Do(line); }
		catch (Exception ex)
		{
			while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
			Console.WriteLine("step '" + line + "': " + ex.Message);
		}
	}

	static void Do(string line)
	{
		var parts = line.Split(' ', 2);
		var arg = parts.Length > 1 ? parts[1].Trim() : "";
		var a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (parts[0])
		{
		case "wait":
			Engine.Run(Num(a, 0));
			break;
		case "key":
			Input.SetKey(Key(arg), true);
			Engine.Frame(1f / 60f);
			Input.SetKey(Key(arg), false);
			Engine.Frame(1f / 60f);
			break;
		case "hold":
		case "release":
			Input.SetKey(Key(arg), parts[0] == "hold");
			Engine.Frame(1f / 60f);
			break;
		case "touch":
			Touch(new Vector2(Num(a, 0), Num(a, 1)), a.Length > 2 ? Num(a, 2) : 0.1f, a.Length > 4 ? new Vector2(Num(a, 3), Num(a, 4)) : new Vector2(Num(a, 0), Num(a, 1)));
			break;
		case "tilt":
			// the device's gravity, as the accelerometer and the gyro report it
			Input.gyro.gravity = new Vector3(Num(a, 0), Num(a, 1), a.Length > 2 ? Num(a, 2) : 0f);
			Input.SetAcceleration(Input.gyro.gravity);
			Engine.Frame(1f / 60f);
			break;
		case "pad":
			Input.SetJoystickNames(a.Length > 0 && a[0] == "in" ? new[] { a.Length > 1 ? string.Join(" ", a.Skip(1)) : "Gamepad" } : new string[0]);
			Engine.Frame(1f / 60f);
			break;
		case "stick":
			Input.SetAxis("Horizontal", Num(a, 0));
			Input.SetAxis("Vertical", a.Length > 1 ? Num(a, 1) : 0f);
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

	static float Num(string[] a, int i)
	{
		if (i >= a.Length) throw new ArgumentException("a number is missing");
		return float.Parse(a[i], CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	/// <summary>A finger on the screen point (pixels from the bottom-left): Began, held for seconds (moving to end), Ended.
	/// The device reports it as the mouse too, as a phone does.</summary>
	static void Touch(Vector2 from, float seconds, Vector2 to)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
		for (int i = 0; i <= frames + 1; i++)
		{
			var pos = Vector2.Lerp(from, to, Math.Min(1f, (float)i / frames));
			var phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : from == to ? TouchPhase.Stationary : TouchPhase.Moved;
			Input.SetTouches(new UnityEngine.Touch { fingerId = 0, position = pos, phase = phase });
			Input.SetMouse(new Vector3(pos.x, pos.y, 0f), phase != TouchPhase.Ended);
			Engine.Frame(1f / 60f);
		}
		Input.SetTouches();
		Engine.Frame(1f / 60f);
	}

	/// <summary>Type[which].Method: a tap on the button the scene holds for that method (a Button, GameButton
	/// or RaterButton: control and methodName), with its own checks, and only while it is shown.</summary>
	public static void Call(string arg)
	{
		var parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var dot = parts[0].LastIndexOf('.');
		if (dot < 0) throw new ArgumentException("call Type.Method");
		var typeName = parts[0].Substring(0, dot);
		var name = parts[0].Substring(dot + 1);
		var type = GameType(typeName);
		// the device's keyboard: `call TouchScreenKeyboard.Type text` types the text (none: an empty one)
		if (type == typeof(TouchScreenKeyboard)) { TouchScreenKeyboard.Type(string.Join(" ", parts.Skip(1))); return; }
		var which = typeName.EndsWith("]") ? Live(typeName) ?? throw new ArgumentException("no live " + typeName) : null;
		var buttons = Engine.AllComponents().Where(c => Taps(c, type, name, which)).ToList();
		if (buttons.Count == 0) { Console.WriteLine("call: no button for " + type.Name + "." + name + ": nothing happens"); return; }
		var button = buttons.FirstOrDefault(c => c.gameObject.activeInHierarchy);
		if (button == null) { Console.WriteLine("call: the " + name + " button is hidden: nothing happens"); return; }
		// a Touchable or Multitouchable fires on the finger's release, a RaterButton on OnMouseDown
		(button.GetType().GetMethod("OnTouchUp", Type.EmptyTypes) ?? button.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)).Invoke(button, null);
		Engine.Run(0.5f);	// the press animation, then the click; the buttons' lock is over
	}

	/// <summary>Whether c is a button (control and methodName) calling that method on a component of that type (or on which).</summary>
	static bool Taps(Component c, Type type, string method, Component which)
	{
		var control = c.GetType().GetField("control")?.GetValue(c) as MonoBehaviour;
		return control != null && type.IsInstanceOfType(control) && (which == null || control == which) && c.GetType().GetField("methodName")?.GetValue(c) as string == method;
	}

	/// <summary>A game type by its name or full name; a name may end in [which] (see Live).</summary>
	public static Type GameType(string name)
	{
		return FindType(name) ?? throw new ArgumentException("no type " + name);
	}

	static Type FindType(string name)
	{
		var bracket = name.IndexOf('[');
		if (bracket >= 0 && !name.EndsWith("]")) return null;
		if (bracket >= 0) name = name.Substring(0, bracket);
		return typeof(Global).Assembly.GetTypes().FirstOrDefault(t => t.FullName == name)
			?? typeof(Global).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
	}

	/// <summary>The live component of the type: the first, or Type[n] the n-th (from 0), or Type[name] the one on the object of that name.</summary>
	public static Component Live(string typeName)
	{
		var t = GameType(typeName);
		var bracket = typeName.IndexOf('[');
		if (bracket < 0) return Object.FindObjectOfType(t) as Component;
		var which = typeName.Substring(bracket + 1).TrimEnd(']');
		var all = Object.FindObjectsOfType<Component>().Where(t.IsInstanceOfType).ToList();
		int n;
		return all.FirstOrDefault(c => c.name == which) ?? (int.TryParse(which, out n) && n >= 0 && n < all.Count ? all[n] : null);
	}

	/// <summary>Type[which].member.member...: static members first, else those of the live component.</summary>
	public static object Show(string path)
	{
		var dots = path.Split('.');
		// the type's name may hold dots (a namespace): the longest start that names one
		int n = Enumerable.Range(1, dots.Length).LastOrDefault(i => FindType(string.Join(".", dots.Take(i))) != null);
		var parts = new[] { string.Join(".", dots.Take(Math.Max(1, n))) }.Concat(dots.Skip(Math.Max(1, n))).ToArray();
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
			if (first && !isStatic && (cur = Live(parts[0])) == null) throw new ArgumentException("no live " + parts[0]);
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
		if (v is Object o && o == null) return "null (destroyed)";
		return v?.ToString() ?? "null";
	}
}
