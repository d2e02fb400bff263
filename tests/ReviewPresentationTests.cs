using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Submitting change sets for review: the wizard's second page asks for the editor presentation
    /// of each of their work items (a code review presentation in it turns the page to code review).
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
    }
}
