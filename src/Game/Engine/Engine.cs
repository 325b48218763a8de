using System;
using System.Collections;
using Game.Engine.States;
using System.Collections.Generic;

namespace Game.Engine
{
    /// <summary>
    /// Stack-based state machine; the top state gets Update each frame. Disable pushes a lock state
    /// that Enable pops.
    /// </summary>
    public class Controller : iEngine
    {
        #region Events
        public event EventHandler GameStarting;
        public event EventHandler GameStarted;
        public event EventHandler GameEnding;
        public event EventHandler GameEnded;
        #endregion

        #region Cached states
        // Cache state to avoid creating many singleton when charging:
        Disabled _CachedStateDisabled;
        /// <summary>
        /// States are created once and reused, so their fields persist between pushes.
        /// </summary>
        private States.Disabled CachedStateDisabled
        {
            get
            {
                if (_CachedStateDisabled == null)
                {
                    _CachedStateDisabled = new States.Disabled(this);
                }
                return _CachedStateDisabled;
            }
            set
            {
                _CachedStateDisabled = value;
            }
        }

        // Does nothing but initializes the engine
        GameSetup _CachedStateGameSetup;
        private States.GameSetup CachedStateGameSetup
        {
            get
            {
                if (_CachedStateGameSetup == null)
                {
                    _CachedStateGameSetup = new States.GameSetup(this);
                }
                return _CachedStateGameSetup;
            }
            set
            {
                _CachedStateGameSetup = value;
            }
        }

        GameStart _CachedStateGameStart;
        private States.GameStart CachedStateGameStart
        {
            get
            {
                if (_CachedStateGameStart == null)
                {
                    _CachedStateGameStart = new States.GameStart(this);
                }
                return _CachedStateGameStart;
            }
            set
            {
                _CachedStateGameStart = value;
            }
        }
        GameOngoing _CachedStateGameOngoing;
        private GameOngoing CachedStateGameOngoing
        {
            get
            {
                if (_CachedStateGameOngoing == null)
                {
                    _CachedStateGameOngoing = new GameOngoing(this);
                }
                return _CachedStateGameOngoing;
            }
            set
            {
                _CachedStateGameOngoing = value;
            }
        }
        GameEnd _CachedStateGameEnd;
        private GameEnd CachedStateGameEnd
        {
            get
            {
                if (_CachedStateGameEnd == null)
                {
                    _CachedStateGameEnd = new GameEnd(this);
                }
                return _CachedStateGameEnd;
            }
            set
            {
                _CachedStateGameEnd = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Starts locked on the disabled state, so Peek in Update always has an entry.
        /// </summary>
        public Controller()
        {
            _StateHistory = new Stack<EngineState>();
            Disable();
        }
        #endregion

        #region Public
        /// <summary>
        /// Throws if the history is empty, as it is for a moment inside Stop.
        /// </summary>
        public void Update()
        {
            _StateHistory.Peek().Update();
        }

        #region Game flow switches
        /// <summary>
        /// Enable must come first, or the setup state would sit above the disabled lock.
        /// </summary>
        public void Initialize()
        {
            Enable();

            // The only forced "Not a command"  called within the whole life of the game. Otherwise the game starts with "StartNewGame"
            PushState(CachedStateGameSetup);
        }

        public void Start()
        {
            PushState(CachedStateGameStart);
        }
        public void Play()
        {
            PushState(CachedStateGameOngoing);
        }
        public void End()
        {
            PushState(CachedStateGameEnd);
        }
        #endregion

        #region Game control
        public void UsePreviousState()
        {
            // Never pops the last entry, so Peek stays valid.
            if (_StateHistory.Count > 1) // Minimum = fixed disabling state
            { 
                PopState();
            }
            // Must not handle empty histories as those can't exists (unless disabled)
        }

        /// <summary>
        /// The old top gets Exit and stays on the stack under the new state; Enter runs after Push
        /// so nested pushes from Enter stack on top.
        /// </summary>
        void PushState(EngineState topush)
        {
            
            if (_StateHistory.Count > 0) // Minimum = fixed disabling state
            {
                _StateHistory.Peek().Exit(); //No null possible, will always have the disabling fix state
            }            
            _StateHistory.Push(topush);
            _StateHistory.Peek().Enter();

        }

        /// <summary>
        /// The state below gets Enter again as it returns to the top.
        /// </summary>
        void PopState()
        {
            _StateHistory.Pop().Exit();
            _StateHistory.Peek().Enter();
        }

        // Used when disabling the game = killing it for reason (crash or transition to menu or the game)
        void ResetStateHistory()
        {

            if (_StateHistory.Count > 0) // Minimum = fixed disabling state
            {
                _StateHistory.Peek().Exit(); //No null possible, will always have the disabling fix state
            }

            _IsDisabled = false;
            _StateHistory.Clear();
        }

        // Turn on and off engine progression by acting on its State Machine
        // Disabling is not a state change, its a state lock on "disable" state
        bool _IsDisabled;
        Stack<EngineState> _StateHistory;

        /// <summary>
        /// Pops the top entry, assuming it is still the disabled lock pushed by Disable.
        /// </summary>
        public void Enable()
        {
            if (_IsDisabled)
            {
                _StateHistory.Pop();
                _IsDisabled = false;
            }
        }
        /// <summary>
        /// Pushes directly without Exit or Enter on any state.
        /// </summary>
        public void Disable()
        {
            if (!_IsDisabled)
            {
                _StateHistory.Push(CachedStateDisabled);
                _IsDisabled = true;
            }
        }

        // Kills the engine to exit the game, switch scenes or whatever. Pops all states and locks it on disable
        // Used for the Director's GameExit()
        public void Stop()
        {
            ResetStateHistory();
            Disable();
        }

        #endregion

        #region Hooks
        // Hooks for subscribing respond to different engine events
        public void GameIsStarting()
        {
            if (GameStarting != null)
            {
                GameStarting(this, EventArgs.Empty);
            }
        }
        public void GameHasStarted()
        {
            if (GameStarted != null)
            {
                GameStarted(this, EventArgs.Empty);
            }
        }
        public void GameIsEnding()
        {
            if (GameEnding != null)
            {
                GameEnding(this, EventArgs.Empty);
            }
        }
        public void GameHasEnded()
        {
            if (GameEnded != null)
            {
                GameEnded(this, EventArgs.Empty);
            }
        }
        #endregion
        #endregion
    }
}

namespace Game.Engine.States
{
    /// <summary>
    /// Lock state with empty hooks, which lets the engine run while doing nothing.
    /// </summary>
    public class Disabled : EngineState
    {
        // Disabled state = do nothing = kill the engine
        public Disabled(Controller engine) : base(engine)
        {

        }

        public override void Enter()
        {
        }

        public override void Update()
        {
        }
    }

    /// <summary>
    /// Base for engine states; Enter and Update are required, Exit is optional.
    /// </summary>
    public abstract class EngineState
    {
        protected Controller _Engine;

        // Habilities and attributes accessed by inheritance
        public abstract void Enter();
        public abstract void Update();
        public EngineState(Controller engine)
        {
            _Engine = engine;
        }
        public virtual void Exit()
        {

        }
    }

    public class GameEnd : EngineState
    {
        public GameEnd(Controller engine) : base(engine)
        {

        }

        /// <summary>
        /// Announces the end on entry; GameEnded only fires when this state is exited.
        /// </summary>
        public override void Enter()
        {
            _Engine.GameIsEnding();
        }

        public override void Update()
        {
        }

        public override void Exit()
        {
            // GameEnded subscribers destroy objects, so this fires when leaving the end state.
            _Engine.GameHasEnded();
        }
    }

    public class GameOngoing : EngineState
    {
        public GameOngoing(Controller engine) : base(engine)
        {

        }

        public override void Enter()
        {
            // The state is cached, so a round stopped midway must not carry its time over.
            _CurrentRoundTime = 0;
        }

        float _CurrentRoundTime;
        public override void Update()
        {
            // Uses scaled deltaTime, so time stops while timeScale is 0. At 60 s the round ends
            // after the frame that passes 60.
            if (_CurrentRoundTime < Director._RoundDuration) // Not compatible with pauses
            {
                _CurrentRoundTime += UnityEngine.Time.deltaTime;
            }
            else
            {
                _Engine.End();
            }
        }

        public override void Exit()
        {

        }

    }

    public class GameSetup : EngineState
    {
        public GameSetup(Controller engine) : base(engine)
        {

        }

        /// <summary>
        /// Setup moves straight on to the start state on entry.
        /// </summary>
        public override void Enter()
        {
            _Engine.Start();
        }

        public override void Update()
        {
        }
    }

    public class GameStart : EngineState
    {
        public GameStart(Controller engine) : base(engine)
        {

        }

        const float _TimeBeforeStart = 3;
        UnityEngine.Coroutine _Countdown;

        /// <summary>
        /// The countdown runs on the Director, as states are not MonoBehaviours. Resume is needed
        /// because WaitForSeconds uses scaled time.
        /// </summary>
        public override void Enter()
        {
            _Engine.GameIsStarting();
            _Countdown = Director.StartThisCoroutine(RunCountdown());
            Director.GameResume();
        }

        public override void Update()
        {
        }

        /// <summary>
        /// A stop or a new start during the countdown ends it, so only the latest one plays.
        /// </summary>
        public override void Exit()
        {
            Director.StopThisCoroutine(_Countdown);
        }

        IEnumerator RunCountdown()
        {
            // Play comes before GameHasStarted, so listeners see the ongoing state already on top.
            yield return new UnityEngine.WaitForSeconds(_TimeBeforeStart);
            _Engine.Play();
            _Engine.GameHasStarted();
        }
    }

}
