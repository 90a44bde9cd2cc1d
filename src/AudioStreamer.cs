/*
 * Downloads audio from a path with WWW and hands it to an AudioPlayer once a clip is ready. Play
 * disposes any previous request and enters WaitingForClip, and Update polls each frame until
 * GetAudioClip returns a clip, then plays it and moves to Playing.
 */
using UnityEngine;

public class AudioStreamer : MonoBehaviour {

    private enum State
    {
        Idle,               // Intialized at this state
        WaitingForClip,
        Playing,
    }

    WWW www;
    State state;
    AudioClip clip;
    AudioPlayer player;
    AudioType type;
	
	protected virtual void Awake(){}

	protected virtual void OnDestroy()
    {
        if (www != null) www.Dispose();
    }

    protected virtual void Update()
	{
        if (state == State.WaitingForClip)
        {
            // Requested as a non-3D streaming clip of the given type.
            clip = www.GetAudioClip(false, true, type);
            if (clip != null)
            {
                player.Play(clip);
                state = State.Playing;
            }
        }
	}

    public void Play(string pPath, AudioType pType, AudioPlayer pPlayer)
    {
        type = pType;
        player = pPlayer;
        state = State.WaitingForClip;
        if (www != null) www.Dispose();
        www = new WWW(pPath);
    }
}
