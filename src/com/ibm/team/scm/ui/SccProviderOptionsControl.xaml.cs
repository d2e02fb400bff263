/*
 * Backs an options page for source control provider settings: a share-projects checkbox, a
 * maximum-threads text box and a metadata repair button. The owner sets SccProviderOptionsPage,
 * calls InitializeOptions to copy its values into the controls, and later calls UpdateSource to
 * validate the thread count and write the values back. The text box is bound to its own Text so
 * that a validation rule with a cap of 50 runs whenever the binding is pushed.
 */
using com.ibm.team.scm.ui.validations;
using System;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui
{
	public partial class SccProviderOptionsControl : UserControl
	{
        public ISccProviderOptions SccProviderOptionsPage { get; set; }

        public SccProviderOptionsControl()
        {
            InitializeComponent();

            // The binding's source is the text box itself, so it carries no data; it exists only
            // so that MaxIntValidationRule runs when the binding's UpdateSource pushes the text.
            Binding binding = new Binding();
            binding.Source = TextBox_MaximumThreads;
            binding.Path = new PropertyPath("Text");
            binding.ValidationRules.Add(new MaxIntValidationRule(50));
            TextBox_MaximumThreads.SetBinding(TextBox.TextProperty, binding);
        }
        public void InitializeOptions()
        {
            ShareProjects.IsChecked = SccProviderOptionsPage.ShareProjects;
            TextBox_MaximumThreads.Text = SccProviderOptionsPage.MaximumThreads.ToString();

            string cfa = SyncCache.Instance.GetCopyFileArea();
            // Repair is offered only when a copy file area path is known; a null or empty path
            // disables the button.
            Button_Repair.IsEnabled = !String.IsNullOrEmpty(cfa);

            WPFUtil.ApplyEnvironmentFont(this);
        }

        public bool UpdateSource()
        {
            TextBox_MaximumThreads.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            // Any validation error leaves the options page unchanged and makes the method return
            // false.
            bool result = (Validation.GetErrors(TextBox_MaximumThreads).Count == 0);
            if (result)
            {
                SccProviderOptionsPage.ShareProjects = ShareProjects.IsChecked == true;
                SccProviderOptionsPage.MaximumThreads = ReadMaximumThreadsValue();
            }
            return result;
        }

        private void Repair_Metadata_Click(object sender, RoutedEventArgs e)
        {
            RepairUtil.RepairMetadata(this, SyncCache.Instance.GetCopyFileArea());
        }

        private int ReadMaximumThreadsValue()
        {
            int nMaxThreads;

            PosIntValidationRule.ReadIntegerValue(TextBox_MaximumThreads.Text, out nMaxThreads);
            if (nMaxThreads > 0)
            {
                return nMaxThreads;
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Warning, "Could not read maximum threads value");
            }

            // The thread count falls back to 10 when the parsed value is zero or negative.
            return 10;
        }   
	}
}
