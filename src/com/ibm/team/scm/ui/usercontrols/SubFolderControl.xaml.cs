/*
 * Lets the user choose whether a loaded workspace goes into a subfolder of the load path, and
 * which one. PopulateWorkspaceData must run first: it stores the wizard data that OnBrowseButton
 * later reads, fetches the workspace details in the background and fills the checkbox, browse
 * button and folder text from them. OnBrowseButton opens NewFolderBrowserDialog rooted at the load
 * path and keeps only a folder inside that path, warning when it sits deeper than one level.
 * GetSandboxSubfolder hands back the chosen name, or an empty string when the checkbox is off.
 * NewFolderBrowserDialog tries a folder-picking open-file dialog reached through reflection and
 * falls back to the classic folder browser if that throws.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for SubFolderControl.xaml
    /// </summary>
    public partial class SubFolderControl : UserControl
    {
        /// <summary>
        /// Wizard state stored by PopulateWorkspaceData; it is null until then, so OnBrowseButton
        /// depends on that call having happened first.
        /// </summary>
        LoadWizardData data;

        public SubFolderControl()
        {
            //this calls the compiler generated InitializeComponent method
            InitializeComponent();
        }

        /// <summary>
        /// Runs the details request through an OperationRunner bound to the given progress viewer,
        /// then applies the result in the completion delegate; callback is invoked there whether
        /// the request failed, was cancelled or succeeded.
        /// </summary>
        internal void PopulateWorkspaceData(LoadWizardData data, IProgressViewer progressViewer, Action callback)
        {
            this.data = data;

            OperationRunner<object, WorkspaceDetailsDTO> operationRunner = new OperationRunner<object, WorkspaceDetailsDTO>(progressViewer);
            operationRunner.Run(
                delegate(object nullObject, IProgressMonitor monitor)
                {
                    // first arg to BeginWork is the progress monitor, reassigned here so that
                    // the ProgressContext check can work as expected
                    try
                    {
                        // Ten units are begun here and all ten go to the sub-monitor below, so the
                        // details fetch drives the whole progress range.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_WORKSPACE_SUBFOLDER, 10);
                        return FilesystemClient.DefaultInstance.GetWorkspaceDetails(data.Repository, data.WorkspaceItemId, true, new SubProgressMonitor(monitor, 10));
                    }
                    finally
                    {
                        // Done runs even when the fetch throws, so the begun work is always ended.
                        monitor.Done();
                    }
                },
                null,
                delegate(object nullObject, WorkspaceDetailsDTO result, bool isCancelled, Exception error)
                {
                    // On error the controls are left as they were; the exception is only traced.
                    if (error != null)
                    {
                        RTCTrace.Exception(error);  // will appear in windbg
                    }
                    else if (!isCancelled && result != null)
                    {
                        var subfolder = result.SandboxSubfolder;
                        // A non-null subfolder decides the checkbox: an empty string unchecks it
                        // and any other text checks it. Only a null subfolder lets
                        // UseDefaultSandboxSubfolder decide, so a subfolder of "" gives unchecked
                        // even when that flag is true.
                        _Use_Subfolder.IsChecked = subfolder != null
                            ? !string.Empty.Equals(subfolder)
                            : result.UseDefaultSandboxSubfolder;
                        // Browse is usable only while a subfolder is in use.
                        _Button_Browse.IsEnabled = (bool)_Use_Subfolder.IsChecked;
                        // With a null or empty subfolder the workspace name is shown as the
                        // suggested folder, so the text is filled even when the checkbox is
                        // unchecked.
                        _Folder_Location.Text = string.IsNullOrEmpty(subfolder) ? result.Name : result.SandboxSubfolder;
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }
            );
        }

        private void OnBrowseButton(object sender, RoutedEventArgs e)
        {
            // Start in the root dir of the sandbox's parent, or create that dir and start there. Start on the previouly selected dir
            var folder = data.LoadPath;
            // If the load path does not exist, the user may create it; declining or a failed
            // create returns without opening the browser.
            if (!ResilientPath.Exists(folder))
            {
                // Only a Yes answer goes on to create the folder; any other result returns.
                MessageBoxResult result = MessageDialog.YesNo(this, SCMUILibraryResources.CREATE_SANDBOX_TITLE, SCMUILibraryResources.CREATE_SANDBOX_MESSAGE, MessageBoxResult.Cancel);
                if (result == MessageBoxResult.Yes)
                {
                    try
                    {
                        Directory.CreateDirectory(folder);
                    }
                    catch (Exception ex)
                    {
                        // The exception message is shown and browsing is abandoned.
                        MessageDialog.SimpleErrorMessage(this, SCMUILibraryResources.CREATE_SANDBOX_TITLE, ex.Message);
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            NewFolderBrowserDialog fb = new NewFolderBrowserDialog();
            // Kept so the field can be restored if the user picks a folder outside the load path.
            var oldVal = _Folder_Location.Text;
            fb.InitialDirectory = folder;
            // The folder text is a name relative to the load path, which the dialog combines with
            // InitialDirectory to preselect it.
            fb.InitialSelection = oldVal;
            if (fb.Show(this.Parent as Window))
            {
                var selectedFolder = fb.SelectedFolder;
                // Only folders under the load path are accepted, and the field keeps just the last
                // path segment, so picking LoadPath\a\b stores b and shows the nested-folder
                // warning.
                if (ResilientPath.IsChildOf(selectedFolder, folder))
                {
                    _Folder_Location.Text = ResilientPath.GetFileName(selectedFolder);
                    if (ResilientPath.IsDirectChildOf(selectedFolder, folder))
                    {
                        _StackPanel_WarningMessage.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        _StackPanel_WarningMessage.Visibility = Visibility.Visible;
                        _WarningMessage.Text = SCMUILibraryResources.LOAD_WARNING_MESSAGE_WHEN_NESTED_SUBFOLDER_SELECTED;
                    }
                }
                else
                {
                    // The message names both the picked folder and the required parent; the field
                    // then returns to its previous value.
                    MessageDialog.SimpleErrorMessage(this, SCMUILibraryResources.SELECT_SUBFOLDER_TITLE, string.Format(SCMUILibraryResources.SELECT_SUBFOLDER_ERROR, selectedFolder, folder));
                    _Folder_Location.Text = oldVal;
                }
            }
        }

        /// <summary>
        /// Browse follows the checkbox state, and turning the box off also hides the nested-folder
        /// warning, since no subfolder is used then.
        /// </summary>
        private void _Use_Subfolder_Checked(object sender, RoutedEventArgs e)
        {
            _Button_Browse.IsEnabled = (bool)_Use_Subfolder.IsChecked;
            if (_Use_Subfolder.IsChecked == false)
            {
                _StackPanel_WarningMessage.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns the folder text only while the checkbox is checked, otherwise an empty string.
        /// </summary>
        internal string GetSandboxSubfolder()
        {
            return (bool)_Use_Subfolder.IsChecked ? _Folder_Location.Text : string.Empty;
        }
    }

    // NewFolderBrowserDialog: Using Vista open file dialog to select folder or fallback to folder browser dialog.

    public class NewFolderBrowserDialog
    {
        /// <summary>
        /// Pairs the dialog outcome with the picked path; its default of false and null is what
        /// ShowOldDialog returns when the user does not press OK.
        /// </summary>
        private struct BrowseDialogResult
        {
            public bool DialogResult { get; set; }
            public string SelectedFolder { get; set; }
        }
        /// <summary>
        /// Inputs can be set from outside but are read only by Show.
        /// </summary>
        public string InitialDirectory { private get; set; }
        public string InitialSelection { private get; set; }
        public string SelectedFolder { get; private set; }

        public bool Show()
        {
            return Show(IntPtr.Zero);
        }

        /// <summary>
        /// A null window falls back to the ownerless dialog; otherwise the WPF window's Win32
        /// handle becomes the owner.
        /// </summary>
        public bool Show(Window window)
        {
            if (window == null)
            {
                return Show();
            }
            return Show(new System.Windows.Interop.WindowInteropHelper(window).Handle);
        }

        public bool Show(IntPtr hWndOwner)
        {
            // On OS major version 6 or later the reflected dialog is tried first; any exception
            // there drops through to the classic dialog, which then sets SelectedFolder and the
            // result.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                try
                {
                    var result = NativeOpenFileDialog.Show(hWndOwner, InitialDirectory, InitialSelection);
                    SelectedFolder = result.SelectedFolder;
                    return result.DialogResult;
                }
                catch
                {
                    // Fallback on classic FolderBrowserDialog box
                }
            }
            var oldResult = ShowOldDialog(hWndOwner, InitialDirectory, InitialSelection);
            SelectedFolder = oldResult.SelectedFolder;
            return oldResult.DialogResult;
        }

        private static BrowseDialogResult ShowOldDialog(IntPtr ownerHandle, string initialDirectory, string initialSelection)
        {
            // Preselects initialDirectory combined with initialSelection when that path exists,
            // otherwise initialDirectory itself.
            var path = ResilientPath.Combine(initialDirectory, initialSelection);
            var folderBrowser = new System.Windows.Forms.FolderBrowserDialog()
            {
                SelectedPath = ResilientPath.Exists(path) ? path : initialDirectory
            };
            var result = new BrowseDialogResult();
            // Any result other than OK leaves DialogResult false and SelectedFolder null.
            if (folderBrowser.ShowDialog(System.Windows.Forms.NativeWindow.FromHandle(ownerHandle)) == System.Windows.Forms.DialogResult.OK)
            {
                result.DialogResult = true;
                result.SelectedFolder = folderBrowser.SelectedPath;
            }
            return result;
        }

        /// <summary>
        /// Reaches non-public System.Windows.Forms members by name to obtain the open-file dialog's
        /// internal IFileDialog and turn on folder picking. The lookups run once during static
        /// initialization; if one fails, the resulting exception during Show is caught by
        /// NewFolderBrowserDialog.Show, which then uses the classic dialog.
        /// </summary>
        private static class NativeOpenFileDialog
        {
            private static readonly System.Reflection.Assembly assembly_WindowsForms = typeof(System.Windows.Forms.FileDialog).Assembly;
            private static readonly Type type_IFileDialog = assembly_WindowsForms.GetType("System.Windows.Forms.FileDialogNative+IFileDialog");

            private static readonly System.Reflection.MethodInfo method_CreateVistaDialog = typeof(System.Windows.Forms.OpenFileDialog).GetMethod("CreateVistaDialog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            private static readonly System.Reflection.MethodInfo method_OnBeforeVistaDialog = typeof(System.Windows.Forms.OpenFileDialog).GetMethod("OnBeforeVistaDialog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            private static readonly System.Reflection.MethodInfo method_GetOptions = typeof(System.Windows.Forms.FileDialog).GetMethod("GetOptions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            private static readonly System.Reflection.MethodInfo method_SetOptions = type_IFileDialog.GetMethod("SetOptions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            /// <summary>
            /// The pick-folders flag is read from the framework's own enum rather than written as a
            /// literal.
            /// </summary>
            private static readonly uint fosPickFolders = (uint)assembly_WindowsForms.GetType("System.Windows.Forms.FileDialogNative+FOS").GetField("FOS_PICKFOLDERS").GetValue(null);

            private static readonly System.Reflection.ConstructorInfo constructor_VistaDialogEvents = assembly_WindowsForms.GetType("System.Windows.Forms.FileDialog+VistaDialogEvents").GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new Type[] { typeof(System.Windows.Forms.FileDialog) }, null);
            private static readonly System.Reflection.MethodInfo method_Advise = type_IFileDialog.GetMethod("Advise");
            private static readonly System.Reflection.MethodInfo method_Unadvise = type_IFileDialog.GetMethod("Unadvise");
            private static readonly System.Reflection.MethodInfo method_Show = type_IFileDialog.GetMethod("Show");

            private const string foldersFilter = "Folders|\n";
            private const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

            public static BrowseDialogResult Show(IntPtr ownerHandle, string initialDirectory, string initialSelection)
            {
                var dialogConfig = new System.Windows.Forms.OpenFileDialog();
                var path = ResilientPath.Combine(initialDirectory, initialSelection);

                dialogConfig.AddExtension = false;
                dialogConfig.CheckFileExists = false;
                dialogConfig.DereferenceLinks = true;
                dialogConfig.Filter = foldersFilter;
                dialogConfig.InitialDirectory = initialDirectory;
                // FileName starts as the previous selection only if that folder exists under
                // initialDirectory; after Show its value is returned as SelectedFolder.
                dialogConfig.FileName = ResilientPath.Exists(path) ? initialSelection : null;
                dialogConfig.Multiselect = false;

                // CreateVistaDialog yields the native dialog, OnBeforeVistaDialog applies the
                // settings above to it, and SetOptions then runs so the pick-folders flag is added
                // on top of the options GetOptions reports.
                var fileDialog = method_CreateVistaDialog.Invoke(dialogConfig, new object[] { });

                method_OnBeforeVistaDialog.Invoke(dialogConfig, new object[] { fileDialog });
                method_SetOptions.Invoke(fileDialog, new object[] { (uint)method_GetOptions.Invoke(dialogConfig, new object[] { }) | fosPickFolders });

                // The second element receives the connection token from Advise's out parameter,
                // which reflection writes back into this array, and Unadvise later reads it from
                // there.
                var adviseParametersWithOutputConnectionToken = new object[] { constructor_VistaDialogEvents.Invoke(new object[] { dialogConfig }), 0U };

                // Registers the events object built around dialogConfig with the native dialog.
                method_Advise.Invoke(fileDialog, adviseParametersWithOutputConnectionToken);

                try
                {
                    // Show returns an HRESULT as int; zero counts as OK, and any other value,
                    // cancel included, gives false.
                    var retVal = (int)method_Show.Invoke(fileDialog, new object[] { ownerHandle });
                    return new BrowseDialogResult()
                    {
                        DialogResult = (retVal == 0),
                        SelectedFolder = dialogConfig.FileName,
                    };
                }
                finally
                {
                    // Unadvise runs even when Show throws, detaching the events with the saved
                    // token.
                    method_Unadvise.Invoke(fileDialog, new object[] { adviseParametersWithOutputConnectionToken[1] });
                }
            }
        }
    }
}
