/*
 * Opens the change-flow-target wizard: the input object is wrapped in wizard data, given to a
 * wizard dialog with no parent, and shown modally through WPFUtil so that child dialogs can
 * override it.
 */
using com.ibm.team.repository.common;
using com.ibm.team.repository.service;
using com.ibm.team.scm.common;
using com.ibm.team.scm.service;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.wizards.changeflowtarget;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.dialogs;
using System.Windows;
using com.ibm.team.filesystem.ui;
using System.Windows.Controls;
using System.Windows.Threading;


namespace com.ibm.team.scm.ui 
{
    public class SCMUILibraryLauncher 
    {
        /// <summary>
        /// The call blocks until the wizard closes, and the caller gets no result back.
        /// </summary>
        public static void LaunchChangeFlowTarget(FlowTargetInputObject ftObject)
        {
            ChangeFlowWizardData wizardData = new ChangeFlowWizardData(
                                                                       ftObject);

            WizardMainDialogBox wizard = new WizardMainDialogBox(null,
                                                                  wizardData );

            bool returnVal = WPFUtil.ShowModalDialogOverridableByChildren(wizard).Value;
        }
    }
}
