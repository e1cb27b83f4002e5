// Stand-in for Advanced FPS Counter (namespace CodeStage.AdvancedFPSCounter): the counter component,
// its Instance and the FPS data with its average and min/max that can be reset. Nothing is drawn.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
    public class FPSCounterData
    {
        public float LastValue, LastAverageValue, LastMinimumValue = -1f, LastMaximumValue = -1f;
        private int samples;

        public void AddFrame(float deltaTime)
        {
            if (deltaTime <= 0f) return;
            LastValue = 1f / deltaTime;
            samples++;
            LastAverageValue += (LastValue - LastAverageValue) / samples;
            if (LastMinimumValue < 0f || LastValue < LastMinimumValue) LastMinimumValue = LastValue;
            if (LastValue > LastMaximumValue) LastMaximumValue = LastValue;
        }

        public void ResetAverage() { LastAverageValue = 0f; samples = 0; }

        public void ResetMinMax() { LastMinimumValue = -1f; LastMaximumValue = -1f; }
    }

    public class AFPSCounter : MonoBehaviour
    {
        private static AFPSCounter instance;
        public FPSCounterData fpsCounter = new FPSCounterData();

        // The counter in the scene; one is made if the scene has none.
        public static AFPSCounter Instance
        {
            get
            {
                if (instance == null) new GameObject("Advanced FPS Counter").AddComponent<AFPSCounter>();
                return instance;
            }
        }

        void Awake() { instance = this; }

        void Update() { fpsCounter.AddFrame(Time.deltaTime); }
    }
}
