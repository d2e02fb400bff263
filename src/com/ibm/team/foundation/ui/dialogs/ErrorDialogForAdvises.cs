using System.Drawing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Shows the advice an operation received: the operations, one a line; selecting one shows
    /// its sub-operations' problem, reason and action below.
    /// </summary>
    public class ErrorDialogForAdvises : BasicMessageDialog
    {
        private readonly TextBox detailsBox;

        public ErrorDialogForAdvises(DependencyObject parent, string title, OperationData[] data)
            : base(parent, title, UiUtilsCommonResources.SelectEntryToShowError, SystemIcons.Error, OK, MessageBoxResult.OK)
        {
            ListBox list = new ListBox { MaxHeight = 150, Margin = new Thickness(0, 8, 0, 0) };
            if (data != null)
            {
                foreach (OperationData operation in data)
                {
                    if (operation != null)
                    {
                        list.Items.Add(new ListBoxItem { Content = operation.OperationTitle, Tag = operation });
                    }
                }
            }
            detailsBox = new TextBox
            {
                IsReadOnly = true,
                TextWrapping = TextWrapping.Wrap,
                MinHeight = 60,
                MaxHeight = 200,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Margin = new Thickness(0, 8, 0, 0)
            };
            list.SelectionChanged += delegate
            {
                ListBoxItem item = list.SelectedItem as ListBoxItem;
                detailsBox.Text = item == null ? string.Empty : Describe(item.Tag as OperationData);
            };
            DetailsPanel.Children.Add(list);
            DetailsPanel.Children.Add(detailsBox);
            if (list.Items.Count > 0)
            {
                list.SelectedIndex = 0;
            }
        }

        private static string Describe(OperationData operation)
        {
            StringBuilder text = new StringBuilder();
            if (operation == null || operation.SubOperations == null)
            {
                return string.Empty;
            }
            foreach (SubOperationData sub in operation.SubOperations)
            {
                foreach (string part in new[] { sub.Message, sub.Problem, sub.Reason, sub.Action })
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        text.AppendLine(part);
                    }
                }
                text.AppendLine();
            }
            return text.ToString().TrimEnd();
        }
    }
}
