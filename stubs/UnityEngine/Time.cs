// Stand-in for UnityEngine.Time (Unity is not here): frame-based, deterministic game time. The host sets
// the frame length (Engine.FrameLength); inside FixedUpdate, deltaTime is the fixed step and time is fixedTime.
namespace UnityEngine
{
    public static partial class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime, s_FixedUnscaled;
        internal static float s_DeltaTime;
        internal static bool s_InFixedStep;
        static float s_TimeScale = 1f, s_FixedDeltaTime = 0.02f, s_MaximumDeltaTime = 1f / 3f;

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = s_FixedUnscaled = 0;
            s_DeltaTime = 0f;
            s_InFixedStep = false;
            s_TimeScale = 1f; s_FixedDeltaTime = 0.02f; s_MaximumDeltaTime = 1f / 3f;
            frameCount = 0;
        }

        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Mathf.Max(0f, value); }
        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = Mathf.Max(0.0001f, value); }
        public static float maximumDeltaTime { get => s_MaximumDeltaTime; set => s_MaximumDeltaTime = Mathf.Max(0f, value); }
        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;
        public static float fixedUnscaledDeltaTime => s_TimeScale > 0f ? s_FixedDeltaTime / s_TimeScale : s_FixedDeltaTime;
        /// <summary>
        /// Internal in this stub, whereas Unity's Time.timeAsDouble is public. As in Unity, inside
        /// a fixed step it gives the fixed time.
        /// </summary>
        internal static double timeAsDouble => s_InFixedStep ? s_FixedTime : s_Time;
        public static float unscaledTime => (float)(s_InFixedStep ? s_FixedUnscaled : s_Unscaled);
        public static float fixedTime => (float)s_FixedTime;
        public static int frameCount { get; internal set; }
    }
}
