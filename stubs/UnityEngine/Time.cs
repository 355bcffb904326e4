// Stands in for UnityEngine.Time: simulated time advanced by the Engine, 1/60 s a frame.
namespace UnityEngine
{
    public static class Time
    {
        static double s_Time, s_Unscaled, s_LevelStart;
        static float s_Delta, s_Scale = 1f;
        static int s_Frame;

        public static float deltaTime { get { return s_Delta; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return (float)s_Time; } }
        public static double timeAsDouble { get { return s_Time; } }
        /// <summary>
        /// This is simulated unscaled time, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        public static int frameCount { get { return s_Frame; } }
        public static float timeScale { get { return s_Scale; } set { s_Scale = value < 0f ? 0f : value; } }

        internal static void Advance(float frame)
        {
            s_Frame++;
            s_Delta = frame * s_Scale;
            s_Time += s_Delta;
            s_Unscaled += frame;
        }

        internal static void LevelLoaded() { s_LevelStart = s_Time; }

        internal static void ResetTime()
        {
            s_Time = s_Unscaled = s_LevelStart = 0;
            s_Delta = 0f;
            s_Scale = 1f;
            s_Frame = 0;
        }
    }
}
