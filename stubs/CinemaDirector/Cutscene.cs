// Stand-in for CinemaDirector's Cutscene (cutscene sequencer): no tracks, only its clock; it runs for Duration seconds, then stops and fires CutsceneFinished.
using System;
using UnityEngine;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs { }

    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    public class Cutscene : MonoBehaviour
    {
        public enum CutsceneState { Inactive, Playing }

        public float Duration = 30f;
        public bool IsSkippable = true;
        public bool IsLooping;
        public event CutsceneHandler CutsceneFinished;

        public CutsceneState State { get; private set; }
        public float RunningTime { get; private set; }

        public void Play() { State = CutsceneState.Playing; }
        public void SetRunningTime(float time) { RunningTime = time; }
        public void Skip() { if (State == CutsceneState.Playing) Finish(true); }

        void Update()
        {
            if (State != CutsceneState.Playing) return;
            RunningTime += Time.deltaTime;
            if (RunningTime >= Duration) Finish(false);
        }

        // At the end the cutscene stops and rewinds (a looping one starts over unless skipped), then tells its listeners.
        void Finish(bool skipped)
        {
            RunningTime = 0f;
            if (skipped || !IsLooping) State = CutsceneState.Inactive;
            CutsceneFinished?.Invoke(this, new CutsceneEventArgs());
        }
    }
}
