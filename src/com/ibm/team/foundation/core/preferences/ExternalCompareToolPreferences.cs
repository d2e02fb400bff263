namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// For which files the external compare tool is used: all, those matching the filter, or those
    /// not matching it.
    /// </summary>
    public static class ExternalCompareToolPreferences
    {
        public const int ALWAYS = 0;
        public const int WHEN_MATCHES_FILTER = 1;
        public const int WHEN_DOES_NOT_MATCH_FILTER = 2;
    }
}
