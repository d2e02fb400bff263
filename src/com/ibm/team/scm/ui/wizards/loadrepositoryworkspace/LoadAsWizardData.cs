/*
 * Holds the wizard data for loading a single folder, file or component under a chosen local name,
 * and drives the conflicts page that lets the user pick which load problems to act on. The folder,
 * file and component classes share a base that turns LoadPath plus RelativePath (or Name) into
 * TargetPath. Each subclass reports exactly one entry to load, built on demand from its wrapper
 * and RelativePath. The conflicts page wraps each LoadProblem in a LoadProblemView whose change
 * events enable or disable Finish. On Finish it hands the positions of unchecked problems to the
 * shared data before returning.
 */
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.io;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// Class that represents load wizard data during Load As operation
    /// on files and folders
    /// </summary>
    public class LoadFolderAsWizardData : LoadAsWizardData
    {
        /// <summary>
        /// Source of the component id, folder id and folder name this Load As works on.
        /// </summary>
        private FolderWrapper folderWrapper;

        public override FilesystemClient.FoldersInComponent[] FoldersToLoad
        {
            get
            {
                // A new one-entry array is built on every read from the wrapper ids and the
                // current RelativePath, so a later edit to RelativePath shows up here; a value
                // given to the setter goes to the base property and is not what this getter
                // returns.
                FilesystemClient.FoldersInComponent folderInComponent = new FilesystemClient.FoldersInComponent(folderWrapper.ComponentId,
                        folderWrapper.FolderId, "folder", RelativePath);

                return new FilesystemClient.FoldersInComponent[] { folderInComponent };
            }
            set
            {
                base.FoldersToLoad = value;
            }
        }

        public override string Name
        {
            get
            {
                // The getter always reports the folder item's own name; a value written through
                // the setter is stored in the base but never read back here.
                return this.folderWrapper.FolderItem.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        public override string Title
        {
            get
            {
                return SCMUILibraryResources.LOAD_REPOSITORY_FOLDER;
            }
        }

        public override string SubTitle
        {
            get
            {
                // The subtitle shows RelativePath, so it follows any change the user makes to the
                // relative path.
                return String.Format(SCMUILibraryResources.SPECIFY_LOAD_FOLDER, RelativePath);
            }
        }

        public LoadFolderAsWizardData(DependencyObject parent, ITeamRepository repo, FolderWrapper wrapper, ScmVersionable versionable)
            : base(parent, repo, wrapper.WorkspaceId)
        {
            this.folderWrapper = wrapper;
            // The versionable path arrives URL-encoded and is decoded before use, e.g. "my%20dir"
            // becomes "my dir".
            RelativePath = System.Web.HttpUtility.UrlDecode(versionable.Path);
        }
    }

    /// <summary>
    /// Class that represents load wizard data during Load As operation
    /// on files and folders
    /// </summary>
    public class LoadFileAsWizardData : LoadAsWizardData
    {
        /// <summary>
        /// Source of the component id, file item id and file name for this Load As.
        /// </summary>
        private FileItemWrapper fileItemWrapper;

        public override FilesystemClient.FoldersInComponent[] FoldersToLoad
        {
            get
            {
                // Same single-entry pattern as the folder case, but tagged "file" and keyed by the
                // file item id.
                FilesystemClient.FoldersInComponent fileInComponent = new FilesystemClient.FoldersInComponent(fileItemWrapper.ComponentId,
                        fileItemWrapper.FileItemId, "file", RelativePath);

                return new FilesystemClient.FoldersInComponent[] { fileInComponent };
            }
            set
            {
                base.FoldersToLoad = value;
            }
        }

        public override string Name
        {
            get
            {
                // Always the wrapper's file name; the setter's value is kept in the base only.
                return this.fileItemWrapper.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        public override string Title
        {
            get
            {
                return SCMUILibraryResources.LOAD_REPOSITORY_FILE;
            }
        }

        public override string SubTitle
        {
            get
            {
                return String.Format(SCMUILibraryResources.SPECIFY_LOAD_FILE, RelativePath);
            }
        }

        public LoadFileAsWizardData(DependencyObject parent, ITeamRepository repo, FileItemWrapper wrapper, ScmVersionable versionable)
            : base(parent, repo, wrapper.WorkspaceId)
        {
            this.fileItemWrapper = wrapper;
            // The file's repository path is URL-decoded to give the initial relative path under
            // the load location.
            RelativePath = System.Web.HttpUtility.UrlDecode(versionable.Path);
        }
    }

    /// <summary>
    /// Class that represents load wizard data during Load As operation
    /// on files and folders
    /// </summary>
    public class LoadAsWizardData : LoadWizardData
    {
        /// <summary>
        /// Every Load As variant passes the LOAD_AS option to the base wizard data.
        /// </summary>
        public LoadAsWizardData(DependencyObject parent, ITeamRepository repo, string workspaceItemId)
            : base(parent, repo, workspaceItemId, null, LoadRepoOption.LOAD_AS)
        {
        }

        /// <summary>
        /// Subclasses override the getter to report the name of their item; TargetPath falls back
        /// to it when RelativePath is empty.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Returns null while no load location is chosen, so callers must handle a missing target
        /// until LoadPath is set.
        /// </summary>
        public override string TargetPath
        {
            get
            {
                // E.g., for componentB's root: LocalPath + RTCFilepath, e.g., c:\temp\componentB\
                if (String.IsNullOrEmpty(LoadPath))
                {
                    return null;
                }
                // RelativePath wins when present; Name is only the fallback.
                string folder = String.IsNullOrEmpty(RelativePath) ? Name : RelativePath;
                string target = ResilientPath.Combine(LoadPath, folder);
                // Any '/' left in the combined path, e.g. from a relative path like "a/b", becomes
                // the platform separator, giving "a\b" on Windows.
                return target.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            }
            set
            {
                base.TargetPath = value;
            }
        }
    }

    /// <summary>
    /// Class that represents load wizard data during Load As operation
    /// on a Component
    /// </summary>
    public class LoadComponentAsWizardData : LoadAsWizardData
    {
        /// <summary>
        /// Source of the component id and name for this Load As.
        /// </summary>
        private ComponentWrapper componentWrapper;

        public override FilesystemClient.FoldersInComponent[] FoldersToLoad
        {
            get
            {
                // Unlike the file and folder cases no kind tag is passed; the entry points at the
                // component's root folder, captured at construction.
                FilesystemClient.FoldersInComponent rootFolder = new FilesystemClient.FoldersInComponent(this.componentWrapper.ComponentId,
                        RootFolderId, RelativePath);

                return new FilesystemClient.FoldersInComponent[] { rootFolder };
            }
            set
            {
                base.FoldersToLoad = value;
            }
        }

        public override string Name
        {
            get
            {
                // Always the component's name; the setter's value is kept in the base only.
                return componentWrapper.ComponentName;
            }
            set
            {
                base.Name = value;
            }
        }

        public override string Title
        {
            get
            {
                return SCMUILibraryResources.LOAD_REPOSITORY_FOLDER;
            }
        }

        public override string SubTitle
        {
            get
            {
                // The subtitle names the component, not the relative path.
                return String.Format(SCMUILibraryResources.SPECIFY_LOAD_COMPONENT, componentWrapper.ComponentName);
            }
        }

        private string RootFolderId { get; set; }

        public LoadComponentAsWizardData(DependencyObject parent, ITeamRepository repo, ComponentWrapper wrapper, Component component)
            : base(parent, repo, wrapper.WorkspaceId)
        {
            this.componentWrapper = wrapper;
            // The initial relative path is the component name, so by default the root is loaded
            // into a folder of that name under LoadPath.
            RelativePath = wrapper.ComponentName;
            // The root folder id is read once here; later changes to the component are not
            // reflected.
            this.RootFolderId = component.RootFolder.ItemId;
        }
    }

    /// <summary>
    /// Conflicts page
    /// </summary>
    public partial class LoadRepositoryConflictPage : Page
    {
        public readonly LoadWizardData data;

        /// <summary>
        /// Result is exposed with a private setter; only this page could set it.
        /// </summary>
        public bool Result { get; private set; }

        private List<LoadProblemView> probs;

        public LoadRepositoryConflictPage(LoadWizardData data, List<LoadProblem> problems)
        {
            this.data = data;
            InitializeComponent();
            // Each problem is wrapped and subscribed before it is shown; all start unchecked.
            this.probs = getLoadProblems(problems);

            OverWriteContent._List.ItemsSource = probs;
            OverWriteContent.OnSelectAll += OverWriteContent_OnSelectAll;
            OverWriteContent.OnDeSelectAll += OverWriteContent_OnDeSelectAll;
            // The checkbox shows the inverse of PreserveLocalChanges; the Checked and Unchecked
            // handlers below write the inverse back.
            this._OverwriteLocal.IsChecked = !data.PreserveLocalChanges;
        }

        /// <summary>
        /// Runs on every IsChecked change of any problem: Finish is enabled as soon as one checked
        /// problem is found and disabled only when none is checked.
        /// </summary>
        private void OverWriteContent_OnSelectionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            foreach (LoadProblemView prob in probs)
            {
                if (prob.IsChecked)
                {
                    _Button_Finish.IsEnabled = true;
                    return;
                }
            }
            _Button_Finish.IsEnabled = false;
        }

        /// <summary>
        /// Setting each IsChecked raises PropertyChanged, so Finish is re-evaluated for every item
        /// as it is checked.
        /// </summary>
        private void OverWriteContent_OnSelectAll(object sender, System.EventArgs e)
        {
            foreach (LoadProblemView prob in probs)
            {
                prob.IsChecked = true;
            }
            // Now refresh the content
            OverWriteContent._List.ItemsSource = null;
            OverWriteContent._List.ItemsSource = probs;
        }


        private void OverWriteContent_OnDeSelectAll(object sender, System.EventArgs e)
        {
            foreach (LoadProblemView prob in probs)
            {
                prob.IsChecked = false;
            }
            // Now refresh the content
            OverWriteContent._List.ItemsSource = null;
            OverWriteContent._List.ItemsSource = probs;
        }

        /// <summary>
        /// The view's constructor sets IsChecked before this handler is attached, so building the
        /// list raises no selection events on the page.
        /// </summary>
        private List<LoadProblemView> getLoadProblems(List<LoadProblem> problems)
        {
            List<LoadProblemView> probchecks = new List<LoadProblemView>();
            foreach (LoadProblem prob in problems)
            {
                LoadProblemView newview = new LoadProblemView(prob);
                newview.PropertyChanged += OverWriteContent_OnSelectionChanged;
                probchecks.Add(newview);
            }
            OverWriteContent._List.ItemsSource = probs;
            return probchecks;
        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs a)
        {
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        /// <summary>
        /// Collects the list positions of unchecked problems, e.g. three problems with only the
        /// second checked give [0, 2], and passes them to RemoveFolders before returning Finished.
        /// </summary>
        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            List<int> itemsToRemove = new List<int>();
            for (int i = 0; i < OverWriteContent._List.Items.Count; i++)
            {
                LoadProblemView item = (LoadProblemView)OverWriteContent._List.Items[i];
                if (!item.IsChecked)
                {
                    itemsToRemove.Add(OverWriteContent._List.Items.IndexOf(item));
                }
            }
            this.data.RemoveFolders(itemsToRemove);
            // All Valid Complete
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
        }


        private void OverwriteLocal_Checked(object sender, RoutedEventArgs e)
        {
            data.PreserveLocalChanges = false;
        }

        private void OverwriteLocal_Unchecked(object sender, RoutedEventArgs e)
        {
            data.PreserveLocalChanges = true;
        }
    }

    /// <summary>
    /// Binds a LoadProblem to a checkbox row, exposing its label and a checked state that raises
    /// PropertyChanged.
    /// </summary>
    internal class LoadProblemView : System.ComponentModel.INotifyPropertyChanged
    {
        public LoadProblem Problem { get; set; }
        private bool isChecked;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string Label
        {
            get
            {
                return Problem.Label;
            }
        }

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // The change event fires on every assignment, even when the value does not change.
                isChecked = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsChecked"));
                }
            }
        }

        public LoadProblemView(LoadProblem prob)
        {
            this.Problem = prob;
            this.IsChecked = false;
        }
    }
}
