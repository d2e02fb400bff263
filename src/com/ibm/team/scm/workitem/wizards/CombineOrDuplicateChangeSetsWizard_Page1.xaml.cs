/*
 * Shows the first page of a wizard that either combines or duplicates change sets, depending on a
 * flag in the shared wizard data. The page turns each change set tree item from that data into a
 * display item with an icon and optional overlay images, and binds the list to a list box. It
 * swaps the panel and label texts for the chosen mode, resets the comment and the discard choice,
 * and then writes the radio-button choice back into the same data object that the controller owns.
 */
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.wizards
{
    public partial class CombineOrDuplicateChangeSetsWizard_Page1 : RTCPage
    {
        /// <summary>
        /// Display item for one change set row. The constructor maps the tree item's icon and
        /// overlay paths onto a small set of known images. Any path it does not recognise leaves
        /// the default image or no overlay.
        /// </summary>
        private class ChangeSet
        {
            public string Label { get; private set; }
            public BitmapImage ChangeSetIcon { get; private set; }
            public BitmapImage OverlayRightBottom { get; private set; }
            public BitmapImage OverlayLeftBottom { get; private set; }

            public ChangeSet(PCTreeItem csTreeItem)
            {
                Label = csTreeItem.Name;
                // The plain change set image is the default. It is replaced only when the tree
                // item's icon URI equals the one for compchange.gif, so a null, empty or other
                // icon keeps the default.
                var uri = FilesystemImageCollection.GetImageUri("images\\change_obj.gif");
                if ((csTreeItem.Icon != null) && (csTreeItem.Icon.OriginalString.Length > 0) &&
                    (csTreeItem.Icon.Equals(FilesystemImageCollection.GetImageUri("images\\compchange.gif"))))
                {
                    uri = FilesystemImageCollection.GetImageUri("images\\compchange.gif");
                }
                ChangeSetIcon = new BitmapImage(uri);

                // Only two overlay paths are recognised here. Any other non-empty value leaves
                // OverlayRightBottom null, so no right-bottom overlay is shown.
                if ((csTreeItem.Overlay1 != null) && (csTreeItem.Overlay1.Length > 0))
                {
                    System.Uri img1Uri = null;
                    if (csTreeItem.Overlay1.Equals("images\\chng-plus_ovr.gif"))
                    {
                        img1Uri = FilesystemImageCollection.GetImageUri("images\\chng-plus_ovr.gif");
                    }
                    else if (csTreeItem.Overlay1.Equals("images\\chng-plus-many_ovr.gif"))
                    {
                        img1Uri = FilesystemImageCollection.GetImageUri("images\\chng-plus-many_ovr.gif");
                    }
                    if (img1Uri != null)
                    {
                        OverlayRightBottom = new BitmapImage(img1Uri);
                    }
                }
                // Overlay2 is recognised only when it equals current_ovr.gif. Otherwise
                // OverlayLeftBottom stays null.
                if ((csTreeItem.Overlay2 != null) && (csTreeItem.Overlay2.Length > 0) &&
                    (csTreeItem.Overlay2.Equals("images\\current_ovr.gif")))
                {
                    var img2Uri = FilesystemImageCollection.GetImageUri("images\\current_ovr.gif");
                    OverlayLeftBottom = new BitmapImage(img2Uri);
                }
            }
        }

        private CombineOrDuplicateChangeSetsWizardData data;

        public CombineOrDuplicateChangeSetsWizard_Page1(string title, WizardController wizardController)
            : base(title, wizardController)
        {
            // The controller's WizardData must be a CombineOrDuplicateChangeSetsWizardData.
            // Otherwise the cast gives null, and InitializeWizardPage fails when it reads
            // data.ChangeSetTreeItems.
            data = Controller.WizardData as CombineOrDuplicateChangeSetsWizardData;
            DataContext = data;
            InitializeComponent();
            // Page setup runs after InitializeComponent because it uses the named controls that
            // the markup creates.
            InitializeWizardPage();
        }

        private void InitializeWizardPage()
        {
            com.ibm.team.foundation.ui.WorkerThreadObservableCollection<ChangeSet> csTreeItems =
                new com.ibm.team.foundation.ui.WorkerThreadObservableCollection<ChangeSet>();
            // Items are wrapped in the same order as data.ChangeSetTreeItems. The list box uses
            // this collection, not the page-wide DataContext, as its own context.
            foreach (var csTreeItem in data.ChangeSetTreeItems)
            {
                csTreeItems.Add(new ChangeSet(csTreeItem));
            }
            ListBox_ChangeSets.DataContext = csTreeItems;

            ButtonPanel.SetNavigationHandler(this);
            SetResourceStrings();
            // Each time the page is built, the comment is cleared and the choice defaults to
            // suspend, which means not discarding.
            InitializeWizardDataForPage1();

            // The handlers are attached only after the reset, so any Checked state set up by the
            // markup does not reach the data. Until the user clicks, the data keeps
            // IsDiscardOldChangeSets false.
            RadioButton_DiscardChangeSet.Checked += OnChangeSetRadioButtonChanged;
            RadioButton_SuspendChangeSet.Checked += OnChangeSetRadioButtonChanged;
        }

        private void InitializeWizardDataForPage1()
        {
            data.ChangeSetComment = "";
            data.IsDiscardOldChangeSets = false;
        }

        private void OnChangeSetRadioButtonChanged(object sender, RoutedEventArgs e)
        {
            // Both radio buttons share this handler, so the state of the discard button alone
            // decides the value. Checking suspend unchecks discard and stores false, and checking
            // discard stores true. An indeterminate (null) state counts as discard.
            var isDiscard = RadioButton_DiscardChangeSet.IsChecked.HasValue ?
                RadioButton_DiscardChangeSet.IsChecked.Value : true;
            data.IsDiscardOldChangeSets = isDiscard;
        }

        private void SetResourceStrings()
        {
            // Only the panel name, the summary and the two labels depend on the mode. The
            // radio-button captions below are the same for combine and duplicate.
            if (data.ForCombineChangeSets)
            {
                TopStackPanel.PanelName =
                    WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_PannelName_Combine;
                TopStackPanel.PanelSummary =
                    WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_PannelSummary_Combine;

                TextBlock_ChangeSets_Label.Text =
                    WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_ChangeSets_Label_Combine;
                TextBlock_SuspendOrDiscardChangeSet_Label.Text =
                    WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_SuspendOrDiscardChangeSet_Label_Combine;
            }
            else
            {
                TopStackPanel.PanelName =
                    WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_PannelName_Duplicate;
                TopStackPanel.PanelSummary =
                    WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_PannelSummary_Duplicate;

                TextBlock_ChangeSets_Label.Text =
                    WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_ChangeSets_Label_Duplicate;
                TextBlock_SuspendOrDiscardChangeSet_Label.Text =
                    WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_SuspendOrDiscardChangeSet_Label_Duplicate;
            }

            RadioButton_DiscardChangeSet.Content =
                WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_RadioButton_DiscardChangeSet;
            RadioButton_SuspendChangeSet.Content =
                WorkItemUIResourceUtil.CombineOrDuplicateChangeSetsWizardPage1_RadioButton_SuspendChangeSet;
        }
    }
}
