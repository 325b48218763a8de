/*
 * Interfaces through which the director exposes its audio, engine, scene and UI parts, so callers
 * can subscribe to events and call methods without the concrete classes. iEngine carries only the
 * four round events, raised by the engine's hook methods. iScenesDirector reports the current
 * scene and whether a load is in progress.
 */
using System;
using UnityEngine;

namespace Game
{
    // All interfaces for dependancy injections
    public interface iAudioDirector
    {
        #region Utility
        float RandomPitch(float basepitch, float variationamplitude);
        #endregion
    }
    public interface iEngine
    {
        // Event propagation is broken by dependancy injection
        // Therefore hooks are used in our case
        #region Hooks
        event EventHandler GameStarting;
        event EventHandler GameStarted;
        event EventHandler GameEnding;
        event EventHandler GameEnded;
        #endregion

    }

    public interface iScenesDirector
    {
        #region Variables
        Scenes.Existing CurrentScene { get; }
        /// <summary>
        /// True from a ChangeScene call until the asynchronous load finishes; the director skips
        /// engine updates while it is set.
        /// </summary>
        bool IsSceneChanging { get; }
        #endregion

        #region Events
        event EventHandler ChangingSceneStarted;
        event EventHandler ChangingSceneFinished;
        #endregion

        #region Switch scenes
        void ChangeScene(Scenes.Existing toload);
        #endregion
    }

    public interface iUIDirector
    {

        #region Interface access points
        string AxisVertical { get; set; }
        string AxisHorizontal { get; set; }
        string ButtonCancel { get; set; }
        string ButtonSubmit { get; set; }

        AudioClip SoundSelectionMoved { get; }
        #endregion

        #region Interface Events
        event EventHandler CurrentSelectedGameObjectChanged;
        #endregion

        #region Tooling
        void ToggleNavigationEvents(bool state, bool waitalittle = false);
        void ChangeCanvas(Canvas newcanvas);
        void ChangeCanvasNoDelay(Canvas newcanvas);
        void ToPreviousCanvas();
        void ToPreviousCanvasNoDelay();
        #endregion
    }
}
