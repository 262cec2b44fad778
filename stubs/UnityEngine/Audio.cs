// Stand-in for UnityEngine.AudioSource and AudioClip; not the real library. Holds the values, plays nothing.
namespace UnityEngine {

	public class AudioClip : Object {
		float clipLength = 1f;

		public float length { get { return clipLength; } set { clipLength = value; } }
	}

	// isPlaying is true from Play until Stop or Pause (there is no real sound to run out).
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;

		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() {
			playing = true;
			time = 0f;
		}

		public void PlayOneShot(AudioClip clip) { }

		public void Pause() { playing = false; }

		public void Stop() {
			playing = false;
			time = 0f;
		}
	}
}
