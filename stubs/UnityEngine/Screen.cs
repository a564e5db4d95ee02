// Stand-in for UnityEngine.Screen, Resolution, ScreenOrientation, QualitySettings, Cursor, CursorLockMode, SystemInfo, SleepTimeout, RuntimePlatform (Unity 5 engine, absent here): held values.
namespace UnityEngine
{
    public sealed class Screen
    {
        /// <summary>
        /// These are fixed sizes; Unity lists the modes the monitor supports.
        /// </summary>
        static readonly Resolution[] available =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1280, height = 768 },
            new Resolution { width = 1920, height = 1080 }
        };

        /// <summary>
        /// The size starts at 1280 by 720 and changes only through SetResolution or Reset; Unity
        /// reports the real window size.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = -2;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static Resolution[] resolutions
        {
            get { return (Resolution[])available.Clone(); }
        }

        internal static void Reset()
        {
            width = 1280; height = 720;
            QualitySettings.SetQualityLevel(3);
            QualitySettings.pixelLightCount = 2;
            QualitySettings.realtimeReflectionProbes = true;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        /// <summary>
        /// The size changes at once here and the refresh rate is ignored; Unity switches after the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public sealed class QualitySettings
    {
        static int level = 3;

        public static int pixelLightCount { get; set; } = 2;
        public static bool realtimeReflectionProbes { get; set; } = true;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, 5);
        }
    }

    public sealed class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1
    }

    public sealed class SystemInfo
    {
        public static bool supportsVibration
        {
            get { return Application.isMobilePlatform; }
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        FlashPlayer = 15
    }
}
