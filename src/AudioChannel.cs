using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A named mix channel (e.g. "MUSIC", "SFX") with its own players. The players multiply their
/// volume and pitch by the channel's; changing the channel refreshes the players at once.
/// </summary>
[Serializable]
public class AudioChannel
{
    public string name;
    [SerializeField]
    private float _volume = 1f;
    public bool mute;
    public float pitch = 1f;

    [NonSerialized]
    private List<AudioPlayer> players = new List<AudioPlayer>();

    public float volume
    {
        get { return _volume; }
        set
        {
            _volume = value;

            players.RemoveAll((AudioPlayer oPlayer) => { return oPlayer == null; });
            for (int i = 0; i < players.Count; i++)
            {
                players[i].RefreshVolume();
            }
        }
    }

    /// <summary>
    /// Returns an idle player of this channel for pOwner and marks it bound to pOwner: one pOwner
    /// had before, else an unbound one, else a new child object of pOwner. A player is idle while
    /// it is not playing.
    /// </summary>
    public AudioPlayer Bind(GameObject pOwner)
    {
        AudioPlayer lPlayer = null;

        players.RemoveAll((AudioPlayer oPlayer) => { return oPlayer == null; });
        for (int i = 0; i < players.Count && lPlayer == null; i++)
        {
            if (!players[i].playing && players[i].boundBy == pOwner)
            {
                lPlayer = players[i];
            }
        }
        for (int i = 0; i < players.Count && lPlayer == null; i++)
        {
            if (!players[i].playing && players[i].boundBy == null)
            {
                lPlayer = players[i];
            }
        }

        if (lPlayer == null)
        {
            GameObject lObject = new GameObject("Audio " + name);
            lObject.transform.parent = pOwner.transform;
            // AudioPlayer brings its AudioSource and TweenerVolume.
            lPlayer = lObject.AddComponent<AudioPlayer>();
            lPlayer.Init(this);
            players.Add(lPlayer);
        }

        lPlayer.boundBy = pOwner;

        return lPlayer;
    }
}
