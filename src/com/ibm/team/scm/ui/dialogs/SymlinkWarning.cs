using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Lists the warnings about broken or non-interoperable symbolic links, one per line, with an
    /// OK button that closes it.
    /// </summary>
    public class SymlinkWarning : RTCDialog
    {
        public SymlinkWarning(IList<string> warnings)
        {
            Width = 600;
            Height = 300;
            Warnings = warnings;

            DockPanel panel = new DockPanel { Margin = new Thickness(10) };
            Button okButton = new Button { Content = UiUtilsResources.BasicMessageDialog_button_ok, MinWidth = 75, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            okButton.Click += delegate { PerformAction(); };
            DockPanel.SetDock(okButton, Dock.Bottom);
            panel.Children.Add(okButton);
            panel.Children.Add(new ListBox { ItemsSource = warnings });
            Content = panel;
        }

        /// <summary>The warnings shown.</summary>
        public IList<string> Warnings { get; private set; }
    }
}
