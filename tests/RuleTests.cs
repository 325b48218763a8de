/*
 * Checks the rules and branches the JobTests behaviours depend on: how the factory picks an item's
 * value and when it refuses to spawn, the cost of an unasked item, the cooldown on A, holding the
 * countdown during a pause, the engine halting while a scene loads, the receiver's ask limit, and
 * asking again in a new round. Like JobTests, each test starts from a fresh World in GAME with
 * events recorded, and most call Launch first.
 */
using Actors;
using Game;
using Scenes;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules and branches that the jobs rest on.
    /// </summary>
    public class RuleTests : World
    {
        [Fact]
        public void FactoryPicksBigForAProportionOfZeroAndStopsAtItsMaximumOrWithEverySpawnerTaken()
        {
            Launch();
            ObjectFactory factory = Director.ObjectFactory;
            // Spawn1Object returns the new item's ID, or 0 when nothing spawns. A proportion of 0
            // gives an item of Value 3.
            Assert.Equal(3, Item(factory.Spawn1Object(0)).Value);
            // Capping the maximum at the current count makes the next call return 0 and leaves the
            // item count unchanged.
            factory.MaximumObjectsCount = factory._CurrentObjectsCount;
            Assert.Equal(0, factory.Spawn1Object(1));
            Assert.Equal(factory.MaximumObjectsCount, Items.Length);

            // With the cap above the spawner count, free spawners become the only limit. The loop
            // fills every spawner, and then the next call returns 0.
            factory.MaximumObjectsCount = factory.Spawners.Count + 1;
            int last = 0;
            while (factory._CurrentObjectsCount < factory.Spawners.Count)
            {
                last = factory.Spawn1Object(1);
            }
            Assert.Equal(0, factory.Spawn1Object(1));
            // Only the previous pick is free.
            Item(last).Destroy();
            Assert.NotEqual(0, factory.Spawn1Object(1));
        }

        [Fact]
        public void AnUnaskedItemCostsItsValue()
        {
            Launch();
            // A proportion of 0 gives a Value 3 item the receiver did not ask for. Delivering it
            // takes the score from 0 to -3 and still removes the item.
            int id = Director.ObjectFactory.Spawn1Object(0);
            Deliver(1, id);
            Assert.Equal(-3, ThePlayer(1).Score);
            Assert.DoesNotContain(Items, i => i.ID == id);
        }

        [Fact]
        public void APressOfAThatMissesStillUsesUpTheCooldown()
        {
            Launch();
            Vector2 target = Items[0].transform.position;
            // Steer stops just under 2.05 units away, out of reach, and the stick is aimed at the
            // item. The first A misses, and the second, 0.04 s later, still fails because of the
            // cooldown. After a further 0.2 s, A grabs.
            Steer(1, target, 2.05f);
            Vector2 toTarget = (target - (Vector2)ThePlayer(1).transform.position).normalized;
            Stick(1, toTarget.x, toTarget.y);
            Press(1, "A");
            Host.Run(0.04f);
            Press(1, "A");
            Assert.False(ThePlayer(1).hasAnObjectInHands);
            Host.Run(0.2f);
            Press(1, "A");
            Assert.True(ThePlayer(1).hasAnObjectInHands);
        }

        [Fact]
        public void APauseDuringTheCountdownHoldsGameStartedBackUntilResume()
        {
            TheDirector.GameLaunch();
            // The pause comes 1 s into the 3 s countdown, and 5 s of frames must not finish it.
            // After resuming, 2.1 s more (3.1 s unpaused in all) does.
            Host.Run(1);
            Director.GamePause(true);
            Host.Run(5);
            Assert.DoesNotContain("GameStarted", Events);
            Director.GameResume(true);
            Host.Run(2.1f);
            Assert.Contains("GameStarted", Events);
        }

        [Fact]
        public void TheEngineDoesNotAdvanceWhileASceneLoads()
        {
            Launch();
            // Each frame asks for MENU again and steps once, for (RoundDuration + 1) / FrameStep
            // frames, which is a round plus a second of time. The round must not end while a load
            // is pending, yet a full run afterwards does end it.
            for (int frame = 0; frame < (TheDirector.RoundDuration + 1) / Host.FrameStep; frame++)
            {
                Director.Scene.ChangeScene(Existing.MENU);
                Host.Step();
            }
            Assert.Equal("GameStarted", Events.Last());
            Host.Run(TheDirector.RoundDuration + 1);
            Assert.Equal("GameEnding", Events.Last());
        }

        [Fact]
        public void TheReceiverAsksUpToItsMaximum()
        {
            Launch();
            bool maximumAsked = false;
            // Each pass destroys every item and asks again. Over 40 passes, at least one ask must
            // spawn exactly MaximumObjectsAskedAtOnce items.
            for (int ask = 0; ask < 40; ask++)
            {
                foreach (ObjectBase item in Items)
                {
                    item.Destroy();
                }
                TheReceiver.AskObjects();
                maximumAsked |= Items.Length == TheReceiver.MaximumObjectsAskedAtOnce;
            }
            Assert.True(maximumAsked);
        }

        [Fact]
        public void ANewRoundAsksAgainAfterARoundLeftItemsUndelivered()
        {
            // Four items asked in the first round, one in the second.
            UnityEngine.Random.InitState(7);
            Launch();
            // The first round runs out with its items undelivered. The next round must still ask,
            // and delivering its whole batch must bring a batch with higher IDs.
            Host.Run(TheDirector.RoundDuration);
            Director.GameNextRound();
            Host.Run(3.1f);
            int[] asked = TheReceiver._ObjectsAsked.Where(id => id != 0).ToArray();
            foreach (int id in asked)
            {
                Deliver(1, id);
            }
            Assert.Contains(TheReceiver._ObjectsAsked, id => id > asked.Max());
        }
    }
}
