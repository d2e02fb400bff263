/*
 * Concrete OperationData whose repository URL, severity and title are fixed by the constructor and
 * returned unchanged by the overridden getters. Sub-operations are still added afterwards through
 * the inherited AddAdvise.
 */
using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core.data
{
    public class GenericOperation : OperationData
    {
        private readonly string repoURL;
        private readonly Severity severity;
        private readonly string operationTitle;

        /// <summary>
        /// No argument is checked, so a null URL or title is stored and returned as is.
        /// </summary>
        public GenericOperation(string repoURL, Severity severity, string operationTitle)
        {
            this.repoURL = repoURL;
            this.severity = severity;
            this.operationTitle = operationTitle;
        }

        public override string RepositoryURL
        {
            get { return repoURL; }
        }

        public override Severity Severity
        {
            get { return severity; }
        }

        public override string OperationTitle
        {
            get { return operationTitle; }
        }
    }
}
