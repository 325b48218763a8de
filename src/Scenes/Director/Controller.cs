/*
 * Loads scenes by the name of an Existing value. ChangeScene raises ChangingSceneStarted, sets
 * IsSceneChanging and runs the asynchronous load as a coroutine on the director. When the load
 * completes, the new scene is recorded, the flag is cleared and ChangingSceneFinished is raised.
 */
using System;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Scenes.Director
{
    public class Controller : Game.iScenesDirector
    {
        Existing _CurrentScene;

        public event EventHandler ChangingSceneStarted;
        public event EventHandler ChangingSceneFinished;

        public Existing CurrentScene { get { return _CurrentScene; }  }
        public bool IsSceneChanging { get; private set; }

        public Controller()
        {
            // Starts as FRAME without loading any scene.
            _CurrentScene = Existing.FRAME;
        }

        public void ChangeScene(Existing toload)
        {
            // Inform
            if(ChangingSceneStarted != null)
            {
                ChangingSceneStarted(this, EventArgs.Empty);
            }

            // Freeze game
            IsSceneChanging = true;

            // Wait for loading
            Game.Director.StartThisCoroutine(WaitLoadingSceneFinished(toload));

        }

        IEnumerator WaitLoadingSceneFinished(Existing loadedscene)
        {
            // The enum name is used as the scene name, so MENU loads the scene called "MENU".
            yield return SceneManager.LoadSceneAsync(loadedscene.ToString());
            _CurrentScene = loadedscene;
            IsSceneChanging = false;
            if (ChangingSceneFinished != null)
            {
                ChangingSceneFinished(this, EventArgs.Empty);
            }
        }


    }
}
