// Stand-in for the Fabric audio middleware's engine sound pack (Fabric.SoundPack.Engine); not the
// real library. Holds the last values set per event name and plays nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	public class SoundPack
	{
		public static class Engine
		{
			public class EventState
			{
				public bool playing;
				public float rpm;
				public float load;
				public float volume = 1f;
			}

			public static Dictionary<string, EventState> events = new Dictionary<string, EventState>();

			public static EventState Get(string eventName)
			{
				EventState state;
				if (!events.TryGetValue(eventName, out state)) {
					state = new EventState();
					events[eventName] = state;
				}
				return state;
			}

			public static void Start(string eventName, GameObject parent)
			{
				Get(eventName).playing = true;
			}

			public static void Stop(string eventName, GameObject parent)
			{
				Get(eventName).playing = false;
			}

			public static void SetRPM(string eventName, float rpm, GameObject parent)
			{
				Get(eventName).rpm = rpm;
			}

			public static void SetLoad(string eventName, float load, GameObject parent)
			{
				Get(eventName).load = load;
			}

			public static void SetVolume(string eventName, float volume, GameObject parent)
			{
				Get(eventName).volume = volume;
			}
		}
	}
}
