using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// A BasicMessageDialog for a MessageDetails: the message led by its id, then its explanation
    /// and action, a link to its help page, and the exception's text (the one given or the
    /// details' server exception) in a read-only box.
    /// </summary>
    public class BasicMessageDialogWithDetails : BasicMessageDialog
    {
        public BasicMessageDialogWithDetails(DependencyObject parent, string title, MessageDetails details, Icon icon,
                                             MessageBoxResult[] buttons, MessageBoxResult defaultResult)
            : this(parent, title, details, icon, buttons, defaultResult, null)
        {
        }

        public BasicMessageDialogWithDetails(DependencyObject parent, string title, MessageDetails details, Icon icon, Exception exception)
            : this(parent, title, details, icon, OK, MessageBoxResult.OK, exception)
        {
        }

        private BasicMessageDialogWithDetails(DependencyObject parent, string title, MessageDetails details, Icon icon,
                                              MessageBoxResult[] buttons, MessageBoxResult defaultResult, Exception exception)
            : base(parent, title, details.Message, icon, buttons, defaultResult)
        {
            if (!string.IsNullOrEmpty(details.MessageId))
            {
                SetMessage(details.MessageId + ": " + details.Message);
            }
            AddText(details.MessageExplanation);
            AddText(details.MessageAction);
            if (details.MessageURL != ProductHelpUtil.HelpPage.NONE)
            {
                ProductHelpUtil.HelpPage page = details.MessageURL;
                Hyperlink link = new Hyperlink(new Run(UiUtilsResources.RELATED_TOPICS_TITLE)) { ToolTip = UiUtilsResources.Online_Help_Tooltip };
                link.Click += delegate { ProductHelpUtil.ShowRTCHelp(page); };
                DetailsPanel.Children.Add(new TextBlock(link) { Margin = new Thickness(0, 8, 0, 0) });
            }
            Exception shown = exception ?? details.ServerException;
            if (shown != null)
            {
                DetailsPanel.Children.Add(new TextBox
                {
                    Text = shown.ToString(),
                    IsReadOnly = true,
                    TextWrapping = TextWrapping.NoWrap,
                    MaxHeight = 200,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Margin = new Thickness(0, 8, 0, 0)
                });
            }
        }

        private void AddText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                DetailsPanel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) });
            }
        }
    }
}
