// Stand-in for Unity's ScreenCapture (UnityEngine): nothing is drawn, so no file is written; the
// last requested file name is kept.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        internal static string lastFilename;

        public static void CaptureScreenshot(string filename) { lastFilename = filename; }
    }
}
