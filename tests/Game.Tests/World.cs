using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
