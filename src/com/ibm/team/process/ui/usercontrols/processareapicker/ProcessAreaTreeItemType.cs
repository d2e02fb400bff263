namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    /// <summary>
    /// Kinds of nodes in the process area picker.
    /// </summary>
    public enum ProcessAreaTreeItemType
    {
        PROJECTAREA,
        TEAMAREA,
        CONTRIBUTOR
    }
}
