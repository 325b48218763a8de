/*
 * Base for grabbable items. Each instance takes a fresh ID from the director when it wakes, caches
 * its Rigidbody2D and subscribes to the engine's GameEnded event, so every item is torn down when
 * a round ends. Subclasses supply grabbing and dropping, plus the velocity and rotation the holder
 * forces on them. Destroy unsubscribes before any subclass cleanup.
 */
using UnityEngine;
using System;

namespace Actors
{
    public abstract class ObjectBase : MonoBehaviour
    {
        // Component cache
        protected Rigidbody2D _RB2D;

        [ReadOnly]
        public int ID;
        public int SpawnerIndex { get; private set; }

        public int Value = 1;
        public bool isBeingHeld { get; protected set; }

        public abstract bool CanBeGrabbed();
        public abstract void HasBeenGrabbed();
        public abstract void HasBeenDropped();
        public abstract void DefineVelocity(Vector2 velocity);
        public abstract void DefineRotation(float rotation);

        protected void Awake()
        {
            // The director's counter is incremented before it is returned, starting from 0, so the
            // first item gets 1 and no item gets 0, which the receiver treats as an empty slot.
            ID = Game.Director.NewActorID;
            Debug.Log(ID);


            _RB2D = GetComponent<Rigidbody2D>();
            Game.Director.Engine.GameEnded += OnGameEnded;
        }

        /// <summary>
        /// The factory calls this right after Instantiate; the stored SpawnerIndex is what frees
        /// the spawner again when the item is destroyed.
        /// </summary>
        public void Initialize(Quaternion facingrotation, int spawner)
        {
            transform.rotation = facingrotation;
            SpawnerIndex = spawner;
        }
        void OnGameEnded(object s, EventArgs e)
        {
            Destroy();
        }

        // Do not destroy as the function may be overided
        public virtual void Destroy()
        {
            // Uninscribe events
            Game.Director.Engine.GameEnded -= OnGameEnded;
        } 

    }
}
