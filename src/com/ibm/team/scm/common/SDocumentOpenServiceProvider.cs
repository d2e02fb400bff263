namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Service type under which the source control package offers itself as IDocumentOpenServiceProvider.
    /// </summary>
    public interface SDocumentOpenServiceProvider
    {
    }
}
