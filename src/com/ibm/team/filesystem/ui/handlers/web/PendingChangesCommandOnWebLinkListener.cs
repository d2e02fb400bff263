using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.events;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers.web
{

    /// <summary>
    /// The event listener for pending changes commands from FilesystemCore Eclipse plugin. The
    /// menu could be found in work item web editor, pending changes view from eclipse SDO.
    /// 
    ///    1. Receives the event of menu clicked in pending changes view. 
    ///    2. Finds the corresponding menu command necessary for pending changes.
    ///    3. Executes the corresponding command, and updates pending changes view.
    /// </summary>
    public class PendingChangesCommandOnWebLinkListener
    {
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static PendingChangesCommandOnWebLinkListener instance = null;

        /// <summary>
        /// Lock guarding the singleton instance
        /// </summary>
        private static readonly object lockInstance = new object();

        /// <summary>
        /// Executes the selected command
        /// </summary>
        private delegate void ExecuteCommand();

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static PendingChangesCommandOnWebLinkListener DefaultInstance
        {
            // The lock ensures that only one instance is built, so OnMenuItemClicked is subscribed
            // only once.
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new PendingChangesCommandOnWebLinkListener();
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        private PendingChangesCommandOnWebLinkListener()
        {
            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuClickedEvent += new EventHandler<WebBrowserMenuClickedEventArgs>(this.OnMenuItemClicked);
        }
        /// <summary>
        /// Listener to the web context menu request
        /// </summary>
        /// <param name="sender">  the object from which the event is being fired</param>
        /// <param name="args">    the event arguments </param>
        private void OnMenuItemClicked(object sender, WebBrowserMenuClickedEventArgs args)
        {
            // Only clicks on commands owned by VisualStudioPendingChangesCommands for change set
            // links are handled here.
            if (args.OwnerType != null && args.OwnerType == typeof(VisualStudioPendingChangesCommands)
                  && "com.ibm.team.scm.ChangeSet".Equals(args.LinkType))
            {
                List<ChangeSetWrapper> itemList = new List<ChangeSetWrapper>(args.Links.Length);
                string changeSetID;
                string workspaceID;
                foreach (string href in args.Links)
                {
                    WebMenuUtil.GetParametersFromURL(href, out changeSetID, out workspaceID);
                    if (changeSetID != null)
                    {
                        // Unlike the menu request listener, the workspace id is dropped and the
                        // work item list is null.
                        ChangeSetWrapper changeSetWrapper = new ChangeSetWrapper(args.RepoUrl, null, null, "", changeSetID, "", null, "", "", null, WrapperContext.EDITOR, null);
                        itemList.Add(changeSetWrapper);
                    }
                }

                // An unknown command name leaves the handler null, and nothing is run.
                CommandHandler myHandler = null;
                if (itemList.Count > 0)
                {
                    switch (args.CommandName)
                    {
                        // The case labels must match the command names exactly as they arrive in
                        // the event arguments.
                        case "Accept":
                            myHandler = new ContentAcceptHandler(args.DependencyObject, itemList);
                            break;
                        case "ReverseChangeSets":
                            myHandler = new ReverseChangeSetHandler(args.DependencyObject, args.RepoUrl, itemList.ToArray());
                            break;
                        case "EditChangeSetComment":
                            // The comment is lost when the change set is created from web context menu, probably because it's a shallow copy.
                            // Here we need to get the comments from the repo.
                            UpdateChangeSetComment(itemList, args.RepoUrl, args.Dispatcher);
                            // This line depends on UpdateChangeSetComment having already replaced
                            // the list contents with wrappers that carry comments. The blocking
                            // runner makes that update finish first when no error occurs.
                            myHandler = new EditChangeSetCommentHandler(args.DependencyObject, args.RepoUrl, itemList);
                            break;
                        case "Command_CopyURL":
                            // Only the first change set is copied, even when several links were
                            // selected.
                            myHandler = new CopyUrlTextChangeSetCommandHandler(null, itemList[0]);
                            break;
                    }

                    if (myHandler != null)
                    {
                        // The command runs on the event's dispatcher, or on the current thread's
                        // dispatcher when none is given, at Send priority.
                        ExecuteCommand myCommand = () =>
                        {
                            try
                            {
                                // Don't call myHandler.ExecuteCommand directly, [] won't be resolved
                                myHandler.ExecuteCommandExplicitly(this);
                                // Need to refresh the menu since we changed the comment
                                if (myHandler is EditChangeSetCommentHandler)
                                {
                                    // forceRefresh and Handled are set only for comment edits, and
                                    // only after the handler returned without throwing.
                                    args.forceRefresh = true;
                                    args.Handled = true;
                                }
                            }
                            catch (Exception e)
                            {
                                // Failures are only traced, so a failed command gives the user no
                                // message.
                                RTCTrace.Msg(TraceLevel.Info, "PendingChangesCommandOnWebLinkListener: Can not execute handler explicitly. " + e);
                            }
                        };
                        (args.Dispatcher ?? Dispatcher.CurrentDispatcher).BeginInvoke(DispatcherPriority.Send, myCommand);
                    }
                }
            }
        }

        /// <summary>
        /// Since the comment is lost when we create ChangeSetWrapper from menu, need to get comment from CCM
        /// </summary>
        /// <param name="wrappers"></param>
        /// <param name="repoUrl"></param>
        /// <param name="dispatcher"></param>
        private void UpdateChangeSetComment(List<ChangeSetWrapper> wrappers, string repoUrl, Dispatcher dispatcher)
        {
            // Dictionary.Add throws if two links carry the same change set id.
            Dictionary<string, ChangeSetWrapper> idToWrapperMapping = new Dictionary<string, ChangeSetWrapper>(wrappers.Count);
            foreach (ChangeSetWrapper wrapper in wrappers)
            {
                idToWrapperMapping.Add(wrapper.ChangeSetId, wrapper);
            }

            ParmsGetChangeSets parms = new ParmsGetChangeSets();
            // Only the unique ids are sent to the server, in the dictionary's key order.
            parms.changeSetItemIds = System.Linq.Enumerable.ToArray(idToWrapperMapping.Keys);
            parms.repositoryUrl = repoUrl;
            // Links, changes, folders, OSLC links and unchanged files are all excluded, so the
            // fetch returns little more than the comments.
            parms.includeLinked = false;
            parms.settings = new ParmsResolveChangeSet()
            {
                includeChanges = false,
                includeFoldersInChangeLists = false,
                includeOslcLinks = false,
                includeUnchangedFiles = false
            };
            // IsBlocking is set so the caller reads the updated list only after this fetch has
            // completed.
            new OperationRunner<ParmsGetChangeSets, ChangeSetSyncDTO[]>(new VsStatusbarProgressViewer(dispatcher, FilesystemUIResources.FetchingChangeSets))
            {
                IsBlocking = true
            }.Run(new OperationRunner<ParmsGetChangeSets, ChangeSetSyncDTO[]>.RunWithProgress(delegate(ParmsGetChangeSets input, IProgressMonitor monitor)
            {
                // Of the 10 work units, 8 go to the fetch through the sub-monitor; Done closes the
                // rest even when the fetch throws.
                monitor.BeginWork(FilesystemUIResources.FetchingChangeSets, 10);
                try
                {
                    return com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetChangeSetDTOs(parms, new SubProgressMonitor(monitor, 8));
                }
                finally
                {
                    monitor.Done();
                }
            }), parms, new OperationRunner<ParmsGetChangeSets, ChangeSetSyncDTO[]>.RunCompleted(delegate(ParmsGetChangeSets input, ChangeSetSyncDTO[] result, bool isCancelled, Exception error)
            {
                if (error != null)
                {
                    // On error the wrappers are left unchanged and still have empty comments.
                    ExceptionHandler.HandleException(null, FilesystemUIResources.ChangeSets, error);
                }
                else
                {
                    foreach (ChangeSetSyncDTO cs in result)
                    {
                        // Change sets returned by the server that were not requested are ignored.
                        if (idToWrapperMapping.ContainsKey(cs.ChangeSetItemId))
                        {
                            ChangeSetWrapper newWrapper = new ChangeSetWrapper(repoUrl, null, null, "", cs.ChangeSetItemId, cs.ChangeSetComment, null, "", "", null, WrapperContext.EDITOR, null);
                            idToWrapperMapping[cs.ChangeSetItemId] = newWrapper;
                        }
                    }

                    // The list is rebuilt from the dictionary, so ids the server did not return
                    // keep their original wrappers with empty comments.
                    wrappers.Clear();
                    foreach (ChangeSetWrapper wrapper in idToWrapperMapping.Values)
                    {
                        wrappers.Add(wrapper);
                    }
                }
            }));
        }
    }
}
