namespace com.ibm.team.foundation.core
{
    /// <summary>
    /// How serious a status or an advice is, in increasing order: MultiStatus keeps the highest.
    /// </summary>
    public enum Severity
    {
        OK,
        INFO,
        WARNING,
        ERROR,
        CANCEL
    }
}
