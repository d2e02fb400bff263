/*
 * Adapts the new-workspace first page for a rule-based flow and limits when its Next button may be
 * used. When hideFlow is set, the constructor hides the flow-choice radio buttons and fixes the
 * choice on flowing to a stream. It also enables the project area tree, sets the title and
 * summary, and starts with Next disabled. Whenever the base page calls EnableNextButton, the
 * override also requires a seed stream in the wizard data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;

namespace com.ibm.team.scm.ui.wizards.createNewRepositoryWorkspaceRule
{
    public class CreateRepositoryWorkspaceRulePage1 : NewRepositoryWorkspace_Page1
    {
    
        public CreateRepositoryWorkspaceRulePage1(NewRepositoryWorkspaceWizardController controller, bool hideFlow, String title) : base(controller)
        {
            if (hideFlow)
            {
                RadioButton_BackupWork.IsEnabled = false;
                RadioButton_BackupWork.Visibility = Visibility.Collapsed;
                RadioButton_FromSnapshot.IsChecked = false;
                RadioButton_FromSnapshot.Visibility = Visibility.Collapsed;
                // Selected even while collapsed, so flowing to a stream stays the chosen option
                // after the alternatives are hidden.
                RadioButton_FlowToStream.IsChecked = true;
                RadioButton_FlowToStream.Visibility = Visibility.Collapsed;
                TreeView_ProjectArea.IsEnabled = true;
                this.WindowTitle = title;
                Button_Next.IsEnabled = false;
                this.TopStackPanel.PanelSummary = com.ibm.team.scm.ui.resources.SCMUILibraryResources.PopulateWorkspaceFromStream;
            }
        }

        internal override void EnableNextButton(bool isEnable)
        {
            if (!isEnable)
            {
                Button_Next.IsEnabled = false;
                return;
            }
            // Next turns on only when the caller allows it and the wizard data is the
            // rule-specific type with a SeedStream; any other data type yields null from the cast
            // and keeps Next off.
            CreateRepositoryWorkspaceRuleWizardData data = Controller.WizardData as CreateRepositoryWorkspaceRuleWizardData;
            if (data == null || data.SeedStream == null)
            {
                Button_Next.IsEnabled = false;
                return;
            }
            Button_Next.IsEnabled = true;
            return;
        }
    }
}
