// Stand-in for the game engine (not the engine): sound is only recorded as state: which clip plays
// and for how long.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// Channels and the stream flag are ignored and no samples are stored. Only the name
			// and the length, samples divided by frequency, are kept.
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float elapsed;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			playing = clip != null;
			elapsed = 0f;
		}

		public void Stop() { playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(go, clip.length);
		}

		internal override void EngineDisable() { playing = false; }

		internal override void EngineTick(float deltaTime, float unscaledDeltaTime)
		{
			if (!playing || loop) return;
			elapsed += unscaledDeltaTime;
			if (elapsed >= clip.length) playing = false;
		}
	}
}
