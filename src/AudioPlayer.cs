/*
 * Wraps an AudioSource with its own volume and pitch, which are scaled by an optional
 * AudioChannel, and with a list of timed callbacks. The Play overloads stop any fade on the
 * TweenerVolume, load the clip settings through Load, then start the source. Update then polls the
 * source time each frame, fires the events whose time was crossed, and clears playing once the
 * source stops. Fade drives the sibling TweenerVolume and reports completion once through __faded.
 * Until Init supplies a channel, volume and pitch are the raw values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A callback scheduled at a clip time in seconds; AudioPlayer.Update invokes __action when
/// playback crosses that time.
/// </summary>
[Serializable]
public class AudioPlayerEvent
{
    public float time;
    public Action<AudioPlayer> __action;

    public AudioPlayerEvent(float pTime, Action<AudioPlayer> pAction)
    {
        time = pTime;
        __action = pAction;
    }

    /// <summary>
    /// Comparison that orders events by ascending time, in the form used by Array.Sort or
    /// List.Sort.
    /// </summary>
    public static int Sort(AudioPlayerEvent pA, AudioPlayerEvent pB)
    {
        return pA.time.CompareTo(pB.time);
    }
}

/// <summary>
/// Inspector-editable clip description; AudioPlayer.Play(AudioPlayerClip, ...) draws one value from
/// each Range per play, so a range such as (1, 1) yields a constant.
/// </summary>
[Serializable]
public class AudioPlayerClip
{
    public string name;
    public AudioClip clip;
    public bool loop;
    public Range volume = new Range(1f, 1f);
    public Range pan = new Range(0f, 0f);
    public Range pitch = new Range(1f, 1f);
    public byte weight;
    [HideInInspector]
    public AudioPlayerEvent[] events;


    public AudioPlayerClip()
    {
        name = null;
        clip = null;
        Default();
    }

    /// <summary>
    /// Resets only the playback options; name and clip are left unchanged.
    /// </summary>
    public void Default()
    {
        loop = false;
        volume = new Range(1f, 1f);
        pan = new Range(0f, 0f);
        pitch = new Range(1f, 1f);
        weight = 0;
    }
}

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(TweenerVolume))]
public class AudioPlayer : MonoBehaviour
{
    public Action<AudioPlayer> __faded;
    [HideInInspector]
    public bool playing;
    [HideInInspector]
    public byte weight;
    [HideInInspector]
    public GameObject boundBy;

    /// <summary>
    /// Source time seen at the previous Update, used as the lower bound when checking which events
    /// were crossed.
    /// </summary>
    protected float _time;
    protected float _volume = 1f;
    protected float _pitch = 1f;
    protected AudioChannel channel;
    [HideInInspector]
    public AudioSource _audio;
    [HideInInspector]
    public TweenerVolume volumeTransform;
    protected AudioPlayerEvent[] events;

    public float time
    {
        get { return _time; }
        set
        {
            _time = value;
            GetComponent<AudioSource>().time = _time;
        }
    }

    public float volume
    {
        get
        {
            float lVolume = _volume;

            if (channel != null)
            {
                // For example, _volume 0.5 with a channel volume of 0.8 gives 0.4, and a muted
                // channel gives 0.
                lVolume *= channel.volume * (channel.mute ? 0f : 1f);
            }

            return lVolume;
        }
        set
        {
            _volume = value; RefreshVolume();
        }
    }

    public float pitch
    {
        get
        {
            float lPitch = _pitch;

            if (channel != null) lPitch *= channel.pitch;

            return lPitch;
        }
        set
        {
            _pitch = value; RefreshPitch();
        }
    }

    /// <summary>
    /// Links the tweener back to this player and lets the source keep playing while AudioListener
    /// is paused.
    /// </summary>
    protected virtual void Awake()
    {
        volumeTransform = GetComponent<TweenerVolume>();
        volumeTransform.player = this;
        _audio = GetComponent<AudioSource>();
        _audio.ignoreListenerPause = true;
    }

    /// <summary>
    /// Stop runs again inside Unbind; afterwards the events, the fade callback and the tweener are
    /// cleared.
    /// </summary>
    protected virtual void OnDestroy()
    {
        Stop();
        Unbind();
        Events_Clear();
    }

    protected virtual void Update()
    {
        if (playing)
        {
            float lTime = _audio.time;

            if (events != null)
            {
                for (int k = 0; k < events.Length; k++)
                {
                    // Fires an event when time moved forward and the event lies between the
                    // previous and current time inclusive, e.g. previous 1.0, current 1.5, event
                    // 1.2. When time went backwards, as after a loop restart, only events at or
                    // after the previous time fire: previous 4.8, current 0.1 fires 4.9 but not
                    // 0.05. Equal times fire nothing.
                    if (lTime > _time && events[k].time >= _time && events[k].time <= lTime || lTime < _time && events[k].time >= _time)
                    {
                        events[k].__action.Invoke(this);
                        // A callback may call Events_Clear, which nulls the array, so iteration
                        // must stop.
                        if (events == null) break;
                    }
                }
            }

            _time = lTime;

            // Non-looping clips end here, and dropping the flag stops further polling.
            if (!_audio.isPlaying)
                Completed();
        }
    }

    public void Init(AudioChannel pChannel)
    {
        channel = pChannel;
    }

    public void Load
        (
        AudioClip pClip,
        bool pLoop,
        float pVolume,
        float pPitch,
        float pPan,
        byte pWeight,
        AudioPlayerEvent[] pEvents
        )
    {
        weight = pWeight;
        // _volume and _pitch are stored first so that the volume and pitch getters used below
        // already include them along with the channel factors.
        _volume = pVolume;
        _pitch = pPitch;
        _audio.clip = pClip;
        _audio.loop = pLoop;
        _audio.volume = volume;
        _audio.pitch = pitch;
        _audio.panStereo = pPan;
        events = pEvents;
    }

    public void PlayScheduled(double pDSPTime)
    {
        // Cancels any running fade and zeroes the tween ratio before restarting from the start.
        volumeTransform.Stop();
        volumeTransform.ratio = 0f;
        if (_audio.isPlaying)
        {
            _audio.Stop();
        }
        _audio.time = 0f;
        _audio.PlayScheduled(pDSPTime);
        playing = true;
        _time = 0f;
    }

    public void Play(float pTime = 0)
    {
        volumeTransform.Stop();
        volumeTransform.ratio = 0f;
        if (_audio.isPlaying)
        {
            _audio.Stop();
        }
        _audio.time = pTime;
        // The source volume and pitch are recomputed here in case the channel changed since Load.
        _audio.volume = volume;
        _audio.pitch = pitch;
        GetComponent<AudioSource>().Play();
        playing = true;
        _time = pTime;
    }

    public virtual void Play(AudioPlayerClip pClip, AudioPlayerEvent[] pEvents)
    {
        Play
            (
            pClip.clip,
            pClip.loop,
            pClip.volume.Random(),
            pClip.pitch.Random(),
            pClip.pan.Random(),
            pClip.weight,
            pEvents
            );
    }

    public void Play(AudioClip pClip)
    {
        Play(pClip, false, 1f, 1f, 0f, 0, null);
    }

    public virtual void Play
        (
        AudioClip pClip,
        bool pLoop,
        float pVolume,
        float pPitch,
        float pPan,
        byte pWeight,
        AudioPlayerEvent[] pEvents,
        float pScheduled = 0
        )
    {
        volumeTransform.Stop();
        volumeTransform.ratio = 0f;
        GetComponent<AudioSource>().Stop();

        Load
            (
            pClip,
            pLoop,
            pVolume,
            pPitch,
            pPan,
            pWeight,
            pEvents
            );

        _audio.time = 0f;

        // A positive pScheduled is passed to AudioSource.PlayScheduled as a DSP time; zero or less
        // plays at once.
        if (pScheduled > 0f)
        {
            _audio.PlayScheduled(pScheduled);
        }
        else
        {
            _audio.Play();
        }

        playing = true;
        _time = 0f;
    }

    public void Stop()
    {
        _audio.Stop();
        volumeTransform.Stop();
        playing = false;
    }

    void Completed()
    {
        playing = false;
    }

    public void RefreshVolume()
    {
        // Unmutes the source once volume is audible, but a zero volume does not mute it here;
        // while playing, a stopped source is restarted.
        if (volume > 0f)
        {
            _audio.mute = false;
        }

        if (playing)
        {
            if (!_audio.isPlaying) _audio.Play();

            _audio.volume = volume;
        }
    }

    public void RefreshPitch()
    {
        if (playing)
        {
            _audio.pitch = pitch;
        }
    }

    public void Fade(float pTime, Range pRange, Action<AudioPlayer> pCompleted = null)
    {
        __faded = pCompleted;
        // The completion handler is removed before Clear and Play and added back afterwards, so it
        // stays attached once per fade.
        volumeTransform.__completed -= Event_Faded;
        volumeTransform.Clear();
        volumeTransform.Play(pRange, pTime);
        volumeTransform.__completed += Event_Faded;
    }

    public void Resume()
    {
        // Restarts the source, then seeks it back to the time recorded by the last Update.
        _audio.Play();
        playing = true;
        _audio.time = time;
    }

    public void Unbind()
    {
        Stop();
        boundBy = null;
    }

    public void ResetResume()
    {
        // Restarts from zero when the player is marked playing but its source has stopped.
        if (playing && _audio != null && !_audio.isPlaying)
        {
            Play(0f);
        }
    }

    public void Events_Add(AudioPlayerEvent pEvent)
    {
        // Rebuilds the array with the event appended at the end; no sorting by time happens here.
        List<AudioPlayerEvent> l = events != null ? new List<AudioPlayerEvent>(events) : new List<AudioPlayerEvent>();
        l.Add(pEvent);
        events = l.ToArray();
    }

    public void Events_Clear()
    {
        Events_ClearPlayerEvents();
        __faded = null;
        volumeTransform.Clear();
    }

    public void Events_ClearPlayerEvents()
    {
        if (events != null)
        {
            for (int k = 0; k < events.Length; k++)
            {
                // Drops each callback and slot so the references held by the events are released.
                events[k].__action = null;
                events[k] = null;
            }

            events = null;
        }
    }

    private void Event_Faded()
    {
        volumeTransform.__completed -= Event_Faded;
        if (__faded != null)
        {
            // The handler is cleared before it runs, so a callback that starts a new Fade keeps
            // its new __faded.
            Action<AudioPlayer> action = __faded;
            __faded = null;
            action(this);
            action = null;
        }
    }
}
