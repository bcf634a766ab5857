// Stand-in for UnityEngine.Playables' PlayableDirector (Unity is not here): no timeline is evaluated; once
// played, time advances with scaled time in its own Update until it reaches duration (settable, default 1),
// then the director stops (time back to 0) and raises `stopped`, as Unity does for a timeline that holds no wrap;
// Play() raises `played`.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public partial class PlayableDirector : MonoBehaviour
    {
        public double time, duration = 1.0;
        public PlayState state { get; private set; } = PlayState.Paused;
        public event Action<PlayableDirector> played, stopped;

        public void Play()
        {
            state = PlayState.Playing;
            played?.Invoke(this);
        }
        public void Stop()
        {
            bool active = state == PlayState.Playing || time > 0.0;
            state = PlayState.Paused; time = 0.0;
            if (active) stopped?.Invoke(this);
        }

        void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }
}
