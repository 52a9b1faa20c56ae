// Stand-in for the AutoQualityChooser asset package: it picks the quality level from the measured frame rate
// (one level down while the rate stays under the floor), and the frame counter it measures with.
using UnityEngine;

namespace net.krej.AutoQualityChooser
{
    public class AutoQualityChooserSettings
    {
        public float minAcceptableFramerate = 30;
        public bool forceBestQualityOnStart;
        public bool disableAfterManualQualityChange;
    }

    public class AutoQualityChooser : MonoBehaviour
    {
        public AutoQualityChooserSettings settings = new AutoQualityChooserSettings();
        private int _level = -1;

        void Start()
        {
            if (settings.forceBestQualityOnStart) QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
            _level = QualitySettings.GetQualityLevel();
        }

        void Update()
        {
            int level = QualitySettings.GetQualityLevel();
            if (level != _level && settings.disableAfterManualQualityChange)
            {
                enabled = false;
                return;
            }
            FramerateCounter counter = GetComponent<FramerateCounter>();
            if (counter != null && counter.Framerate < settings.minAcceptableFramerate && level > 0) QualitySettings.SetQualityLevel(level - 1);
            _level = QualitySettings.GetQualityLevel();
        }
    }

    /// <summary>The frame rate, from the frames' unscaled times.</summary>
    public class FramerateCounter : MonoBehaviour
    {
        public bool showFpsInGame;
        public float Framerate { get; private set; }

        void Update() => Framerate = 1f / Time.unscaledDeltaTime;
    }
}

namespace net.krej.AutoQualityChooser.Single
{
    /// <summary>The scene's one component of a type.</summary>
    public static class Singleton<T> where T : Object
    {
        public static T Instance => Object.FindObjectOfType<T>();
    }
}
