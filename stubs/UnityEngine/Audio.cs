// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip and AudioListener. Nothing is heard: state only.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool ignoreListenerVolume;
		// As in Unity, on by default: the source plays when it wakes in an active object.
		public bool playOnAwake = true;
		bool playing;
		bool paused;

		// A disabled source does not play, as in Unity.
		public bool isPlaying { get { return playing && enabled; } }

		public void Play() { playing = true; paused = false; }
		public void Stop() { playing = false; paused = false; }

		// Pause remembers a playing source; UnPause resumes only a paused one.
		public void Pause()
		{
			if (playing) { playing = false; paused = true; }
		}

		public void UnPause()
		{
			if (paused) { playing = true; paused = false; }
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
