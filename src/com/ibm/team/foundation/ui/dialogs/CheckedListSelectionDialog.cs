using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Lets the user check some of the items given (all checked at first) under a message; OK is
    /// enabled while at least one is checked. GetSelectedItems gives the checked ones.
    /// </summary>
    public class CheckedListSelectionDialog : RTCDialog
    {
        private readonly CheckedListBoxControl list;
        private readonly DialogButtonPanel buttonPanel;

        public CheckedListSelectionDialog(DependencyObject parent, string title, string message, object[] items)
        {
            Title = title;
            MinWidth = 400;
            MinHeight = 300;
            SizeToContent = SizeToContent.Manual;
            Width = 450;
            Height = 350;

            DockPanel panel = new DockPanel { Margin = new Thickness(10) };
            TextBlock messageText = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 5) };
            DockPanel.SetDock(messageText, Dock.Top);
            panel.Children.Add(messageText);
            buttonPanel = new DialogButtonPanel
            {
                PerformActionLabel = UiUtilsResources.BasicMessageDialog_button_ok,
                CancelActionLabel = UiUtilsResources.BasicMessageDialog_button_cancel,
                EnableCancelButton = true
            };
            DockPanel.SetDock(buttonPanel, Dock.Bottom);
            panel.Children.Add(buttonPanel);
            list = new CheckedListBoxControl();
            panel.Children.Add(list);
            Content = panel;

            if (items != null)
            {
                foreach (object item in items)
                {
                    list.CheckedListBox.Items.Add(item);
                }
            }
            list.OnSelectionChanged_CheckedListBox += delegate { UpdateActionButton(); };
            list.SelectAll();
            UpdateActionButton();
            buttonPanel.SetActionHandler(this);
            WPFUtil.ParentToWin32Window(parent, this);
        }

        public object[] GetSelectedItems()
        {
            return list.GetSelectedItems().ToArray();
        }

        private void UpdateActionButton()
        {
            buttonPanel.EnableActionButton = list.GetSelectedItemsCount() > 0;
        }
    }
}
