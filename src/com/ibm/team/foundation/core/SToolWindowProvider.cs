namespace com.ibm.team.foundation.core
{
    /// <summary>
    /// Service type under which a package registers its IToolWindowProvider.
    /// </summary>
    public interface SToolWindowProvider
    {
    }
}
