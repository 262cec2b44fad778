/*
 * Exposes the last-awakened instance statically and forwards engine sound calls to
 * SoundPack.Engine for the fixed "V8" event.
 */
using Fabric;
using UnityEngine;

public class EngineSoundController : MonoBehaviour
{
	private const string eventName = "V8";
	public static EngineSoundController instance;

	private void Awake()
	{
		instance = this;
	}

	public void SetVolume(float soundVolume)
	{
		SoundPack.Engine.SetVolume(eventName, soundVolume, null);
	}

	public void StartEngine(float RPM)
	{
		// Starting also sets the given RPM and a low load of 0.1. ResumeEngine only restarts the
		// event, leaving RPM and load unchanged.
		SoundPack.Engine.Start(eventName, null);
		SoundPack.Engine.SetRPM(eventName, RPM, null);
		SoundPack.Engine.SetLoad(eventName, 0.1f, null);
	}

	public void StopEngine()
	{
		SoundPack.Engine.Stop(eventName, null);
	}

	public void ResumeEngine()
	{
		SoundPack.Engine.Start(eventName, null);
	}

	public void SetRPM(float RPM)
	{
		SoundPack.Engine.SetRPM(eventName, RPM, null);
	}

	public void SetLoad(float loadValue)
	{
		SoundPack.Engine.SetLoad(eventName, loadValue, null);
	}
}
