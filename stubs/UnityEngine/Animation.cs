// Stand-in for UnityEngine.Animation, AnimationState and Animator; not the real library. Holds state, animates nothing.
using System.Collections.Generic;

namespace UnityEngine {

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	public class AnimationState {
		public string name;
		public float length = 1f;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;
	}

	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		bool playing;

		public bool isPlaying { get { return playing; } }

		public AnimationState this[string name] {
			get {
				AnimationState s;
				if (!states.TryGetValue(name, out s)) {
					s = new AnimationState { name = name };
					states[name] = s;
				}
				return s;
			}
		}

		public bool Play() {
			playing = true;
			return true;
		}

		public bool Play(string animation) {
			this[animation].time = 0f;
			playing = true;
			return true;
		}

		public void Sample() { }

		public void Stop() { playing = false; }
	}

	public class Animator : Behaviour {
		// Not in Unity: the last trigger set, for tests to read.
		public string lastTrigger { get; private set; }

		public void SetTrigger(string name) { lastTrigger = name; }

		public bool IsInTransition(int layerIndex) { return false; }
	}
}
