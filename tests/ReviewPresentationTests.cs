using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.workitem.operations;
using Stubs;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Submitting change sets for review: the handler's checks of their work items (owners, active
    /// reviews) and the wizard's second page (editor presentation of each work item, a code review
    /// presentation in it turning the page to code review, and the review's target stream) and the
    /// submission itself.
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
        public void SubmitForReviewOfAChangeSetWhoseWorkItemHasAnOwnerRunsOnTheWizardsTargetStreamAndASecondIsStoppedByIt()
        {
            workItems.AddEditorPresentation("_pa1", "defect", "com.example.defectEditor", new[] { new[] { "com.ibm.team.filesystem.kind.codeReview" } });
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            new ScmServices(server);
            string main = ScmClient.DefaultInstance.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string>(), null, null).Workspace.ItemId;
            WorkItemDTO saved = WorkItemClient.DefaultInstance.SaveWorkItem(projectArea, "defect", null, new[] { "summary", "owner" }, new[] { "Crash", bob }, null, null, null, null).WorkItem;
            WithAssociatedChangeSet("review", saved, (sandbox, changeSet) =>
            {
                // The change set as Pending Changes hands it to the handler.
                System.Func<IEnumerable<PCTreeItem>> view = () => FilesystemTests.NextView(sandbox).Where(n => n.Handle is ChangeSetSyncDTO c && c.ChangeSetItemId == changeSet);
                ChangeSetWrapper wrapper = (ChangeSetWrapper)view().Single().Wrapper;
                string workItem = Assert.Single(wrapper.WorkItems).WorkItemItemId;
                System.Func<object> owner = () => WorkItemClient.DefaultInstance.GetWorkItem(workItem, repository, true, false, false, false, new NullProgressMonitor())
                    .Attributes.Single(a => a.Key == "owner").Value;
                System.Func<ScmWorkspace> reviewStream = () => FilesystemWorkItemClient.DefaultInstance.getCodeReviewTargetStream(server.RepositoryUri, workItem, new NullProgressMonitor());

                // The handler's checks before the wizard, in order: the work item's owner is the
                // user, and it has no review yet (no code review target stream).
                Assert.Equal(bob, Assert.IsType<ContributorDTO>(owner()).ItemId);
                Assert.Null(reviewStream());

                // The wizard's second page, in order: the owners again, the code review
                // presentation (the page asks for a target stream), the component's outgoing flow
                // target (a stream: the default target) and the work item's review stream (none).
                Assert.Equal(bob, Assert.IsType<ContributorDTO>(owner()).ItemId);
                Assert.Contains(WorkItemClient.DefaultInstance.GetEditorPresentation(workItem, repository, new NullProgressMonitor()).Pages
                    .SelectMany(p => p.Sections).SelectMany(s => s.Presentations), p => p.PresentationId == "com.ibm.team.filesystem.kind.codeReview");
                string target = ((ComponentSyncDTO)wrapper.ComponentWrapper.DescribingDTO).TargetOutgoingWorkspaceItemId;
                var stream = FilesystemClient.DefaultInstance.GetWorkspace(repository, target, new NullProgressMonitor());
                Assert.True(stream.Stream);
                Assert.Equal("Main", stream.Name);
                Assert.Null(reviewStream());

                // Finish (a reviewer, a comment, suspend ticked) and the operation the handler runs.
                var submit = new SubmitChangeSetForReviewOperation(wrapper.RepositoryURL, wrapper.WorkspaceId, new[] { changeSet }, new HashSet<string> { workItem },
                    "Please review", true, new[] { bob }, "Review", false, 0, stream.ItemId, false);
                Assert.True(submit.Run(new NullProgressMonitor()));
                Assert.Equal(0, submit.Result.WorkItemResult.NumberOfUnreachableWorkItems);
                Assert.Equal(PCTreeItemType.Suspended, view().Single().Type);

                // A second Submit for review: the owner check passes, and the work item's active
                // review (on Main) stops it.
                Assert.Equal(bob, Assert.IsType<ContributorDTO>(owner()).ItemId);
                ScmWorkspace active = reviewStream();
                Assert.Equal(main, active.ItemId);
                Assert.Equal("Main", active.Name);
            }, main);
        }
    }
}
