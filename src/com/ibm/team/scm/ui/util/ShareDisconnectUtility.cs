/*
 * Runs the share and disconnect operations that link sandbox resources to repository workspaces
 * and components, reporting progress through a monitor that is always closed in a finally block.
 * Share first stops on any out-of-sync workspace, then refreshes the share roots, where other
 * failures are only traced. Depending on the chosen output, it shares into a new workspace, a new
 * component or an existing component, and then activates the target workspace. A share failure is
 * held back until that activation has been tried. Disconnect runs the same out-of-sync check,
 * keeps only the selected roots that are currently shared and disconnects those.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using Dr = com.ibm.team.repository.common;

using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.process.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.client;
using System.Windows;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.client;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.util
{
    using UiDisposition = com.ibm.team.foundation.core.client.applicationmetrics.ApplicationMetricData.Disposition;
    using static com.ibm.team.filesystem.client.FilesystemClient;
    using com.ibm.team.repository.common;
    /// <summary>
    /// Store all the util functions in the class
    /// </summary>
    public class ShareDisconnectUtility
    {

        /// <summary>
        /// Function to share components/change/folders
        /// </summary>
        /// <param name="args">the share arguments chosen by the user</param>
        /// <param name="newComponentCreated">set when a new component was created by the share</param>
        /// <param name="newWorkspaceCreated">set when a new workspace was created by the share</param>
        /// <param name="shareToNewComponentWorkspace">the workspace that was shared to, when it was fetched again</param>
        /// <param name="monitor">The progress monitor</param>
        /// <returns>The SharedResult data transfer object</returns>        
        public static ShareResultDTO Share(ShareArguments args, out Boolean newComponentCreated, out Boolean newWorkspaceCreated, out WorkspaceWorkingCopy shareToNewComponentWorkspace, IProgressMonitor monitor)
        {
            // The out parameters are assigned before anything can throw, so callers see false/null
            // unless a later step sets them.
            newComponentCreated = false;
            newWorkspaceCreated = false;
            shareToNewComponentWorkspace = null;
            // The 100 units are handed out to each step through SubProgressMonitor: 5 for the
            // out-of-sync check, 5 for refresh, 70 for the share call, 15 for re-fetching the
            // workspace and 5 for activation.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SHARING_SELECTED, 100);
            FilesystemClient fsclient = FilesystemClient.DefaultInstance;

            try
            {
                string sandbox = args.Sandbox;
                ShareResultDTO res = null;

                //refresh the requested resources, but don't fail if there is an error
                try
                {
                    List<string> outOfSync;
                    // An out-of-sync workspace throws inside this try block and is rethrown by
                    // the catch below, so the share does not go ahead.
                    Boolean outOfSyncWorkspaceExists = FilesystemUtil.AreThereOutOfSyncWorkspaces(out outOfSync, new SubProgressMonitor(monitor, 5));
                    if (outOfSyncWorkspaceExists)
                    {
                        throw new WorkspaceOutofSyncException(FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE, outOfSync);
                    }

                    // Refresh the workspace and all associated  workspaces to avoid conflict during the share.
                    IList<String> toRefreshList = args.Output.ShareRoots;
                    // RefreshResources takes an array, so the output's share roots are copied into
                    // one. The check-in below uses args.ShareRoots instead.
                    String[] toRefresh = new String[toRefreshList.Count];
                    toRefreshList.CopyTo(toRefresh, 0);

                    fsclient.RefreshResources(sandbox, toRefresh, new SubProgressMonitor(monitor, 5));
                }
                catch (WorkspaceOutofSyncException)
                {
                    // Only the out-of-sync failure leaves this block. Every other refresh error is
                    // traced as a warning, and the share continues.
                    throw;
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ShareDisconnectUtility::RunShareOperation: error sharing: " + e);
                }

                // Only make the create components and workspaces dialog and actions if this is not a review empty and if
                // we are creating a new stream(not empty scm)
                if (args.ReviewIgnores != true)
                {
                    monitor.Worked(5);

                    // These are the paths that the share call will check in.
                    String[] toCheckIn = new String[args.ShareRoots.Count];
                    args.ShareRoots.CopyTo(toCheckIn, 0);
                    // Stays null until a target workspace id is known. For a new workspace,
                    // ShareToNewWorkspace fills it through the ref parameter.
                    String changeActivateToWorkspace = null;
                    // Holds a share failure so that activation below still runs before the failure
                    // is rethrown.
                    Exception toThrow = null;
                    try
                    {
                        // No output workspace means a new one is created. Otherwise the
                        // component's item id chooses between creating a component and sharing
                        // into an existing one.
                        if (args.Output.Workspace == null)
                        {
                            newWorkspaceCreated = true;
                            res = fsclient.ShareToNewWorkspace(
                                                ref
                                                changeActivateToWorkspace,
                                                sandbox,
                                                args.Output.Repository,
                                                args.Output.NewWorkspace,
                                                args.Output.SeedWorkspace,
                                                args.Output.Component,
                                                args.Output.NewComponentVisibility,
                                                args.CheckInNewShareChildren,
                                                toCheckIn,
                                                null,
                                                new SubProgressMonitor(monitor, 70));
                            if (!string.IsNullOrEmpty(changeActivateToWorkspace))
                            {
                                // The new workspace is fetched only when the share reported its
                                // id.
                                shareToNewComponentWorkspace = fsclient.GetWorkspace(args.Output.Repository, changeActivateToWorkspace, true, new SubProgressMonitor(monitor, 15));
                            }
                        }
                        else
                        {
                            // The id of an existing workspace is known before the share call, so
                            // activation is tried even if that call fails.
                            changeActivateToWorkspace = args.Output.Workspace.ItemId;
                            // the share dialog uses a particular value to flag to create a new component.
                            if (args.Output.Component.ItemId.Equals("new"))
                            {
                                string folderId = null;
                                string path = null;

                                // A chosen folder always passes its id, and the new-folder path is
                                // passed only when that id is the same "new" marker used for
                                // components.
                                if (args.Output.Folder != null)
                                {
                                    folderId = args.Output.Folder.ItemId;

                                    if (args.Output.Folder.ItemId.Equals("new"))
                                    {
                                        path = args.Output.NewFolderPath;
                                    }
                                }
                                res = fsclient.ShareToNewComponent(sandbox, args.Output.Repository, args.Output.Workspace,
                                   args.Output.Component.Name, args.Output.NewComponentVisibility, args.CheckInNewShareChildren, toCheckIn, null, folderId, path, new SubProgressMonitor(monitor, 70));
                                // Reached only when ShareToNewComponent returns without throwing,
                                // so the flag is never set for a failed share.
                                newComponentCreated = true;
                                shareToNewComponentWorkspace = fsclient.GetWorkspace(args.Output.Repository, changeActivateToWorkspace, true, new SubProgressMonitor(monitor, 15));
                            }
                            else
                            {
                                string folderId = null;
                                string path = null;

                                if (args.Output.Folder != null)
                                {
                                    folderId = args.Output.Folder.ItemId;

                                    if (args.Output.Folder.ItemId.Equals("new"))
                                    {
                                        path = args.Output.NewFolderPath;
                                    }
                                }
                                res = fsclient.ShareToComponent(sandbox, args.Output.Repository, args.Output.Workspace,
                                    args.Output.Component, args.CheckInNewShareChildren, toCheckIn, null, folderId, path, new SubProgressMonitor(monitor, 70));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        toThrow = e;
                    }
                    if (changeActivateToWorkspace != null)
                    {
                        try
                        {
                            //this is necessary to load the contents of the folders when the workspace is not already loaded. 
                            //Operations like renames, deletes, etc., would need this as well, but we rely on the user to explicitly add the folder contents
                            fsclient.Activate(sandbox, args.Output.Repository, changeActivateToWorkspace, new SubProgressMonitor(monitor, 5));
                        }
                        catch
                        {
                            // An activation error is rethrown only when the share itself
                            // succeeded. If both failed, the share's exception is the one reported
                            // and the activation error is dropped.
                            if (toThrow == null)
                            {
                                throw;
                            }
                        }
                    }
                    if (toThrow != null)
                    {
                        throw toThrow;
                    }
                }
                else
                {
                    // When ReviewIgnores is true, nothing is shared and res stays null.
                    monitor.Worked(100);
                }
                return res;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Disconnect
        /// </summary>
        /// <param name="args">The shared resources to be disconnected</param>
        public static UnLoadResultDTO Disconnect(DisconnectArguments args, IProgressMonitor monitor)
        {
            // Disconnect has a 12-unit budget: 2 for the out-of-sync check, 5 for reading
            // properties and 5 for the disconnect.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.DISCONNECTING_PROJECTS, 12);
            try
            {
                FilesystemClient fsclient = FilesystemClient.DefaultInstance;

                List<string> outOfSync;
                // The check runs before any resource is touched, so an out-of-sync workspace stops
                // the disconnect entirely.
                Boolean outOfSyncWorkspaceExists = FilesystemUtil.AreThereOutOfSyncWorkspaces(out outOfSync, new SubProgressMonitor(monitor, 2));
                if (outOfSyncWorkspaceExists)
                {
                    throw new WorkspaceOutofSyncException(FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE, outOfSync);
                }
                if (args.ShareRoots.Count > 0)
                {
                    //get list of those selected that are shared to unshare
                    string[] paths = new string[args.ShareRoots.Count];
                    args.ShareRoots.CopyTo(paths, 0);
                    // Resource properties show which selected roots are actually shared. Unshared
                    // selections are left out without any error.
                    ResourcePropertiesDTO[] resProps = fsclient.GetResourceProperties(args.Sandbox, paths, new SubProgressMonitor(monitor, 5));
                    IList<String> shares = new List<String>();
                    foreach (var resProp in resProps)
                    {
                        if (resProp.Shared)
                            shares.Add(resProp.FullPath);
                    }
                    if (shares.Count > 0)
                    {
                        paths = new string[shares.Count];
                        shares.CopyTo(paths, 0);
                        // This is the only path that returns a result. With no roots, or no shared
                        // roots, the method returns null after Done has run.
                        return fsclient.DisconnectProjects(args.Sandbox, paths, new SubProgressMonitor(monitor, 5));
                    }
                    else
                    {
                        monitor.Worked(5);                        
                    }
                }
                else
                {
                    monitor.Worked(10);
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
