/*
 * Collects the settings for combining or duplicating change sets: the change set comment, whether
 * to remove the old change sets, and whether to use the current work item (or none) or pick one on
 * a later page. The constructor makes the shared wizard data object the DataContext and builds the
 * controls. InitializeWizardPage then sets the labels, resets the page's data defaults and wires
 * the handlers. From then on each handler copies control state straight into that shared object.
 * Choosing to select a work item enables Next instead of Finish. Finish returns the data to the
 * controller with an empty work item list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.query.rest.dto;

using com.ibm.team.scm.common;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui.dialogs.workitemselection;

namespace com.ibm.team.scm.workitem.wizards
{
    /// <summary>
    /// Interaction logic for CombineOrDuplicateChangeSetsWizard_Page2.xaml
    /// </summary>
    public partial class CombineOrDuplicateChangeSetsWizard_Page2 : RTCPage
    {
        // The data set
        CombineOrDuplicateChangeSetsWizardData data;

        /// <summary>
        /// Constructor
        /// </summary>
        public CombineOrDuplicateChangeSetsWizard_Page2(String title, WizardController wizardController)
            : base(title, wizardController)
        {
            // stash the wizardData in the datacontext
            data = Controller.WizardData as CombineOrDuplicateChangeSetsWizardData;
            // The same data object is later passed back through Controller.OnReturn, so every
            // value the handlers write here reaches the wizard that owns the data.
            this.DataContext = data;

            // Layout the contents of the wizard page
            InitializeComponent();

            // This must follow InitializeComponent, because it reads and writes named controls
            // that only exist once the layout has been built.
            InitializeWizardPage();
        }

        // This function preloads the component fields in the wizard page
        void InitializeWizardPage()
        {
            // The page starts in current-or-no-work-item mode, where removing the old change sets
            // is only allowed when there is a current work item.
            this.CheckBox_RemoveOldChangeSets.IsEnabled = data.HasCurrentWorkItem;

            ButtonPanel.SetNavigationHandler(this);

            // SetResourceStrings chooses its texts from ForCombineChangeSets and
            // HasCurrentWorkItem, so those flags must already be set when the page is built.
            this.SetResourceStrings();
            this.InitializeWizardDataForPage2();

            // activate callback
            this.TextBox_ChangeSetComment.TextChanged += new TextChangedEventHandler(this.OnChangeSetCommentModified);
            // Both radio buttons share one handler, and Checked fires only on the newly checked
            // button. The handler always reads RadioButton_CurrentOrNoWorkItem, so it gives the
            // same result whichever button raised it.
            this.RadioButton_SelectWorkItem.Checked += new RoutedEventHandler(this.OnWorkItemRadioButtonChanged);
            this.RadioButton_CurrentOrNoWorkItem.Checked += new RoutedEventHandler(this.OnWorkItemRadioButtonChanged);
            this.CheckBox_RemoveOldChangeSets.Click += new RoutedEventHandler(this.OnRemoveOldChangeSetModified);

            if (!data.ForCombineChangeSets)
            {
                // Duplicate mode takes the first tree item as the change set to copy. It requires
                // at least one item, and that item's Wrapper must be a ChangeSetWrapper.
                ChangeSetWrapper selectedCS = data.ChangeSetTreeItems[0].Wrapper as ChangeSetWrapper;
                this.TextBox_ChangeSetComment.Text = selectedCS.ChangeSetComment;
            }
        }

        // This function initialize the wizard data object that will be exchanged with the underlying main wizard
        void InitializeWizardDataForPage2()
        {
            // These defaults match the page's starting mode and are overwritten by the handlers as
            // the user changes the controls.
            data.IsRemoveOldChangeSets = false;
            data.IsCurrentOrNoWorkItemMode = true;
        }

        private void OnWorkItemRadioButtonChanged(Object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as current-or-no-work-item mode.
            bool current = this.RadioButton_CurrentOrNoWorkItem.IsChecked.HasValue ? this.RadioButton_CurrentOrNoWorkItem.IsChecked.Value : true;
            if (current == true)
            {
                // Back in current mode, the checkbox depends on a current work item again. The
                // checked state it may already hold is filtered out in Finish.
                CheckBox_RemoveOldChangeSets.IsEnabled = data.HasCurrentWorkItem;
            }
            else
            {
                CheckBox_RemoveOldChangeSets.IsEnabled = true;
            }
            // Exactly one of Next and Finish is enabled. Next leads on to the work item page when
            // the user wants to pick a work item, and Finish ends the wizard here otherwise.
            ButtonPanel.EnableNextButton = !current;
            ButtonPanel.EnableFinishButton = current;
            data.IsCurrentOrNoWorkItemMode = current;
        }

        private void OnRemoveOldChangeSetModified(Object sender, RoutedEventArgs e)
        {
            // An indeterminate checkbox (null) is stored as false.
            data.IsRemoveOldChangeSets = this.CheckBox_RemoveOldChangeSets.IsChecked.HasValue ? this.CheckBox_RemoveOldChangeSets.IsChecked.Value : false;
        }

        /// <summary>
        /// TextChangedEventArgs derives from RoutedEventArgs, so this method can be attached as a
        /// TextChangedEventHandler.
        /// </summary>
        private void OnChangeSetCommentModified(Object sender, RoutedEventArgs e)
        {
            data.ChangeSetComment = this.TextBox_ChangeSetComment.Text;
        }

        // Called when the operation precedes "Page 3", i.e., the "Work Item Search/Create" page.  
        public override void Finish()
        {
            data.IsFinished = true;
            // Finishing from this page always hands back an empty work item list. The work item
            // choice travels only in IsCurrentOrNoWorkItemMode.
            data.WorkItems = new List<WorkItemSummary>();
            // The stored flag can be stale. Example: with no current work item, the user picks
            // select mode, ticks the box, then goes back to current mode. The box is now disabled
            // but IsRemoveOldChangeSets is still true, and this line clears it.
            data.IsRemoveOldChangeSets = data.IsRemoveOldChangeSets && this.CheckBox_RemoveOldChangeSets.IsEnabled;

            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, data));
        }

        // This function assigns the resource strings to the items in the wizard page.
        private void SetResourceStrings()
        {
            // TopStackPanel
            String title;
            String subtitle ;
            // The combine and duplicate wizards share this page and differ only in their title,
            // summary and checkbox text.
            if (data.ForCombineChangeSets) {
                // This is the "Combine Change Sets" wizard.
                title = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_PannelName_Combine;
                subtitle  = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_PannelSummary_Combine  ;
                this.CheckBox_RemoveOldChangeSets.Content = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_CheckBox_RemoveOldChangeSets_Combine;
            }
            else
            {
                // This is the "Duplicate Change Set" wizard.
                title = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_PannelName_Duplicate;
                subtitle  = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_PannelSummary_Duplicate;
                this.CheckBox_RemoveOldChangeSets.Content = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_CheckBox_RemoveOldChangeSets_Duplicate;
            }


            this.TopStackPanel.PanelName = title;
            this.TopStackPanel.PanelSummary = subtitle;

            // TextBlock_ChangeSetComment_Label
            this.TextBlock_ChangeSetComment_Label.Text = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_ChangeSetComment_Label;

            // TextBlock_WorkItemMode_Label
            this.TextBlock_WorkItemMode_Label.Text = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_WorkItemMode_Label;

            // RadioButton_CurrentOrNoWorkItem
            // RadioButton_SelectWorkItem
            if (data.HasCurrentWorkItem)
            {
                // The current work item's display id is inserted into the localized format string.
                this.RadioButton_CurrentOrNoWorkItem.Content = String.Format(WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_RadioButton_CurrentWorkItem, data.CurrentWorkItemDisplayId);
            }
            else
            {
                this.RadioButton_CurrentOrNoWorkItem.Content = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_RadioButton_NoCurrentWorkItem;
            }

            this.RadioButton_SelectWorkItem.Content = WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage2_RadioButton_SelectWorkItem; 
        }
    }
}
