// Stand-in for Unity's Screen, Resolution, RefreshRate, QualitySettings (UnityEngine): plain state. The screen starts
// at 1920x1080 at 60 Hz, full screen; SetResolution changes its size.
namespace UnityEngine
{
    public struct RefreshRate : System.IEquatable<RefreshRate>
    {
        public uint numerator;
        public uint denominator;
        public double value => denominator == 0 ? 0.0 : (double)numerator / denominator;
        public bool Equals(RefreshRate other) => value == other.value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public RefreshRate refreshRateRatio { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRateRatio + "Hz";
    }

    public static class Screen
    {
        static Screen() { EngineLoop.Resetting += Reset; }

        static void Reset()
        {
            width = 1920; height = 1080; fullScreen = true;
        }

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution => new Resolution
        {
            width = 1920, height = 1080, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 }
        };

        public static Resolution[] resolutions => new[] { currentResolution };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Width and height change at once in this stub; Unity applies a resolution switch only
            // when the current frame finishes.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static QualitySettings() { EngineLoop.Resetting += () => { antiAliasing = 0; masterTextureLimit = 0; }; }

        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
    }
}
