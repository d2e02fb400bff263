/*
 * Declares REST calls that show compares of file items, conflicts, local file changes, versionable
 * changes and property change details. A companion class holds the string values for a
 * compare-properties setting.
 */
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.rest.parameters;

 namespace com.ibm.team.filesystem.service.rest {

   [RestServiceNameAttribute("com.ibm.team.filesystem.cli.client.ui.compare.ICompareRestClient")]
    public interface ICompareRestClient {
        string postShowFileItemCompare(ParmsShowItemCompare parms, IProgressMonitor monitor);
        void postShowConflictCompare(ParmsSyncDescription parms, IProgressMonitor monitor);
        string postShowLocalFileChangeCompare(ParmsShowLocalChangeCompare parms, IProgressMonitor monitor);
        string postShowVersionableChangeCompare(ParmsShowVersionableChangeCompare parms, IProgressMonitor monitor);
        void postShowPropertyChangeDetailCompare(ParmsShowVersionableChangeCompare.ParmsShowPropertyChangeDetailCompare parms, IProgressMonitor monitor);
    }

    /// <summary>
    /// Kept in a separate static class because the interface itself declares only methods; it holds
    /// the values always, never and prompt.
    /// </summary>
    public static class ICompareRestClientConsts {
        public const string COMPARE_PROPERTIES_ALWAYS = "always";
        public const string COMPARE_PROPERTIES_NEVER = "never";
        public const string COMPARE_PROPERTIES_PROMPT = "prompt";
    }
}
