/*
 * Keeps the list of item IDs the players must deliver and checks deliveries against it. A small
 * stack-based state machine switches between waiting and asking. When a round starts it asks: a
 * random number of items is spawned through the factory, their IDs are recorded, and the receiver
 * returns to waiting at once. Each successful validation clears the matching ID, and once no
 * positive ID remains a new batch is asked for. The states are cached and share the receiver's
 * _ObjectsAsked array.
 */
using Actors;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
    public class Receiver : MonoBehaviour
    {
        
        /// <summary>
        /// A 0 entry means the slot is empty or already delivered; a positive entry is an ID still
        /// wanted.
        /// </summary>
        public int[] _ObjectsAsked;

        public int MinimumObjectsAskedAtOnce = 1;
        public int MaximumObjectsAskedAtOnce = 8;
        /// <summary>
        /// The factory compares this with Random.value using &lt;=, so 1 always picks a small item
        /// and 0 picks a big one unless Random.value is exactly 0.
        /// </summary>
        public float SmallObjectPercent = 1f;


        private ReceiverAsk _CachedReceiverAsk;
        private ReceiverWait _CachedReceiverWait;

        private ReceiverAsk CachedReceiverAsk
        {
            get
            {
                if (_CachedReceiverAsk == null)
                {
                    _CachedReceiverAsk = new ReceiverAsk(this);
                }
                return _CachedReceiverAsk;
            }
            set
            {
                _CachedReceiverAsk = value;
            }
        }
        private ReceiverWait CachedReceiverWait
        {
            get
            {
                if (_CachedReceiverWait == null)
                {
                    _CachedReceiverWait = new ReceiverWait(this);
                }
                return _CachedReceiverWait;
            }
            set
            {
                _CachedReceiverWait = value;
            }
        }
        private void Awake()
        {

            _StateHistory = new Stack<ReceiverState>();
            // One slot per possible ask, since an ask fills at most MaximumObjectsAskedAtOnce
            // entries.
            _ObjectsAsked = new int[MaximumObjectsAskedAtOnce];

            // Subscribing in Awake needs the director to already exist when this component wakes.
            Game.Director.Engine.GameStarted += OnGameStarted;
            Game.Director.Engine.GameEnding += OnGameEnding;
        }

        void Start()
        {
            // Start pushes the wait state, so the stack is not empty when Update first peeks;
            // Awake only creates the stack.
            Wait();
        }

        void Update()
        {
            _StateHistory.Peek().Update();
        }

        void OnGameStarted(object s, EventArgs e)
        {
            AskObjects();
        }
        void OnGameEnding(object sender, EventArgs e)
        {
            Wait();
        }


        #region States
        public void Wait()
        {
            PushState(CachedReceiverWait);
        }

        public void AskObjects()
        {
            PushState(CachedReceiverAsk);
        }

        /// <summary>
        /// Always delegates to the cached wait state, whatever is on top, because asking hands back
        /// to waiting within its own Enter.
        /// </summary>
        public bool ValidateObject(ObjectBase tovalidate)
        {
            return CachedReceiverWait.ValidateObject(tovalidate);
        }
        #endregion

        #region Game control
        Stack<ReceiverState> _StateHistory;

        public void UsePreviousState()
        {
            if (_StateHistory.Count > 1)
            {
                PopState();
            }
        }

        /// <summary>
        /// The old top gets Exit before the new one gets Enter. States stay on the stack, so each
        /// Wait or AskObjects call grows it by one.
        /// </summary>
        void PushState(ReceiverState topush)
        {
            if (_StateHistory.Count > 0)
            {
                _StateHistory.Peek().Exit();
            }
            _StateHistory.Push(topush);
            _StateHistory.Peek().Enter();
        }

        void PopState()
        {
            _StateHistory.Pop().Exit();
            _StateHistory.Peek().Enter();
        }

        void ResetStateHistory()
        {

            if (_StateHistory.Count > 0)
            {
                _StateHistory.Peek().Exit();
            }

            _StateHistory.Clear();
        }
        #endregion

        /// <summary>
        /// Empties the stack and drops both cached states; a later Wait or AskObjects builds new
        /// ones through the lazy properties.
        /// </summary>
        public void Destroy()
        {
            ResetStateHistory();
            _CachedReceiverAsk = null;
            _CachedReceiverWait = null;
        }

    }

    public class ReceiverAsk : ReceiverState
    {
        public ReceiverAsk(Receiver receiver) : base(receiver)
        {

        }
        /// <summary>
        /// Between the minimum and the maximum, both included.
        /// </summary>
        int _RandomNumberAsked = 1;

        public override void Enter()
        {
            // Integer Random.Range excludes its upper bound, so the +1 makes the maximum
            // reachable: with 1 and 8, the count is 1 to 8.
            _RandomNumberAsked = UnityEngine.Random.Range(_Receiver.MinimumObjectsAskedAtOnce, _Receiver.MaximumObjectsAskedAtOnce + 1);
            // Every slot is cleared, including those beyond this batch's count, so IDs from an
            // earlier batch are no longer wanted.
            System.Array.Clear(_Receiver._ObjectsAsked, 0, _Receiver._ObjectsAsked.Length);

            for (int i = 0; i < _RandomNumberAsked; i++)
            {
                // A full factory stores 0.
                _Receiver._ObjectsAsked[i] = Game.Director.ObjectFactory.Spawn1Object(_Receiver.SmallObjectPercent);
            }


            // Pushing the wait state here ends the ask within the same Enter, so the ask state is
            // active only for this call.
            _Receiver.Wait(); // Because exiting will reset the item list asked
        }

        public override void Update()
        {
        }

    }

    public abstract class ReceiverState
    {
        protected Receiver _Receiver;

        // Habilities and attributes accessed by inheritance
        public abstract void Enter();
        public abstract void Update();
        public ReceiverState(Receiver receiver)
        {
            _Receiver = receiver;
        }
        public virtual void Exit()
        {

        }
    }

    public class ReceiverWait : ReceiverState
    {
        public ReceiverWait(Receiver receiver) : base(receiver)
        {

        }

        public override void Enter()
        {
        }

        public override void Update()
        {
        }

        public bool ValidateObject(ObjectBase tovalidate)
        {
            // Item IDs start at 1, so the 0 in an empty slot never matches a real item.
            for (int i = 0; i < _Receiver.MaximumObjectsAskedAtOnce; i++)
            {
                if (tovalidate.ID == _Receiver._ObjectsAsked[i]) // ID is reset to 0 once validated, therefore no double validation
                {
                    _Receiver._ObjectsAsked[i] = 0;
                    CheckSuccess();
                    return true;
                }
            }
            // A failed delivery also runs the check, so a batch with no positive ID left is
            // replaced on any delivery.
            CheckSuccess();
            return false;
        }

        public void CheckSuccess()
        {
            for (int i = 0; i < _Receiver.MaximumObjectsAskedAtOnce; i++)
            {
                if (_Receiver._ObjectsAsked[i] > 0) // Even one unchecked non 0 ID prevents asking new items
                {
                    return;
                }
            }
            // Pushes the ask state, whose Enter spawns and stores a new batch and pushes waiting
            // again before this returns, so each refill adds two states to the stack.
            _Receiver.AskObjects(); // Ask new items bassed on the new items amount


        }
    }
}
