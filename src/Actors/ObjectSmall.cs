/*
 * Small grabbable item whose velocity and rotation are set by its holder while held. When dropped,
 * a coroutine scales its velocity each frame by an animation curve over a fixed time, so it coasts
 * to a stop. Grabbing cancels that slowdown, and destruction frees its spawner and stops the
 * coroutine before removing the GameObject.
 */
using UnityEngine;
using System.Collections;

namespace Actors
{
    public class ObjectSmall : ObjectBase
    {
        public AnimationCurve CompleteStopProgression;
        public float TimeBeforeCompleteStop = 0.3f;

        float _CurrentTimeBeforeCompleteStop;
        Coroutine _CurrentCompleteStopCoroutine;

        public override void HasBeenGrabbed()
        {
            isBeingHeld = true;
            // A slowdown still running stops, so the next drop starts the curve from the beginning.
            if (_CurrentCompleteStopCoroutine != null)
            {
                StopCoroutine(_CurrentCompleteStopCoroutine);
            }
            _CurrentTimeBeforeCompleteStop = 0;
        }

        public override void HasBeenDropped()
        {
            isBeingHeld = false;
            _CurrentCompleteStopCoroutine = StartCoroutine(CompleteStop());
        }

        public override bool CanBeGrabbed()
        {
            // Only an item that nobody holds can be grabbed.
            return (isBeingHeld) ? false : true;
        }

        public override void DefineVelocity(Vector2 velocity)
        {
            _RB2D.velocity = velocity;
        }
        public override void DefineRotation(float rotation)
        {
            _RB2D.rotation = rotation;
        }

        IEnumerator CompleteStop()
        {

            _CurrentTimeBeforeCompleteStop += Time.deltaTime;

            // The curve is sampled at elapsed time over TimeBeforeCompleteStop, so with the
            // default 0.3 s its input runs from near 0 to 1; its value multiplies the current
            // velocity, so the slowdown compounds frame after frame.
            DefineVelocity(_RB2D.velocity * CompleteStopProgression.Evaluate(_CurrentTimeBeforeCompleteStop/TimeBeforeCompleteStop));

            if (_CurrentTimeBeforeCompleteStop < TimeBeforeCompleteStop)
            {
                yield return null;
                // Each frame starts a fresh coroutine and stores its handle, so StopCoroutine
                // targets the step that is running.
                _CurrentCompleteStopCoroutine = StartCoroutine(CompleteStop());
            }
            else
            {
                _CurrentTimeBeforeCompleteStop = 0;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Frees the spawner slot and lowers the factory count before the GameObject goes.
            Game.Director.ObjectFactory.RemoveObject(SpawnerIndex);
            if (_CurrentCompleteStopCoroutine != null)
            {
                StopCoroutine(_CurrentCompleteStopCoroutine);
            }
            Destroy(this.gameObject);
        }
    }
}
