/*
 * Supplies the file-specific parts of Load As. The title, repository URL, workspace and component
 * ids come from the selected FileItemWrapper, FileItemId serves as the item id, and the wizard is
 * LoadFileAsWizardData. Symbolic links reach this handler after conversion to a file item wrapper.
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
    class LoadFileAsHandler : LoadAsHandler
    {
        /// <summary>
        /// The selected file. Every override reads from it, so a null wrapper would fail once the
        /// command runs.
        /// </summary>
        private readonly FileItemWrapper fileItemWrapper;

        public LoadFileAsHandler(JazzSccProvider sccProviderPkg, FileItemWrapper fileItemWrapper, DependencyObject parent)
            : base (sccProviderPkg, parent)
        {
            this.fileItemWrapper = fileItemWrapper;
        }

        override protected string Title
        {
            get
            {
                return ScmUILibraryCommonMessages.LoadFileAs;
            }
        }

        override protected string RepositoryURL
        {
            get
            {
                return fileItemWrapper.RepositoryURL;
            }
        }
        override protected string WorkspaceId
        {
            get
            {
                return fileItemWrapper.WorkspaceId;
            }
        }
        override protected string ComponentId
        {
            get
            {
                return fileItemWrapper.ComponentId;
            }
        }
        override protected string ItemId
        {
            get
            {
                // The file's own id is the item the base handler fetches as the versionable.
                return fileItemWrapper.FileItemId;
            }
        }

        override protected LoadAsWizardData GetWizardData(ITeamRepository repository, ScmVersionable versionable)
        {
            // Passes the browser wrapper along with the fetched versionable, so the wizard gets
            // both the selected item and its repository version.
            return new LoadFileAsWizardData(parent, repository, fileItemWrapper, versionable);
        }
    }
}
