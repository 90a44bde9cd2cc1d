/*
 * Runs the level's audio on top of the shared AudioManager. Awake registers it as PlayGlobal.audio
 * and takes the MUSIC and SFX channels; Start then applies the player's saved volumes and binds a
 * player for the level music. Events drive the rest: Scene_Loaded fades the level music in and the
 * global music out, GAME LOAD START reverses that, and the volume events set the channel volumes.
 */
using UnityEngine;
using CymeLio;

namespace BrivoMex
{
    public class PlayAudio : AudioManager
    {
        private const string SPEECH_DROPBAG = "SPEECH";
        private const string SPEECH_LAST_WORD = "SPEECH LAST WORD";

        [HideInInspector]
        public AudioChannel music;
        [HideInInspector]
        public AudioChannel sfx;
        private AudioPlayer playerMusic;

        protected override void Awake()
        {
            base.Awake();
            PlayGlobal.audio = this;
            music = GetChannel("MUSIC");
            sfx = GetChannel("SFX");
        }

        protected override void Start()
        {
            base.Start();
            sfx.volume = GlobalReference.data.player.volumeFX;
            music.volume = GlobalReference.data.player.volumeMusic;
            Music_Init();
        }

        protected override void OnDestroy()
        {
            // playerMusic is set only by Music_Init in Start, so it is still null if the object is
            // destroyed before Start has run.
            if(playerMusic != null)
            {
                playerMusic.Unbind();
            }
            base.OnDestroy();
        }

        public void Speech(int pCount, Range pVolume, Range pPitch, float pPan)
        {
            AudioDropbag speechDropbag = _dropbags[SPEECH_DROPBAG];
            AudioPlayerClip speechLastWord = GetClip(SPEECH_LAST_WORD);
            Sentence(speechDropbag, speechLastWord, pCount, pVolume, pPitch, pPan, sfx);
        }

        private void Music_Init()
        {
            AudioPlayerClip level_Music = GetClip("MUSIC");
            playerMusic = music.Bind(gameObject);
            playerMusic.Load(level_Music.clip, true, 1f, 1f, 0, 128, null);
        }

        private void Music_Play()
        {
            playerMusic.Play(0);
            playerMusic.Fade(1f, new Range(0, 1));
            GlobalReference.audio.Music_FadeOut(null);
        }

        public void Music_Switch()
        {
            // Stop runs in the fade's completion callback, so the player stops only after its
            // volume has reached 0 over 0.3 s.
            playerMusic.Fade(0.3f, new Range(playerMusic.volume, 0), delegate(AudioPlayer pPlayer)
            {
                pPlayer.Stop();
            });
            GlobalReference.audio.Music_FadeIn(1f);
         }

        public void Music_FadeOut()
        {
            playerMusic.Fade(0.3f, new Range(playerMusic.volume, 0), delegate(AudioPlayer pPlayer)
            {
                pPlayer.Stop();
            });
        }

        public void Music_FadeIn()
        {
            // Play is skipped when the clip is already playing, so it is not restarted; the volume
            // then fades from 0 to 1 over 2 s.
            if (!playerMusic.playing)
            {
                playerMusic.Play(0);
            }
            playerMusic.Fade(2f, new Range(0, 1));
        }

        protected override void Events_Set()
        {
            base.Events_Set();

            EventManager.AddListener("VOLUME MUSIC", Event_Volume_Music);
            EventManager.AddListener("VOLUME FX", Event_Volume_SFX);
            EventManager.AddListener("Scene_Loaded", Event_Scene_Loaded);
            EventManager.AddListener("GAME LOAD START", Event_Game_Load_Started);
        }

        /// <summary>
        /// Each listener removed here must match one added in Events_Set, with the same event name
        /// and the same method.
        /// </summary>
        protected override void Events_Clear()
        {
            base.Events_Clear();

            EventManager.RemoveListener("VOLUME MUSIC", Event_Volume_Music);
            EventManager.RemoveListener("VOLUME FX", Event_Volume_SFX);
            EventManager.RemoveListener("Scene_Loaded", Event_Scene_Loaded);
            EventManager.RemoveListener("GAME LOAD START", Event_Game_Load_Started);
        }

        public void Event_Volume_Music(object pParam)
        {
            // The payload must be a boxed float; unboxing a boxed int or double here throws
            // InvalidCastException.
            music.volume = (float)pParam;
        }

        public void Event_Volume_SFX(object pParam)
        {
            sfx.volume = (float)pParam;
        }

        public void Event_Scene_Loaded(object pParam)
        {
            Music_Play();
        }

        public void Event_Game_Load_Started(object pParam)
        {
            Music_Switch();
        }
    }
}
