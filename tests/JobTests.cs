/*
 * Drives the game frame by frame through the World base and checks each behaviour a player meets:
 * scene changes, the launch countdown, asking and spawning items, stick and button control,
 * delivery scoring, the end of a round and the next one, pause, exit and quitting. Each test
 * starts from a fresh World, so the scene is GAME and Events is empty until the test acts. Most
 * tests call Launch first so a round is already running. They then set gamepad axes and buttons
 * and advance time with Host.Run or Host.Step before reading positions, scores and the order of
 * events.
 */
using Actors;
using Game;
using Scenes;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test a job of shared/JOBS.md.
    /// </summary>
    public class JobTests : World
    {
        [Fact]
        public void StartWakesThePersistentDirectorWithItsEngineLocked()
        {
            // The director is kept so the test can check that, after five seconds of frames, the
            // only Director is still the same object and no engine event fired without a launch.
            Director director = TheDirector;
            Assert.Equal(Existing.GAME, Director.Scene.CurrentScene);
            Host.Run(5);
            Assert.Same(director, TheDirector);
            Assert.Empty(Events);
        }

        [Fact]
        public void ChangeSceneLoadsByNameAndResumesTime()
        {
            string changes = "";
            // The expected text shows IsSceneChanging is already false when ChangingSceneStarted
            // is raised, although it is true right after ChangeScene returns.
            Director.Scene.ChangingSceneStarted += (s, e) => changes += "started " + Director.Scene.IsSceneChanging + ";";
            Director.Scene.ChangingSceneFinished += (s, e) => changes += "finished " + Director.Scene.CurrentScene + ";";
            // Pausing first lets the test check that finishing a scene change clears IsPaused and
            // puts Time.timeScale back to 1.
            Director.GamePause();
            Director.Scene.ChangeScene(Existing.MENU);
            Assert.True(Director.Scene.IsSceneChanging);
            Host.Step();
            Assert.Equal("started False;finished MENU;", changes);
            // Finding no Player shows that the GAME objects went away with the change to MENU.
            Assert.Empty(Object.FindObjectsOfType<Player>());
            Assert.False(Director.IsPaused);
            Assert.Equal(1, Time.timeScale);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LaunchAndNewGameCountDownThenStartTheRound(bool launch)
        {
            if (launch)
            {
                TheDirector.GameLaunch();
            }
            else
            {
                TheDirector.GameNewGame();
            }
            // Both entry points raise GameStarting at once, and the countdown is 3 s. After 2.9 s
            // only that event is present, and 0.2 s more (3.1 s in all) crosses the mark and adds
            // GameStarted.
            Assert.Equal(new[] { "GameStarting" }, Events);
            Host.Run(2.9f);
            Assert.Single(Events);
            Host.Run(0.2f);
            Assert.Equal(new[] { "GameStarting", "GameStarted" }, Events);
        }

        [Fact]
        public void GameStartedAsksItemsThatSpawnAtFreeSpawners()
        {
            Launch();
            // Zero entries in _ObjectsAsked count as empty slots and are dropped. The rest must
            // match the IDs of the spawned items one for one, with 1 to 8 of them.
            int[] asked = TheReceiver._ObjectsAsked.Where(id => id != 0).ToArray();
            Assert.InRange(asked.Length, 1, 8);
            Assert.Equal(asked.OrderBy(id => id), Items.Select(i => i.ID).OrderBy(id => id));
            ObjectFactory factory = Director.ObjectFactory;
            Assert.Equal(asked.Length, factory._CurrentObjectsCount);
            foreach (ObjectBase item in Items)
            {
                // Each item keeps the index of the spawner it came from. That spawner must be
                // marked occupied, the item must sit exactly on it, and every round-start item has
                // Value 1.
                Assert.True(factory.Spawners[item.SpawnerIndex].isOccupied);
                Assert.Equal(factory.Spawners[item.SpawnerIndex].transform.position, item.transform.position);
                Assert.Equal(1, item.Value);
            }
        }

        [Fact]
        public void TheStickMovesAndTurnsThePlayerOnceStarted()
        {
            Player player = ThePlayer(1);
            Stick(1, 1, 0);
            Host.Run(1);
            // Before launch the stick is ignored, so the player stays at its start x of -3 for a
            // full second.
            Assert.Equal(-3, player.transform.position.x);
            Launch();
            float x = player.transform.position.x;
            Host.Run(1);
            // After launch, one second of full right stick moves the player 3 to 4 units and turns
            // its up vector to +x, to three decimals.
            Assert.InRange(player.transform.position.x - x, 3, 4);
            Assert.Equal(1, player.transform.up.x, 3);
            Stick(1, 0, 0);
            Host.Run(1);
            // Releasing the stick must bring the body to a stop, with velocity under 0.1 within a
            // second, not just stop driving it.
            Assert.True(player.GetComponent<Rigidbody2D>().velocity.magnitude < 0.1f);
        }

        [Fact]
        public void ButtonAGrabsTheItemAheadAndDropsIt()
        {
            Launch();
            ObjectBase item = Items[0];
            Grab(1, item.ID);
            Assert.Same(item, ThePlayer(1).ObjectInHand);
            Assert.True(item.isBeingHeld);
            // With an item in hand, A drops it instead of grabbing. The dropped item moves faster
            // than 1 right after the press and has come fully to rest 0.3 s later.
            Stick(1, 0, 1);
            Host.Run(0.5f);
            Press(1, "A");
            Assert.False(ThePlayer(1).hasAnObjectInHands);
            Assert.False(item.isBeingHeld);
            Assert.True(item.GetComponent<Rigidbody2D>().velocity.magnitude > 1);
            Host.Run(0.3f);
            Assert.Equal(0, item.GetComponent<Rigidbody2D>().velocity.magnitude);
        }

        [Fact]
        public void ButtonXKnocksTheItemOutOfTheHandsAheadUnlessTheAttackerHolds()
        {
            Launch();
            Grab(1, Items[0].ID);
            Grab(2, Items[1].ID);
            // Player 2 closes to 1.5 units of player 1 and gets 0.2 s to settle. The first X fails
            // because player 2 holds an item. A then empties its hands, and an X 0.2 s later
            // knocks player 1's item loose.
            Steer(2, ThePlayer(1).transform.position, 1.5f);
            Host.Run(0.2f);
            Press(2, "X");
            Assert.True(ThePlayer(1).hasAnObjectInHands);
            Press(2, "A");
            Host.Run(0.2f);
            Press(2, "X");
            Assert.False(ThePlayer(1).hasAnObjectInHands);
        }

        [Fact]
        public void DeliveringTheAskedItemsScoresAndAsksAgain()
        {
            Launch();
            int[] asked = TheReceiver._ObjectsAsked.Where(id => id != 0).ToArray();
            // The spawner is looked up before delivery because the item is gone afterwards.
            // Delivering an asked item gives one point, removes it and frees its spawner.
            ObjectSpawner spawner = Director.ObjectFactory.Spawners[Item(asked[0]).SpawnerIndex];
            Deliver(1, asked[0]);
            Assert.Equal(1, ThePlayer(1).Score);
            Assert.DoesNotContain(Items, i => i.ID == asked[0]);
            Assert.False(spawner.isOccupied);
            foreach (int id in asked.Skip(1))
            {
                Deliver(1, id);
            }
            // Each asked item is worth one point, so the score equals their count. Once all are
            // in, the receiver asks a new batch whose IDs are above every earlier one.
            Assert.Equal(asked.Length, ThePlayer(1).Score);
            Assert.Contains(TheReceiver._ObjectsAsked, id => id > asked.Max());
        }

        [Fact]
        public void ScoreTextShowsThePlayersScore()
        {
            // Player 2 starts at 0, so AddScore(-2) leaves -2. One step lets the texts refresh,
            // and they are expected in the order player 1, then player 2.
            ThePlayer(2).AddScore(-2);
            Host.Step();
            Assert.Equal(new[] { "Player 1: 0", "Player 2: -2" }, Object.FindObjectsOfType<Text>().Select(t => t.text));
        }

        [Fact]
        public void TheRoundEndsAndTheNextOneClearsTheOldItems()
        {
            Launch();
            int[] first = Items.Select(i => i.ID).ToArray();
            Grab(1, first[0]);
            Stick(2, 1, 0);
            // The round runs out while player 1 holds an item and player 2 is moving. GameEnding
            // fires, the item is let go, and neither stick input nor momentum moves anyone
            // afterwards.
            Host.Run(TheDirector.RoundDuration);
            Assert.Equal("GameEnding", Events.Last());
            Assert.False(ThePlayer(1).hasAnObjectInHands);
            Vector2 position = ThePlayer(1).transform.position;
            Stick(1, 1, 0);
            Host.Run(1);
            Assert.Equal(position, (Vector2)ThePlayer(1).transform.position);
            Assert.True(ThePlayer(2).GetComponent<Rigidbody2D>().velocity.magnitude < 0.1f);

            Director.GameNextRound();
            // Skip(2) drops the first launch's GameStarting and GameStarted. GameNextRound ends
            // the round and starts a countdown at once, clearing every item and spawner before the
            // 3.1 s run spawns items with new IDs.
            Assert.Equal(new[] { "GameEnding", "GameEnded", "GameStarting" }, Events.Skip(2));
            Assert.Empty(Items);
            Assert.Equal(0, Director.ObjectFactory._CurrentObjectsCount);
            Assert.DoesNotContain(Director.ObjectFactory.Spawners, s => s.isOccupied);
            Host.Run(3.1f);
            Assert.Equal("GameStarted", Events.Last());
            Assert.DoesNotContain(Items, i => first.Contains(i.ID));
            Assert.NotEmpty(Items);
        }

        [Fact]
        public void PauseStopsTimeAndTheEngineUntilResume()
        {
            Launch();
            // GamePause(true) sets timeScale to 0, which also halts the round clock. A stick held
            // past a whole round leaves player 1 at -3, and the round only ends after
            // GameResume(true) brings timeScale back to 1.
            Director.GamePause(true);
            Assert.Equal(0, Time.timeScale);
            Stick(1, 1, 0);
            Host.Run(TheDirector.RoundDuration + 1);
            Assert.Equal(-3, ThePlayer(1).transform.position.x);
            Assert.Equal("GameStarted", Events.Last());
            Director.GameResume(true);
            Assert.Equal(1, Time.timeScale);
            Host.Run(TheDirector.RoundDuration + 1);
            Assert.Equal("GameEnding", Events.Last());
        }

        [Fact]
        public void ExitPausesAndStopsTheEngineAndTheNextLaunchPlaysAWholeRound()
        {
            Launch();
            Host.Run(TheDirector.RoundDuration / 2);
            // Exiting halfway pauses the director and stops the engine. After resuming, a full
            // round passes with GameStarted still last.
            Director.GameExit();
            Assert.True(Director.IsPaused);
            Director.GameResume();
            Host.Run(TheDirector.RoundDuration + 1);
            Assert.Equal("GameStarted", Events.Last());
            // This launch is cut off by an exit after 1 s, inside the 3 s countdown, so it adds no
            // GameStarted. The final Launch then gets a whole round, since RoundDuration - 1
            // seconds later it has not ended, which makes two GameStarted in all.
            TheDirector.GameLaunch();
            Host.Run(1);
            Director.GameExit();
            Director.GameResume();
            Launch();
            Host.Run(TheDirector.RoundDuration - 1);
            Assert.Equal("GameStarted", Events.Last());
            Assert.Equal(2, Events.Count(e => e == "GameStarted"));
        }

        [Fact]
        public void ApplicationExitQuits()
        {
            bool quit = false;
            // The flag turns true only if ApplicationExit raises Application.quitting.
            Application.quitting += () => quit = true;
            TheDirector.ApplicationExit();
            Assert.True(quit);
        }
    }
}
