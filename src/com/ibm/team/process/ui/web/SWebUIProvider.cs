namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// Service type under which the package registers its IVisualStudioWebUIProvider.
    /// </summary>
    public interface SWebUIProvider
    {
    }
}
