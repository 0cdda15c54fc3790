// Stands in for Unity's engine: UnityEngine.AudioSource and AudioClip (nothing is heard; a blank clip has no length).
namespace UnityEngine
{
	public enum AudioReverbPreset
	{
		Generic = 1,
	}

	public class AudioClip : Object
	{
		AudioClip() { }
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		float m_Volume = 1f;
		float m_Pitch = 1f;
		bool m_Loop;
		bool m_Playing;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }

		// A clip of no length is over at once, unless it loops.
		public bool isPlaying { get { return m_Playing && m_Clip != null && m_Loop; } }

		public void Play() { m_Playing = true; }

		public void Pause() { m_Playing = false; }

		public void Stop() { m_Playing = false; }
	}
}
