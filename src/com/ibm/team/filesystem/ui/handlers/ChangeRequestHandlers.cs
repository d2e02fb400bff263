/*
 * Handles change request links selected in a Pending Changes control. ChangeRequestSelection
 * reduces the selection to nodes whose handle is an ScmOslcLink with a non-empty TargetUri, and
 * both handlers work only on that filtered list. OpenChangeRequest opens each link's target in the
 * default browser. RemoveChangeRequest groups the links under the change set found for each node
 * and builds one RemoveChangeRequestOperation for a single repository.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// The change request links (OSLC links of a change set) selected in the Pending Changes
    /// view: nodes whose handle is the link, under their change set.
    /// </summary>
    internal static class ChangeRequestSelection
    {
        public static List<PCTreeItem> Links(AbstractPendingChangesControl control)
        {
            // A null control yields an empty list. Otherwise the selection is copied into a List
            // so that FindAll can be applied.
            List<PCTreeItem> items = control == null ? new List<PCTreeItem>() : new List<PCTreeItem>(control.GetSelectedItems());
            // Links with a null or empty target are left out, so they can be neither opened nor
            // removed.
            return items.FindAll(item => item.Handle is ScmOslcLink && !string.IsNullOrEmpty(((ScmOslcLink)item.Handle).TargetUri));
        }
    }

    /// <summary>Opens the selected change requests in the web browser.</summary>
    public class OpenChangeRequest : CommandHandler
    {
        private readonly AbstractPendingChangesControl control;

        public OpenChangeRequest(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenChangeRequestCommand)
        {
            this.control = control;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.OpenChangeRequest_Menu; }
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = ActionTitle;
            item.Command = Command;
            item.CommandBindings.Add(Binding);
            item.MenuGroup = MenuGroup.OPEN;
            return item;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command is enabled as soon as any selected node is a link with a target.
            return ChangeRequestSelection.Links(control).Count > 0;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // There is one browser call per selected link, in selection order.
            foreach (PCTreeItem item in ChangeRequestSelection.Links(control))
            {
                BrowserUtil.OpenInDefaultBrowser(((ScmOslcLink)item.Handle).TargetUri);
            }
        }
    }

    /// <summary>Removes the selected change request links from their change sets.</summary>
    public class RemoveChangeRequest : AbstractPendingChangesHandler
    {
        public RemoveChangeRequest(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RemoveChangeRequestCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.RemoveChangeRequest_Menu; }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command is enabled only if at least one link node has a ChangeSetSyncDTO found
            // by FindHandleOfType, because links without one are skipped when the operation is
            // built.
            return ChangeRequestSelection.Links(PCControl).Exists(item => item.FindHandleOfType<ChangeSetSyncDTO>() != null);
        }

        /// <summary>One operation per repository: each change set given with the links to drop from it.</summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The first link that has a change set fixes the repository. Links of any other
            // repository are skipped. For example, with L1 in A, L2 in B and L3 in A, the
            // operation removes L1 and L3 from repository A and drops L2.
            string repositoryUrl = null;
            Dictionary<string, ScmChangeSet> changeSets = new Dictionary<string, ScmChangeSet>();
            List<ScmOslcLink> links = new List<ScmOslcLink>();
            foreach (PCTreeItem item in ChangeRequestSelection.Links(PCControl))
            {
                ChangeSetSyncDTO changeSet = item.FindHandleOfType<ChangeSetSyncDTO>();
                if (changeSet == null || (repositoryUrl != null && repositoryUrl != changeSet.RepositoryUrl))
                {
                    continue;
                }
                repositoryUrl = changeSet.RepositoryUrl;
                ScmOslcLink link = (ScmOslcLink)item.Handle;
                ScmChangeSet scmChangeSet;
                // Change sets are keyed by item id, so two links of the same change set end up in
                // one ScmChangeSet carrying both links.
                if (!changeSets.TryGetValue(changeSet.ChangeSetItemId, out scmChangeSet))
                {
                    scmChangeSet = new ScmChangeSet();
                    scmChangeSet.ItemId = changeSet.ChangeSetItemId;
                    scmChangeSet.OslcLinks = new ScmOslcLink[0];
                    changeSets.Add(changeSet.ChangeSetItemId, scmChangeSet);
                }
                // The link array is rebuilt on every add because OslcLinks is an array, which
                // starts empty for each new entry.
                List<ScmOslcLink> own = new List<ScmOslcLink>(scmChangeSet.OslcLinks);
                own.Add(link);
                scmChangeSet.OslcLinks = own.ToArray();
                links.Add(link);
            }
            // The list stays empty only when no link had a change set, and then no operation is
            // created.
            if (links.Count == 0)
            {
                return null;
            }
            ScmChangeSetList list = new ScmChangeSetList();
            list.ChangeSets = new List<ScmChangeSet>(changeSets.Values).ToArray();
            // The operation receives both the per-change-set grouping and the flat list of every
            // link, along with the repository and the title.
            return new RemoveChangeRequestOperation(ParentControl, list, links, repositoryUrl, ActionTitle);
        }
    }
}
