/*
 * Handles work item links dropped onto a change set in the pending changes view. Each dropped line
 * must be a work item URL on the change set's repository, and its numeric id is taken from it.
 * Work items that are not yet associated are fetched behind a blocking, cancellable progress
 * dialog. The constructor hooks the static drop handler to the mediator's default instance, so
 * constructing the class is what enables drops. The first runner delegate fetches the work items,
 * and the completion delegate then posts either the error dialog or the association onto the
 * dispatcher of the control that raised the drop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using System.Windows;
using System.Windows.Threading;


using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;

using workitemswrappers = com.ibm.team.workitem.common.wrapper;
using utils = com.ibm.team.workitem.ui.utils;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.ui.events;

namespace com.ibm.team.scm.workitem.handlers
{
    public class ChangeSetWorkItemEventHandler
    {
        public ChangeSetWorkItemEventHandler()
        {
            // Every construction adds another subscription of the same static method to the shared
            // mediator, and nothing here removes it, so each instance makes every drop run once
            // more.
            ChangeSetWorkItemEventMediator.DefaultInstance.PCExternalDropToChangesetEvent += PCExternalDropToChangesetEvent;
        }

         private static void PCExternalDropToChangesetEvent(object sender, PCExternalDropToChangesetArgs args)
         {
             // This is null when the sender is not a WPF DependencyObject, and the completion
             // delegate then has no dispatcher, so it shows neither the error nor the result.
             DependencyObject uiParent = sender as DependencyObject;
             OperationRunner<object, workitemswrappers::WorkItemWrapper[]> runner =
                 new OperationRunner<object, workitemswrappers::WorkItemWrapper[]>(new ProgressMonitorDialog(uiParent, ScmWorkItemLibraryResources.FetchWorkItemDetails));
             runner.IsBlocking = true;
             runner.CanCancel = true;
             runner.Run(
                 ( nullObj, monitor ) =>
                 {
                     try
                     {
                         monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                                 ScmWorkItemLibraryResources.FetchWorkitemDetailsInProgress,
                                                                 100);
                         // Only the Unicode text format is read, so a drop carrying only other
                         // formats yields null and fails with the clipboard read error.
                         object obj = args.dataObj.GetData(System.Windows.DataFormats.UnicodeText);
                         if (obj == null) { throw new Exception(ScmWorkItemLibraryResources.ClipBoardReadError); }
                         string clipBoardText = obj as string;
                         if (clipBoardText == null) { throw new Exception(ScmWorkItemLibraryResources.ClipBoardReadError); }
                         // One URL per line, and blank lines are dropped: with a Windows newline,
                         // "a\r\n\r\nb" gives two entries.
                         string[] workItemUris = clipBoardText.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                         List<workitemswrappers::WorkItemWrapper> wrapperWorkItems = new List<workitemswrappers::WorkItemWrapper>();

                         for (int i = 0; i < workItemUris.Length; i++)
                         {
                             string uri = workItemUris[i];
                             WorkItemURLType type;
                             // One line that fails validation or parsing throws, which ends the
                             // loop, so no array is returned for the drop.
                             if (!ValidateWorkItemURI(uri, new ValidateParms() { repoURL = args.repoURL }, out type))
                             {
                                 throw new Exception(ScmWorkItemLibraryResources.ScmWorkItemRepoURIMismatch);
                             }
                             string workItemId;
                             if (!ParseWorkItemURI(uri, out workItemId) || string.IsNullOrEmpty(workItemId))
                             {
                                 throw new Exception(ScmWorkItemLibraryResources.InvalidWorkItemURI);
                             }
                             
                             // Only ids already associated with the change set are skipped, so the
                             // same URL listed twice is fetched and added twice.
                             if (!args.associatedWorkItemIds.Contains(workItemId))
                             {
                                 // Each fetched item reports 30 units and hands 70 to its
                                 // sub-monitor, out of the 100 units begun above.
                                 monitor.Worked(30);
                                 var workItemWrapper = utils::WorkItemWrapperUtil.GetWorkItemWrapperById(
                                            TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(args.repoURL), workItemId,
                                            new SubProgressMonitor(monitor, 70));
                                 if (workItemWrapper == null) { throw new Exception(ScmWorkItemLibraryResources.ErrorFetchingWorkItem); }
                                 wrapperWorkItems.Add(workItemWrapper);
                             }
                         }
                         
                         // Null wrappers were already rejected in the loop, so this filter copies
                         // the list unchanged into the array passed to the completion delegate.
                         var filterResult =
                                 from w in wrapperWorkItems
                                 where w != null
                                 select w;

                         workitemswrappers::WorkItemWrapper[] filteredWorkItems = new workitemswrappers::WorkItemWrapper[filterResult.Count()];
                         int j = 0;
                         foreach (workitemswrappers::WorkItemWrapper wrapper in from workItemWrapper in wrapperWorkItems
                                                                                where workItemWrapper != null
                                                                                select workItemWrapper)
                         {
                             filteredWorkItems[j] = wrapper;
                             j++;
                         }

                         return filteredWorkItems;
                     }
                     finally
                     {
                         monitor.Done();
                     }
                 },
                 null,
                 (nullObj, wrappers, isCancelled, e) =>
                 {
                     // A cancelled run neither reports an error nor associates anything.
                     if (isCancelled) { return; }
                     if (e != null)
                     {
                         Dispatcher dispatcher = uiParent != null ? uiParent.Dispatcher : null;
                         if (dispatcher != null)
                         {
                             // BeginInvoke queues the error dialog on the dispatcher that owns the
                             // sender and returns without waiting for it.
                             dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                             {
                                ExceptionHandler.HandleException(ScmWorkItemLibraryResources.AssociatedWorkItems_Dialog_Title,
                                                        ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                             }));
                         }
                         return;
                     }

                     Dispatcher dispatcherForUI = uiParent != null ? uiParent.Dispatcher : null;
                     if (dispatcherForUI != null)
                     {
                         dispatcherForUI.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                         {
                             // The association runs on the UI dispatcher and uses the repository,
                             // workspace and change set carried by the drop args. An empty array
                             // is passed on as well when every id was already associated.
                             AssociateRemoveWorkItemUtility.AssociateWorkItemsWithProgress(args.repoURL,
                                args.workspaceId, args.changeSetId,
                                                wrappers);
                         }));
                    }
                 });
            
        }

        static private string WORKITEMTYPE = "com.ibm.team.workitem.WorkItem";
        static private string WORKITEMACTION = "com.ibm.team.workitem.viewWorkItem";
        private static bool ValidateWorkItemURI(string uri, ValidateParms parms, out WorkItemURLType type)
        {
            // The out value is BROWSER whichever URL form matched.
            type = WorkItemURLType.BROWSER;
            if (string.IsNullOrEmpty(uri)) { return false; }
            return (uri.StartsWith(parms.repoURL) &&
                (ValidateBrowserURI(uri) || ValidateWorkItemTypeURI(uri)));
        }

        private static bool ValidateWorkItemTypeURI(string uri)
        {
            if (string.IsNullOrEmpty(uri)) { return false; }
            if (uri.Contains(WORKITEMTYPE))
            {
                return true;
            }
            return false;
        }

        private static bool ValidateBrowserURI(string uri)
        {
            if (string.IsNullOrEmpty(uri)) { return false; }
            if (uri.Contains(WORKITEMACTION))
            {
                return true;
            }
            return false;
        }

        private static bool ParseWorkItemURI(string uri, out string workItemId)
        {
            // The browser form is tried first, and if it fails the item-type parse runs on the
            // same URL and overwrites workItemId.
            if (ParseBrowserURI(uri, out workItemId)) { return true; }
            if (ParseWorkItemTypeURI(uri, out workItemId)) { return true; }
            return false;
        }

        private static bool ParseBrowserURI(string uri, out string workItemId)
        {
            workItemId = string.Empty;
            string[] params1 = uri.Split(new char[] { '&' });
            foreach (string param in params1)
            {
                // The first &-separated piece that starts with id and has exactly one '=' decides
                // the result: "...viewWorkItem&id=123" gives 123, while "id=1=2" is skipped.
                if (param.StartsWith("id"))
                {
                    string[] idParam = param.Split(new char[] { '=' });
                    if (idParam != null && idParam.Length == 2)
                    {
                        workItemId = idParam[1];
                        return CheckWorkItemId(workItemId);
                    }
                }
            }
            return false;
        }

        private static bool ParseWorkItemTypeURI(string uri, out string workItemId)
        {
            workItemId = string.Empty;
            // The id is the last '/' segment: ".../com.ibm.team.workitem.WorkItem/456" gives 456.
            // A trailing slash leaves an empty segment, which fails the digit check.
            string[] params1 = uri.Split(new char[] { '/' });
            if (params1 != null && params1.Length > 0)
            {
                workItemId = params1[params1.Length - 1];
                return CheckWorkItemId(workItemId);
            }
            return false;
        }

        private static bool CheckWorkItemId(string workItemId)
        {
            // Only non-empty strings made entirely of char.IsDigit characters pass, and those
            // include non-ASCII decimal digits, so signs, spaces or trailing query text make it
            // fail.
            if (string.IsNullOrEmpty(workItemId)) { return false; }
            foreach (char c in workItemId)
            {
                if (!char.IsDigit(c)) { return false; }
            }
            return true;
        }
    }

    /// <summary>
    /// Carries the change set's repository URL into the validation, which uses it as the required
    /// URL prefix.
    /// </summary>
    internal class ValidateParms
    {
        public string repoURL;
    }
}
