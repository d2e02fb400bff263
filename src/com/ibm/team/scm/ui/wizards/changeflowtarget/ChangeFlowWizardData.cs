/*
 * Wizard data for changing a flow target: it wraps the input with the ChangeFlow title, opens
 * ChangeFlowTargetWizard as its first page, and its RunOperation does no work because the page
 * runs the save itself.
 */
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    /// <summary>
    /// Data used by the change flow target wizard
    /// </summary>
    public class ChangeFlowWizardData : FlowTargetPickerData
    {
        public ChangeFlowWizardData(FlowTargetInputObject input) : base(input, null, SCMUILibraryResources.ChangeFlow) { }

        public override Page CreateFirstPage()
        {
            return new ChangeFlowTargetWizard(this);
        }
       
        protected override object RunOperation(object arg, IProgressMonitor monitor) { return null; }
    }
}
