/*
 * Base wizard data for flow-target pickers; it keeps the FlowTargetInputObject passed in and
 * passes the parent and dialog title on to WizardData.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.wizards
{
    public abstract class FlowTargetPickerData : WizardData
    {
        /// <summary>
        /// Set only in the constructor, so subclasses read the same input throughout the wizard.
        /// </summary>
        public FlowTargetInputObject Input { get; private set; }

        protected FlowTargetPickerData(FlowTargetInputObject input, System.Windows.DependencyObject parent,
            string dialogTitle) : base(parent, dialogTitle)
        {
            Input = input;
        }
    }
}
