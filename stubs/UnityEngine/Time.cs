// Stand-in for Unity (UnityEngine): Time, advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        static float delta;
        static float levelLoadTime;
        internal static bool inFixed;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            delta = dt * scale;
            time += delta;
            if (scale > 0f)
            {
                // Unlike Unity, where fixedDeltaTime keeps its set value, this stub overwrites it
                // each frame with the scaled frame time.
                fixedDeltaTime = delta;
            }
        }

        internal static void LevelLoaded() { levelLoadTime = time; }

        internal static void Reset()
        {
            scale = 1f;
            delta = 0f;
            levelLoadTime = 0f;
            inFixed = false;
            time = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
