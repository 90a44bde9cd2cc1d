namespace BrivoMex
{
	/// <summary>
	/// The voice settings for jelly speech, handed to PlayAudio.Speech.
	/// </summary>
	public class Tutorial_Speech : Tutorial
	{
		public static readonly Range SPEECH_VOLUME = new Range(0.8f, 1f);

		/// <summary>
		/// One voice per Jelly.Type (Bianca, Bloat, Brain, Brawn, Bubbles, Brute), then a neutral
		/// voice for lines any jelly may say.
		/// </summary>
		public static readonly Range[] PITCH = new Range[]
		{
			new Range(1.2f, 1.4f),
			new Range(0.8f, 0.95f),
			new Range(1.0f, 1.15f),
			new Range(0.65f, 0.8f),
			new Range(1.4f, 1.6f),
			new Range(0.5f, 0.65f),
			new Range(0.9f, 1.1f)
		};
	}
}
