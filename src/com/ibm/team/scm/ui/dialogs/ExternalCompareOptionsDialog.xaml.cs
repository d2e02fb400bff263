/*
 * Edits the external compare, merge and auto tool settings and keeps the action button disabled
 * while any field is invalid. Every text change in the seven watched boxes reruns
 * PerformValidation, which checks the fields in a fixed order and shows only the first failure's
 * message. The argument checks nest: two-way needs both file placeholders, three-way also needs
 * the ancestor one, and auto also needs the merge one. An empty field passes every check. On
 * action, the edited values are written back before the base handling runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.scm.ui.usercontrols.filebrowser;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for ExternalCompareOptionsDialog.xaml
    /// </summary>
    public partial class ExternalCompareOptionsDialog : RTCDialog
    {
        public ExternalCompareOptionsDialog()
        {
            InitializeComponent();
            ButtonPanel.SetActionHandler(this);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML controls and the button handler
        /// exist before the options are bound.
        /// </summary>
        public ExternalCompareOptionsDialog(IExternalCompareOptions Options): this()
        {
            this.ExternalOptionsControl.DataContext = Options;
            this.ExternalOptionsControl.InitializeOptions();
            // No check runs at construction; the first validation happens on the first text change
            // in one of these boxes.
            this.ExternalOptionsControl.CompareTextBox.TextChanged += PerformValidation;
            this.ExternalOptionsControl.MergeTextBox.TextChanged += PerformValidation;
            this.ExternalOptionsControl.AutoTextBox.TextChanged += PerformValidation;
            this.ExternalOptionsControl.CompareLocalArgumentsTextBox.TextChanged += PerformValidation;
            this.ExternalOptionsControl.CompareRemoteArgumentsTextBox.TextChanged += PerformValidation;
            this.ExternalOptionsControl.MergeArgumentsTextBox.TextChanged += PerformValidation;
            this.ExternalOptionsControl.AutoArgumentsTextBox.TextChanged += PerformValidation;
        }

        /// <summary>
        /// The order decides which message wins: with a bad compare path and bad merge arguments,
        /// only the compare path error is shown. Once every check passes, the button is re-enabled
        /// and the error is cleared.
        /// </summary>
        private void PerformValidation(Object sender, TextChangedEventArgs e)
        {
            if (!IsValidExecutablePath(this.ExternalOptionsControl.CompareTextBox.Text))
            {
              DisableAction(SCMUILibraryResources.COMPARE_ERROR_TEXT);
            }
            else if (!IsValidExecutablePath(this.ExternalOptionsControl.MergeTextBox.Text))
            {
              DisableAction(SCMUILibraryResources.MERGE_ERROR_TEXT);
            }
            else if (!IsValidExecutablePath(this.ExternalOptionsControl.AutoTextBox.Text))
            {
                DisableAction(SCMUILibraryResources.AUTO_ERROR_TEXT);
            }
            else if (!IsValidTwoWayArguments(this.ExternalOptionsControl.CompareLocalArgumentsTextBox.Text))
            {
              DisableAction(SCMUILibraryResources.INVALID_TWO_WAY_LOCAL_ARGUMENTS_TEXT);
            }
            else if (!IsValidTwoWayArguments(this.ExternalOptionsControl.CompareRemoteArgumentsTextBox.Text))
            {
              DisableAction(SCMUILibraryResources.INVALID_TWO_WAY_REMOTE_ARGUMENTS_TEXT);
            }
            else if (!IsValidThreeWayArguments(this.ExternalOptionsControl.MergeArgumentsTextBox.Text))
            {
              DisableAction(SCMUILibraryResources.INVALID_THREE_WAY_ARGUMENTS_TEXT);
            }
            else if (!IsValidAutoArguments(this.ExternalOptionsControl.AutoArgumentsTextBox.Text))
            {
                DisableAction(SCMUILibraryResources.INVALID_AUTO_ARGUMENTS_TEXT);
            }
            else
            {
              this.ButtonPanel.EnableActionButton = true;
              this.TopStackPanel.ClearError();
            }
        }

        /// <summary>
        /// Example: "${file1Path} ${file2Path} ${ancestorFilePath}" passes the three-way check but
        /// fails here until "${mergeFilePath}" is added.
        /// </summary>
        private bool IsValidAutoArguments(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            if (IsValidThreeWayArguments(text) && text.Contains("${mergeFilePath}"))
            {
                return true;
            }
            return false;
        }

        private bool IsValidThreeWayArguments(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            if (IsValidTwoWayArguments(text) && text.Contains("${ancestorFilePath}"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// These are plain substring checks, so placeholders may appear in any order or more than
        /// once, and other text is allowed around them.
        /// </summary>
        private bool IsValidTwoWayArguments(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            if (text.Contains("${file1Path}") &&
                text.Contains("${file2Path}"))
            {
                return true;    
            }
            return false;
        }

        /// <summary>
        /// A non-empty path must name an existing file whose extension equals ".exe" exactly; the
        /// comparison is case-sensitive, so an extension returned as ".EXE" fails.
        /// </summary>
        private bool IsValidExecutablePath(string path)
        {
            if (string.IsNullOrEmpty(path) || (ResilientPath.IsFile(path) && ResilientPath.GetExtension(path).Equals(".exe")))
            {
                return true;
            }
            return false;
        }

        private void DisableAction(string error)
        {
          this.ButtonPanel.EnableActionButton = false;
          TopStackPanel.OnError(error);
        }

        /// <summary>
        /// Pushes the control's edited values into the bound options before the base action runs.
        /// </summary>
        public override void PerformAction()
        {
          ExternalOptionsControl.UpdateSource();
          base.PerformAction();
        }

        public override void CancelAction()
        {
            base.CancelAction();
        }
    }
}
