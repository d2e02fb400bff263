namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Called when the user clicks a notification or a contributed link.
    /// </summary>
    public delegate void ClickHandler();
}
