using UnityEngine;
using System;
using System.Collections;


namespace Game
{
    /// <summary>
    /// Persistent singleton; every static member reads _Instance, so none work before Awake.
    /// </summary>
    public class Director : MonoBehaviour
    {
        // Director (singleton)
        static Director _Instance;

        // Parameters
        public float RoundDuration = 60f;
        public static float _RoundDuration
        {
            get { return _Instance.RoundDuration; }
        }

        // Version number (ID) for every new actor
        int _NewActorID;

        public static int NewActorID
        {
            // Pre-increment, so the first ID is 1 and 0 stays free to mean "none".
            get { return _Instance._NewActorID += 1; } // +1 before returning
        }

        // Object factory
        Actors.ObjectFactory _ObjectFactory;

        public static Actors.ObjectFactory ObjectFactory
        {
            get { return _Instance._ObjectFactory; }
        }

        public static void RegisterObjectFactory(Actors.ObjectFactory factory)
        {
            _Instance._ObjectFactory = factory;
        }

        // Game engine
        Game.Engine.Controller _Engine;

        /// <summary>
        /// Exposes only the event hooks; state changes go through Director methods.
        /// </summary>
        public static iEngine Engine
        {
            get { return _Instance._Engine; }
        }

        // Scene director
        Scenes.Director.Controller _SceneDirector;

        public static iScenesDirector Scene
        {
            get { return _Instance._SceneDirector; }
        }

        // Pause and resume requests are announced to subscribers
        public static event EventHandler RequestPause;
        public static event EventHandler RequestResume;
        public static bool IsPaused { get; private set; }


        #region MonoBehaviour Messages
        /// <summary>
        /// The engine constructor pushes the disabled state, so Update is harmless until
        /// Initialize.
        /// </summary>
        private void Awake()
        {
            // Reference itself as director
            _Instance = this;

            // Instantiante needed classes
            _SceneDirector = new Scenes.Director.Controller();
            _Engine = new Game.Engine.Controller();

            // Subscribe to needed instances:
            _SceneDirector.ChangingSceneFinished += OnMainMenuReady; // Waits until launch scene ends and load menu scene starts

            // Reset actor IDs
            _NewActorID = 0;

            // Persist between scenes
            DontDestroyOnLoad(this);
        }

        void Start()
        {
        }

        private void Update()
        {
            // The engine does not advance while a scene load is in progress.
            if (!_SceneDirector.IsSceneChanging)
            {
                _Engine.Update();
            }
        }
        #endregion

        #region Coroutine caller

        public static Coroutine StartThisCoroutine(IEnumerator routine)
        {
            return _Instance.StartCoroutine(routine);
        }

        public static void StopThisCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                _Instance.StopCoroutine(routine);
            }
        }

        #endregion

        #region Game operation
        /// <summary>
        /// Pauses before announcing so subscribers see IsPaused already true.
        /// </summary>
        void OnRequestedPause(object s, EventArgs e)
        {
            GamePause(true);
            if (RequestPause != null)
            {
                RequestPause(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Announces before resuming, the reverse order of pausing.
        /// </summary>
        void OnRequestedResume(object s, EventArgs e)
        {
            if (RequestResume != null)
            {
                RequestResume(this, EventArgs.Empty);
            }
            GameResume(true);
        }

        void OnMainMenuReady(object s, EventArgs e)
        {
            GameResume(false);
        }

        void OnGameReady(object s, EventArgs e)
        {

            _Engine.Initialize();

        }
        #endregion

        #region GSTATES
        // Called by either the end "array Selection" UI launching a new round
        public static void GameNextRound()
        {
            _Instance._Engine.Start();
        }

        // Launching implies create objects. Therefore last to call (call it from the launch game UI?)
        public void GameNewGame()
        {
            _Engine.Start();
        }

        // Editor
        public static void GamePause(bool disableengine = false)
        {
            if (!IsPaused)
            { 
            Time.timeScale = 0;
            IsPaused = true;

                if (disableengine)
                {
                    _Instance._Engine.Disable();
                }
            }
        }
        /// <summary>
        /// Only acts while paused; timeScale returns to exactly 1.
        /// </summary>
        public static void GameResume(bool enableengine = false)
        {
            if (IsPaused)
            {
                Time.timeScale = 1;
                IsPaused = false;

                if (enableengine)
                {
                    _Instance._Engine.Enable();
                }
            }
        }

        // From the play game (game launcher)
        // Calls "game start" Which starts engines and announces many things
        // This is the function that the play button calls
        // Does not imply need for objects yet. In case the player quits, then no need to spend any resource on that
        public void GameLaunch()
        {
            _Engine.Initialize();
        }

        // This is the called by the "quit game" UI button to send "quit to eidtor / quit game" request
        // Implies very little. In fact only disenguage the engines. No objects have been created in that case
        public static void GameExit()
        {
            GamePause();
            _Instance._Engine.Stop();
        }
        public void ApplicationExit()
        {
            Application.Quit();
        }

        #endregion
    }
}
