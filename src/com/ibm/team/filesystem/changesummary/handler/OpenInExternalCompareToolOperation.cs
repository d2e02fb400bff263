/*
 * Runs the compare operation with the external-editor flag forced on, for either a review entry or
 * an item entry.
 */
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.changesummary.handler
{
    class OpenInExternalCompareToolOperation : OpenInCompareEditorOperation
    {

        public OpenInExternalCompareToolOperation(System.Windows.Threading.Dispatcher dispatcher, object input,
            ChangeSummaryViewModel model, string repositoryUri)
            : base(dispatcher, input, model, repositoryUri, true)
        {

        }
    }
}
