using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Lets the user pick which outgoing change sets of a deliver go (the PickChangeSetsCallback
    /// of DeliverScmPreferences): one check box per change set of the pre-deliver result, all
    /// checked, each showing the names of the files it changes; the warning shows when the change
    /// sets touch more than the user selected. OK gives the checked ones in PickedChangeSets.
    /// </summary>
    public class DeliverChangeSetDialog : Window
    {
        private readonly List<KeyValuePair<CheckBox, OutgoingFileSyncInformation>> choices = new List<KeyValuePair<CheckBox, OutgoingFileSyncInformation>>();

        public DeliverChangeSetDialog(DeliverData deliverData)
        {
            Title = ScmUILibraryCommonMessages.DELIVER_TITLE;
            Width = 500;
            Height = 350;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DockPanel panel = new DockPanel { Margin = new Thickness(10) };
            if (deliverData.AffectsMoreThanInput)
            {
                TextBlock warning = new TextBlock { Text = ScmUILibraryCommonMessages.Deliver_More_Than_Selected_Warning, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 5) };
                DockPanel.SetDock(warning, Dock.Top);
                panel.Children.Add(warning);
            }

            Button ok = new Button { Content = SCMUILibraryResources.ButtonLabel_OK, MinWidth = 75, Margin = new Thickness(0, 0, 5, 0), IsDefault = true };
            Button cancel = new Button { Content = SCMUILibraryResources.Cancel, MinWidth = 75, IsCancel = true };
            ok.Click += delegate { DialogResult = true; };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);

            StackPanel list = new StackPanel();
            if (deliverData.outgoingChangeSetInformation != null)
            {
                foreach (OutgoingFileSyncInformation changeSet in deliverData.outgoingChangeSetInformation)
                {
                    string label = changeSet.versionableNames != null && changeSet.versionableNames.Count > 0
                        ? string.Join(", ", changeSet.versionableNames) : changeSet.changesetId;
                    CheckBox box = new CheckBox { Content = label, IsChecked = true, Margin = new Thickness(2) };
                    list.Children.Add(box);
                    choices.Add(new KeyValuePair<CheckBox, OutgoingFileSyncInformation>(box, changeSet));
                }
            }
            panel.Children.Add(new ScrollViewer { Content = list, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = panel;
        }

        /// <summary>The change sets left checked.</summary>
        public OutgoingFileSyncInformation[] PickedChangeSets
        {
            get
            {
                List<OutgoingFileSyncInformation> picked = new List<OutgoingFileSyncInformation>();
                foreach (KeyValuePair<CheckBox, OutgoingFileSyncInformation> choice in choices)
                {
                    if (choice.Key.IsChecked == true)
                    {
                        picked.Add(choice.Value);
                    }
                }
                return picked.ToArray();
            }
        }

        public bool? ShowModalDialogOverridableByChildren()
        {
            return WPFUtil.ShowModalDialogOverridableByChildren(this);
        }
    }
}
