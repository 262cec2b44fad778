// Stand-in for UnityEngine.AnimationCurve and Keyframe; not the real library.
// Keys are kept sorted by time; Evaluate clamps outside the keys and interpolates linearly between them.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	[Serializable]
	public struct Keyframe {
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) {
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent) {
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve {
		List<Keyframe> keyList = new List<Keyframe>();

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys) {
			foreach (var k in keys) AddKey(k);
		}

		public Keyframe[] keys {
			get { return keyList.ToArray(); }
			set {
				keyList.Clear();
				foreach (var k in value) AddKey(k);
			}
		}

		public int length { get { return keyList.Count; } }

		public Keyframe this[int index] { get { return keyList[index]; } }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		// Index of the new key, or -1 when a key already sits at that time.
		public int AddKey(Keyframe key) {
			int i = 0;
			while (i < keyList.Count && keyList[i].time < key.time) i++;
			if (i < keyList.Count && keyList[i].time == key.time) return -1;
			keyList.Insert(i, key);
			return i;
		}

		public float Evaluate(float time) {
			int n = keyList.Count;
			if (n == 0) return 0f;
			if (time <= keyList[0].time) return keyList[0].value;
			if (time >= keyList[n - 1].time) return keyList[n - 1].value;
			int i = 1;
			while (keyList[i].time < time) i++;
			Keyframe a = keyList[i - 1], b = keyList[i];
			float t = (time - a.time) / (b.time - a.time);
			return a.value + (b.value - a.value) * t;
		}
	}
}
