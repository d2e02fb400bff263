using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The host's checks before a deliver from the Pending Changes view: the flow targets of the
    /// selected change sets, their process errors, and the workspace and file analyses their
    /// preconditions ask for; each check returns false to stop the deliver.
    /// </summary>
    public interface IDeliverContext
    {
        OperationContext DeliverOperationContext { get; set; }

        DependencyObject UIContext { get; set; }

        List<FlowTargetData> GetTargetsToAnalyze(IEnumerable<PCTreeItem> treeitems);

        bool HasProcessErrors(List<FlowTargetData> flowTargetData);

        bool AnalyzeWorkspace(List<FlowTargetData> flowTargetData, AbstractPendingChangesControl abstractControl);

        bool AnalyzeFiles(List<FlowTargetData> flowTargetData, AbstractPendingChangesControl abstractControl);
    }
}
