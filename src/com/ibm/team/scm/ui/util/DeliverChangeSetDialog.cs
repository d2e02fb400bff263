/*
 * Builds its whole layout in code: a scrolling stack of check boxes above a right-aligned OK and
 * Cancel row. Each check box is paired in _boxes with the change set it stands for. OK walks those
 * pairs to fill PickedChangeSets before the dialog closes. Cancel, being the IsCancel button,
 * closes without setting PickedChangeSets, so it stays null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Lets the user pick which of the outgoing change sets of a deliver are delivered: one check
    /// box per change set (its comment, else its id), all checked at first. OK sets DialogResult
    /// true and PickedChangeSets to the checked change sets, in the order they came.
    /// </summary>
    public class DeliverChangeSetDialog : Window
    {
        /// <summary>
        /// The pairs tie each box to its change set, so the result never depends on reading text
        /// back from the boxes.
        /// </summary>
        private readonly List<KeyValuePair<CheckBox, OutgoingFileSyncInformation>> _boxes =
            new List<KeyValuePair<CheckBox, OutgoingFileSyncInformation>>();

        public DeliverChangeSetDialog(DeliverData deliverData)
        {
            Title = SCMUILibraryResources.DELIVER_TITLE;
            Width = 500;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            StackPanel list = new StackPanel();
            // A null deliverData, or a null change set list, gives a dialog with no boxes, and OK
            // then yields an empty array.
            if (deliverData != null && deliverData.outgoingChangeSetInformation != null)
            {
                foreach (OutgoingFileSyncInformation info in deliverData.outgoingChangeSetInformation)
                {
                    CheckBox box = new CheckBox();
                    box.IsChecked = true;
                    box.Margin = new Thickness(2);
                    // A change set with a null or empty comment shows its id instead.
                    box.Content = string.IsNullOrEmpty(info.changeSetComment) ? info.changesetId : info.changeSetComment;
                    _boxes.Add(new KeyValuePair<CheckBox, OutgoingFileSyncInformation>(box, info));
                    list.Children.Add(box);
                }
            }
            ScrollViewer scroller = new ScrollViewer();
            // Past 400 pixels the list scrolls, so the height-sized window stays bounded however
            // many change sets there are.
            scroller.MaxHeight = 400;
            scroller.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            scroller.Content = list;

            Button ok = new Button();
            ok.Content = SCMUILibraryResources.ButtonLabel_OK;
            ok.IsDefault = true;
            ok.MinWidth = 75;
            ok.Margin = new Thickness(4);
            ok.Click += delegate
            {
                List<OutgoingFileSyncInformation> picked = new List<OutgoingFileSyncInformation>();
                foreach (KeyValuePair<CheckBox, OutgoingFileSyncInformation> pair in _boxes)
                {
                    // IsChecked is a bool?, so comparing with true counts an indeterminate (null)
                    // box as unchecked.
                    if (pair.Key.IsChecked == true)
                    {
                        picked.Add(pair.Value);
                    }
                }
                PickedChangeSets = picked.ToArray();
                // Setting DialogResult closes the modal window and makes the call that showed it
                // return true.
                DialogResult = true;
            };
            Button cancel = new Button();
            cancel.Content = SCMUILibraryResources.Cancel;
            cancel.IsCancel = true;
            cancel.MinWidth = 75;
            cancel.Margin = new Thickness(4);

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            DockPanel root = new DockPanel();
            root.Margin = new Thickness(8);
            DockPanel.SetDock(buttons, Dock.Bottom);
            // The buttons are added first and docked to the bottom, so the scroller, as the last
            // child, fills the rest.
            root.Children.Add(buttons);
            root.Children.Add(scroller);
            Content = root;
        }

        /// <summary>The change sets checked when OK was pressed; null before that.</summary>
        public OutgoingFileSyncInformation[] PickedChangeSets { get; private set; }

        public bool? ShowModalDialogOverridableByChildren()
        {
            return WPFUtil.ShowModalDialogOverridableByChildren(this);
        }
    }
}
