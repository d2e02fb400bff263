namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Service type under which the package offers its ISccInteractionService (the dialogs the
    /// share workflow of SccProviderService asks for).
    /// </summary>
    public interface SSccInteractionService
    {
    }
}
