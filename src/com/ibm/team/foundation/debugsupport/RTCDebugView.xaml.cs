/*
 * Code-behind for the log view: it binds the list to the shared singleton data model and attaches
 * that model to this control's dispatcher, so trace lines are added on the UI thread. User actions
 * are forwarded from here: key presses re-run the model's filter, a trace-level choice changes the
 * logger's switch, and a mouse click on a row shows that entry's message.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.debugsupport.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.debugsupport
{
    /// <summary>
    /// Interaction logic for RTCDebugView.xaml
    /// </summary>
    public partial class RTCDebugView : UserControl
    {
        private RTCDebugViewDataModel rtcDebugViewDataModel;

        public RTCDebugView()
        {
            InitializeComponent();

            rtcDebugViewDataModel = RTCDebugViewDataModel.Instance;
            // Must run before any trace output is queued, because the model posts new entries
            // through this dispatcher and builds its commands here.
            rtcDebugViewDataModel.Initialize(this.Dispatcher, this);
            ListView_Snapshots.DataContext = rtcDebugViewDataModel._rtcLogCollection;
            DataContext = rtcDebugViewDataModel;
            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;

            TraceComboBox.Items.Clear();

            // Fills the combo box in this fixed order and preselects the entry equal to the
            // logger's current switch level; if none matches, nothing is selected.
            TraceLevel[] levels = new TraceLevel[] { TraceLevel.Error, TraceLevel.Info, TraceLevel.Off, TraceLevel.Verbose, TraceLevel.Warning };
            for (int idx = 0; idx < levels.Length; idx++)
            {
                ComboBoxItem combo = new ComboBoxItem();
                combo.Content = levels[idx];
                TraceComboBox.Items.Add(combo);
                if (Logger.DefaultInstance.LastKnownTraceSwitch.Level == levels[idx])
                {
                    TraceComboBox.SelectedItem = combo;
                }
            }
        }

        private void ShowText(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement))
            {
                return;
            }

            // Walks up the visual tree from the clicked element, so clicks outside any
            // ListViewItem, such as on headers or empty space, end here without a dialog.
            DependencyObject originalSource = e.OriginalSource as DependencyObject;

            while (originalSource != null && !(originalSource is ListViewItem))
            {
                originalSource = VisualTreeHelper.GetParent(originalSource);
            }

            if (originalSource == null)
            {
                return;
            }

            // Shows the parsed message part of the selected entry, not the whole raw line.
            RTCLog item = ListView_Snapshots.SelectedItem as RTCLog;
            if (item != null)
            {
                MessageDialog.Info("Log Message ", item.Message);
            }

        }

        private void filterTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            rtcDebugViewDataModel.applyFilter();
        }

        private void ZipLogFiles_Click(object sender, RoutedEventArgs e)
        {
            SaveLogFiles.SaveLogs(sender, e,false);
        }

        private void TraceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Diagnostics.TraceSwitch theSwitch = Logger.DefaultInstance.LastKnownTraceSwitch;
            // Changes the shared logger switch itself, so RTCTrace.Msg and the model's Off check
            // both see the new level; listeners are then told through RaiseLogLevelChanged.
            TraceLevel? level = (TraceComboBox.SelectedItem as ComboBoxItem).Content as TraceLevel?;
            theSwitch.Level = level.HasValue ? level.Value : Logger.DefaultInstance.LastKnownTraceSwitch.Level;
            Logger.DefaultInstance.RaiseLogLevelChanged();
        }

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.LOG_VIEW);
        }
    }
}
