/*
 * Turns a list of change-set wrappers into accept requests, one per workspace, and wraps them in a
 * content-accept operation for the base handler to run. CreateOperation calls the static
 * CreateAccepts, which other code can also call on its own. An empty result produces no operation.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Accepts incoming change sets shown outside the Pending Changes view (web pages, search
    /// results) into the workspace each one was shown for: one accept per workspace, naming its
    /// change sets.
    /// </summary>
    public class ContentAcceptHandler : WorkspaceUpdateByAcceptHandler
    {
        /// <summary>
        /// Stored by reference, so the list as it stands when the command runs is what gets
        /// accepted.
        /// </summary>
        private readonly List<ChangeSetWrapper> changeSets;

        public ContentAcceptHandler(DependencyObject parent, List<ChangeSetWrapper> changeSets)
            : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand)
        {
            this.changeSets = changeSets;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.Accept_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<ParmsAcceptChangeSets> accepts = CreateAccepts(changeSets);
            // Null input, empty input, or change sets that all lack a workspace id give no
            // accepts, and null is returned instead of an operation.
            if (accepts.Count == 0)
            {
                return null;
            }
            // The list of detailed accepts is empty; all the work is carried by the per-workspace
            // accepts.
            return new WorkspaceUpdateByContentAcceptOperation(new List<ParmsWorkspaceAcceptDetailed>(0), accepts);
        }

        /// <summary>
        /// The accepts of the change sets grouped by their workspace (repository and workspace id),
        /// in the order the workspaces first appear; change sets without a workspace are skipped.
        /// </summary>
        public static List<ParmsAcceptChangeSets> CreateAccepts(IEnumerable<ChangeSetWrapper> changeSets)
        {
            List<ParmsAcceptChangeSets> accepts = new List<ParmsAcceptChangeSets>();
            // Maps a workspace key to the change sets gathered for it. The separate accepts list
            // keeps the order in which workspaces first appear.
            Dictionary<string, List<ParmsChangeSet>> byWorkspace = new Dictionary<string, List<ParmsChangeSet>>();
            if (changeSets == null)
            {
                return accepts;
            }
            foreach (ChangeSetWrapper wrapper in changeSets)
            {
                if (wrapper == null || string.IsNullOrEmpty(wrapper.WorkspaceId))
                {
                    continue;
                }
                // The key joins repository and workspace id, so one workspace id on two
                // repositories gives two accepts. For example, (R1,W1,A), (R2,W1,B), (R1,W1,C)
                // give two accepts: R1/W1 with A and C, and R2/W1 with B.
                string key = wrapper.RepositoryURL + "|" + wrapper.WorkspaceId;
                List<ParmsChangeSet> list;
                // The first time a workspace appears, its empty list and its accept are created
                // together, which fixes the accept's position in the result.
                if (!byWorkspace.TryGetValue(key, out list))
                {
                    list = new List<ParmsChangeSet>();
                    byWorkspace[key] = list;
                    ParmsAcceptChangeSets accept = new ParmsAcceptChangeSets();
                    accept.workspace = new ParmsWorkspace();
                    accept.workspace.repositoryUrl = wrapper.RepositoryURL;
                    accept.workspace.workspaceItemId = wrapper.WorkspaceId;
                    accepts.Add(accept);
                }
                // Duplicates are not removed, so a change-set id that appears twice is sent twice.
                ParmsChangeSet changeSet = new ParmsChangeSet();
                changeSet.repositoryUrl = wrapper.RepositoryURL;
                changeSet.changeSetItemId = wrapper.ChangeSetId;
                list.Add(changeSet);
            }
            foreach (ParmsAcceptChangeSets accept in accepts)
            {
                // The arrays are filled only after every wrapper has been read, because a
                // workspace's list can keep growing after its accept was created. The key is
                // rebuilt from the accept's own fields in the same form as above.
                accept.changeSets = byWorkspace[accept.workspace.repositoryUrl + "|" + accept.workspace.workspaceItemId].ToArray();
            }
            return accepts;
        }
    }
}
