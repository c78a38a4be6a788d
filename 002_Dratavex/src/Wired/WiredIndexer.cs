namespace Wired
{
    public static class WiredIndexer
    {
        /// <summary>
        /// Starts the Wired log lines, so they can be told from Rewired's own.
        /// </summary>
        public const string LogPrefix = "[Wired]";
    }
}
