// Stand-in for UnityEngine.AudioSource, AudioClip and AudioType: a source keeps its settings and plays a clip for the clip's length (no sound); a clip holds its samples.
namespace UnityEngine
{
	public enum AudioType
	{
		UNKNOWN,
		ACC,
		AIFF,
		IT,
		MOD,
		MPEG,
		OGGVORBIS,
		S3M,
		WAV,
		XM,
		XMA,
		VAG,
		AUDIOQUEUE
	}

	public sealed class AudioClip : Object
	{
		private float[] m_Data;

		private AudioClip()
		{
		}

		// Sample frames per channel.
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return (float)samples / frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip _clip = new AudioClip();
			_clip.name = name;
			_clip.samples = lengthSamples;
			_clip.channels = channels;
			_clip.frequency = frequency;
			return _clip;
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return Create(name, lengthSamples, channels, frequency, stream);
		}

		// Reads interleaved samples from frame offsetSamples on, wrapping round at the end of the clip.
		public bool GetData(float[] data, int offsetSamples)
		{
			float[] _all = Data();
			for (int i = 0; i < data.Length; i++) data[i] = _all[(offsetSamples * channels + i) % _all.Length];
			return true;
		}

		// Writes interleaved samples from frame offsetSamples on, wrapping round at the end of the clip.
		public bool SetData(float[] data, int offsetSamples)
		{
			float[] _all = Data();
			for (int i = 0; i < data.Length; i++) _all[(offsetSamples * channels + i) % _all.Length] = data[i];
			return true;
		}

		// The sample buffer is made on first use, so silent placeholder clips cost nothing.
		private float[] Data()
		{
			if (m_Data == null) m_Data = new float[samples * channels];
			return m_Data;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public float panStereo;
		public bool mute;
		public bool ignoreListenerPause;

		private float m_Time;
		private bool m_Playing;
		// Start of a scheduled play on the audio clock (Time.realtimeSinceStartup here); 0 plays at once.
		private double m_StartAt;

		public float time { get { return m_Time; } set { m_Time = value; } }
		public bool isPlaying { get { return m_Playing; } }

		// Plays from the current time; a source already playing starts over.
		public void Play()
		{
			if (m_Playing) m_Time = 0f;
			m_StartAt = 0;
			m_Playing = clip != null;
		}

		public void PlayScheduled(double time)
		{
			Play();
			m_StartAt = time;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0f;
		}

		private void Update()
		{
			if (!m_Playing || Time.realtimeSinceStartup < m_StartAt) return;
			m_Time += Time.deltaTime * pitch;
			if (m_Time >= clip.length)
			{
				if (loop && clip.length > 0f) m_Time %= clip.length;
				else Stop();
			}
		}
	}
}
