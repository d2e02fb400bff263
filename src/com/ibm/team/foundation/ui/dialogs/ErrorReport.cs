using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Reports several failures at once: the message, then one line per failed item (its name and
    /// the message of its exception), in an error dialog over the given parent.
    /// </summary>
    public class ErrorReport
    {
        private readonly string title;
        private readonly string message;
        private readonly IDictionary<string, Exception> details;
        private readonly DependencyObject parent;

        public ErrorReport(string title, string message, IDictionary<string, Exception> details, DependencyObject parent)
        {
            this.title = title;
            this.message = message;
            this.details = details;
            this.parent = parent;
        }

        /// <summary>The lines shown under the message, one per failed item.</summary>
        public string[] DetailLines
        {
            get
            {
                List<string> lines = new List<string>();
                if (details != null)
                {
                    foreach (KeyValuePair<string, Exception> entry in details)
                    {
                        lines.Add(entry.Value == null ? entry.Key : entry.Key + ": " + entry.Value.Message);
                    }
                }
                return lines.ToArray();
            }
        }

        public void ShowReport()
        {
            DetailedMultipleMessageDialog dialog = new DetailedMultipleMessageDialog(parent, title, message, DetailLines,
                SystemIcons.Error, BasicMessageDialog.OK, MessageBoxResult.OK);
            WPFUtil.ShowModalDialog(dialog);
        }
    }
}
