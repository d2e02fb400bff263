/*
 * Keeps change set rows in the history view in step with change set events from the shared SCM
 * event mediator. The constructor subscribes to the refresh and discard events. Both handlers
 * first pick the displayed items whose change set ID appears in the event, and they do so only
 * when the list page is active with a change set result input. Discarded items go straight to the
 * view. Refreshed items are fetched again in the background by RunUpdate, which pairs each change
 * set with its creator, and UpdateComplete then writes each result back into its item by position.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.view
{
    /// <summary>
    ///    Handles refreshing changesets that have been changed
    /// </summary>
    public class ChangeSetRefreshHandler
    {
        private readonly HistoryView view;
        private static IDictionary<String, ScmOslcLink[]> oslcLinkMap;

        /// <param name="view"> the view </param>
        public ChangeSetRefreshHandler(HistoryView view)
        {
            this.view = view;
            // Because the subscription is made here, each constructed handler receives every later
            // refresh and discard event raised through the default mediator instance.
            ScmEventMediator.DefaultInstance.ChangeSetsRefreshed += HandleChangeSetsRefreshEvent;
            ScmEventMediator.DefaultInstance.ChangeSetsDiscarded += HandleChangeSetsDiscardEvent;
        }

        private void HandleChangeSetsRefreshEvent(object sender, ChangeSetOperationEventArgs refreshedChangeSets)
        {
            List<HistoryViewItem> itemsToUpdate = GetItemsToUpdate(refreshedChangeSets);
            if (itemsToUpdate.Count > 0)
            {
                // RunUpdate runs as the operation with itemsToUpdate as its input, and
                // UpdateComplete receives that same list together with the fetched details, the
                // cancel flag and any error.
                var runner = new OperationRunner<List<HistoryViewItem>, List<ScmChangeSetWithDetails>>(null);
                runner.Run(new OperationRunner<List<HistoryViewItem>, List<ScmChangeSetWithDetails>>.RunWithProgress(RunUpdate),
                    itemsToUpdate,
                    new OperationRunner<List<HistoryViewItem>, List<ScmChangeSetWithDetails>>.RunCompleted(UpdateComplete));
            }
        }

        private void HandleChangeSetsDiscardEvent(object sender, ChangeSetOperationEventArgs discardedChangeSets)
        {
            List<HistoryViewItem> itemsToUpdate = GetItemsToUpdate(discardedChangeSets);
            if (itemsToUpdate.Count > 0)
            {
                // Discards need no server round trip, so the matching items are handed to the view
                // at once inside the event handler.
                view.DiscardItems(itemsToUpdate);
            }
        }

        /// <summary>
        /// Returns an empty list, never null, when the list page is not active, the input is not a
        /// change set result, the event carries no IDs or no displayed change set matches; both
        /// handlers use Count to decide whether to act.
        /// </summary>
        private List<HistoryViewItem> GetItemsToUpdate(ChangeSetOperationEventArgs refreshedChangeSets)
        {
            List<HistoryViewItem> itemsToUpdate = new List<HistoryViewItem>();

            // cant refresh change sets if they are not active
            if (view.GetActiveViewPageId() == "com.ibm.team.scm.ui.historyview.list" &&
               view.GetCurrentInput() is ChangeSetResultInput)
            {
                List<String> refreshedIds = refreshedChangeSets.ChangeSetIdList;
                if (refreshedIds != null && refreshedIds.Count != 0)
                {
                    foreach (HistoryViewItem item in view.GetAllItems())
                    {
                        if (item.Wrapper is ChangeSetWrapper)
                        {
                            ChangeSetWrapper changeSetWrapper = item.Wrapper as ChangeSetWrapper;
                            // Matching is by exact change set ID string, and each item is visited
                            // once, so an ID repeated in the event still adds its item only once.
                            if (refreshedIds.Contains(changeSetWrapper.ChangeSetId))
                            {
                                itemsToUpdate.Add(item);
                            }
                        }
                    }
                }
            }

            return itemsToUpdate;
        }

        private static List<ScmChangeSetWithDetails> RunUpdate(List<HistoryViewItem> itemsToUpdate, IProgressMonitor monitor)
        {
            // The 100 work units are split into 40 for fetching change sets and 40 for fetching
            // creators, with 20 reported in the finally block so the monitor completes even when a
            // fetch throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Empty, 100);
            try
            {
                // get change sets
                String[] changeSetIds = new String[itemsToUpdate.Count];
                int index = 0;
                ITeamRepository repo = null;
                foreach (HistoryViewItem item in itemsToUpdate)
                {
                    if (item.Wrapper is ChangeSetWrapper)
                    {
                        ChangeSetWrapper wrapper = item.Wrapper as ChangeSetWrapper;
                        if (repo == null)
                        {
                            // The repository is resolved from the first item only, and every ID is
                            // then requested from that one repository.
                            repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                        }
                        // Every item from GetItemsToUpdate holds a ChangeSetWrapper, so every slot
                        // of the array is filled in item order.
                        changeSetIds[index++] = wrapper.ChangeSetId;
                    }
                }

                ScmChangeSetList change_sets = ScmClient.DefaultInstance.GetChangeSets(repo, changeSetIds, true,
                                                        new SubProgressMonitor(monitor, 40));

                // get creators
                List<String> creatorIds = new List<String>();
                // Author IDs are collected without duplicates so each contributor is requested
                // once; for example, three change sets by two authors give a two-entry list.
                foreach (ScmChangeSet change_set in change_sets.ChangeSets)
                {
                    if (!creatorIds.Contains(change_set.AuthorId))
                    {
                        creatorIds.Add(change_set.AuthorId);
                    }
                }
                ScmContributorList creators = ScmClient.DefaultInstance.GetUserDetails(repo, creatorIds, new SubProgressMonitor(monitor, 40));
                Dictionary<String, ScmContributor> creatorMap = new Dictionary<String, ScmContributor>();
                foreach (ScmContributor creator in creators.Contributors)
                {
                    // Keyed by contributor item ID so the loop below can look up each change set's
                    // author; if an ID repeats, the last contributor wins.
                    creatorMap[creator.ItemId] = creator;
                }

                List<ScmChangeSetWithDetails> result = new List<ScmChangeSetWithDetails>();
                foreach (ScmChangeSet change_set in change_sets.ChangeSets)
                {
                    var wrapper = new ScmChangeSetWithDetails();
                    wrapper.ScmChangeSet = change_set;
                    // The creator stays null when the change set has no author ID or the server
                    // returned no matching contributor.
                    wrapper.Creator = change_set.AuthorId != null && creatorMap.ContainsKey(change_set.AuthorId) ? creatorMap[change_set.AuthorId] : null;
                    result.Add(wrapper);
                }
                return result;
            }
            finally
            {
                monitor.Worked(20);
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs when the background fetch ends and pairs result[i] with itemsToUpdate[i] by
        /// position, matching the order in which RunUpdate requested the IDs.
        /// </summary>
        private static void UpdateComplete(List<HistoryViewItem> itemsToUpdate, List<ScmChangeSetWithDetails> result,
                                          bool isCanceled, Exception error)
        {
            try
            {
                if (isCanceled)
                {
                    // A cancelled fetch leaves the items unchanged and logs nothing.
                    return;
                }
                if (error != null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Problem while computing change sets to refresh");
                    RTCTrace.Exception(error);
                    return;
                }
                for (int i = 0; i < itemsToUpdate.Count; i++)
                {
                    HistoryViewItem item = itemsToUpdate[i];
                    if (item.Wrapper is ChangeSetWrapper)
                    {
                        ChangeSetWrapper wrapper = item.Wrapper as ChangeSetWrapper;
                        if (result[i] != null)
                        {
                            // An item whose result slot is null keeps its old content.
                            ChangeSetResultInput.UpdateItem(item, result[i], wrapper.ComponentWrapper);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception while updating items is traced, not rethrown, so it ends the
                // remaining updates without reaching the runner.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Problem while computing change sets to refresh");
                RTCTrace.Exception(exc);
            }
        }
    }
}
