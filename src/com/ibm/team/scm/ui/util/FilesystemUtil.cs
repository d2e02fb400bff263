/*
 * Static helpers that run sandbox operations (ignore rules, locks, check-in, deliver, accept,
 * undo, compare and change-set comments) behind progress UI and send the results to dialogs. Most
 * public methods ending in WithProgress, and several others, follow one pattern: build a
 * ProgressMonitorDialog, give an OperationRunner a work lambda that calls
 * FilesystemClient.DefaultInstance through SubProgressMonitor slices, and pass a completion lambda
 * that returns quietly on cancel and sends errors to ExceptionHandler or MessageDialog. Some
 * completion lambdas ask the user a question and then start the same operation again with a
 * changed flag or dilemma handler, so one user action can run two operations in a row. The helpers
 * that take an IProgressMonitor are meant to be composed inside those work lambdas, and most of
 * them close their monitor with Done in a finally block.
 */
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using core = com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Has no fields and keeps no state between calls. Data passes from a caller to a work lambda,
    /// and from the work lambda to its completion lambda, only through captured locals, the
    /// runner's input argument and the returned result.
    /// </summary>
    public class FilesystemUtil
    {
        /// <summary>
        /// Sends all patterns in one AddIgnorePatterns request. Each Pattern becomes a rule rooted
        /// at the given sandbox, with Location, Scope and Name copied across unchanged. The monitor
        /// is opened with 10 units, and all 10 go to that single client call.
        /// </summary>
        public static void IgnoreWithProgress(string sandbox, string repositoryUrl, string workspaceItemId, IList<Pattern> ignorePatterns)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.IGNORE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog);
            // Run takes the work lambda, an input value (null here, since the lambda uses only
            // captured parameters), and a completion lambda that receives the input, the result, a
            // cancel flag and any error.
            runner.Run((ignoreNullObj, ignoreMonitor) =>
            {
                ignoreMonitor = ProgressMonitorUtil.BeginWork(ignoreMonitor, SCMUILibraryResources.IGNORING_RESOURCES, 10);
                try
                {
                    // The array is sized from the list's Count, so the running index stays in
                    // bounds. An empty pattern list still produces a request with an empty rule
                    // array.
                    ParmsJazzIgnoreRule[] ignoreRules = new ParmsJazzIgnoreRule[ignorePatterns.Count];
                    int index = 0;
                    foreach (Pattern p in ignorePatterns)
                    {
                        ParmsJazzIgnoreRule ignoreRule = new ParmsJazzIgnoreRule();
                        ignoreRule.sandboxRoot = sandbox;
                        ignoreRule.directoryPath = p.Location;
                        ignoreRule.scope = p.Scope;
                        ignoreRule.pattern = p.Name;

                        ignoreRules[index++] = ignoreRule;
                    }
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    client.AddIgnorePatterns(sandbox, repositoryUrl, workspaceItemId, ignoreRules, new SubProgressMonitor(ignoreMonitor, 10));
                    return null;
                }
                finally
                {
                    ignoreMonitor.Done();
                }
            }, null, (ignoreNullObj, nullResult, ignoreIsCancelled, ignoreError) =>
            {
                // A cancelled run ends without any message. Only a non-null error reaches the
                // handler, and a successful run shows nothing.
                if (ignoreIsCancelled)
                {
                    return;
                }

                if (ignoreError != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.IGNORE, SCMUILibraryResources.COULD_NOT_IGNORE, ignoreError);
                }
            });
        }

        /// <summary>
        /// Looks only at the first path. Its resource properties decide whether anything is
        /// removed, and they supply the workspace id and repository URL used for every rule in
        /// ruleList. An empty paths list therefore throws inside the work lambda before any client
        /// call is made.
        /// </summary>
        public static void UnIgnoreWithProgress(string sandbox, IList<string> paths, IList<JazzIgnoreRuleDTO> ruleList)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UPDATING_IGNORES);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog);
            runner.Run((nullObj, monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_RULES, 10);
                try
                {

                    FilesystemClient client = FilesystemClient.DefaultInstance;

                    // The first 5 of the 10 units go to this lookup and the other 5 go to the
                    // removal call. When the path is not shared, the remaining 5 are never
                    // reported before Done.
                    ResourcePropertiesDTO props = client.GetResourceProperties(sandbox, paths[0], new SubProgressMonitor(monitor, 5));

                    // For an unshared first path, no rules are removed and the operation ends with
                    // no error and no message.
                    if (props.Shared)
                    {
                        String workspaceId = props.Share.ContextItemId;
                        String repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(props.Share.RepositoryId);

                        ParmsJazzIgnoreRule[] ignoreRules = new ParmsJazzIgnoreRule[ruleList.Count];
                        int index = 0;
                        foreach (JazzIgnoreRuleDTO r in ruleList)
                        {
                            ParmsJazzIgnoreRule ignoreRule = new ParmsJazzIgnoreRule();
                            ignoreRule.sandboxRoot = sandbox;
                            // Rule DTO paths go through PathUtil.GetResourcePath before they are
                            // sent. IgnoreWithProgress, by contrast, passes Pattern.Location
                            // unchanged.
                            ignoreRule.directoryPath = PathUtil.GetResourcePath(r.Path);
                            ignoreRule.scope = r.Scope;
                            ignoreRule.pattern = r.Pattern;

                            ignoreRules[index++] = ignoreRule;
                        }
                        client.RemoveIgnorePatterns(sandbox, repositoryUrl, workspaceId, ignoreRules, new SubProgressMonitor(monitor, 5));
                    }
                    return null;
                }
                finally
                {
                    monitor.Done();
                }
            }, null, (nullObj, nullResult, isCancelled, error) =>
            {
                if (isCancelled)
                {
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.IGNORE, SCMUILibraryResources.COULD_NOT_UNIGNORE, error);
                }
            });
        }

        /// <summary>
        /// Convenience overload: it does not continue past another user's lock or past incoming
        /// changes, and it shows a ProgressMonitorDialog rather than the status viewer.
        /// </summary>
        public static bool LockInDefaultFlowTargetWithProgress(IList<string> files, bool isBlocking)
        {
            return LockInDefaultFlowTargetWithProgress(files, isBlocking, false, false, false);
        }

        /// <summary>
        /// Locks files in their default flow target and returns whether locking completed without
        /// being cancelled. The outcome reaches the caller through locals captured by the
        /// completion lambda. When the server cancels because of incoming changes, the user can
        /// confirm, and the method then calls itself again with continueOnIncoming set.
        /// </summary>
        public static bool LockInDefaultFlowTargetWithProgress(
            IList<string> files,
            bool isBlocking,
            bool continueOnOtherUserLock,
            bool continueOnIncoming,
            bool useStatusViewer = false)
        {
            // The status viewer is tied to the dispatcher of the calling thread. Otherwise a modal
            // progress dialog with no owner is used.
            IProgressViewer viewer = useStatusViewer ?
                ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, SCMUILibraryResources.LOCKING_RESOURCES) :
                new ProgressMonitorDialog(null, SCMUILibraryResources.LOCKING_RESOURCES);

            OperationRunner<object, LockResourcesResultDTO> runner = new OperationRunner<object, LockResourcesResultDTO>(viewer);
            // The statements after Run read returnResult and exceptionToRethrow, which only the
            // completion lambda writes. Blocking mode decides whether an error is thrown to the
            // caller or shown here.
            runner.IsBlocking = isBlocking;
            Exception exceptionToRethrow = null;
            bool returnResult = false;
            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.APPLYING_LOCKS, 10);
                           try
                           {
                               return LockResourcesOperation.RunInDefaultFlowTarget(files, continueOnOtherUserLock, continueOnIncoming, new SubProgressMonitor(monitor, 10));
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (nullObj, result, isCancelled, error) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }

                           // In non-blocking mode the error is shown here. In blocking mode it is
                           // kept and thrown after Run, so the user sees it once, from whoever
                           // catches it.
                           if (!isBlocking && error != null)
                           {
                               ExceptionHandler.HandleException(SCMUILibraryResources.LOCKING_RESOURCES, SCMUILibraryResources.ERROR_LOCKING_RESOURCES, error);
                           }
                           // The error is kept in every mode, but it is read after Run only when
                           // isBlocking is true.
                           exceptionToRethrow = error;

                           // A result that comes back cancelled and lists incoming changes to
                           // locked files leads to a Yes/No prompt. The two No arguments make No
                           // the default, so dismissing the prompt does not lock anything.
                           if (result != null && result.Cancelled)
                           {
                               if (result.IncomingChangesToLockedFiles != null && result.IncomingChangesToLockedFiles.Length > 0)
                               {
                                   MessageBoxResult checkResult = MessageDialog.YesNo(SCMUILibraryResources.LockUnlockAction_IncomingChanges_Title,
                                                                                      SCMUILibraryResources.LockUnlockAction_IncomingChanges_Message,
                                                                                      MessageBoxResult.No,
                                                                                      MessageBoxResult.No);
                                   if (checkResult == MessageBoxResult.Yes)
                                   {
                                       continueOnIncoming = true;
                                       // The recursive call leaves out useStatusViewer, so the
                                       // retry always shows a ProgressMonitorDialog, even if the
                                       // first attempt used the status viewer. Its return value
                                       // becomes this call's result.
                                       returnResult = LockInDefaultFlowTargetWithProgress(files, isBlocking, continueOnOtherUserLock, continueOnIncoming);
                                       return;
                                   }
                                   else
                                   {
                                       returnResult = false;
                                       return;
                                   }
                               }
                           }

                           // Covers every remaining case. A non-null result with Cancelled false
                           // gives true. A null result, such as after an error, gives false. A
                           // cancelled result without incoming changes also gives false.
                           returnResult = result != null && !result.Cancelled;
                       });
            // Only blocking callers get the exception. Non-blocking callers have already seen it
            // in a dialog, and they receive false.
            if (isBlocking && exceptionToRethrow != null)
            {
                throw exceptionToRethrow;
            }

            return returnResult;
        }

        /// <summary>
        /// Overload that does not continue past another user's lock or past incoming changes.
        /// </summary>
        public static void LockWithProgress(ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams)
        {
            LockWithProgress(resources, streams, false, false);
        }

        /// <summary>
        /// Locks specific resources in the given streams. It returns nothing, and all outcomes are
        /// reported from the completion lambda. As with the default-flow variant, a cancel caused
        /// by incoming changes can start a second run with continueOnIncoming set after the user
        /// confirms.
        /// </summary>
        public static void LockWithProgress(ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams, bool continueOnOtherUserLock, bool continueOnIncoming)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.LOCKING_RESOURCES);
            OperationRunner<object, LockResourcesResultDTO> runner = new OperationRunner<object, LockResourcesResultDTO>(dialog);

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.APPLYING_LOCKS, 10);
                           try
                           {
                               return LockResourcesOperation.Run(resources, streams, continueOnOtherUserLock, continueOnIncoming, new SubProgressMonitor(monitor, 10));
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (nullObj, lockResult, isCancelled, error) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }

                           // The method returns after reporting an error so that lockResult is
                           // never read in that case.
                           if (error != null)
                           {
                               ExceptionHandler.HandleException(SCMUILibraryResources.LOCKING_RESOURCES, SCMUILibraryResources.ERROR_LOCKING_RESOURCES, error);
                               return;
                           }

                           if (lockResult.Cancelled)
                           {
                               if (lockResult.IncomingChangesToLockedFiles != null && lockResult.IncomingChangesToLockedFiles.Length > 0)
                               {
                                   MessageBoxResult checkResult = MessageDialog.YesNo(SCMUILibraryResources.LockUnlockAction_IncomingChanges_Title,
                                                                                      SCMUILibraryResources.LockUnlockAction_IncomingChanges_Message,
                                                                                      MessageBoxResult.No,
                                                                                      MessageBoxResult.No);

                                   // Yes starts a fresh LockWithProgress run with its own dialog.
                                   // No, or closing the prompt, leaves the resources unlocked and
                                   // ends without further messages.
                                   if (checkResult == MessageBoxResult.Yes)
                                   {
                                       continueOnIncoming = true;
                                       LockWithProgress(resources, streams, continueOnOtherUserLock, continueOnIncoming);
                                   }
                               }
                           }
                       });
        }

        public static void UnlockInDefaultFlowTargetWithProgress(IList<string> files)
        {
            // The dispatcher is captured on the calling thread before Run. The operation therefore
            // receives that thread's dispatcher, whichever thread the work lambda runs on.
            var dispatcher = Dispatcher.CurrentDispatcher;
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UNLOCKING_RESOURCES);
            OperationRunner<object, UnlockResourcesResultDTO> runner = new OperationRunner<object, UnlockResourcesResultDTO>(dialog);

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_LOCKS, 10);
                           try
                           {
                               // The second constructor argument is passed as null. The dispatcher
                               // is the only context the operation is given.
                               UnlockResourcesOperation op = new UnlockResourcesOperation(dispatcher, null);
                               return op.RunInDefaultFlowTarget(files, new SubProgressMonitor(monitor, 10));
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (nullObj, result, isCancelled, error) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }

                           if (error != null)
                           {
                               ExceptionHandler.HandleException(SCMUILibraryResources.UNLOCKING_RESOURCES,
                                                                SCMUILibraryResources.ERROR_UNLOCKING_RESOURCES,
                                                                error);
                           }
                       });
        }

        /// <summary>
        /// Unlocks in two stages. The first run only builds ParmsUnlockResources from the resources
        /// and streams. The completion lambda then sets the dilemma handler and starts a second
        /// run, through the private overload, that performs the actual unlock.
        /// </summary>
        public static void UnlockWithProgress(ResourcePropertiesDTO[] resources, WorkspaceWrapper[] streams)
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UNLOCKING_RESOURCES);
            OperationRunner<object, ParmsUnlockResources> runner = new OperationRunner<object, ParmsUnlockResources>(dialog);

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_LOCKS, 10);
                           try
                           {
                               // Returns the parameters for the unlock request, not an unlock
                               // result. That is why the runner's result type here is
                               // ParmsUnlockResources.
                               return UnlockResourcesOperation.Run(dispatcher, resources, streams, new SubProgressMonitor(monitor, 10));
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (nullObj, parms, isCancelled, error) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }

                           if (error != null)
                           {
                               ExceptionHandler.HandleException(SCMUILibraryResources.UNLOCKING_RESOURCES, SCMUILibraryResources.ERROR_UNLOCKING_RESOURCES, error);
                               return;
                           }

                           // The first real unlock asks for "cancel" on locks the current user
                           // does not own. UnlockComplete reacts to a cancelled result that lists
                           // such locks by offering a forced unlock with "continue".
                           parms.lockDilemmaHandler = new ParmsLockDilemmaHandler();
                           parms.lockDilemmaHandler.currentUserDoesntOwnLock = "cancel";
                           UnlockWithProgress(parms);
                       });
        }

        /// <summary>
        /// Runs BeginUnlock with parms as the runner input. The same parms object then reaches
        /// UnlockComplete, so the completion can change its dilemma handler and submit it again.
        /// </summary>
        private static void UnlockWithProgress(ParmsUnlockResources parms)
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UNLOCKING_RESOURCES);
            OperationRunner<ParmsUnlockResources, UnlockResourcesResultDTO> runner = new OperationRunner<ParmsUnlockResources, UnlockResourcesResultDTO>(dialog);

            runner.Run(BeginUnlock, parms, UnlockComplete);
        }

        /// <summary>
        /// Handles the result of a real unlock. An error is shown, and the result is still checked
        /// afterwards. A cancelled result with locks owned by someone else can lead, after
        /// confirmation, to another UnlockWithProgress run. Any exception thrown here is only
        /// traced as a warning, so problems in the prompt or the resubmission never propagate to
        /// the runner.
        /// </summary>
        private static void UnlockComplete(ParmsUnlockResources parms, UnlockResourcesResultDTO result, bool isCanceled, Exception exception)
        {
            try
            {
                if (isCanceled)
                {
                    return;
                }

                if (exception != null)
                {
                    ExceptionHandler.HandleException(SCMUILibraryResources.UNLOCKING_RESOURCES, SCMUILibraryResources.ERROR_UNLOCKING_RESOURCES, exception);
                }

                if (result != null && result.Cancelled)
                {
                    if (result.CurrentUserDoesntOwnLocks != null &&
                        result.CurrentUserDoesntOwnLocks.Length > 0)
                    {
                        // OK replaces the handler with "continue" and runs the unlock again with
                        // the same parms. Cancel leaves those locks in place.
                        if (PromptOkCancel(SCMUILibraryResources.ForceUnlock_TITLE,
                                           SCMUILibraryResources.ForceUnlockMessage))
                        {
                            parms.lockDilemmaHandler = new ParmsLockDilemmaHandler();
                            parms.lockDilemmaHandler.currentUserDoesntOwnLock = "continue";
                            UnlockWithProgress(parms);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FilesystemUtil::UnlockComplete error " + e);
            }
        }

        /// <summary>
        /// OK is the default button. Only an explicit OK returns true, and any other dialog result
        /// counts as a refusal.
        /// </summary>
        private static bool PromptOkCancel(String forceUnlock, String forceUnlockMessage)
        {
            MessageBoxResult checkResult = MessageDialog.OkCancel(null, forceUnlock, forceUnlockMessage, MessageBoxResult.OK);

            return MessageBoxResult.OK == checkResult;
        }

        /// <summary>
        /// Work function for the private unlock run. It sends the prepared parms straight to
        /// FilesystemClient.UnlockResources, with null as its first argument, and Done runs in
        /// finally even when the call throws.
        /// </summary>
        private static UnlockResourcesResultDTO BeginUnlock(ParmsUnlockResources parms,
                                                            IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_LOCKS, 10);
            try
            {
                return FilesystemClient.DefaultInstance.UnlockResources(null, parms,
                                                                        new SubProgressMonitor(monitor, 50));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Releases a given set of lock wrappers, such as the ones chosen in the prompt after
        /// undoing local changes. The boolean returned by the operation is not read by the
        /// completion lambda, so only errors are reported.
        /// </summary>
        public static void UnlockWithProgress(List<LockWrapper> wrappers)
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UNLOCKING_RESOURCES);
            OperationRunner<object, bool> runner = new OperationRunner<object, bool>(dialog);

            runner.Run((nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REMOVING_LOCKS, 10);
                           try
                           {
                               UnlockLocksOperation op = new UnlockLocksOperation(dispatcher, wrappers);
                               return op.Run(new SubProgressMonitor(monitor, 10));
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       }, null, (nullObj, result, isCancelled, error) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }

                           if (error != null)
                           {
                               ExceptionHandler.HandleException(SCMUILibraryResources.UNLOCKING_RESOURCES, SCMUILibraryResources.ERROR_UNLOCKING_RESOURCES, error);
                           }
                       });
        }

        /// <summary>
        /// Returns whether all the given resources belong to the same workspace. Returns true if the resource array is empty.
        /// Returns false if one of the resourceProperties does not have the IShared set.
        /// </summary>

        public static bool AreResourcesFromSameWorkspace(ResourcePropertiesDTO[] resources, out string repositoryUrl, out string workspaceId)
        {
            // Both out values are assigned before the loop so that every return path has them set.
            // With an empty array they stay null and the method returns true.
            repositoryUrl = null;
            workspaceId = null;

            var client = FilesystemClient.DefaultInstance;
            foreach (var r in resources)
            {
                // A resource that is not shared, or that has no item id, counts as not being in a
                // workspace. The whole check then fails at once.
                if (!r.Shared || string.IsNullOrEmpty(r.ItemId))
                {
                    return false;
                }

                // The first shared resource fixes the workspace id and resolves its repository
                // URL, and later resources are compared against it. For ContextItemIds "w1" then
                // "w2", the first sets w1, the second does not match and the result is false, but
                // the out values still hold w1's data.
                if (workspaceId == null)
                {
                    workspaceId = r.Share.ContextItemId;
                    repositoryUrl = client.GetRepositoryUrl(r.Share.RepositoryId);
                }

                if (workspaceId != r.Share.ContextItemId)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true at the first path whose cached sync status is outgoing, without checking
        /// the rest. An empty list returns false. It reads SyncCache only and makes no client call.
        /// </summary>
        public static bool HasPendingChanges(IList<string> paths)
        {
            foreach (var file in paths)
            {
                SyncInfo syncInfo = SyncCache.Instance.GetSyncStatus(file);

                if (syncInfo.Outgoing)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Immutable request for resource properties, since the setters are private. The
        /// two-argument constructor sets ComputeFully to false. The single-item
        /// DoGetResourceProperties forwards ComputeFully, while the array overload uses only Path
        /// and the first entry's Sandbox.
        /// </summary>
        public class GetResourcePropertiesArgs
        {
            public GetResourcePropertiesArgs(string sandbox, string path)
            {
                Sandbox = sandbox;
                Path = path;
                ComputeFully = false;
            }

            public GetResourcePropertiesArgs(string sandbox, string path, bool computeFully)
            {
                Sandbox = sandbox;
                Path = path;
                ComputeFully = computeFully;
            }

            public string Sandbox { get; private set; }
            public string Path { get; private set; }
            public bool ComputeFully { get; private set; }
        }

        /// <summary>
        /// Refuses to fetch properties while any workspace is out of sync. The monitor's 15 units
        /// are split 5 for the out-of-sync check and 10 for the property call. When out-of-sync
        /// workspaces are found, it raises WorkspaceOutofSyncException, announces it through
        /// ScmEventMediator and rethrows it to the caller.
        /// </summary>
        public static ResourcePropertiesDTO DoGetResourceProperties(GetResourcePropertiesArgs args, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                    string.Format(SCMUILibraryResources.GETTING_RESOURCE_PROPERTIES, args.Path), 15);

            // Declared outside the try so that the catch clause can pass the list filled by the
            // check to the event mediator.
            List<string> outOfSyncWorkSpaces = null;
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;

                bool foundOutOfSync = AreThereOutOfSyncWorkspaces(out outOfSyncWorkSpaces, new SubProgressMonitor(monitor, 5));

                // The throw happens inside the try, so the catch clause below receives it. Raising
                // the event is therefore part of every out-of-sync refusal.
                if (foundOutOfSync)
                {
                    throw new WorkspaceOutofSyncException(
                        FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE,
                        outOfSyncWorkSpaces);
                }

                return client.GetResourceProperties(args.Sandbox, args.Path, args.ComputeFully, new SubProgressMonitor(monitor, 10));
            }
            catch (WorkspaceOutofSyncException)
            {
                // Only this exception type raises the out-of-sync event. Other failures pass
                // through the finally block unchanged. The bare throw keeps the original stack
                // trace.
                ScmEventMediator.DefaultInstance.OnResourcesOutOfSync(args.Sandbox, outOfSyncWorkSpaces);
                throw;
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// Asks the client whether any loaded workspace is out of sync, and fills the out list with
        /// the names the client reports. The monitor is opened with 10 units, and 5 of them go to
        /// the client call.
        /// </summary>
        public static bool AreThereOutOfSyncWorkspaces(out List<string> outOfSyncComponentNames,
                                                        IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                        SCMUILibraryResources.Checking_outofsync_workspaces, 10);
                FilesystemClient client = FilesystemClient.DefaultInstance;

                var outOfSync = client.AreThereOutofSyncWorkspaces(out outOfSyncComponentNames, new SubProgressMonitor(monitor, 5));

                return outOfSync;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Shows an error dialog for an out-of-sync exception. The user-action text gains extra
        /// navigation instructions when the environment asks for that help. When the exception
        /// lists components, the message gains a reload instruction followed by those components,
        /// without duplicates.
        /// </summary>
        public static void WarnOutOfSyncWorkspaces(WorkspaceOutofSyncException exp)
        {
            string userAction = FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_UserAction;
            if (FilesystemClientEnvironment.NeedHelpToNavigateToTeamArtifacts)
            {
                userAction +=
                    " " +
                    FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_USETAN +
                    " " +
                    FilesystemClientCommonMessages.USE_TAN_Instructions;
            }

            string message = FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE;

            // A HashSet removes repeated component names. For ["A","B","A"] the set holds A and B,
            // which are joined with newlines. Their order follows the set's enumeration, not the
            // exception's list.
            if (exp.OutOfSyncComponents.Count > 0)
            {
                // remove duplicates.

                var str = new HashSet<string>();

                foreach (var component in exp.OutOfSyncComponents)
                {
                    str.Add(component);
                }

                // if there is still more than 0 left, add this additional message.

                if (exp.OutOfSyncComponents.Count > 0)
                {
                    string[] values = new string[str.Count];

                    str.CopyTo(values);

                    var components = String.Join("\n", values);

                    var comps = FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_RELOAD_COMPONENT_INSTRUCTION + "\n\n" + components;

                    message = message + " " + comps;
                }
            }

            // The MessageDetails combines the built message, its message id, the user action and
            // the explanation, and the dialog shows them under the out-of-sync title.
            MessageDetails md = new MessageDetails(
                message,
                FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_MessageId,
                userAction,
                FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_UserExplanation);
            MessageDialog.Error(null, FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_Title, md);
        }

        /// <summary>
        /// Batch variant that fetches properties for many paths in one client call. Every path is
        /// resolved against args[0].Sandbox, so all entries are expected to share a sandbox. A null
        /// or empty array returns null, after Done has run in finally.
        /// </summary>
        public static ResourcePropertiesDTO[] DoGetResourceProperties(GetResourcePropertiesArgs[] args, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                    String.Format(SCMUILibraryResources.GETTING_RESOURCE_PROPERTIES_LIST),
                                                    10);
            try
            {
                if (args != null && args.Length > 0)
                {
                    FilesystemClient client = FilesystemClient.DefaultInstance;

                    string[] files = new string[args.Length];
                    int index = 0;
                    foreach (GetResourcePropertiesArgs arg in args)
                    {
                        files[index++] = arg.Path;
                    }
                    return client.GetResourceProperties(args[0].Sandbox, files, new SubProgressMonitor(monitor, 10));
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Checks in files one at a time. The monitor has one unit per file and each file gets its
        /// own CheckInChanges call, so a failing file stops the ones after it while earlier
        /// check-ins stay. An empty list makes no calls.
        /// </summary>
        public static void CheckInChangesWithProgress(string sandbox, IList<string> files)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog);
            runner.Run((nullObj, monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, files.Count);
                try
                {
                    FilesystemClient client = FilesystemClient.DefaultInstance;

                    foreach (String file in files)
                    {
                        client.CheckInChanges(sandbox, file, new SubProgressMonitor(monitor, 1));
                    }
                    return null;
                }
                finally
                {
                    monitor.Done();
                }
            }, null, (inparm, outparm, isCancelled, e) =>
            {
                if (isCancelled)
                {
                    return;
                }

                if (e != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.CHECKIN_TITLE, SCMUILibraryResources.ERROR_CHECKIN_LOCAL_CHANGES, e);
                }
            });
        }

        /// <summary>
        /// Checks in the given paths with one client call and then puts newComment on every change
        /// set that the check-in committed. shareDir is used only to find the repository URL. The
        /// lookup goes through DoGetResourceProperties, so an out-of-sync workspace stops the
        /// operation before anything is checked in.
        /// </summary>
        public static void CheckInChangesAndCommentWithProgress(string sandbox, string shareDir, IList<string> paths, string newComment)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog);
            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, 100);
                           try
                           {
                               FilesystemClient client = FilesystemClient.DefaultInstance;

                               ResourcePropertiesDTO resourceProperties =
                                   DoGetResourceProperties(
                                                           new GetResourcePropertiesArgs(sandbox, shareDir),
                                                           new SubProgressMonitor(monitor, 1));

                               String repositoryUrl =
                                   FilesystemClient.DefaultInstance.GetRepositoryUrl(
                                                                                       resourceProperties.Share.RepositoryId);

                               string[] pathArray = paths.ToArray();

                               // Uses 70 of the 100 units. Together with 1 unit for the lookup and
                               // 2 for the comment, the remaining units are closed by Done.
                               CheckInResultDTO result = client.CheckInChanges(sandbox, pathArray, new SubProgressMonitor(monitor, 70));

                               // The comment is set only when the check-in was not cancelled and
                               // committed at least one change set. Otherwise the check-in stands
                               // without a comment.
                               if (!result.Cancelled && result.ChangeSetsCommitted != null &&
                                   result.ChangeSetsCommitted.Length > 0)
                               {
                                   SetChangesetComment(result.ChangeSetsCommitted, repositoryUrl, newComment,
                                                       new SubProgressMonitor(monitor, 2));
                               }
                           }
                           finally
                           {
                               monitor.Done();
                           }
                           return null;
                       },
                       null,
                       (inparms, outparms, iscancelled, error) =>
                       {
                           if (iscancelled)
                           {
                               return;
                           }
                           if (error != null)
                           {
                               ExceptionHandler.HandleException(SCMUILibraryResources.CHECKIN_TITLE,
                                                                SCMUILibraryResources.ERROR_CHECKIN_LOCAL_CHANGES,
                                                                error);
                           }
                       });
        }

        /// <summary>
        /// Delivers files with caller-supplied dilemma handlers. It first refuses to deliver while
        /// any workspace is out of sync (10 units), then delivers (70 units). The completion lambda
        /// shows a dedicated out-of-sync warning for that case, a generic deliver error for other
        /// failures, and a dialog listing held locks when the result reports them.
        /// </summary>
        public static void DeliverFiles(string sandbox,
                                     ParmsDeliverDilemmaHandler deliverDilemmaHandler,
                                     ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler,
                                     ParmsOutOfSyncInstructions outOfSyncInstructions,
                                     ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler,
                                     ParmsDeliveryRequiresHistoryReorderingDilemmaHandler deliveryRequiresHistoryReorderingDilemmaHandler,
                                     OutgoingFileSyncInformation[] syncInfos)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.DELIVER_TITLE);
            OperationRunner<object, DeliverResultDTO> runner = new OperationRunner<object, DeliverResultDTO>(dialog);

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Deliver_Files, 100);
                           try
                           {
                               FilesystemClient client = FilesystemClient.DefaultInstance;

                               List<String> outOfSyncWorkSpaces;

                               bool foundOutOfSync = AreThereOutOfSyncWorkspaces(out outOfSyncWorkSpaces, new SubProgressMonitor(monitor, 10));

                               if (foundOutOfSync)
                               {
                                   throw new WorkspaceOutofSyncException(
                                       FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE,
                                       outOfSyncWorkSpaces);
                               }
                               
                               DeliverResultDTO result = client.DeliverFiles(sandbox,
                                                                       deliverDilemmaHandler,
                                                                       pendingChangesDilemmaHandler,
                                                                       outOfSyncInstructions,
                                                                       sandboxUpdateDilemmaHandler,
                                                                       deliveryRequiresHistoryReorderingDilemmaHandler,
                                                                       syncInfos, new SubProgressMonitor(monitor, 70));
                               return result;
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (nullObj, dto, cancelled, e) =>
                       {
                           if (cancelled)
                           {
                               return;
                           }

                           if (e != null)
                           {
                               // The out-of-sync refusal thrown in the work lambda arrives here.
                               // It gets the component list dialog instead of the generic failure
                               // message.
                               if (e is WorkspaceOutofSyncException)
                               {
                                   WarnOutOfSyncWorkspaces((e as WorkspaceOutofSyncException));
                                   return;
                               }
                               ExceptionHandler.Handle(SCMUILibraryResources.DELIVER_FAILED_TITLE,
                                                       SCMUILibraryResources.DELIVER_FAILED,
                                                       e);
                               return;
                           }

                           if (dto == null)
                           {
                               return;
                           }

                           // Reached only after a successful delivery. A non-empty LocksWereHeld
                           // array opens LocksHeldDialog, and its third argument is passed as
                           // true.
                           if (dto.LocksWereHeld != null && dto.LocksWereHeld.Length > 0)
                           {
                               LocksHeldDialog d = new LocksHeldDialog(null, dto.LocksWereHeld, true);

                               d.ShowLocksHeldDialog();
                           }
                       });
        }

        /// <summary>
        /// Short form of DeliverFiles without dilemma handlers. It runs the same out-of-sync check
        /// first (10 of 100 units, then 80 for delivery), but does not inspect the delivery result,
        /// so held locks are not reported.
        /// </summary>
        public static void DeliverFiles(string sandbox, OutgoingFileSyncInformation[] files)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.DELIVER_TITLE);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog);

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.Deliver_Files, 100);
                           try
                           {
                               List<String> outOfSyncWorkSpaces;

                               bool foundOutOfSync = AreThereOutOfSyncWorkspaces(out outOfSyncWorkSpaces, new SubProgressMonitor(monitor, 10));

                               if (foundOutOfSync)
                               {
                                   throw new WorkspaceOutofSyncException(
                                       FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE,
                                       outOfSyncWorkSpaces);
                               }

                               FilesystemClient client = FilesystemClient.DefaultInstance;
                               client.DeliverFiles(sandbox, files, new SubProgressMonitor(monitor, 80));
                               return null;
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (args, result, isCancelled, error) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }

                           if (error != null)
                           {
                               if (error is WorkspaceOutofSyncException)
                               {
                                   WarnOutOfSyncWorkspaces((error as WorkspaceOutofSyncException));
                                   return;
                               }
                               ExceptionHandler.Handle(SCMUILibraryResources.DELIVER_FAILED_TITLE, SCMUILibraryResources.DELIVER_FAILED, error);
                           }
                       });
        }


        /// <summary>
        /// A null comment or a null info array returns before any dialog is created, so the user
        /// sees nothing. The completion lambda does not check the cancel flag and reports only
        /// errors.
        /// </summary>
        public static void SetChangesetCommentWithProgress(OutgoingFileSyncInformation[] outgoingSyncInfos, string changeSetComment)
        {
            if (changeSetComment == null || outgoingSyncInfos == null)
            {
                return;
            }

            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.SETTING_CHANGESET_COMMENT);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog);

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SETTING_CHANGESET_COMMENT, 100);
                           try
                           {
                               SetChangesetComment(outgoingSyncInfos, changeSetComment, new SubProgressMonitor(monitor, 80));
                               return null;
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (inparms, outparms, isCancelled, e) =>
                       {
                           if (e != null)
                           {
                               ExceptionHandler.HandleException(SCMUILibraryResources.SETTING_CHANGESET_COMMENT,
                                                                SCMUILibraryResources.ERROR_SETTING_CHANGESET_COMMENT,
                                                                e);
                           }
                       });
        }


        /// <summary>
        /// Applies one comment to the change set of each outgoing file info. The null guard comes
        /// after BeginWork so that the finally block still calls Done. Building the request counts
        /// as 20 units and the client call as 80.
        /// </summary>
        public static void SetChangesetComment(OutgoingFileSyncInformation[] outgoingSyncInfos,
                                            string changeSetComment,
                                            IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SETTING_CHANGESET_COMMENT, 100);
                if (changeSetComment == null || outgoingSyncInfos == null)
                {
                    return;
                }


                List<ParmsSetChangeSetComment> parms = new List<ParmsSetChangeSetComment>();
                // One request entry is built per file info, each with its own changesetId and
                // sourceRepositoryURI. Several files in the same change set therefore produce
                // repeated entries for that change set.
                foreach (OutgoingFileSyncInformation of in outgoingSyncInfos)
                {
                    ParmsSetChangeSetComment parm = new ParmsSetChangeSetComment();
                    parm.changeSet = new ParmsChangeSet();
                    parm.changeSet.changeSetItemId = of.changesetId;
                    parm.changeSet.repositoryUrl = of.sourceRepositoryURI;
                    parm.comment = changeSetComment;

                    parms.Add(parm);
                }
                monitor.Worked(20);
                FilesystemClient.DefaultInstance.SetChangeSetComment(parms.ToArray(), new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same as the overload above, but for bare change-set ids that must all belong to repoUrl.
        /// There is no null guard, so a null id sequence throws in the foreach. Building counts as
        /// 10 units and the client call as 90.
        /// </summary>
        public static void SetChangesetComment(IEnumerable<String> changeSetIds,
                                            string repoUrl,
                                            string changeSetComment,
                                            IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SETTING_CHANGESET_COMMENT, 100);

                List<ParmsSetChangeSetComment> parms = new List<ParmsSetChangeSetComment>();
                foreach (String changesetId in changeSetIds)
                {
                    ParmsSetChangeSetComment parm = new ParmsSetChangeSetComment()
                                                    {
                                                        changeSet = new ParmsChangeSet()
                                                                    {
                                                                        changeSetItemId = changesetId,
                                                                        repositoryUrl = repoUrl
                                                                    },
                                                        comment = changeSetComment
                                                    };

                    parms.Add(parm);
                }
                monitor.Worked(10);
                FilesystemClient.DefaultInstance.SetChangeSetComment(parms.ToArray(),
                                                                     new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Accepts incoming change sets for the given files. It passes null for the client's third
        /// argument and does not supply dilemma handlers. Result handling is shared with
        /// AcceptWithDilemmas through PostAcceptFiles.
        /// </summary>
        public static void AcceptFiles(string sandbox, IList<string> versionablePaths, IncomingFileSyncInformation[] fileChangeSetSyncInfos)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.ACCEPT_TITLE);
            OperationRunner<object, WorkspaceUpdateResultDTO> runner = new OperationRunner<object, WorkspaceUpdateResultDTO>(dialog);

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ACCEPT_FILES, 100);
                           try
                           {
                               FilesystemClient client = FilesystemClient.DefaultInstance;
                               return client.AcceptFiles(sandbox, fileChangeSetSyncInfos, null,
                                                         new SubProgressMonitor(monitor, 80));
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (nullObj, dto, cancelled, e) =>
                       {
                           PostAcceptFiles(sandbox, versionablePaths, dto, cancelled, e);
                       });
        }

        /// <summary>
        /// Same as AcceptFiles, but passes caller-supplied handlers for workspace update, pending
        /// changes, out-of-sync and sandbox update dilemmas to the client call.
        /// </summary>
        public static void AcceptWithDilemmas(string sandbox,
                                           IList<string> versionablePaths,
                                           IncomingFileSyncInformation[] fileChangeSetSyncInfos,
                                           ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemma,
                                           ParmsPendingChangesDilemmaHandler pendingChangesDilemma,
                                           ParmsOutOfSyncInstructions outOfSyncInstructionsDilemma,
                                           ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemma)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.ACCEPT_TITLE);
            OperationRunner<object, WorkspaceUpdateResultDTO> runner = new OperationRunner<object, WorkspaceUpdateResultDTO>(dialog);

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ACCEPT_FILES, 100);
                           try
                           {
                               FilesystemClient client = FilesystemClient.DefaultInstance;
                               return client.AcceptFiles(sandbox, fileChangeSetSyncInfos, null,
                                                         workspaceUpdateDilemma,
                                                         pendingChangesDilemma,
                                                         outOfSyncInstructionsDilemma,
                                                         sandboxUpdateDilemma,
                                                         new SubProgressMonitor(monitor, 80));
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (nullObj, dto, cancelled, e) =>
                       {
                           PostAcceptFiles(sandbox, versionablePaths, dto, cancelled, e);
                       });
        }

        /// <summary>
        /// Reports problems from an accept result and then checks the accepted paths for conflicts.
        /// A cancel returns at once. An error is shown, but the method continues to the null check,
        /// so an error that comes with a non-null result is followed by dilemma dialogs. Each
        /// dilemma category shows its own error dialog, so several can appear one after another.
        /// </summary>
        public static void PostAcceptFiles(string sandbox,
                                        IList<string> versionables,
                                        WorkspaceUpdateResultDTO dto,
                                        bool cancelled,
                                        Exception e)
        {
            if (cancelled)
            {
                return;
            }

            if (e != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.ACCEPT_TITLE, SCMUILibraryResources.ACCEPT_FAILED, e);
            }

            // Without a result, the conflict check below is skipped as well.
            if (dto == null)
            {
                return;
            }

            if (dto.CommitDilemma != null)
            {
                // Any non-empty list among broken links, encoding failures, line delimiter
                // failures, non-interoperable links and deleted predecessors shows one shared
                // error dialog.
                if ((dto.CommitDilemma.BrokenLinks != null && dto.CommitDilemma.BrokenLinks.Length > 0) ||
                    (dto.CommitDilemma.EncodingFailures != null && dto.CommitDilemma.EncodingFailures.Length > 0) ||
                    (dto.CommitDilemma.LineDelimiterFailures != null && dto.CommitDilemma.LineDelimiterFailures.Length > 0) ||
                    (dto.CommitDilemma.NonInteroperableLinks != null && dto.CommitDilemma.NonInteroperableLinks.Length > 0) ||
                    (dto.CommitDilemma.PredecessorDeletedShareables != null && dto.CommitDilemma.PredecessorDeletedShareables.Length > 0))
                {
                    MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE, new MessageDetails(SCMUILibraryResources.ACCEPT_FAILED_USE_PC));
                }
            }

            if (dto.ConfigurationsWithUncheckedInChanges != null && dto.ConfigurationsWithUncheckedInChanges.Length > 0)
            {
                MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE, new MessageDetails(SCMUILibraryResources.ACCEPT_FAILED_UNRESOLVED + "\n" + SCMUILibraryResources.USE_PC));
            }

            if (dto.SandboxUpdateDilemma != null)
            {
                if ((dto.SandboxUpdateDilemma.BackedUpToShed != null && dto.SandboxUpdateDilemma.BackedUpToShed.Length > 0) ||
                    (dto.SandboxUpdateDilemma.DeletedContentShareables != null && dto.SandboxUpdateDilemma.DeletedContentShareables.Length > 0))
                {
                    MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE, new MessageDetails(SCMUILibraryResources.ACCEPT_FAILED_USE_PC));
                }
            }

            if (dto.UpdateDilemma != null)
            {
                if ((dto.UpdateDilemma.InaccessibleForUpdate != null && dto.UpdateDilemma.InaccessibleForUpdate.Length > 0) ||
                    (dto.UpdateDilemma.SiblingSharesToAdd != null && dto.UpdateDilemma.SiblingSharesToAdd.Length > 0))
                {
                    MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE, new MessageDetails(SCMUILibraryResources.ACCEPT_FAILED_USE_PC));
                }
            }

            if (dto.OutOfSyncShares != null && dto.OutOfSyncShares.Length > 0)
            {
                MessageDialog.Error(null, SCMUILibraryResources.ACCEPT_TITLE, new MessageDetails(SCMUILibraryResources.ACCEPT_FAILED_USE_PC));
            }

            // Runs for any non-null result, even after the error dialogs above. It opens its own
            // blocking progress dialog.
            WarnOnConflict(versionables, sandbox);
        }

        /// <summary>
        /// Checks the given paths for conflicts in a blocking, cancellable run and shows an error
        /// dialog when one is found. The message id and explanation are fixed, and only the
        /// user-action text depends on the mode of operation.
        /// </summary>
        public static void WarnOnConflict(IList<string> versionablePaths, string sandbox)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKING_FOR_CONFLICTS);
            OperationRunner<object, bool> runner = new OperationRunner<object, bool>(dialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           try
                           {
                               monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                                       CommonMessages.OPERATION_PROGRESS_MESSAGE,
                                                                       100);
                               return CheckFilesInConflict(versionablePaths, sandbox,
                                                           new SubProgressMonitor(monitor, 90));
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       new object(),
                       (nullObj, isInConflict, isCancelled, error) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }

                           if (error != null)
                           {
                               ExceptionHandler.Handle(SCMUILibraryResources.CHECKING_FOR_CONFLICTS,
                                                       SCMUILibraryResources.CHECKING_FOR_CONFLICTS_ERROR,
                                                       error);
                               return;
                           }

                           if (isInConflict)
                           {
                               string userAction = "";
                               // CLIENT_SCM mode gets the basic-mode action text. Other modes get
                               // the pending-changes view action, with navigation instructions
                               // appended when the environment asks for that help.
                               if (ClientEnvironment.ModeOfOperation.Equals(core.client.ModeOfOperation.CLIENT_SCM))
                               {
                                   userAction = FilesystemClientCommonMessages.CONFLICT_STATE_USE_UserAction_BASIC_MODE;
                               }
                               else
                               {
                                   userAction =
                                       FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserAction;
                                   if (FilesystemClientEnvironment.NeedHelpToNavigateToPendingChanges)
                                   {
                                       userAction =
                                           FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserAction +
                                           " " +
                                           FilesystemClientCommonMessages.NAVIGATE_PC_VIEW_INSTRUCTION;
                                   }
                               }
                               MessageDetails md = new MessageDetails(
                                   FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW,
                                   FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_MessageId,
                                   userAction,
                                   FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_UserExplanation);
                               MessageDialog.Error(null,
                                                   FilesystemClientCommonMessages.CONFLICT_STATE_USE_PC_VIEW_Title,
                                                   md);
                           }
                       });
        }

        /// <summary>
        /// Returns true at the first path whose sync status is Conflict. A null list returns false
        /// after BeginWork, and null entries are skipped. Each checked path takes 30 units for the
        /// property lookup and 50 for the status check, out of the monitor's 100.
        /// </summary>
        public static bool CheckFilesInConflict(IList<string> versionablePaths, string sandbox, core.operationrunner.IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_FOR_CONFLICTS, 100);
                if (versionablePaths == null)
                {
                    return false;
                }
                foreach (string path in versionablePaths)
                {
                    if (path != null)
                    {
                        FilesystemClient client = FilesystemClient.DefaultInstance;

                        ResourcePropertiesDTO resourceProperties = client.GetResourceProperties(sandbox, path,
                                                                                                new SubProgressMonitor(monitor, 30));

                        FilesystemClient.SyncStatus? state = client.GetSyncStatus(sandbox, path, new SubProgressMonitor(monitor, 50));
                        // The status is nullable. A null status, meaning no status was returned,
                        // is not treated as a conflict.
                        if (state != null && state == FilesystemClient.SyncStatus.Conflict)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Reverts local changes for the given versionables in one component of one workspace,
        /// using a single undo request. Two dilemma objects supply the out-of-sync and
        /// sandbox-update instructions, and the out-of-sync one later handles any out-of-sync
        /// shares. The return value is false only in that out-of-sync case. Progress is 10 units up
        /// front, 80 for the client call and 10 in finally.
        /// </summary>
        public static bool UndoLocalChanges(ITeamRepository repository,
                                                    String workspaceId,
                                                    String componentId,
                                                    IList<String> versionableIds,
                                                    String sandbox,
                                                    out UndoLocalChangesResultDTO result,
                                                    IProgressMonitor monitor)
        {
            OutOfSyncDilemma checkInDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma updateSandboxDilemma = new UpdateSandboxDilemma();

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.UNDOING_LOCAL_CHANGES, 100);
            try
            {
                monitor.Worked(10);
                var client = FilesystemClient.DefaultInstance;
                ParmsUndoLocalChanges undoSpecifications = new ParmsUndoLocalChanges()
                                                           {
                                                               undoRequests = new ParmsUndoLocalChangesRequest[1]
                           };

                ParmsUndoLocalChangesRequest request = new ParmsUndoLocalChangesRequest();
                undoSpecifications.undoRequests[0] = request;

                request.componentItemId = componentId;
                request.sandboxPath = sandbox;

                request.workspace = new ParmsWorkspace();
                request.workspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                request.workspace.workspaceItemId = workspaceId;

                // The ids are copied into an array of the same size as the list, in the list's
                // order.
                request.versionableItemIds = new string[versionableIds.Count];
                int index = 0;
                foreach (String id in versionableIds)
                {
                    request.versionableItemIds[index] = id;
                    index++;
                }

                undoSpecifications.outOfSyncInstructions = checkInDilemma.Instruction;
                undoSpecifications.sandboxUpdateDilemmaHandler = updateSandboxDilemma.Instruction;

                IAutoLockOptions opts = ScmClient.DefaultInstance.AutoLockOptions;

                // The configured action for locked files during undo is mapped to the request's
                // autoReleaseLocks value. When it maps to no value, UndoLocalChangesWithProgress
                // later asks the user about each lock.
                undoSpecifications.autoReleaseLocks = AutoLockDilemma.GetAutoLockAction(opts.UndoLockedAction, true);
                result = client.UndoLocalChanges(sandbox, undoSpecifications, new SubProgressMonitor(monitor, 80));

                // A null result counts as success. The caller then receives null through the out
                // parameter.
                if (result == null)
                {
                    return true;
                }

                // Any OutOfSyncShares array, even an empty one, is shown to the user and makes the
                // method return false.
                if (((result).OutOfSyncShares) != null)
                {
                    checkInDilemma.Handle(null, SCMUILibraryResources.UNDO_LOCAL_CHANGES_TITLE, result.OutOfSyncShares);
                    return false;
                }
                return true;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

        }

        /// <summary>
        /// Undoes local changes behind a progress dialog and then handles locks that the undo could
        /// release. The boolean from UndoLocalChanges is not used. The completion reads only the
        /// result.
        /// </summary>
        public static void UndoLocalChangesWithProgress(ITeamRepository repository,
                                                     String workspaceId,
                                                     String componentId,
                                                     IList<String> versionableIds,
                                                     String sandbox)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UNDO_TITLE);
            var runner = new OperationRunner<object, UndoLocalChangesResultDTO>(dialog);

            runner.Run(
                       (nullObj, monitor) =>
                       {
                           UndoLocalChangesResultDTO result;
                           UndoLocalChanges(repository, workspaceId, componentId, versionableIds, sandbox, out result, monitor);
                           return result;
                       },
                       null,
                       (nullObj, result, isCanceled, exception) =>
                       {
                           IAutoLockOptions opts = ScmClient.DefaultInstance.AutoLockOptions;

                           string current = opts.UndoLockedAction;
                           // The prompt appears only when the stored undo-lock action maps to no
                           // value and the result lists locks to release. A fixed setting, or a
                           // null result, skips it.
                           if (!AutoLockDilemma.GetAutoLockAction(current, true).HasValue &&
                               result != null &&
                               result.LocksToRelease != null &&
                               result.LocksToRelease.Length > 0)
                           {
                               // current is passed by ref, so the prompt can return a changed
                               // preference. locksToDelete holds the locks the user chose to
                               // release.
                               List<LockWrapper> locksToDelete =
                                   AutoLockUtil.PromptForLocks(null,
                                                               result.LocksToRelease,
                                                               true, // undo
                                                               SCMUILibraryResources.Locks_Undo,
                                                               ref current);

                               // store the options (if they changes)
                               if (opts.UndoLockedAction != current)
                               {
                                   opts.UndoLockedAction = current;
                                   opts.Save();
                               }

                               // now delete any necessary locks
                               if (locksToDelete != null)
                               {
                                   UnlockWithProgress(locksToDelete);
                               }
                           }
                       });
        }

        /// <summary>
        /// Undoes the given versionables from one checked-in change set in one workspace.
        /// Out-of-sync handling and return values match UndoLocalChanges, but no auto-lock option
        /// is set on this request.
        /// </summary>
        public static bool UndoCheckedInChanges(ITeamRepository repository,
                                             String workspaceId,
                                             String componentId,
                                             List<String> versionableIds,
                                             String changesetId,
                                             String sandbox, IProgressMonitor monitor)
        {
            OutOfSyncDilemma checkInDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma updateSandboxDilemma = new UpdateSandboxDilemma();

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.UNDOING_LOCAL_CHANGES, 100);
            try
            {
                monitor.Worked(10);
                var client = FilesystemClient.DefaultInstance;
                ParmsUndoCheckedInChanges undoSpecifications = new ParmsUndoCheckedInChanges();
                undoSpecifications.changesToUndo = new ParmsUndoChanges[1];
                undoSpecifications.changesToUndo[0] = new ParmsUndoChanges();
                undoSpecifications.workspace = new ParmsWorkspace();
                undoSpecifications.workspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                undoSpecifications.workspace.workspaceItemId = workspaceId;

                // Exactly one change set entry is sent. All versionable ids are undone from
                // changesetId.
                undoSpecifications.changesToUndo[0].changeSetItemId = changesetId;
                undoSpecifications.changesToUndo[0].versionableItemIds = new string[versionableIds.Count];

                int index = 0;
                foreach (String id in versionableIds)
                {
                    undoSpecifications.changesToUndo[0].versionableItemIds[index] = id;
                    index++;
                }

                undoSpecifications.outOfSyncInstructions = checkInDilemma.Instruction;
                undoSpecifications.sandboxUpdateDilemmaHandler = updateSandboxDilemma.Instruction;

                UndoCheckedInChangesResultDTO result = client.UndoCheckedInChanges(sandbox, undoSpecifications, new SubProgressMonitor(monitor, 80));

                if (result == null)
                {
                    return true;
                }

                if (result.OutOfSyncShares != null)
                {
                    checkInDilemma.Handle(null, SCMUILibraryResources.UNDO_LOCAL_CHANGES_TITLE, result.OutOfSyncShares);
                    return false;
                }
                return true;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        public static void UndoCheckedInChangesWithProgress(ITeamRepository repository,
                                                         String workspaceId,
                                                         String componentId,
                                                         List<String> versionableIds,
                                                         String changesetId,
                                                         String sandbox)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UNDO_TITLE);
            var runner = new OperationRunner<object, object>(dialog);

            // The boolean from UndoCheckedInChanges becomes the runner's result. No completion
            // lambda is passed, so nothing here reports errors or reads that result.
            runner.Run((nullObj, monitor) => UndoCheckedInChanges(repository, workspaceId, componentId, versionableIds, changesetId, sandbox, monitor), null, null);
        }

        /// <summary>
        /// Opens a compare between the file's previous repository state and its local copy. When no
        /// previous state is known, the current StateId is used. An unshared file throws
        /// NO_REMOTE_FILE. The completion handles external-compare preference errors with an offer
        /// to open the options dialog.
        /// </summary>
        public static void CompareWithProgress(string sandbox, string file)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CompareWithPrevious);

            var runner = new OperationRunner<object, object>(dialog);
            runner.Run(
                       (nullObj, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.COMPARING, 10);
                           try
                           {
                               FilesystemClient client = FilesystemClient.DefaultInstance;
                               // The 10 units are split 1 for properties, 1 for the sandbox path
                               // and 8 for opening the editor.
                               ResourcePropertiesDTO properties = client.GetResourceProperties(sandbox, file, new SubProgressMonitor(monitor, 1));
                               if (properties.Shared)
                               {
                                   String repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(
                    properties.Share.RepositoryId);
                                   String id = properties.ItemId;
                                   String stateId;

                                   // When GetPreviousStateId returns false, stateId is replaced by
                                   // the file's current state. In that case the compare is against
                                   // the state the sandbox already holds.
                                   if (!client.GetPreviousStateId(id, out stateId))
                                   {
                                       stateId = properties.StateId;
                                   }
                                   
                                   String localPath = client.GetSandboxPath(sandbox, file, new SubProgressMonitor(monitor, 1));

                                   OpenCompareEditor.OpenOnChangeAndLocal(
                                       repositoryUrl,
                                       sandbox,
                                       id,
                                       stateId,
                                       localPath,
                                       properties.VersionableItemType,
                                       OpenCompareEditor.Options.UseExternalEditor,
                                       new SubProgressMonitor(monitor, 8));
                               }
                               else
                               {
                                   throw new Exception(SCMUILibraryResources.NO_REMOTE_FILE);
                               }
                               return null;
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (nullObj, nullResult, isCancelled, error) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }

                           if (error != null)
                           {
                               if (error is ExternalComparePreferencesException)
                               {
                                   ExternalComparePreferencesException excp = error as ExternalComparePreferencesException;
                                   if (excp != null)
                                   {
                                       // Only a preference exception that carries error details
                                       // asks the user anything. Without details it falls through
                                       // to the generic handler below.
                                       if (excp.error != null)
                                       {
                                           MessageBoxResult mbr = MessageDialog.OkCancel(excp.error.ErrorTitle,
                                                                                         excp.error.ErrorMessage,
                                                                                         MessageBoxResult.OK);
                                           // OK opens the external compare options as a modal
                                           // dialog and does not show the generic error. Cancel
                                           // ends quietly. Any other dialog result falls through
                                           // to the generic handler.
                                           if (mbr == MessageBoxResult.OK)
                                           {
                                               ExternalCompareOptionsDialog ecod =
                                                   new ExternalCompareOptionsDialog(OpenCompareEditor.Options);
                                               WPFUtil.ShowModalDialog(ecod);
                                               return;
                                           }
                                           if (mbr == MessageBoxResult.Cancel)
                                           {
                                               return;
                                           }
                                       }
                                   }
                               }
                               ExceptionHandler.Handle(SCMUILibraryResources.CompareWithPrevious, SCMUILibraryResources.COULD_NOT_COMPARE_PREVIOUS, error);
                           }
                       });
        }

        /// <summary>
        /// Compares the local file with the after-state of its incoming change. isContentChange is
        /// set in the work lambda and read in the completion lambda. A file with no incoming
        /// modification therefore ends with an information message instead of a compare.
        /// </summary>
        public static void CompareIncomingWithPreviousProgress(string sandbox, string filePath)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CompareWithIncoming);
            var runner = new OperationRunner<object, object>(dialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            bool isContentChange = false;

            runner.Run(
                       (inparms, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.COMPARING, 100);
                           try
                           {
                               FilesystemClient client = FilesystemClient.DefaultInstance;
                               ResourcePropertiesDTO properties = client.GetResourceProperties(sandbox,
                                                                                               filePath,
                                                                                               new SubProgressMonitor(monitor, 40));
                               // An unshared file returns before isContentChange is set. The
                               // completion then shows the no-content-change message.
                               if (!properties.Shared)
                               {
                                   return inparms;
                               }

                               IncomingFileSyncInformation[] ifsInfo;

                               SyncCache.Instance.GetChangesetDataForIncomingFiles(new[] { filePath }, new[] { properties.ItemId }, out ifsInfo, new SubProgressMonitor(monitor, 40));

                               string stateId = string.Empty;

                               // Only the first incoming info is searched. A missing or null entry
                               // leaves isContentChange false, which leads to the information
                               // message.
                               if(ifsInfo != null && ifsInfo.Length > 0 && ifsInfo[0] != null)
                               {
                                   IncomingFileSyncInformation info = ifsInfo[0];

                                   foreach(ChangeFolderSyncDTO folder in info.changeSetSyncDTO.Changes)
                                   {
                                       foreach(ChangeSyncDTO changeSync in folder.Changes)
                                       {
                                           if(changeSync.VersionableItemId != properties.ItemId)
                                           {
                                               continue;
                                           }
                                           // A change counts as content only when it is a modify
                                           // and not a delete. For ModifyType true and DeleteType
                                           // false, the compare opens. For a deleted file,
                                           // isContentChange is false and no editor opens.
                                           isContentChange = changeSync.ModifyType && !changeSync.DeleteType;
                                           stateId = changeSync.AfterStateId;
                                           break;
                                       }

                                       // Leaves the folder loop once a matching change supplies a
                                       // state id. A match with an empty AfterStateId keeps
                                       // searching the next folder.
                                       if(!string.IsNullOrEmpty(stateId))
                                       break;
                                   }

                                   if(!string.IsNullOrEmpty(stateId) && isContentChange)
                                   {
                                       String repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                                       String localPath = client.GetSandboxPath(sandbox, filePath, new SubProgressMonitor(monitor, 1));
                                       OpenCompareEditor.OpenOnChangeAndLocal(
                                           repositoryUrl,
                                           sandbox,
                                           properties.ItemId,
                                           stateId,
                                           localPath,
                                           false,
                                           new SubProgressMonitor(monitor, 20));
                                   }

                               }

                           }
                           finally
                           {
                               monitor.Done();
                           }
                           return inparms;
                       }, new object(), (inparms, outparms, isCancelled, exp) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }
                           // Errors end the completion without any message, so a failed incoming
                           // compare is silent.
                           if (exp != null)
                           {
                               return;
                           }

                           if(!isContentChange)
                           {
                               MessageDialog.Info(SCMUILibraryResources.CompareWithIncoming, SCMUILibraryResources.CompareWithIncomingNoContentChange);
                               return;
                           }

                       });

        }

        /// <summary>
        /// Opens the merge editor for the file's first known conflict. It does nothing for unshared
        /// files or when SyncCache holds no conflict data for the file's item id. Errors go to the
        /// merge-editor error handler.
        /// </summary>
        public static void ConflictCompareWithProgress(string sandbox, string file)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.Merge);
            var runner = new OperationRunner<object, object>(dialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;

            runner.Run(
                       (inparms, monitor) =>
                       {
                           monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.OpeningForMerge, 10);
                           try
                           {
                               FilesystemClient client = FilesystemClient.DefaultInstance;
                               ResourcePropertiesDTO properties = client.GetResourceProperties(sandbox,
                                                                                               file,
                                                                                               new SubProgressMonitor(
                                                                                                   monitor, 1));
                               if (properties.Shared)
                               {
                                   List<ConflictFileSyncInfo> cfsInfo;

                                   SyncCache.Instance.GetConflictChangesDataById(new List<String>() { properties.ItemId }, out cfsInfo, new SubProgressMonitor(monitor, 50));
                                   if (cfsInfo != null && cfsInfo.Count > 0 && cfsInfo[0] != null)
                                   {
                                       ConflictFileSyncInfo info = cfsInfo[0];

                                       OpenCompareEditor.ToMerge(sandbox, info.conflictId, new SubProgressMonitor(monitor, 50));
                                   }
                               }
                           }
                           finally
                           {
                               monitor.Done();
                           }
                           return inparms;
                       },
                       new object(),
                       (inparms, outparms, isCancelled, exp) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }
                           if (exp != null)
                           {
                               ExceptionHandler.HandleException(SCMUILibraryResources.Merge,
                                                                SCMUILibraryResources.ErrorOpeningMergeEditor, exp);
                           }
                       });
        }

        /// <summary>
        /// Collects each distinct repository URL behind the given paths, in order of first
        /// appearance. For paths in repos r1, r1 and r2 it returns [r1, r2]. A null or empty list
        /// returns an empty array without touching the monitor. Paths without share data are traced
        /// and skipped.
        /// </summary>
        public static string[] GetRepositoryURLs(string sandbox, IList<String> paths, IProgressMonitor monitor)
        {
            var urls = new List<String>();
            if (paths == null)
            {
                return urls.ToArray();
            }

            if (paths.Count == 0)
            {
                return urls.ToArray();
            }

            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, paths.Count);

                foreach (string path in paths)
                {
                    ResourcePropertiesDTO dto = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox,
                                                                                                       path,
                                                                                                       new SubProgressMonitor(
                                                                                                           monitor, 1));
                    if (dto != null && dto.Share != null)
                    {
                        String url = FilesystemClient.DefaultInstance.GetRepositoryUrl(dto.Share.RepositoryId);
                        if (url != null && !urls.Contains(url))
                        {
                            urls.Add(url);
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Obtained null resourceDTO");
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            return urls.ToArray();
        }

        /// <summary>
        /// Maps paths to their versionable item ids with one batched property lookup. The result
        /// has the same order as the returned DTOs. Progress is 30 units for building requests, 30
        /// for the lookup and 40 afterwards.
        /// </summary>
        public static String[] GetVersionableIds(String sandbox,
                                                   IList<String> versionables,
                                                   IProgressMonitor monitor)
        {
            var result = new List<String>();
            var versionableIds = result.ToArray();
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.GETTING_RESOURCE_PROPERTIES,
                                                        100);
                var fileNames = new GetResourcePropertiesArgs[versionables.Count];
                int index = 0;
                foreach (String path in versionables)
                {
                    var param = new GetResourcePropertiesArgs(sandbox, path);
                    fileNames[index++] = param;
                }
                monitor.Worked(30);

                var dtos = DoGetResourceProperties(fileNames, new SubProgressMonitor(monitor, 30));
                index = 0;
                versionableIds = new String[dtos.Length];

                foreach (ResourcePropertiesDTO dto in dtos)
                {
                    versionableIds[index++] = dto.ItemId;
                }
                monitor.Worked(40);
            }
            finally
            {
                monitor.Done();
            }
            return versionableIds;

        }

        /// <summary>
        /// Gets outgoing change-set data for the given paths, first turning paths into item ids (20
        /// units) and then querying SyncCache (80 units). A null answer is traced and returned to
        /// the caller as null.
        /// </summary>
        public static OutgoingFileSyncInformation[] GetOutgoingChangeSetInfo(IProgressMonitor monitor,
                                                                                    IList<String> versionables,
                                                                                    String sandbox)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                var versionableIds = GetVersionableIds(sandbox, versionables,
                                                       new SubProgressMonitor(monitor, 20));

                OutgoingFileSyncInformation[] outgoingSyncInfos = null;

                SyncCache.Instance.GetChangesetDataForOutgoingFiles(versionableIds,
                                                                    out outgoingSyncInfos,
                                                                    new SubProgressMonitor(monitor, 80));

                if (outgoingSyncInfos == null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSet information is null");
                }

                return outgoingSyncInfos;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Like GetOutgoingChangeSetInfo, but asks SyncCache only for active change sets.
        /// </summary>
        public static OutgoingFileSyncInformation[] GetActiveOutgoingChangeSetInfo(IProgressMonitor monitor,
                                                                                    IList<String> versionables,
                                                                                    String sandbox)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                var versionableIds = GetVersionableIds(sandbox, versionables,
                                                       new SubProgressMonitor(monitor, 20));

                OutgoingFileSyncInformation[] outgoingSyncInfos = null;

                SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(versionableIds,
                                                                          out outgoingSyncInfos,
                                                                          new SubProgressMonitor(monitor, 80));

                if (outgoingSyncInfos == null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSet information is null");
                }

                return outgoingSyncInfos;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Gets change-set data straight from change-set ids. All 100 units go to the SyncCache
        /// query.
        /// </summary>
        public static OutgoingFileSyncInformation[] GetOutgoingChangeSetInfoFromChangeSetIds(IProgressMonitor monitor,
                                                                                    String[] changeSetIds)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                OutgoingFileSyncInformation[] outgoingSyncInfos = null;

                SyncCache.Instance.GetChangeSetDataForChangeSetIds(changeSetIds,
                                                                    out outgoingSyncInfos,
                                                                    new SubProgressMonitor(monitor, 100));

                if (outgoingSyncInfos == null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSet information is null");
                }

                return outgoingSyncInfos;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Determines the Baslines to which the given resources belong to.
        /// </summary>
        /// <param name="files">input resources</param>
        /// <returns>Input resources' corresponding baselines</returns>
        public static BaselineSyncInformation[] GetIncomingBaslinesForShares(string sandbox, string[] files, IProgressMonitor monitor)
        {
            // The component ids of the resources' shares are collected without duplicates, and
            // resources without a share are skipped. Incoming baselines are then requested for
            // those components. A null property result returns null.
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);


                FilesystemUtil.GetResourcePropertiesArgs[] propertiesArgsArray =
                    new FilesystemUtil.GetResourcePropertiesArgs[files.Length];
                int index = 0;
                foreach (string path in files)
                {
                    FilesystemUtil.GetResourcePropertiesArgs args =
                        new FilesystemUtil.GetResourcePropertiesArgs(sandbox, path);
                    propertiesArgsArray[index++] = args;
                }
                ResourcePropertiesDTO[] resources = FilesystemUtil.DoGetResourceProperties(
                                                                                           propertiesArgsArray,
                                                                                           new SubProgressMonitor(
                                                                                               monitor, 30));

                if (resources == null)
                {
                    return null;
                }

                List<String> componentIds = new List<string>();
                foreach (ResourcePropertiesDTO resource in resources)
                {
                    if (resource.Share != null && !componentIds.Contains(resource.Share.ComponentItemId))
                    {
                        componentIds.Add(resource.Share.ComponentItemId);
                    }
                    monitor.Worked(5); // called once per resource
                }

                BaselineSyncInformation[] bsInfos = null;

                SyncCache.Instance.GetIncomingBaselinesInformation(componentIds,
                                                                    out bsInfos,
                                                                    new SubProgressMonitor(monitor, 70));

                return bsInfos;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Compares counts first, then checks membership. [a] within [a,b] gives true. [a,a] within
        /// [a,b] gives false, because 2 is not less than 2, even though every element is present.
        /// [a,b] within [a,a,c] gives false because b is missing.
        /// </summary>
        public static bool IsProperSubSetOf(List<String> set1, List<String> set2)
        {
            if (set1.Count >= set2.Count)
            {
                return false;
            }

            bool result = true;

            foreach (string unresolvedWorkspaceId in set1)
            {
                if (!set2.Contains(unresolvedWorkspaceId))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Shows a modal, multi-line comment editor seeded with oldComment. Any non-null dialog
        /// result, even an empty one, returns true with that text. A null result returns false with
        /// newComment null.
        /// </summary>
        public static bool GetChangeSetComment(string oldComment, out string newComment)
        {
            InputDialog dlg = new InputDialog(null, SCMUILibraryResources.EDIT_COMMENT, SCMUILibraryResources.ENTER_CHECKIN_COMMENT, oldComment);
            dlg.EnableMultiline();
            
            WPFUtil.ShowModalDialog(dlg);

            newComment = null;

            if (dlg.Result != null)
            {
                newComment = dlg.Result;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Makes sure the repositories behind the given paths are connected and logged in before
        /// invoking dlg. Their URLs are gathered in a blocking run, and then each connection is
        /// validated on the calling thread's dispatcher. dlg is invoked with no arguments, so it
        /// must take none, as the ThreadStart in ReloadLoadedWorkspaces does.
        /// </summary>
        public static void DoLoginOperation(
            String sandbox,
            IList<String> versionables,
            String parentOperationTitle,
            Delegate dlg,
            bool createNewRepositoryConnection = true)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.VALIDATE_REPOSITORIES);
            OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            // Starts as an empty array and is replaced by the work lambda. If that lambda fails,
            // the completion returns on the error before reading it.
            var repoUrls = new String[0];

            runner.Run(
                       (inputObject, monitor) =>
                       {
                           try
                           {
                               monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.VALIDATING_REPOSITORIES, 10);

                               repoUrls = GetRepositoryURLs(sandbox, versionables, new SubProgressMonitor(monitor, 100));
                               return null;
                           }
                           finally
                           {
                               monitor.Done();
                           }
                       },
                       null,
                       (inputObject, outputObject, isCancelled, e) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }

                           if (e != null)
                           {
                               ExceptionHandler.Handle(parentOperationTitle,
                                                       SCMUILibraryResources.ERROR_GETTING_REPO_URL,
                                                       e);
                               return;
                           }
                           else if (repoUrls != null && repoUrls.Length > 0)
                           {
                               // Stops at the first repository that is not logged in, and dlg is
                               // then never invoked. Every repository must pass for the action to
                               // run.
                               foreach (string url in repoUrls)
                               {
                                   ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, url);
                                   if (!CommonLoginUtils.IsRepoLoggedIn(repository))
                                   {
                                       return;
                                   }
                               }
                           }
                           else if (createNewRepositoryConnection)
                           {
                               var teamRepository = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, null);
                               if (!CommonLoginUtils.IsRepoLoggedIn(teamRepository))
                               {
                                   return;
                               }
                           }

                           dlg.DynamicInvoke();
                       });
        }

        /// <summary>
        /// Checks files into an existing change set or into a new one, in a blocking run that
        /// cannot be cancelled. For an existing change set, the repository URL comes from the first
        /// file's share, so files[0] must exist. The lookup also refuses while any workspace is out
        /// of sync.
        /// </summary>
        public static void CheckInChangesToChangesetWithProgress(string sandbox, IList<string> files, string changeSetItemtId, bool createNew, string comment)
        {
            var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            var runner = new OperationRunner<object, object>(dialog);
            runner.IsBlocking = true;
            runner.CanCancel = false;

            runner.Run(
                       (inparm, monitor) =>
                       {
                           try
                           {
                               monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, 100);
                               if (!createNew)
                               {

                                   FilesystemUtil.GetResourcePropertiesArgs resourcePropertiesRequest =
                                       new GetResourcePropertiesArgs(sandbox, files[0]);
                                   ResourcePropertiesDTO resourceProperties =
                                       DoGetResourceProperties(
                                           resourcePropertiesRequest,
                                           new SubProgressMonitor(monitor, 10));

                                   String repositoryUrl =
                                       FilesystemClient.DefaultInstance.GetRepositoryUrl(
                                                                                           resourceProperties.Share.RepositoryId);

                                   CheckInChangesToChangeset(repositoryUrl, sandbox, files, changeSetItemtId, comment,
                                                             new SubProgressMonitor(monitor, 90));
                               }
                               else
                               {
                                   CheckInChangesToNewChangeset(sandbox, files, comment,
                                                                new SubProgressMonitor(monitor, 90));
                               }
                           }
                           finally
                           {
                               monitor.Done();
                           }
                           return null;
                       },
                       new object(),
                       (inparm, outparm, isCancelled, e) =>
                       {
                           if (isCancelled)
                           {
                               return;
                           }
                           if (e != null)
                           {
                               ExceptionHandler.HandleException(SCMUILibraryResources.CHECKIN_TITLE, SCMUILibraryResources.ERROR_CHECKIN_LOCAL_CHANGES, e);
                           }
                       });
        }

        /// <summary>
        /// Creates a change set in the workspace and component of the first file's share, then
        /// checks all files into it. Null or empty input returns null before BeginWork, and Done is
        /// still called on the original monitor. Progress is 10 units for the lookup, 40 for
        /// creation and 60 for the check-in.
        /// </summary>
        public static CheckInResultDTO CheckInChangesToNewChangeset(string sandbox, IList<String> files,
                                                                 string comment,
                                                                 IProgressMonitor monitor)
        {
            try
            {
                if (files == null)
                {
                    return null;
                }
                if (files.Count == 0)
                {
                    return null;
                }
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CREATING_CHANGESET, 100);

                FilesystemUtil.GetResourcePropertiesArgs resourcePropertiesRequest = new GetResourcePropertiesArgs(sandbox, files[0]);
                ResourcePropertiesDTO resourceProperties =
                    DoGetResourceProperties(
                                            resourcePropertiesRequest,
                                            new SubProgressMonitor(monitor, 10));

                String repositoryUrl =
                    FilesystemClient.DefaultInstance.GetRepositoryUrl(
                                                                        resourceProperties.Share.RepositoryId);

                CreateResultDTO createResultDTO = FilesystemClient.DefaultInstance.CreateNewChangeSet(sandbox,
                                                                 repositoryUrl,
                                                                 resourceProperties.Share.ContextItemId,
                                                                 resourceProperties.Share.ComponentItemId,
                                                                 new SubProgressMonitor(monitor, 40));
                return CheckInChangesToChangeset(repositoryUrl, sandbox, files,
                                          createResultDTO.ChangeSetItemId,
                                          comment,
                                          new SubProgressMonitor(monitor, 60));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Converts each file to a path relative to the sandbox and checks them all into
        /// changesetItemId in one CheckInShareables call. The comment is applied only when the
        /// check-in returned a result and a comment was given.
        /// </summary>
        public static CheckInResultDTO CheckInChangesToChangeset(string repositoryUrl,
                                                      string sandbox,
                                                      IList<String> files,
                                                      String changesetItemId,
                                                      string comment,
                                                      IProgressMonitor monitor)
        {


            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, 100);

                var pathList = new List<string>();

                foreach (string file in files)
                {
                    pathList.Add(FilesystemClient.DefaultInstance.GetRelativePath(file, sandbox));
                }

                CheckInResultDTO result = FilesystemClient.DefaultInstance.CheckInShareables(sandbox,
                                             repositoryUrl,
                                             changesetItemId,
                                             null, 
                                             pathList.ToArray(),
                                             null,
                                             null, null,
                                             new SubProgressMonitor(monitor, 40));

                if(result != null && comment != null)
                {
                    SetChangesetComment(new[] { changesetItemId }, repositoryUrl, comment, new SubProgressMonitor(monitor, 10));
                }

                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Creates a change set in the given workspace and component, then checks in the given
        /// versionable ids. Null or empty ids return null before BeginWork. Creation takes 30 units
        /// and the check-in 70.
        /// </summary>
        public static CheckInResultDTO CheckinVersionableIdsToNewChangeset(string sandbox,
                                                                     string repositoryUrl,
                                                                     string[] versionableIds,
                                                                     string workspaceItemId,
                                                                     string componentItemId,
                                                                     IProgressMonitor monitor)
        {
            try
            {
                if (versionableIds == null)
                {
                    return null;
                }
                if (versionableIds.Length == 0)
                {
                    return null;
                }
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CREATING_CHANGESET, 100);

                CreateResultDTO createResultDTO = FilesystemClient.DefaultInstance.CreateNewChangeSet(sandbox,
                                                                                                  repositoryUrl,
                                                                                                     workspaceItemId,
                                                                                                     componentItemId,
                                                                                                       new SubProgressMonitor(
                                                                                                           monitor,
                                                                                                           30));

                return FilesystemClient.DefaultInstance.CheckInVersionables(sandbox,
                                                                           repositoryUrl,
                                                                           workspaceItemId,
                                                                           componentItemId,
 														createResultDTO.ChangeSetItemId,
                                                         null,
                                                         versionableIds,
                                                         null, 
                                                         null,
                                                         new SubProgressMonitor(monitor, 70));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Finds the loaded workspaces that are out of sync and opens a reload wizard for each one.
        /// It does nothing without a current sandbox that has a display name. Login is checked
        /// first for the sandbox's top-level folders, with createNewRepositoryConnection false. The
        /// scan runs only inside the login delegate, so it never starts when a repository is not
        /// logged in.
        /// </summary>
        public static void ReloadLoadedWorkspaces()
        {
            if (SyncCache.Instance.CurrentSandbox == null)
            {
                return;
            }
            string sandbox = SyncCache.Instance.CurrentSandbox.DisplayName;
            if (string.IsNullOrEmpty(sandbox))
            {
                return;
            }

            IList<string> versionables = SandboxUtil.GetTopLevelFoldersInTheSandbox(sandbox);
            DoLoginOperation(
                sandbox, versionables,
                SCMUILibraryResources.RELOAD_OUTOFSYNC_RESOURCES,
                new ThreadStart(() =>
                 {
                     var dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.RELOAD_OUTOFSYNC_RESOURCES);
                     var runner = new OperationRunner<object, object>(dialog);
                     runner.IsBlocking = true;
                     runner.CanCancel = true;
                     // Keyed by workspace item id so that a workspace listed twice still gets only
                     // one wizard.
                     var outOfSyncWorkspaces = new Dictionary<String, WorkspaceWrapper>();

                     runner.Run(
                                (inparm, monitor) =>
                                {
                                    try
                                    {
                                        monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_WORKSPACES_INFO, 100);
                                        List<WorkspaceWrapper> workspaces = SyncCache.Instance.GetLoadedWorkspaces();

                                        foreach (WorkspaceWrapper workspace in workspaces)
                                        {
                                            VerifyInSyncResultDTO result = FilesystemClient.DefaultInstance.GetOutOfSyncItems(workspace.RepositoryURL, workspace.ItemId, null, false, new SubProgressMonitor(monitor, 100));
                                            if (result != null &&
                                                result.OutOfSyncShares != null &&
                                                result.OutOfSyncShares.Length > 0 &&
                                                !outOfSyncWorkspaces.ContainsKey(workspace.ItemId))
                                            {
                                                outOfSyncWorkspaces.Add(workspace.ItemId, workspace);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        monitor.Done();
                                    }
                                    return inparm;
                                }, new object(),
                                (inparm, outparm, isCancelled, e) =>
                                {
                                    if (isCancelled)
                                    {
                                        return;
                                    }

                                    if (e != null)
                                    {
                                        ExceptionHandler.HandleException(SCMUILibraryResources.RELOAD_OUTOFSYNC_RESOURCES,
                                                                         SCMUILibraryResources.ERROR_FETCHING_WORKSPACES_INFORMATION,
                                                                         e);
                                        return;
                                    }

                                    if (outOfSyncWorkspaces.Count == 0)
                                    {
                                        // When nothing is out of sync, the message names a work
                                        // area in CLIENT_SCM mode and a sandbox in other modes.
                                        string message = ClientEnvironment.ModeOfOperation.Equals(core.client.ModeOfOperation.CLIENT_SCM) ?
                                        string.Format(SCMUILibraryResources.SandboxIsInSync, SCMUILibraryResources.WORK_AREA) :
                                        string.Format(SCMUILibraryResources.SandboxIsInSync, SCMUILibraryResources.SANDBOX);
                                        MessageDialog.Info(SCMUILibraryResources.RELOAD_OUTOFSYNC_RESOURCES, message);
                                    }
                                    else
                                    {
                                        foreach (string key in outOfSyncWorkspaces.Keys)
                                        {
                                            WorkspaceWrapper ws = outOfSyncWorkspaces[key];

                                            ITeamRepository repository =
                                                TeamPlatform.GetTeamRepositoryClient()
                                                          .GetTeamRepository(ws.RepositoryURL);
                                            // One load wizard per out-of-sync workspace, each on
                                            // the repository that matches its URL, with the
                                            // reload-out-of-sync option.
                                            new LoadWizardData(null, repository, ws.ItemId, null,
                                                               LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC).
                                                Show();
                                        }
                                    }
                                });
                 }),
                false);
        }

        /// <summary>
        /// Decides whether newly unresolved local files could clash with incoming changes. The
        /// first pass matches workspace, component and an exact path hint, and any match returns
        /// true. The second pass returns true when an unresolved file sits in a workspace and
        /// component that has incoming changes and its share root is a loaded top-level folder.
        /// Both sequences are enumerated more than once.
        /// </summary>
        public static bool DoesUnresolvedConflictWithIncoming(
            string sandbox,
            IEnumerable<UnresolvedFileSyncInfo> newUnresolvedFileSyncInfos,
            IEnumerable<IncomingFileSyncInformation> incomingFileSyncInfos,
            IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                        SCMUILibraryResources.CHECKING_FOR_POTENTIAL_CONFLICTS,
                                                        100);

                // first check the easy cases; yes go through the loops twice.
                foreach (UnresolvedFileSyncInfo newUnresolvedFileSyncInfo in newUnresolvedFileSyncInfos)
                {
                    foreach (IncomingFileSyncInformation incomingFileSyncInfo in incomingFileSyncInfos)
                    {
                        if (newUnresolvedFileSyncInfo.workspaceItemId.Equals(incomingFileSyncInfo.wkspSyncDTO.WorkspaceItemId) &&
                            newUnresolvedFileSyncInfo.componentItemId.Equals(incomingFileSyncInfo.compSyncDTO.ComponentItemId))
                        {
                            foreach (string hint in incomingFileSyncInfo.pathHints)
                            {
                                // Both the current and the new path hints are compared exactly
                                // with the unresolved file's path. Empty hints never match.
                                if (!string.IsNullOrEmpty(hint) && hint.Equals(newUnresolvedFileSyncInfo.path))
                                {
                                    return true;
                                }
                            }

                            foreach (string hint in incomingFileSyncInfo.newPathHints)
                            {
                                if (!string.IsNullOrEmpty(hint) && hint.Equals(newUnresolvedFileSyncInfo.path))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                monitor.Worked(50);

                // Maps each workspace id to the distinct component ids that have incoming changes.
                // For incoming infos (w1,c1), (w1,c2) and (w1,c1) it holds w1 → [c1, c2].
                var workspaceToComponentsMap = new Dictionary<string, List<string>>();

                foreach (IncomingFileSyncInformation incomingFileSyncInfo in incomingFileSyncInfos)
                {
                    string workspaceId = incomingFileSyncInfo.wkspSyncDTO.WorkspaceItemId;
                    List<string> comps = null;
                    if (workspaceToComponentsMap.ContainsKey(workspaceId))
                    {
                        comps = workspaceToComponentsMap[workspaceId];
                    }
                    else
                    {
                        comps = new List<string>();
                    }
                    if (!comps.Contains(incomingFileSyncInfo.compSyncDTO.ComponentItemId))
                    {
                        comps.Add(incomingFileSyncInfo.compSyncDTO.ComponentItemId);
                        // A new list is stored in the map only here. A list is created only when
                        // it lacks the current component, so every newly created list is stored.
                        workspaceToComponentsMap[workspaceId] = comps;
                    }
                }

                foreach (UnresolvedFileSyncInfo newUnresolvedFileSyncInfo in newUnresolvedFileSyncInfos)
                {
                    if (workspaceToComponentsMap.ContainsKey(newUnresolvedFileSyncInfo.workspaceItemId))
                    {
                        List<string> comps = workspaceToComponentsMap[newUnresolvedFileSyncInfo.workspaceItemId];
                        if (comps.Contains(newUnresolvedFileSyncInfo.componentItemId))
                        {
                            // The share root is found from the file's absolute path. Only a share
                            // rooted at a loaded top-level folder counts as a potential conflict.
                            string absolutePath =
                                ResilientPath.Combine(newUnresolvedFileSyncInfo.sandboxPath, newUnresolvedFileSyncInfo.path);

                            string shareRoot =
                                SandboxUtil.GetShareRoot2(newUnresolvedFileSyncInfo.sandboxPath, absolutePath, new SubProgressMonitor(monitor, 5));

                            bool isLoaded;
                            bool isTopLevel = SandboxUtil.IsTopLevelFolder(shareRoot, out isLoaded);

                            if (isTopLevel && isLoaded)
                            {
                                return true;
                            }
                        }
                    }
                }

                monitor.Worked(30);

                return false;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Like the one-argument comment prompt, but with a skip button and an owner. skipped is
        /// read from the dialog whatever the result. A true return means a non-null comment was
        /// entered.
        /// </summary>
        public static bool GetChangeSetComment(DependencyObject parent, string oldComment, out string newComment, out bool skipped)
        {

            InputDialogWithSkipButton dlg = new InputDialogWithSkipButton(parent, ScmUILibraryCommonMessages.EDIT_COMMENT_TITLE,
                                                                          ScmUILibraryCommonMessages.EDIT_COMMENT_MESSAGE,
                                                                          oldComment, UiUtilsCommonResources.SkipAndContinue);
            dlg.EnableMultiline();

            WPFUtil.ShowModalDialog(dlg);

            skipped = dlg.IsSkipped;
            newComment = null;

            if (dlg.Result != null)
            {
                newComment = dlg.Result;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the comment of the first active outgoing change set for the given paths, or null
        /// when there is none. isSingleChangeset is true only when SyncCache returns exactly one
        /// entry, which tells the caller that the comment applies to every path.
        /// </summary>
        public static string GetCommentFromChangeset(string sandbox, IList<string> paths, out bool isSingleChangeset, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_CHANGESET_DETAILS_PROGRESS, 100);
                var versionableIds = GetVersionableIds(sandbox, paths,
                                                       new SubProgressMonitor(monitor, 20));
                isSingleChangeset = false;
                OutgoingFileSyncInformation[] outgoingSyncInfos = null;

                SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(versionableIds, false,
                                                                    out outgoingSyncInfos,
                                                                    new SubProgressMonitor(monitor, 80));

                // The first entry must exist and have a change-set id before its comment is used.
                // Otherwise the method falls through to return null, and isSingleChangeset stays
                // false.
                if (outgoingSyncInfos != null && outgoingSyncInfos.Length != 0 &&
                    outgoingSyncInfos[0] != null && !string.IsNullOrEmpty(outgoingSyncInfos[0].changesetId))
                {
                    if (outgoingSyncInfos.Length == 1)
                    {
                        isSingleChangeset = true;
                    }
                    return outgoingSyncInfos[0].changeSetComment;
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;

        }

    }
}
