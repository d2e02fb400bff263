/*
 * Supplies the folder-specific parts of Load As. The title, repository URL, workspace and
 * component ids come from the selected FolderWrapper, FolderId serves as the item id, and the
 * wizard is LoadFolderAsWizardData.
 */
using com.ibm.team.filesystem.common.wrappers;
using System.Windows;

using com.ibm.team.repository.common;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;

using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.client;



using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.process.ui.authentication;

using com.ibm.team.repository.client;




namespace com.ibm.team.scm.ui.repositorybrowsermenu.handlers
{
    class LoadFolderAsHandler : LoadAsHandler
    {
        /// <summary>
        /// The selected folder. Each override reads it, so a null wrapper would fail when the
        /// command runs.
        /// </summary>
        private readonly FolderWrapper folderWrapper;

        public LoadFolderAsHandler(JazzSccProvider sccProviderPkg, FolderWrapper folderWrapper, DependencyObject parent)
            : base(sccProviderPkg, parent)
        {
            this.folderWrapper = folderWrapper;
        }

        override protected string Title
        {
            get
            {
                return ScmUILibraryCommonMessages.LoadFolderAs;
            }
        }

        override protected string RepositoryURL
        {
            get
            {
                return folderWrapper.RepositoryURL;
            }
        }
        override protected string WorkspaceId
        {
            get
            {
                return folderWrapper.WorkspaceId;
            }
        }
        override protected string ComponentId
        {
            get
            {
                return folderWrapper.ComponentId;
            }
        }
        override protected string ItemId
        {
            get
            {
                // The folder's id is the item the base handler looks up in the workspace.
                return folderWrapper.FolderId;
            }
        }

        override protected LoadAsWizardData GetWizardData(ITeamRepository repository, ScmVersionable versionable)
        {
            // Passes the folder wrapper along with the fetched versionable, so the wizard gets
            // both the selected item and its repository version.
            return new LoadFolderAsWizardData(parent, repository, folderWrapper, versionable);
        }
    }
}
