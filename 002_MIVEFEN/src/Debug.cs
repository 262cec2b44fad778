/*
 * Shadows UnityEngine.Debug for code in the global namespace. The wrappers are marked
 * Conditional("DEBUG"), so calls to them, including the evaluation of their arguments, are dropped
 * at compile time unless DEBUG is defined. isDebugBuild is not conditional.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using UnityEngine;

public static class Debug
{
	public static bool isDebugBuild
	{
		get
		{
			return UnityEngine.Debug.isDebugBuild;
		}
	}

	[Conditional("DEBUG")]
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	[Conditional("DEBUG")]
	public static void Log(object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.Log(message, context);
	}

	[Conditional("DEBUG")]
	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}

	[Conditional("DEBUG")]
	public static void LogError(object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogError(message, context);
	}

	/// <summary>
	/// Unlike Log, the warning wrappers call ToString themselves, so a null message throws
	/// NullReferenceException.
	/// </summary>
	[Conditional("DEBUG")]
	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning(message.ToString());
	}

	[Conditional("DEBUG")]
	public static void LogWarning(object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogWarning(message.ToString(), context);
	}

	[Conditional("DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, [Optional] Color color, float duration = 0f, bool depthTest = true)
	{
		UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
	}

	[Conditional("DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, [Optional] Color color, float duration = 0f, bool depthTest = true)
	{
		UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
	}

	/// <summary>
	/// Throws a bare Exception when the condition is false. In builds without DEBUG the call is
	/// removed, so the condition expression is not evaluated there.
	/// </summary>
	[Conditional("DEBUG")]
	public static void Assert(bool condition)
	{
		if (!condition)
		{
			throw new Exception();
		}
	}
}
