using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using Stubs;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Submitting change sets for review: the handler's checks of their work items (owners, active
    /// reviews) and the wizard's second page (editor presentation of each work item, a code review
    /// presentation in it turning the page to code review, and the review's target stream).
    /// </summary>
    public partial class ScmWorkItemTests
    {
        [Fact]
        public void TheReviewWizardsSecondPageGetsTheWorkItemsEditorPresentation()
        {
            workItems.AddEditorPresentation("_pa1", "defect", "com.example.defectEditor",
                new[] { new[] { "summary", "description" } },
                new[] { new[] { "com.ibm.team.filesystem.kind.codeReview" } });
            WorkItemDTO saved = NewWorkItem("Crash");

            // What the page's code review check (checkCodeReviewInPresentation) asks per work item.
            EditorPresentationDTO editor = WorkItemClient.DefaultInstance.GetEditorPresentation(saved.ItemId, repository, new NullProgressMonitor());

            Assert.Equal("com.example.defectEditor", editor.Id);
            Assert.Equal(new[] { "summary", "description", "com.ibm.team.filesystem.kind.codeReview" },
                editor.Pages.SelectMany(p => p.Sections).SelectMany(s => s.Presentations).Select(p => p.PresentationId));
        }

        [Fact]
        public void SubmitForReviewOfAChangeSetWhoseWorkItemHasAnOwnerOpensTheWizardOnItsTargetStream()
        {
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            new ScmServices(server);
            string main = ScmClient.DefaultInstance.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string>(), null, null).Workspace.ItemId;
            WorkItemDTO saved = WorkItemClient.DefaultInstance.SaveWorkItem(projectArea, "defect", null, new[] { "summary", "owner" }, new[] { "Crash", bob }, null, null, null, null).WorkItem;
            WithAssociatedChangeSet("review", saved, (sandbox, changeSet) =>
            {
                // The change set as Pending Changes hands it to the handler.
                PCTreeItem root = new PCTreeItem(string.Empty, PCTreeItemType.RootElement, null, null);
                PendingChangesTreeBuilder.BuildTree(root, FilesystemClient.DefaultInstance.GetRefreshSyncView(sandbox, null), sandbox, PendingChangesViewMode.OUTGOING);
                System.Func<PCTreeItem, IEnumerable<PCTreeItem>> all = null;
                all = n => new[] { n }.Concat(n.Cast<PCTreeItem>().SelectMany(all));
                ChangeSetWrapper wrapper = (ChangeSetWrapper)all(root).Single(n => n.Handle is ChangeSetSyncDTO c && c.ChangeSetItemId == changeSet).Wrapper;
                string workItem = Assert.Single(wrapper.WorkItems).WorkItemItemId;

                // The handler's checks before the wizard, in order: the work item's owner is the
                // user, and it has no review yet (no code review target stream).
                var owner = WorkItemClient.DefaultInstance.GetWorkItem(workItem, repository, true, false, false, false, new NullProgressMonitor())
                    .Attributes.Single(a => a.Key == "owner").Value;
                Assert.Equal(bob, Assert.IsType<ContributorDTO>(owner).ItemId);
                Assert.Null(FilesystemWorkItemClient.DefaultInstance.getCodeReviewTargetStream(server.RepositoryUri, workItem, new NullProgressMonitor()));

                // The wizard's second page: the review's target stream is the component's outgoing
                // flow target.
                string target = ((ComponentSyncDTO)wrapper.ComponentWrapper.DescribingDTO).TargetOutgoingWorkspaceItemId;
                var stream = FilesystemClient.DefaultInstance.GetWorkspace(repository, target, new NullProgressMonitor());
                Assert.True(stream.Stream);
                Assert.Equal("Main", stream.Name);
            }, main);
        }
    }
}
