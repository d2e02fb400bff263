namespace com.ibm.team.filesystem.ui
{
    /// <summary>Fixed values of the Pending Changes view.</summary>
    public static class PendingChangesConstants
    {
        /// <summary>What the search box holds before the user types (empty: the box starts blank).</summary>
        public const string SearchFiles_TextBox_InitialInput = "";
    }
}
