/*
 * Opens a compare view for one change. When the change is a property change with a detail id, Run
 * opens a change-detail compare. Otherwise, when a versionable id is present, it opens a content
 * compare in the external editor, and with neither it opens nothing. A preferences error from the
 * external compare is kept in compareResult and makes Run return false; every other path returns
 * true.
 */
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class OpenChangeInCompareEditorOperation : AbstractOperation
    {
        private readonly string repositoryUrl;
        private readonly string workspaceId;
        private readonly string componentId;
        private readonly string cfa;
        private readonly string name;
        private readonly string changeDetailId;
        private readonly string versionableId;
        private readonly bool isPropertyChange;

        public OpenCompareEditor.ExternalCompareOptionsError compareResult { get; private set; }

        /// <summary>
        /// Shorthand for a content change: not a property change and no detail id.
        /// </summary>
        public OpenChangeInCompareEditorOperation(string repositoryUrl, string workspaceId, string componentId, string cfa, string versionableId, string name)
            : this(repositoryUrl, workspaceId, componentId, cfa, versionableId, name, false, null)
        {
            compareResult = null;
        }

        public OpenChangeInCompareEditorOperation(string repositoryUrl, string workspaceId, string componentId, string cfa, string versionableId, string name, bool isPropertyChange, string changeDetailId)
        {
            this.repositoryUrl = repositoryUrl;
            this.workspaceId = workspaceId;
            this.componentId = componentId;
            this.cfa = cfa;
            this.versionableId = versionableId;
            this.isPropertyChange = isPropertyChange;
            this.changeDetailId = changeDetailId;
            this.name = name;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            if (isPropertyChange && changeDetailId != null)
            {
                OpenCompareEditor.OpenChangeDetailCompare(cfa, repositoryUrl, workspaceId, componentId, versionableId, changeDetailId, monitor);
            }
            else if (versionableId != null)
            {
                try
                {
                    OpenCompareEditor.OpenOnContentChangeCompare(cfa, repositoryUrl, workspaceId, componentId, versionableId, name, OpenCompareEditor.Options.UseExternalEditor, monitor);
                }
                catch (ExternalComparePreferencesException e)
                {
                    if (e != null)
                    {
                        // This lets the caller tell a compare-preference problem apart from
                        // success after Run returns false; other exceptions are not caught.
                        compareResult = e.error;
                        return false;
                    }
                }
            }
            // Also reached when versionableId is null and the first branch did not apply, so
            // nothing is opened yet true is returned.
            return true;
        }
    }
}
