namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// Where a dragged object comes from, as drop handlers need to know.
    /// </summary>
    public enum DragObjectSourceView
    {
        UNKNOWN,
        WORKITEM,
        List,
    }
}
