namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// The kinds of change a change set search can ask for, as flags or-ed into the criteria's
    /// change type.
    /// </summary>
    [System.Flags]
    public enum ChangeType
    {
        ADD = 1,
        DELETE = 2,
        RENAME = 4,
        MOVE = 8,
        MODIFIED = 16
    }
}
