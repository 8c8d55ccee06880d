// Stand-in for Unity's AudioSource (UnityEngine): no sound output; plays for the clip's length in real time.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		AudioClip playing;
		float startedAt;

		public bool isPlaying
		{
			get { return playing != null && Time.realtimeSinceStartup - startedAt < playing.length; }
		}

		public void Play() { playing = clip; startedAt = Time.realtimeSinceStartup; }
		public void Stop() { playing = null; }
	}
}
