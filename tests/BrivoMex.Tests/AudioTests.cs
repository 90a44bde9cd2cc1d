/*
 * Exercises the audio layer through the test engine: AudioManager looks up named clips and
 * channels, a channel's volume and mute scale the AudioSource of each player on it,
 * AudioPlayer.Fade reports its end through a callback, and Sentence strings dropbag words
 * together. Each test builds its objects, advances the engine with Engine.Run or Engine.Step and
 * then reads AudioSource state. The WAV tests write into dataPath and read the file back through
 * AudioHelper or AudioStreamer, so they create that directory first.
 */
using System.Collections.Generic;
using System.IO;
using CymeLio;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class AudioTests : EngineTest
	{
		/// <summary>
		/// Mono at 1000 Hz, so the sample count is seconds times 1000: 0.5 s gives the 500 samples
		/// the streamer test checks.
		/// </summary>
		static AudioClip Clip(string name, float seconds)
		{
			return AudioClip.Create(name, (int)(seconds * 1000f), 1, 1000, false);
		}

		/// <summary>
		/// QUIET is muted, which the first test reads as a played volume of 0; the fields are set
		/// in the Engine.Build callback and _audio is returned once it has run.
		/// </summary>
		static AudioManager Manager(AudioPlayerClip[] clips, AudioDropbag[] bags)
		{
			AudioManager _audio = null;
			Engine.Build(() =>
			{
				_audio = new GameObject("Audio").AddComponent<AudioManager>();
				_audio.channels = new[] { new AudioChannel { name = "SFX" }, new AudioChannel { name = "QUIET", mute = true } };
				_audio.clips = clips;
				_audio.dropbags = bags;
			});
			return _audio;
		}

		[Fact]
		public void ManagerPlaysAClipByNameOnAChannelThatScalesItsPlayersAndFadesEndInTheirCallback()
		{
			AudioClip _boop = Clip("boop", 0.5f);
			AudioManager _audio = Manager(new[] { new AudioPlayerClip { name = "BOOP", clip = _boop, volume = new Range(0.8f, 0.8f) } }, new AudioDropbag[0]);

			AudioPlayer _player = _audio.PlayClip("BOOP", "SFX");
			AudioSource _source = _player.GetComponent<AudioSource>();
			Assert.True(_source.isPlaying);
			Assert.Same(_boop, _source.clip);
			// A volume range of 0.8 to 0.8 can only pick 0.8, so the first check is exact.
			Assert.Equal(0.8f, _source.volume, 4);
			// Changing the channel after play reaches the playing source: 0.8 times 0.5 gives 0.4.
			_audio.GetChannel("SFX").volume = 0.5f;
			Assert.Equal(0.4f, _source.volume, 4);
			Assert.Equal(0f, _audio.PlayClip("BOOP", "QUIET").GetComponent<AudioSource>().volume);
			// An unknown clip name gives null rather than a player.
			Assert.Null(_audio.PlayClip("NONE", "SFX"));

			AudioPlayer _faded = null;
			// Fades over 0.25 s from 1 to 0, so the callback is still pending at 0.15 s and has
			// fired by 0.30 s with the volume at 0.
			_player.Fade(0.25f, new Range(1f, 0f), _p => _faded = _p);
			Engine.Run(0.15f);
			Assert.Null(_faded);
			Engine.Run(0.15f);
			Assert.Same(_player, _faded);
			Assert.Equal(0f, _source.volume);
			// By now 0.6 s have passed since PlayClip, more than the 0.5 s clip.
			Engine.Run(0.3f);
			Assert.False(_player.playing);
		}

		[Fact]
		public void SentenceSaysTheBagsWordsOneAfterAnotherThenTheLastWord()
		{
			GameObject _global = Engine.Prefab(new GameObject("Global"));
			_global.AddComponent<Global>();
			Engine.RegisterResource("Global", _global);
			Global.Init();
			AudioDropbag _bag = new AudioDropbag { name = "SPEECH", clips = new[] { new AudioPlayerClip { name = "a", clip = Clip("a", 0.1f) }, new AudioPlayerClip { name = "b", clip = Clip("b", 0.1f) } } };
			AudioPlayerClip _last = new AudioPlayerClip { name = "end", clip = Clip("end", 0.1f) };
			AudioManager _audio = Manager(new AudioPlayerClip[0], new[] { _bag });

			// The test expects two different words from the two-clip bag, then the given last
			// word.
			_audio.Sentence(_audio.GetDropbag("SPEECH"), _last, 2, new Range(1f, 1f), new Range(2f, 2f), 0f, _audio.GetChannel("SFX"));
			List<string> _said = new List<string>();
			// 30 steps of 1/60 s cover 0.5 s against 0.1 s clips; a name is recorded only when it
			// differs from the previous one, so a clip heard over many frames counts once.
			for (int _i = 0; _i < 30; _i++)
			{
				foreach (AudioSource _s in _audio.GetComponentsInChildren<AudioSource>())
					if (_s.isPlaying && (_said.Count == 0 || _said[_said.Count - 1] != _s.clip.name)) _said.Add(_s.clip.name);
				Engine.Step(1f / 60f);
			}
			Assert.Equal(3, _said.Count);
			Assert.NotEqual(_said[0], _said[1]);
			Assert.Equal("end", _said[2]);
			// With two clips in the bag, two Get calls in a row give different clips.
			Assert.NotSame(_bag.Get().clip, _bag.Get().clip);
		}

		[Fact]
		public void WavFileRoundTripsItsSamplesAndLeadingSilenceTrims()
		{
			Directory.CreateDirectory(dataPath);
			string _path = Path.Combine(dataPath, "tone.wav");
			// Eight interleaved values make 4 frames of 2 channels at 8000 Hz, starting with a
			// silent frame.
			float[] _samples = { 0f, 0f, 0.5f, -0.25f, 1f, -1f, 0.1f, 0.2f };
			AudioClip _clip = AudioClip.Create("tone", 4, 2, 8000, false);
			_clip.SetData(_samples, 0);

			AudioHelper.Wav_SaveAs(_path, _clip);
			AudioClip _back = AudioHelper.Wav_Load(_path);
			// The header round trip must keep 4 samples per channel, 2 channels and 8000 Hz;
			// sample values only need to match to 4 decimals.
			Assert.Equal(new[] { 4, 2, 8000 }, new[] { _back.samples, _back.channels, _back.frequency });
			float[] _read = new float[8];
			_back.GetData(_read, 0);
			for (int _i = 0; _i < 8; _i++) Assert.Equal(_samples[_i], _read[_i], 4);

			// With 2 as the second argument the values are taken in pairs: the opening pair (0,
			// 0.01) is under 0.05 and dropped, and from (0.5, -0.25) on every value is kept, the
			// trailing (1, 0) pair included; an input that is all quiet gives an empty array.
			Assert.Equal(new[] { 0.5f, -0.25f, 1f, 0f }, AudioHelper.Samples_TrimSilence(new[] { 0f, 0.01f, 0.5f, -0.25f, 1f, 0f }, 2, 0.05f));
			Assert.Empty(AudioHelper.Samples_TrimSilence(new[] { 0f, 0.01f }, 2, 0.05f));
		}

		[Fact]
		public void StreamerPlaysTheClipItFetchedOnItsPlayer()
		{
			Directory.CreateDirectory(dataPath);
			string _path = Path.Combine(dataPath, "stream.wav");
			AudioHelper.Wav_SaveAs(_path, Clip("stream", 0.5f));
			AudioPlayer _player = new GameObject("Stream").AddComponent<AudioPlayer>();
			AudioStreamer _streamer = _player.gameObject.AddComponent<AudioStreamer>();

			_streamer.Play("file://" + _path, AudioType.WAV, _player);
			Engine.Step(1f / 60f);
			AudioSource _source = _player.GetComponent<AudioSource>();
			Assert.True(_player.playing && _source.isPlaying);
			Assert.Equal(500, _source.clip.samples);
		}
	}
}
