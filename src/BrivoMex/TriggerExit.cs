/*
 * Exit trigger that sends a Jelly or a Treasure home, but only while the trigger faces up against
 * the current gravity. A jelly is held back with a localized speech line and a sound when it is
 * the last jelly and no star has been gained, or when not all treasures are collected; otherwise
 * it goes home. After a successful send home, occupied and occupier are cleared so the entry cell
 * is scanned again. Exit closes any speech bubble that is still open.
 */
using UnityEngine;

namespace BrivoMex
{
    public class TriggerExit : Trigger
    {
        public ParticleSystem particlesHome;

        private static readonly Vector3 SPEECH_OFFSET = new Vector3(0f, 0.5f, 0f);
        private PlayUISpeech jellySpeech;

        #region Trigger Contact Methods
        protected override void Enter(TriggerAffector pObject)
        {
            base.Enter(pObject);

            bool _success = false;

            PlayGlobal.game.Input_Flush();

            // A dot product above 0.99 means the trigger's up is within about 8 degrees of the
            // direction opposite gravity.
            bool _valid = Vector3.Dot(PlayGlobal.level.orientation.down * -1, transform.up) > 0.99f;
            Jelly _jelly = pObject.GetComponent<Jelly>();
            Treasure _treasure = pObject.GetComponent<Treasure>();

            if (_valid && _jelly != null)
            {
                // Random.Range with int arguments excludes the upper bound, so this picks a key
                // suffix from 0 to 3, for example "PLAY EXIT NOT ENOUGH 2". The treasure branch
                // picks from 0 to 2.
                if (PlayGlobal.level.jellies.count <= 1
                && PlayGlobal.level.stars < 1)
                {
                    int _index = Random.Range(0, 4);
                    string s = CymeLio.Localization.Localizer.instance.Get("PLAY EXIT NOT ENOUGH " + _index.ToString());
                    jellySpeech = PlayGlobal.ui.Speech(_jelly.gameObject, SPEECH_OFFSET, s);

                    PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[6], 0f);
                }
                else if (PlayGlobal.level.jellies.count <= 1
                && PlayGlobal.level.interactables.Treasures_Ratio() < 1d)
                {
                    int _index = Random.Range(0, 3);
                    string s = CymeLio.Localization.Localizer.instance.Get("PLAY EXIT TREASURE " + _index.ToString());
                    jellySpeech = PlayGlobal.ui.Speech(_jelly.gameObject, SPEECH_OFFSET, s);

                    PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[6], 0f);
                }
                else
                {
                    PlayGlobal.audio.PlayClip("EXIT", "SFX");

                    _jelly.Home();

                    _success = true;
                }
            }
            else if (_valid && _treasure != null)
            {
                PlayGlobal.audio.PlayClip("PORTAL", "SFX");

                _treasure.Home();

                _success = true;
            }

            // Clearing occupied lets Check look for a new arrival at once, without waiting for an
            // exit.
            if (_success)
            {
                occupied = false;
                occupier = null;

                particlesHome.Play();
            }
        }

        protected override void Exit(TriggerAffector pAffector)
        {
            PlayGlobal.game.Input_Flush();

            if (jellySpeech != null)
            {
                jellySpeech.Close();
                jellySpeech = null;
            }

            // The speech bubble is closed before the base release.
            base.Exit(pAffector);
        }
        #endregion

        #region Main methods
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion
    }
}
