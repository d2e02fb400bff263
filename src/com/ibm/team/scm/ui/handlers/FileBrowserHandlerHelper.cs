/*
 * Builds the parameter objects that open the repository File Browser for a component, workspace,
 * snapshot or baseline, plus the argument bundle that identifies a file selected inside it. Each
 * ShowFileInput method resolves an ITeamRepository from a repository URL and reads the client's
 * version-highlighting option. It then fills a ParmsRepositoryFileBrowser with the context item
 * ID, an optional component ID, the item type, a context type name and whether locks are shown.
 * The component path can redirect to another workspace and repository when the component's sync
 * DTO marks it as incoming or out of sync. FileBrowserArguments carries identifiers back out, and
 * areArgsValid decides whether they are enough to locate a file.
 */
using System;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.itemssources.filebrowser;

namespace com.ibm.team.scm.ui.handlers
{
    public class FileBrowserHandlerUtil
    {
        /// <summary>
        /// Builds the arguments for the File Browser editor
        /// based on the input to the File Browser and and the selectedItem
        /// in the File Browser.
        /// </summary>
        /// <param name="input">The input to the File Browser editor.</param>
        /// <param name="selectedItem">The item currently selected in the File Browser</param>
        /// <returns></returns>
        public static FileBrowserArguments CreateArgument(ParmsRepositoryFileBrowser input,
            RepositoryItemViewModel selectedItem)
        {
            FileBrowserArguments arg = new FileBrowserArguments(
            );
            // The repository URL and context come from the browser input; component, state, item
            // ID and name come from the selected item.
            arg.repositoryURL = input.repository.ConnectionInfo.RepositoryURI;
            arg.contextID = input.contextId;
            arg.componentID = selectedItem.ComponentId;
            arg.stateID = selectedItem.StateId;
            arg.fileItemID = selectedItem.ItemId;
            arg.fileName = selectedItem.Name;
            return arg;
        }

        /// <summary>
        /// Uses the component's workspace ID as the browsing context; through the other overloads
        /// this becomes a "Workspace" context with locks shown.
        /// </summary>
        public static ParmsRepositoryFileBrowser ShowFileInputFromComponent(ComponentWrapper componentWrapper)
        {
            string contextItemId = componentWrapper.WorkspaceId;
            return ShowFileInputFromComponent(componentWrapper, contextItemId, null);
        }

        public static ParmsRepositoryFileBrowser ShowFileInputFromComponent(ComponentWrapper componentWrapper,
            string contextItemId, string contextTypeId)
        {
            return ShowFileInputFromComponent(componentWrapper, contextItemId, contextTypeId, true);
        }

        public static ParmsRepositoryFileBrowser ShowFileInputFromComponent(ComponentWrapper componentWrapper,
            string contextItemId, string contextTypeId, Boolean showLocks)
        {
            string repoUrl = componentWrapper.RepositoryURL;
            string wsItemId = contextItemId;
            // Only a ComponentSyncDTO can redirect the lookup; any other describing DTO, or none,
            // keeps the caller's context and the component's own repository URL.
            if (componentWrapper.DescribingDTO != null &&
                componentWrapper.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)
            {
                var compSyncDTO =
                    (com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO) componentWrapper.DescribingDTO;
                // case 1: WS is out-of-synch with component, or case 2: incoming component,
                if (compSyncDTO.TargetAddedType || compSyncDTO.LocalRemovedType)
                {
                    wsItemId = compSyncDTO.TargetIncomingWorkspaceItemId; // If Target WS is missing or remote, need that component to launch
                    // The repository URL is swapped together with the workspace ID so the later
                    // repository lookup targets the same server as the redirected workspace.
                    repoUrl = compSyncDTO.TargetIncomingRepositoryUrl;
                }
            }

            // Resolved after any redirect, so repoUrl here may differ from
            // componentWrapper.RepositoryURL.
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
            bool highlightVersion = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;

            // Only the null case is defaulted; an empty string passes through unchanged.
            if (contextTypeId == null)
            {
                contextTypeId = "Workspace";
            }

            ParmsRepositoryFileBrowser parms = new ParmsRepositoryFileBrowser(
                repository,
                wsItemId,
                componentWrapper.ComponentId,
                RepositoryItemType.COMPONENT,
                highlightVersion,
                null,
                contextTypeId
            )
            {
                showLocks = showLocks
            };

            parms.Component = componentWrapper;


            parms.describingDTO = componentWrapper.DescribingDTO;
            return parms;
        }

        /// <summary>
        /// Opens a workspace at its top level: no component ID, a "Workspace" context and locks
        /// shown, with the wrapper's view hint passed on as the context hint.
        /// </summary>
        public static ParmsRepositoryFileBrowser ShowFileInputFromWorkspace(WorkspaceWrapper workspaceWrapper)
        {
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWrapper.RepositoryURL);
            bool highlightVersion = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;

            ParmsRepositoryFileBrowser parms =
                new ParmsRepositoryFileBrowser(repository,
                    workspaceWrapper.ItemId,
                    null, RepositoryItemType.WORKSPACE, highlightVersion, null, "Workspace")
                {
                    showLocks = true
                };
            parms.Workspace = workspaceWrapper;

            parms.describingDTO = workspaceWrapper.DescribingDTO;
            parms.ContextHint = workspaceWrapper.ViewHint;
            return parms;
        }

        /// <summary>
        /// Snapshots open under the "BaselineSet" context with locks hidden; the snapshot's
        /// workspace wrapper is attached too, but no describing DTO is set.
        /// </summary>
        public static ParmsRepositoryFileBrowser ShowFileInputFromSnapshot(SnapshotWrapper snapshotWrapper)
        {
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(snapshotWrapper.RepositoryURL);
            bool highlightVersion = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;

            ParmsRepositoryFileBrowser parms =
                new ParmsRepositoryFileBrowser(repository, snapshotWrapper.ItemId, null, RepositoryItemType.SNAPSHOT,
                    highlightVersion, null, "BaselineSet") {showLocks = false};
            parms.Snapshot = snapshotWrapper;
            parms.Workspace = snapshotWrapper.WorkspaceWrapper;

            parms.ContextHint = snapshotWrapper.ViewHint;

            return parms;
        }

        /// <summary>
        /// Baselines need both the baseline item ID and its component ID; locks are hidden and,
        /// unlike the component and workspace paths, no describing DTO is set.
        /// </summary>
        public static ParmsRepositoryFileBrowser ShowFileInputFromBaseline(BaselineWrapper baselineWrapper)
        {
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(baselineWrapper.RepositoryURL);
            bool highlightVersion = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;

            ParmsRepositoryFileBrowser parms = new ParmsRepositoryFileBrowser(
                repository,
                baselineWrapper.BaselineItemId,
                baselineWrapper.ComponentId,
                RepositoryItemType.BASELINE, highlightVersion,
                null, "Baseline")
            {
                showLocks = false,
                Baseline = baselineWrapper,
                ContextHint = baselineWrapper.ViewHint
            };
            return parms;
        }
    }

    /// <summary>
    /// Holder for the identifiers passed when a file is opened from the File Browser; every field
    /// is public and may be null.
    /// </summary>
    public class FileBrowserArguments
    {
        public String repositoryURL;
        public String contextID;

        public String componentID;
        public String stateID;
        public String fileItemID;
        public String fileName;

        /// <summary>
        /// Validates whether the arguments are valid or not.
        /// </summary>
        /// <returns>
        /// True => Arguments are valid.
        /// False => Arguments are not valid.
        /// </returns>        
        public bool areArgsValid()
        {
            // Requires a repository URL and a file item ID, plus at least one of the context,
            // component or state IDs. For example, a URL, a file ID and only a state ID is valid,
            // while a URL and file ID with all three others null is not.
            if ((repositoryURL == null) || (fileItemID == null) ||
                (contextID == null && componentID == null && stateID == null))
            {
                return false;
            }
            return true;
        }
    }
}
