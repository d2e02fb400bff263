using System;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.process.client
{
    public interface IJFSClient
    {
        /// <summary>
        /// This method retrieves the security root service URL.
        /// </summary>
        /// <param name="monitor">Progress Monitor used to track progress on this lengthy operation</param>
        /// <returns>The security root service URL</returns>
        String GetSecurityRootServiceURL(IProgressMonitor monitor);

        /// <summary>
        /// This method obtains the URL to the ProjectArea service
        /// </summary>
        /// <param name="monitor">Progress Monitor used to track progress on this lengthy operation</param>
        /// <returns>The URL to the ProjectArea service.</returns>
        String GetProjectAreaServiceURL(IProgressMonitor monitor);

        /// <summary>
        /// This returns the URI of the named operation; the monitor works the same way as in the
        /// other calls.
        /// </summary>
        String GetOperationURI(String operationName, IProgressMonitor monitor);

        /// <summary>
        /// Gets the URL for the operation service.
        /// </summary>
        /// <param name="monitor">to report progress / call .VerifyNotCanceled()</param>
        String GetOperationServiceURL(IProgressMonitor monitor);

        /// <summary>
        /// Gets the report for the specified operation URI.
        /// </summary>
        /// <param name="operationURL">URL to operation for which to get report.</param>
        /// <param name="monitor">to report progress / call .VerifyNotCanceled()</param>
        /// <returns>XML representation of the report.</returns>
        String GetOperationReport(String operationURL, IProgressMonitor monitor);

        /// <summary>
        /// Gets the URL for the operation report service.
        /// </summary>
        /// <param name="monitor">to report progress / call .VerifyNotCanceled()</param>
        /// <returns>URL to the operation report service</returns>
        String GetOperationReportServiceURL(IProgressMonitor monitor);
    }
}
