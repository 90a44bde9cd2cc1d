using UnityEngine;
using System.Collections.Generic;

namespace CymeLio
{
	/// <summary>
	/// Holds the inspector-set channels, clips and drop-bags by name and plays clips on channel
	/// players. Awake builds the lookups, then calls Events_Set; OnDestroy calls Events_Clear.
	/// </summary>
	public class AudioManager : MonoBehaviour
	{
		public AudioChannel[] channels;
		public AudioPlayerClip[] clips;
		public AudioDropbag[] dropbags;

		protected Dictionary<string, AudioChannel> _channels = new Dictionary<string, AudioChannel>();
		protected Dictionary<string, AudioPlayerClip> _clips = new Dictionary<string, AudioPlayerClip>();
		protected Dictionary<string, AudioDropbag> _dropbags = new Dictionary<string, AudioDropbag>();

		protected virtual void Awake ()
		{
			for (int _i=0; _i<channels.Length; _i++) _channels[channels[_i].name] = channels[_i];
			for (int _i=0; _i<clips.Length; _i++) _clips[clips[_i].name] = clips[_i];
			for (int _i=0; _i<dropbags.Length; _i++) _dropbags[dropbags[_i].name] = dropbags[_i];

			Events_Set();
		}

		/// <summary>
		/// Subclasses apply saved volumes here, once every Awake has run.
		/// </summary>
		protected virtual void Start ()
		{
		}

		protected virtual void OnDestroy ()
		{
			Events_Clear();
		}

		/// <summary>
		/// Subclasses register and listen to their events here; the base has none.
		/// </summary>
		protected virtual void Events_Set ()
		{
		}

		protected virtual void Events_Clear ()
		{
		}

		/// <summary>
		/// Null for an unknown name, as are GetClip and GetDropbag.
		/// </summary>
		public AudioChannel GetChannel (string pName)
		{
			AudioChannel _channel;
			_channels.TryGetValue(pName, out _channel);

			return _channel;
		}

		public AudioPlayerClip GetClip (string pName)
		{
			AudioPlayerClip _clip;
			_clips.TryGetValue(pName, out _clip);

			return _clip;
		}

		public AudioDropbag GetDropbag (string pName)
		{
			AudioDropbag _dropbag;
			_dropbags.TryGetValue(pName, out _dropbag);

			return _dropbag;
		}

		/// <summary>
		/// An unknown clip or channel name plays nothing and returns null.
		/// </summary>
		public AudioPlayer PlayClip (string pClip, string pChannel)
		{
			AudioPlayerClip _clip = GetClip(pClip);
			AudioChannel _channel = GetChannel(pChannel);

			if (_clip == null || _channel == null)
			{
				Debug.LogWarning("AudioManager : Clip or channel does not exist : " + pClip + " / " + pChannel);
				return null;
			}

			return PlayClip(_clip, _channel);
		}

		/// <summary>
		/// Volume, pitch and pan are drawn from the clip's ranges.
		/// </summary>
		public AudioPlayer PlayClip (AudioPlayerClip pClip, AudioChannel pChannel)
		{
			return PlayClip(pClip, pChannel, pClip.volume.Random());
		}

		public AudioPlayer PlayClip (AudioPlayerClip pClip, AudioChannel pChannel, float pVolume)
		{
			return Play(pClip, pChannel, pVolume, pClip.pitch.Random(), pClip.pan.Random());
		}

		/// <summary>
		/// Plays pCount words drawn from pBag one after another, then pLastWord, each with a volume
		/// and pitch drawn from the given ranges. The next word starts when the last one has played
		/// through (its length over its pitch).
		/// </summary>
		public void Sentence (AudioDropbag pBag, AudioPlayerClip pLastWord, int pCount, Range pVolume, Range pPitch, float pPan, AudioChannel pChannel)
		{
			AudioPlayerClip _word = (pCount > 0) ? pBag.Get() : pLastWord;
			float _pitch = pPitch.Random();

			Play(_word, pChannel, pVolume.Random(), _pitch, pPan);

			if (pCount > 0)
			{
				Global.instance.Wait(_word.clip.length / _pitch, () => {
					Sentence(pBag, pLastWord, pCount - 1, pVolume, pPitch, pPan, pChannel);
				});
			}
		}

		/// <summary>
		/// The player comes from the channel, bound to this manager's object.
		/// </summary>
		private AudioPlayer Play (AudioPlayerClip pClip, AudioChannel pChannel, float pVolume, float pPitch, float pPan)
		{
			AudioPlayer _player = pChannel.Bind(gameObject);
			_player.Play(pClip.clip, pClip.loop, pVolume, pPitch, pPan, pClip.weight, null);

			return _player;
		}
	}
}
