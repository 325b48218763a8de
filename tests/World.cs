/*
 * Sets the game up in a known state before every test and offers helpers that find actors and
 * drive the gamepads. The constructor resets the host, seeds Random with 1 so item picks repeat,
 * registers and loads FRAME, and hooks the four engine events into Events. It then asks for GAME
 * and steps once so the change completes. Parallel tests are turned off because they would share
 * the static Director, Input and Host.
 */
using Actors;
using Example;
using Game;
using Scenes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The game as example/ joins it: FRAME then GAME, gamepads fed and frames run through the stand-in.
    /// </summary>
    public abstract class World
    {
        /// <summary>
        /// Holds engine event names in the order they are raised, filled by the handlers added in
        /// the constructor.
        /// </summary>
        protected readonly List<string> Events = new List<string>();

        protected World()
        {
            // The reset and the fixed seed come before any scene loads, so each test starts from
            // the same frame state and item picks.
            Host.Reset();
            UnityEngine.Random.InitState(1);
            SceneBuilder.Register();
            SceneManager.LoadScene(Existing.FRAME.ToString());
            // The handlers are attached before the change to GAME, so no later event is missed.
            Director.Engine.GameStarting += (s, e) => Events.Add("GameStarting");
            Director.Engine.GameStarted += (s, e) => Events.Add("GameStarted");
            Director.Engine.GameEnding += (s, e) => Events.Add("GameEnding");
            Director.Engine.GameEnded += (s, e) => Events.Add("GameEnded");
            Director.Scene.ChangeScene(Existing.GAME);
            Host.Step();
        }

        protected static Director TheDirector
        {
            // Single throws if there is no Director or more than one, so a duplicate fails the
            // test at once.
            get { return Object.FindObjectsOfType<Director>().Single(); }
        }

        protected static Receiver TheReceiver
        {
            get { return Object.FindObjectsOfType<Receiver>().Single(); }
        }

        protected static ObjectBase[] Items
        {
            get { return Object.FindObjectsOfType<ObjectBase>(); }
        }

        protected static Player ThePlayer(int num)
        {
            // Selects by PlayerNum, which is 1 or 2 in these tests, and throws unless exactly one
            // player matches.
            return Object.FindObjectsOfType<Player>().Single(p => p.PlayerNum == num);
        }

        protected static ObjectBase Item(int id)
        {
            return Items.Single(i => i.ID == id);
        }

        /// <summary>
        /// The play button, then the 3 s countdown.
        /// </summary>
        protected void Launch()
        {
            TheDirector.GameLaunch();
            // The extra 0.1 s puts the run safely past the countdown, so GameStarted has fired
            // when Launch returns.
            Host.Run(3.1f);
        }

        protected static void Stick(int num, float x, float y)
        {
            // Axis names are built from the gamepad number, so num picks the player that moves.
            Input.SetAxis("Gamepad " + num + " Joystick Left X", x);
            Input.SetAxis("Gamepad " + num + " Joystick Left Y", y);
        }

        protected static void Press(int num, string button)
        {
            Input.PressButton("Gamepad " + num + " Button " + button);
            // One step lets a frame read the press before the caller checks its effect.
            Host.Step();
        }

        /// <summary>
        /// Holds the stick toward the target until the player is within the distance, then lets go.
        /// </summary>
        protected static void Steer(int num, Vector2 target, float within)
        {
            // The loop is capped at 1000 frames so an unreachable target cannot hang the test. The
            // stick is released whether or not the player got there.
            for (int frame = 0; frame < 1000; frame++)
            {
                Vector2 toTarget = target - (Vector2)ThePlayer(num).transform.position;
                if (toTarget.magnitude < within)
                {
                    break;
                }
                Stick(num, toTarget.normalized.x, toTarget.normalized.y);
                Host.Step();
            }
            Stick(num, 0, 0);
        }

        protected static void Grab(int num, int id)
        {
            Steer(num, Item(id).transform.position, 1.2f);
            // After stopping 1.2 units away, the player gets 0.2 s to settle before A is pressed.
            Host.Run(0.2f);
            Press(num, "A");
        }

        protected static void Deliver(int num, int id)
        {
            Grab(num, id);
            // Delivery carries the held item to within 1 unit of the origin.
            Steer(num, new Vector2(), 1);
        }
    }
}
