/*
 * Removes a work item from a change set through the daemon, links it again, and checks what Locate
 * Change Sets finds on the repository server after each step. WithAssociatedChangeSet first links
 * the work item to a freshly checked-in change set. The test then removes and re-adds the link.
 * LocateChangeSets runs the same search the explorer uses after each step.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.searchdata;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.rest.dto;
using Xunit;

namespace Client.Tests
{
    // A work item taken off a change set and linked to it again (RemoveWorkItemsOperation and
    // AddWorkItemsOperation through the stand-in daemon), as Locate Change Sets
    // (WorkItemChangeSetsData) then finds it on the repository server.
    public partial class ScmWorkItemTests
    {
        /// <summary>
        /// Builds the change-set search for this one work item, runs Compute and returns its rows;
        /// it is called again after each change so the server is queried anew.
        /// </summary>
        private IEnumerable<ISearchResultObject> LocateChangeSets(WorkItemDTO workItem)
        {
            var data = new WorkItemChangeSetsData("ChangeSet", new[] { new WorkItemWrapper(server.RepositoryUri, workItem.ItemId, workItem.Id) }, repository);
            data.Compute(new NullProgressMonitor());
            return data.SearchEntries;
        }

        [Fact]
        public void AWorkItemRemovedFromAChangeSetIsNotLocatedAndLinkedAgainIsLocatedOnce()
        {
            WorkItemDTO saved = NewWorkItem("Crash");
            WithAssociatedChangeSet("relink", saved, (sandbox, changeSet) =>
            {
                // The work item to remove is named by its item id, the same way the change set
                // reports its links.
                var linked = new List<WorkItemDataInChangeset> { new WorkItemDataInChangeset { WorkItemItemId = saved.ItemId } };
                // "_wsrelink" is "_ws" plus the name "relink", the workspace
                // WithAssociatedChangeSet loads for this test.
                Assert.True(new RemoveWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(server.RepositoryUri, "_wsrelink", changeSet, linked) }).Run(new NullProgressMonitor()));
                // Once the link is removed, the server no longer finds any change set for the work
                // item.
                Assert.Empty(LocateChangeSets(saved));

                Assert.True(new AddWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(server.RepositoryUri, "_wsrelink", changeSet, null) },
                    new List<WorkItemSummary> { new WorkItemSummary { ItemId = saved.ItemId, Id = saved.Id } }).Run(new NullProgressMonitor()));
                // The same link is added a second time on purpose.
                Assert.True(new AddWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(server.RepositoryUri, "_wsrelink", changeSet, null) },
                    new List<WorkItemSummary> { new WorkItemSummary { ItemId = saved.ItemId, Id = saved.Id } }).Run(new NullProgressMonitor()));
                // Single fails on two rows, so the repeated add must not produce a second link or
                // a duplicate result.
                Assert.Equal(changeSet, Assert.IsType<ChangesetViewObject>(Assert.Single(LocateChangeSets(saved))).ChangeSetID);
            });
        }
    }
}
