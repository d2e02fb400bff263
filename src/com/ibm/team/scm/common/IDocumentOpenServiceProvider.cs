using System;

namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Allows you to give a service provider to your opened textdocument/compareeditors
    /// </summary>
    public interface IDocumentOpenServiceProvider
    {
        /// <summary>
        /// Returns the ServiceProvider for our new document.
        /// </summary>
        IServiceProvider GetDocumentOpenServiceProvider();
    }
}
