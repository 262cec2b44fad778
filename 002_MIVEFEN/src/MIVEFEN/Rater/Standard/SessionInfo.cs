namespace MIVEFEN.Rater.Standard
{
    /// <summary>
    /// Play counters the rater rules read. Rater keeps Session in PlayerPrefs ("RaterSession");
    /// the game counters start again each run.
    /// </summary>
    public static class SessionInfo
    {
        /// <summary>
        /// Number of app starts, this one included.
        /// </summary>
        public static int Session;

        /// <summary>
        /// Races finished in this run.
        /// </summary>
        public static int GameCounter;

        /// <summary>
        /// Wins minus losses in this run, never below 0.
        /// </summary>
        public static int GameBalance;

        public static int WonInARow;
    }
}
