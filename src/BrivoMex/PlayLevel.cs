/*
 * Drives one level from load to results. Awake registers it as PlayGlobal.level, finds the child
 * managers, reads the level data and creates the grid, which Start initialises. Update runs queued
 * actions once the jellies are idle and animates any rotation reset, while SlowUpdate ticks the
 * managers only in the Play state. Completion leads through Outro to Results, failure leads to
 * Death, and flips turn the shared orientation after capturing history.
 */
using UnityEngine;
using CymeLio;
using System.Collections.Generic;

namespace BrivoMex
{
    public class PlayLevel : MonoBehaviour
    {
        /// <summary>
        /// Subscribers run together in Update and are then cleared, but only on a frame when the
        /// jellies are not busy; __slowUpdate handlers stay subscribed and run on every SlowUpdate
        /// in the Play state.
        /// </summary>
        public event System.Action __actionQueue;
        public event System.Action __slowUpdate;

        public const int STARS = 3;

        private const int LIVES = 1;
        private const float ROTATE_RESET_TIME = 1f;
        private Transform _transform;
        private Quaternion _rotation;
        [HideInInspector]
        public JellyManager jellies;
        [HideInInspector]
        public InteractableManager interactables;
        [HideInInspector]
        public CollectManager collects;
        [HideInInspector]
        public Grid grid;
        [HideInInspector]
        public BlockManager blocks;
        [HideInInspector]
        public TriggerManager triggers;
        [HideInInspector]
        public PlayLevel.State state = PlayLevel.State.Loading;
        [HideInInspector]
        public Data.DataLevel data;
        [HideInInspector]
        public int undos;
        [HideInInspector]
        public int lives;
        [HideInInspector]
        public PlayStatistics statistics = new PlayStatistics();
        private Orientation _orientation = new Orientation();

        private bool rotateResetting;
        private Quaternion rotateFrom;
        private Quaternion rotateTo;
        private float rotateTime;
        private float rotateTimeTotal;

        public EventObject eventFlipComplete;
        public EventObject eventBegin;
        public EventObject eventSaved;

        /// <summary>
        /// In jelly space with a jelly present, this returns the jelly's own Orientation object, so
        /// SetMatrix in the flip methods changes that object rather than _orientation.
        /// </summary>
        public Orientation orientation
        {
            get
            {
                if (GlobalReference.data.levels.level.jellySpace && jellies.jelly != null)
                {
                    return jellies.jelly.orientation;
                }
                return _orientation;
            }
        }
        /// <summary>
        /// The cast to float avoids integer division, which would give 0 stars for anything short
        /// of a full set. For example, 5 of 7 pastries gives 5/7*3 = 2.14, floored to 2, and all 7
        /// gives 3.
        /// </summary>
        public int stars
        {
            get
            {
                return Mathf.FloorToInt((float)collects.pastriesCollected / collects.pastriesTotal * STARS);
            }
        }


        public void Awake()
        {
            _transform = transform;
            gameObject.AddComponent<HistoryTarget_Level>();
            PlayGlobal.level = this;
            jellies = GetComponentInChildren<JellyManager>();
            interactables = GetComponentInChildren<InteractableManager>();
            blocks = GetComponentInChildren<BlockManager>();
            triggers = GetComponentInChildren<TriggerManager>();
            // If global data or its level list is missing, data stays null and undos and lives
            // stay 0.
            ParseLevel();
            grid = new Grid();
            Events_Set();
        }

        public void Start()
        {
            grid.Init();
        }

        public void OnDestroy()
        {
            jellies = null;
            interactables = null;
            collects = null;
            grid = null;
            blocks = null;
            triggers = null;
            data = null;
            statistics = null;
            Events_Clear();
        }

        public void Update()
        {
            if (__actionQueue != null && !jellies.busy)
            {
                __actionQueue();
                __actionQueue = null;
            }
            if (rotateResetting)
            {
                rotateTime += Time.deltaTime;
                // Once the elapsed time reaches the total, the last step lands exactly on the
                // target; a zero total finishes on the first frame.
                if (rotateTime >= rotateTimeTotal)
                {
                    Rotate_Reset_Completed();
                }
                else
                {
                    Rotate_Reset_Lerp(rotateTime / rotateTimeTotal);
                }
            }
        }

        public void SlowUpdate()
        {
            if (PlayGlobal.level.state == PlayLevel.State.Play)
            {
                if (__slowUpdate != null)
                {
                    __slowUpdate();
                }
                jellies.SlowUpdate();
                interactables.SlowUpdate();
                triggers.SlowUpdate();
            }
        }

        public void Begin()
        {
            statistics.time = Time.time;
            eventBegin.Call();
        }

        public void Reload()
        {
            GlobalReference.game.Load(Application.loadedLevelName);
        }

        private void ParseLevel()
        {
            if (GlobalReference.data != null && GlobalReference.data.levels != null)
            {
                data = GlobalReference.data.levels.FromScene(Application.loadedLevelName);
                GlobalReference.data.levels.index = GlobalReference.data.levels.levels.IndexOf(data);
                // The level's own undo count and the single base life are topped up by the
                // player's extras, so a player with 2 extra lives starts with 3.
                undos = data.undos + GlobalReference.data.player.undos;
                lives = LIVES + GlobalReference.data.player.lives;
            }
        }

        public void Undo()
        {
            if (state == State.Play)
            {
                // Undo is ignored in every state but Play; each call restores one saved step.
                PlayGlobal.history.Restore(1);
            }
        }

        public void SetState(State pState)
        {
            state = pState;
        }

        public void Save()
        {
            // The level returns to Play before JELLY_SAVED fires, so listeners see it in the Play
            // state.
            PlayGlobal.camera.Splat_Clean();
            PlayGlobal.history.Save();
            SetState(PlayLevel.State.Play);
            eventSaved.Call();
        }

        public void Completed()
        {
            SetState(State.Outro);
            PlayGlobal.ui.View_Close();
            PlayGlobal.audio.Music_FadeOut();
            // Passed runs only once the exit sequence reports completion, so results are computed
            // after the outro.
            PlayGlobal.exit.Begin(
            // On Complete
            () =>
            {
                Passed();
            });             
        }

        public void Passed()
        {
            SetState(State.Results);
            statistics.stars = stars;
            // Converts the start timestamp stored by Begin into elapsed seconds: started at 12.0
            // and passed at 57.5 gives 45.5.
            statistics.time = Time.time - statistics.time;
            statistics.pastries = collects.pastriesCollected;
            statistics.food = collects.foodCollected;

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("STARS", statistics.stars);
            parameters.Add("MOVES", statistics.moves);
            parameters.Add("UNDOS", statistics.undos);
            GlobalReference.analytics.Log("PLAY_PASSED_" + data.chapter + "_" + data.index, parameters);

            // Progress and food are written and saved before the results dialog opens, and the
            // returned flag tells the dialog whether this run set new progression.
            bool newProgression = GlobalReference.data.player.Progression_Set(data.name, statistics.time, statistics.stars, collects.pastriesCollected, statistics.moves, statistics.undos);
            GlobalReference.data.player.Food_Set(statistics.food);
            GlobalReference.data.Save();
            PlayDialog_Results dialog = PlayGlobal.dialogs.Open("RESULTS") as PlayDialog_Results;
            dialog.Set(newProgression);
        }

        public void Failed()
        {
            SetState(State.Death);
            // After a 0.8 s wait, the SAVE dialog opens while lives remain; with none left, the
            // scene reloads.
            Global.instance.Wait(0.8f, delegate()
            {
                if (lives > 0)
                {
                    PlayGlobal.dialogs.Open("SAVE");
                }
                else
                {
                    Reload();
                }
            }, true);           
        }

        public void Next()
        {
            Data.DataLevel level = GlobalReference.data.levels.Next();
            if (level != null)
            {
                GlobalReference.game.Load(level.scene);
            }
        }

        public void Rotate(float pX, float pY)
        {
            // Input is scaled to 40 degrees per unit, with pX turning about Y and pY about X.
            // Multiplying on the left applies the turn in world space, so pX 0.5 turns the level
            // 20 degrees about the world Y axis.
            Vector3 vRotate = new Vector3(pY * 40, pX * 40, 0);
            Quaternion qRotate = Quaternion.identity;
            qRotate.eulerAngles = vRotate;
            _transform.rotation = qRotate * _transform.rotation;
        }

        public void Rotate_Reset()
        {
            rotateFrom = _transform.localRotation;
            rotateTo = Quaternion.identity;
            // The duration scales with the angle to the identity: 90 degrees gives 0.5 s and 180
            // degrees gives the full ROTATE_RESET_TIME.
            float a = Mathf.Abs(Quaternion.Angle(rotateFrom, rotateTo))/180;
            rotateTime = 0;
            rotateTimeTotal = a * ROTATE_RESET_TIME;
            rotateResetting = true;
        }

        private void Rotate_Reset_Lerp(float pRatio)
        {
            // sin(π/2·t) eases out: at half time r is about 0.71, so most of the turn happens
            // early.
            float r = Mathf.Sin(Mathf.PI * pRatio * 0.5f);
            _rotation = Quaternion.Lerp(rotateFrom, rotateTo, r);
            _transform.localRotation = _rotation;
        }

        private void Rotate_Reset_Completed()
        {
            rotateResetting = false;
            Rotate_Reset_Lerp(1);

        }

        public bool Orientation_Flip_Safe(int pDir)
        {
            bool success = false;

            // The candidate is built first and FallToDeath is tested on its down axis; the live
            // orientation changes only if no jelly is busy and the fall is not fatal.
            // FLIP_COMPLETE fires either way, carrying the result.
            Orientation o = Orientation.FromDir(orientation, pDir);
            bool f = jellies.FallToDeath(o.downIndex, o.downValue);

            if (!jellies.busy && !f)
            {
                PlayGlobal.level.statistics.flips++;
                // History is captured before SetMatrix, so an undo returns to the orientation held
                // before this flip.
                PlayGlobal.history.Capture();
                orientation.SetMatrix(o.matrix);
                success = true;
            }

            eventFlipComplete.Call(success);
            return success;
        }

        public bool Orientation_Flip_Manual(int pDir)
        {
            bool success = false;

            // C# keeps the sign of %, so 5 becomes 1, 4 and -4 become 0 and are rejected, and -1
            // stays -1, a quarter turn the other way.
            pDir %= 4;

            Orientation o = Orientation.FromDir(orientation, pDir);

            if(!jellies.busy && pDir != 0)
            {
                PlayGlobal.level.statistics.flips++;
                // No fall check is made here, and no history point is taken while jellies are
                // falling, though the flip is still counted.
                if (!jellies.falling)
                {
                    PlayGlobal.history.Capture();
                }
                orientation.SetMatrix(o.matrix);
                success = true;
            }
            
            eventFlipComplete.Call(success);
            return success;
        }

        private void Events_Set()
        {
            eventFlipComplete = EventManager.RegisterEvent("FLIP_COMPLETE");
            eventBegin = EventManager.RegisterEvent("LEVEL_BEGIN");
            eventSaved = EventManager.RegisterEvent("JELLY_SAVED");
        }

        private void Events_Clear()
        {
            EventManager.Remove("FLIP_COMPLETE");
            EventManager.Remove("LEVEL_BEGIN");
            EventManager.Remove("JELLY_SAVED");
        }

        public enum State
        {
            Loading = -1,
            Intro = 0,
            Play = 1,
            Rotating = 2,
            Death = 3,
            Outro = 4,
            Results = 5
        }
        public class PlayStatistics
        {
            public int stars;
            public int pastries;
            public List<Data.DataFood.Type> food;
            public int moves;
            public int flips;
            public int undos;
            public float time;
        }
    }
}
