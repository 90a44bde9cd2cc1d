using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A named bag of clip variations. Get draws them at random without putting them back, and
/// refills the bag once it is empty, so every variation plays before any repeats.
/// </summary>
[Serializable]
public class AudioDropbag
{
    public string name;
    public AudioPlayerClip[] clips;

    [NonSerialized]
    private List<int> bag = new List<int>();

    public AudioPlayerClip Get()
    {
        if (bag.Count == 0)
        {
            for (int i = 0; i < clips.Length; i++)
            {
                bag.Add(i);
            }
        }

        int lDraw = UnityEngine.Random.Range(0, bag.Count);
        AudioPlayerClip lClip = clips[bag[lDraw]];
        bag.RemoveAt(lDraw);

        return lClip;
    }
}
