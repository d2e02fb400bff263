/*
 * Lets a user view and change read-access permissions for selected versionables (files, symbolic
 * links and folders) of a component. A contributed menu item binds the ChangeAccessControl
 * command. Executing it runs a fetch through an OperationRunner with a progress dialog, and the
 * completion callback maps the returned reports to an AccessPermissionData, shows
 * AccessPermissionSelectionDialog modally and, on OK, starts a second runner that sends the set
 * request. A parallel path takes a list of arguments, groups them by component ID, fetches one
 * result per component and applies the single chosen permission to every argument. The
 * ReadAccessHandlerArguments objects are the shared state: fetch code sets IsFolderSelected, the
 * dialog result fills the changeAccess fields, and the save code reads them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;

using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common.rest;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Every member is static and no field holds per-operation data; everything an operation needs
    /// travels in ReadAccessHandlerArguments from the menu item, through the fetch and the dialog,
    /// to the save.
    /// </summary>
    public static class AccessPermissionHandler
    {
        /// <summary>
        /// Type names and namespaces for the get request. "File" and "FileItem" both become
        /// FileItem in com.ibm.team.filesystem, any of the three symbolic-link spellings becomes
        /// SymbolicLink in that same namespace, and every other type becomes Folder in
        /// com.ibm.team.scm. The set request instead uses lower-case "file",
        /// VERSIONABLE_SYMBOLIC_LINK and VERSIONABLE_FOLDER_TYPE.
        /// </summary>
        private const string VERSIONABLE_FILE_ITEM_NAMESPACE = "com.ibm.team.filesystem";
        private const string VERSIONABLE_FILE_ITEM_TYPE = "FileItem";
        private const string VERSIONABLE_FILE_TYPE = "File";
        private const string VERSIONABLE_FOLDER_TYPE= "folder";
        private const string VERSIONABLE_SYMBOLIC_LINK = "symbolic_link";
        private const string VERSIONABLE_SYM_LINK = "SYM_LINK";
        private const string VERSIONABLESYMBOLICLINK = "SymbolicLink";
        private const string VERSIONABLE_FOLDER_ITEM_NAMESPACE = "com.ibm.team.scm";
        private const string VERSIONABLE_FOLDER_ITEM_TYPE = "Folder";

        /// <summary>
        /// Item type and namespace pairs written into the read context of the set request, one pair
        /// per non-public scope. Team areas reuse PROJECTAREA_SCOPE_ITEM_NAMESPACE, and
        /// ACCESS_GROUP_ITEM_NAMESPACE holds the same text.
        /// </summary>
        private const string PRIVATE_SCOPE_ITEM_NAMESPACE = "com.ibm.team.repository";
        private const string PRIVATE_SCOPE_ITEM_TYPE = "Contributor";
        private const string PROJECTAREA_SCOPE_ITEM_NAMESPACE = "com.ibm.team.process";
        private const string PROJECTAREA_SCOPE_ITEM_TYPE = "ProjectArea";
        private const string TEAMAREA_SCOPE_ITEM_TYPE = "TeamArea";
        private const string ACCESS_GROUP_ITEM_NAMESPACE = "com.ibm.team.process";
        private const string ACCESS_GROUP_ITEM_TYPE = "AccessGroup";
         
        /// <summary>
        /// Builds the context-menu entry for one selection. The argument object becomes the command
        /// parameter, so CmdCanExecute and CmdExecuted later receive this same instance and any
        /// changes made to it.
        /// </summary>
        public static ContributedMenuItem GetContributedMenuItem(ReadAccessHandlerArguments arg)
        {
            ContributedMenuItem item = new ContributedMenuItem();

            item.Header = SCMUIConstants.CHANGE_ACCESS_CONTROL_ACTION;
            item.Icon = null;
            item.CommandParameter = arg;
            item.MenuGroup = MenuGroup.ACTIONS;
            item.Relevance = 8;
            // Only valid arguments get the command binding and the command. An invalid selection
            // still yields a visible but disabled item with no command attached.
            if (ValidateInputArgs(arg))
            {
                item.CommandBindings.Add(new CommandBinding(SCMUILibraryCommands.ChangeAccessControl, CmdExecuted, CmdCanExecute));

                item.Command = SCMUILibraryCommands.ChangeAccessControl;
                item.IsEnabled = true;
            }
            else
            {
                item.IsEnabled = false;
            }

            return item;
        }

        /// <summary>
        /// Title of the progress dialog that CmdExecuted opens for the fetch.
        /// </summary>
        private static string ActionTitle
        {
            get
            {
                return SCMUIConstants.CHANGE_ACCESS_CONTROL_ACTION;
            }
        }

        private static string ErrorMessage
        {
            get
            {
                return SCMUILibraryResources.AccessPermissions_SetPermissionIncomplete;
            }
        }

        /// <summary>
        /// Command handler for one selection. After the type checks it starts the fetch:
        /// HandleAccessOperationRun produces the result, and HandleAccessOperationRunCompleted
        /// receives it together with the cancel flag and any error.
        /// </summary>
        private static void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            // The sender has to be a DependencyObject because it becomes the owner of the progress
            // dialog. A bad sender or parameter is only traced, and the user sees nothing.
            if (args == null ||
                sender == null ||
                !(sender is DependencyObject) ||
                args.Parameter == null ||
                !(args.Parameter is ReadAccessHandlerArguments))
            {
                RTCTrace.Msg(TraceLevel.Error, "AccessPermissionHandler.PerformExecute(): Invalid input argument or type");
                return;
            }
            // The progress viewer is created per execution and handed to the runner, so each fetch
            // gets its own dialog.
            IProgressViewer pv = new ProgressMonitorDialog(sender as DependencyObject, ActionTitle);
            OperationRunner<ReadAccessHandlerArguments, ScmVersionablePermissionsResult> orGetReadAccess =
                new OperationRunner<ReadAccessHandlerArguments, ScmVersionablePermissionsResult>(pv);
            orGetReadAccess.Run(HandleAccessOperationRun, args.Parameter as ReadAccessHandlerArguments,  HandleAccessOperationRunCompleted);
        }

        /// <summary>
        /// Runs on each WPF can-execute query. When the parameter is missing or of another type,
        /// CanExecute is left unset, which keeps the command disabled.
        /// </summary>
        private static void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (args == null ||
                args.Parameter == null ||
                !(args.Parameter is ReadAccessHandlerArguments))
            {
                return;
            }

            args.CanExecute = ValidateInputArgs(args.Parameter as ReadAccessHandlerArguments);
        }

        /// <summary>
        /// Returns true only when a repository URL, a component ID and at least one versionable are
        /// present, and every Folder entry comes with all three parent seed fields. Each rejection
        /// is traced as a warning.
        /// </summary>
        private static bool ValidateInputArgs(ReadAccessHandlerArguments arg)
        {
            if (arg == null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "AccessPermissionHandler.ValidateInputArgs(): Null args");
                return false;
            }

            if (String.IsNullOrEmpty(arg.repositoryURL) ||
                String.IsNullOrEmpty(arg.componentID) ||
                arg.versionables == null ||
                arg.versionables.Count <= 0)
            {
                RTCTrace.Msg(TraceLevel.Warning, "AccessPermissionHandler.ValidateInputArgs(): Null repository URL or component id or versionable");
                return false;
            }

            foreach (VersionableInfo v in arg.versionables)
            {
                // This is an exact, case-sensitive match on "Folder", whereas IsArgFolder and the
                // request mapping ignore case. The parent seed fields checked here are the same
                // ones the save step needs when children are included.
                if (VERSIONABLE_FOLDER_ITEM_TYPE.Equals(v.Type))
                {
                    if (String.IsNullOrEmpty(arg.parentSeed_ItemID) ||
                        String.IsNullOrEmpty(arg.parentSeed_repoUrl) ||
                        String.IsNullOrEmpty(arg.parentSeed_Type))
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "AccessPermissionHandler.ValidateInputArgs(): Invalid folder details");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one get request per distinct component ID from a multiple selection, merging
        /// arguments that share a component. For example, two arguments for component C with 2 and
        /// 3 versionables give one request with 5 entries, filled in argument order. As a side
        /// effect, IsFolderSelected is set on every argument.
        /// </summary>
        private static List<ParmsGetVersionablePermissions> GetComponentsAndVersionablesFromArgs(List<ReadAccessHandlerArguments> args)
        {
            List<ParmsGetVersionablePermissions> parms = new List<ParmsGetVersionablePermissions>();
            Dictionary<string, List<ReadAccessHandlerArguments>> ComponentId_ReadAccessHandlerArguments_List = new Dictionary<string, List<ReadAccessHandlerArguments>>();

            foreach (ReadAccessHandlerArguments arg in args)
            {
                // Arguments are grouped under their componentID key, keeping their list order
                // within each group.
                if (ComponentId_ReadAccessHandlerArguments_List.ContainsKey(arg.componentID))
                {
                    ComponentId_ReadAccessHandlerArguments_List[arg.componentID].Add(arg);
                }
                else
                {
                    List<ReadAccessHandlerArguments> list = new List<ReadAccessHandlerArguments>();
                    list.Add(arg);
                    ComponentId_ReadAccessHandlerArguments_List.Add(arg.componentID, list);
                }
                // The flag is refreshed on every call, so both the fetch and its completion, which
                // each call this method, see a current value.
                arg.IsFolderSelected = IsArgFolder(arg);
            }

            // For each component ID get the versionables and Add it to the list
            foreach (KeyValuePair<string, List<ReadAccessHandlerArguments>> componentId_ReadAccessArguments in ComponentId_ReadAccessHandlerArguments_List)
            {
                ParmsGetVersionablePermissions parm = new ParmsGetVersionablePermissions();
                parm.componentId = componentId_ReadAccessArguments.Key;

                // The arrays are sized to the summed count first because the three parallel arrays
                // are filled through one index that runs across all arguments of the component.
                int versionableCount = 0;
                foreach (ReadAccessHandlerArguments componentArg in componentId_ReadAccessArguments.Value)
                {
                    versionableCount += componentArg.versionables.Count;
                }

                parm.versionableItemId = new string[versionableCount];
                parm.versionableItemType = new string[versionableCount];
                parm.versionableItemTypeNamespace = new string[versionableCount];

                // i is declared alongside argIndex but never reset, so each argument's
                // versionables continue after the previous argument's last slot: with 2 and 3
                // entries, the second argument fills slots 2 to 4.
                for (int argIndex = 0, i = 0; argIndex < componentId_ReadAccessArguments.Value.Count; argIndex++)
                {
                    foreach (VersionableInfo info in componentId_ReadAccessArguments.Value[argIndex].versionables)
                    {
                        parm.versionableItemId[i] = info.ItemID;
                        // Any type that is not recognised as a file or a link, including
                        // unrecognised text, is sent as a Folder.
                        if (info.Type.Equals(VERSIONABLE_FILE_TYPE, StringComparison.InvariantCultureIgnoreCase) ||
                            info.Type.Equals(VERSIONABLE_FILE_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            parm.versionableItemType[i] = VERSIONABLE_FILE_ITEM_TYPE;
                            parm.versionableItemTypeNamespace[i] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                        }
                        else if(info.Type.Equals(VERSIONABLE_SYMBOLIC_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                            info.Type.Equals(VERSIONABLE_SYM_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                            info.Type.Equals(VERSIONABLESYMBOLICLINK, StringComparison.InvariantCultureIgnoreCase))
                        {
                            parm.versionableItemType[i] = VERSIONABLESYMBOLICLINK;
                            parm.versionableItemTypeNamespace[i] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                        }
                        else
                        {
                            parm.versionableItemType[i] = VERSIONABLE_FOLDER_ITEM_TYPE;
                            parm.versionableItemTypeNamespace[i] = VERSIONABLE_FOLDER_ITEM_NAMESPACE;
                        }
                        i++;
                    }
                }

                parms.Add(parm);
            }

            return parms;
        }

        /// <summary>
        /// Fetch step of the multiple-selection path. It sends one get request per component and
        /// returns the results in request order. The monitor is begun with 10 units, and each
        /// request takes a 2-unit sub-monitor.
        /// </summary>
        public static List<ScmVersionablePermissionsResult> HandleAccessOperationMultipleSelectionRun(List<ReadAccessHandlerArguments> args, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.AccessPermissions_FetchingPermissions, 10);
            List<ScmVersionablePermissionsResult> results = new List<ScmVersionablePermissionsResult>();

            try
            {
                List<ParmsGetVersionablePermissions> parms = GetComponentsAndVersionablesFromArgs(args);
                ITeamRepository repo = null;

                foreach(ParmsGetVersionablePermissions param in parms)
                {
                    // Only the first argument found for the component is checked, and its
                    // repository URL is used for the whole merged request.
                    ReadAccessHandlerArguments arg = args.Find(
                                x => x.componentID == param.componentId
                                );
                
                    if (arg == null ||
                        String.IsNullOrEmpty(arg.componentID) ||
                        arg.versionables.Count < 1)
                    {
                        // An invalid argument makes the method return null, dropping the results
                        // already fetched; the finally block still calls Done on the monitor.
                        return null;
                    }

                    repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(arg.repositoryURL);
                    if (repo == null)
                    {
                        // Thrown inside the try, so the finally still closes the monitor before
                        // the exception leaves the method.
                        throw new UnknownRepositoryException(
                                arg.repositoryURL,
                                TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories()
                        );
                    }

                    // Checked before each request, so a cancel stops the loop before the next
                    // component is queried.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    results.Add(ScmClient.DefaultInstance.GetVersionablePermissions(repo, param, new SubProgressMonitor(monitor, 2)));
                }

                
            }
            finally
            {
                monitor.Done();
            }

            return results;
        }

        /// <summary>
        /// Case-insensitive search for any Folder-typed versionable; one match is enough to return
        /// true.
        /// </summary>
        private static bool IsArgFolder(ReadAccessHandlerArguments arg)
        {
            // Check if the selection args contain a Folder
            foreach (VersionableInfo info in arg.versionables)
            {
                if (info.Type.Equals(VERSIONABLE_FOLDER_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a public entry for each selected versionable whose item ID appears in no report
        /// item of any result. It fills and returns the list that was passed in, not a new one, and
        /// stops scanning as soon as that list holds at least one entry.
        /// </summary>
        private static List<AccessPermissionData> getReportForArgsWithNoPermission(List<ReadAccessHandlerArguments> args,List<ScmVersionablePermissionsResult> results, List<AccessPermissionData> visibilityDataList)
        {
            List<AccessPermissionData> AccessPermissionDataList = visibilityDataList;
            foreach(ReadAccessHandlerArguments arg in args)
            {
                foreach(VersionableInfo info in arg.versionables)
                {
                    //Check if Result Does not Contains info.itemId
                    bool rContainsInfo = false;
                    foreach (ScmVersionablePermissionsResult result in results)
                    {
                        if (result.Reports != null)
                        {
                            foreach (ScmVersionablePermissionsReport report in result.Reports)
                            {
                                foreach (string item in report.Items)
                                {
                                    // The break leaves only the innermost loop. The remaining
                                    // reports are still scanned, but they cannot reset the flag.
                                    if (info.ItemID == item.ToString())
                                    {
                                        rContainsInfo = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (!rContainsInfo)
                    {
                        // If result does no Contain the item in Versionable information, then it is public.
                        AccessPermissionData newData = new AccessPermissionData();
                        newData.AccessScope = AccessPermissionData.PUBLIC_SCOPE;

                        AccessPermissionDataList.Add(newData);
                    }

                    if (AccessPermissionDataList.Count > 0)
                    {
                        return AccessPermissionDataList;
                    }
                }
            }
            
            return AccessPermissionDataList;
        }

        /// <summary>
        /// Completion of the multiple-selection fetch. It builds one AccessPermissionData per
        /// report of each result, or one public entry for a result without reports, and reduces
        /// them to one permission with GetReadAccessPermission. It then shows the dialog and, on
        /// OK, copies the choice into every argument and starts the multiple save.
        /// </summary>
        public static void HandleAccessOperationMultipleSelectionRunCompleted(List<ReadAccessHandlerArguments> args, List<ScmVersionablePermissionsResult> results, bool cancelled, Exception error)
        {
            List<AccessPermissionData> visibilityDataList = new List<AccessPermissionData>();
            ITeamRepository repo = null;
            // This stays false when results is empty, because it is only assigned inside the loop
            // below.
            bool folderAltertProperty = false;

            // Cancel, error and a null result all end the handler before any dialog appears.
            // Errors are passed to ExceptionHandler with the fetching titles.
            if (cancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.AccessPermissions_FetchingPermissions,
                                        SCMUILibraryResources.AccessPermissions_ErrorFetchingPermissions,
                                        error);
                return;
            }

            // A null result means the fetch rejected the arguments. Nothing is shown in that case.
            if (results == null)
            {
                return;
            }

            // Entries for versionables that are missing from all reports go first, ahead of the
            // per-report entries added below.
            visibilityDataList = getReportForArgsWithNoPermission(args, results, visibilityDataList);

            // Results follow the order of the per-component requests, so result i belongs to
            // the i-th component.
            List<ParmsGetVersionablePermissions> parms = GetComponentsAndVersionablesFromArgs(args);
            for (int argsIndex = 0; argsIndex < results.Count; argsIndex++)
            {

                ScmVersionablePermissionsResult result = results[argsIndex];

                // Recomputing the request list also refreshes IsFolderSelected on every argument
                // before the flag is read just below.
                ReadAccessHandlerArguments arg = args.Find(x => x.componentID == parms[argsIndex].componentId);
               
                    // The dialog is told whether any selected argument is a folder.
                    folderAltertProperty = args.Exists(x => x.IsFolderSelected);
                

                // A null entry in results ends the whole handler, so no dialog is shown for any
                // component.
                if (result == null)
                {
                    return;
                }

                string repoUrl = arg.repositoryURL;

                // repo is overwritten on each pass, so the dialog receives the repository of the
                // last result processed.
                repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
                if (repo == null)
                {
                    // Thrown outside the try block below, so it leaves this handler instead of
                    // being traced.
                    throw new UnknownRepositoryException(
                            repoUrl,
                            TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories()
                    );
                }

                try
                {
                    // A result with nothing reported for its component is shown as public.
                    if (result.Reports == null ||
                        result.Reports.Length == 0)
                    {
                        AccessPermissionData visibilityData = new AccessPermissionData();
                        visibilityData.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
                        visibilityDataList.Add(visibilityData);
                    }
                    else
                    {
                        for (int ri = 0; ri < result.Reports.Length; ri++)
                        {
                            AccessPermissionData visibilityData = new AccessPermissionData();
                            visibilityData.AccessScope = null;

                            // The match is exact and case-sensitive on "true". Any inaccessible
                            // report shows the access-denied dialog and ends the handler without
                            // the selection dialog.
                            if (result.Reports[ri].IsReportOfInaccessible != null && result.Reports[ri].IsReportOfInaccessible.Equals("true"))
                            {
                                MessageDialog.DetailedError(null,
                                           SCMUILibraryResources.AccessPermissions_FetchingPermissions, 
                                           SCMUILibraryResources.AccessPermissions_AccessDeniedTitle,
                                           SCMUILibraryResources.AccessPermissions_AccessDeniedMessage);
                                return;
                            }

                            // ReadContext.ItemType is matched case-insensitively against the scope
                            // constants. For every scope except public, the owner label and item
                            // ID are copied from the report.
                            if (result.Reports[ri].ReadContext != null && result.Reports[ri].ReadContext.ItemType != null)
                            {
                                if (result.Reports[ri].ReadContext.ItemType.Equals(AccessPermissionData.PUBLIC_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    visibilityData.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
                                }
                                else if (result.Reports[ri].ReadContext.ItemType.Equals(AccessPermissionData.PRIVATE_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    visibilityData.AccessScope = AccessPermissionData.PRIVATE_SCOPE;
                                    visibilityData.ScopeOwnerlabel = result.Reports[ri].ReadContextLabel;
                                    visibilityData.ScopeOwnerItemId = result.Reports[ri].ReadContext.ItemId;
                                }
                                else if (result.Reports[ri].ReadContext.ItemType.Equals(AccessPermissionData.PROJECT_AREA_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    visibilityData.AccessScope = AccessPermissionData.PROJECT_AREA_SCOPE;
                                    visibilityData.ScopeOwnerlabel = result.Reports[ri].ReadContextLabel;
                                    visibilityData.ScopeOwnerItemId = result.Reports[ri].ReadContext.ItemId;
                                }
                                else if (result.Reports[ri].ReadContext.ItemType.Equals(AccessPermissionData.TEAM_AREA_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    visibilityData.AccessScope = AccessPermissionData.TEAM_AREA_SCOPE;
                                    visibilityData.ScopeOwnerlabel = result.Reports[ri].ReadContextLabel;
                                    visibilityData.ScopeOwnerItemId = result.Reports[ri].ReadContext.ItemId;
                                }
                                else if (result.Reports[ri].ReadContext.ItemType.Equals(AccessPermissionData.ACCESS_GROUP_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    visibilityData.AccessScope = AccessPermissionData.ACCESS_GROUP_SCOPE;
                                    visibilityData.ScopeOwnerItemId = result.Reports[ri].ReadContext.ItemId;
                                    visibilityData.ScopeOwnerlabel = result.Reports[ri].ReadContextLabel;
                                }
                            }

                            visibilityDataList.Add(visibilityData);

                            // A report whose type matched no scope leaves AccessScope null. The
                            // entry is still added, but the error dialog then ends the handler.
                            if (visibilityData.AccessScope == null)
                            {
                                MessageDialog.DetailedError(null,
                                           SCMUILibraryResources.AccessPermissions_FetchingPermissions, 
                                           SCMUILibraryResources.AccessPermissions_ErrorFetchingPermissions,
                                           SCMUILibraryResources.AccessPermission_FailedAccessPermission);
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception for one result is only traced, and the loop moves on to
                    // the next result.
                    RTCTrace.Msg(TraceLevel.Error, "Error in AccessPermissionHandler:HandleAccessOperationRunCompleted " + ex.Message);
                }
            }
            // If results is empty, the loop never runs. The list then holds only the entries from
            // getReportForArgsWithNoPermission, and repo stays null.
            AccessPermissionData accessPermission = GetReadAccessPermission(visibilityDataList);
            // The argument count tells the dialog how many selections it applies to.
            // folderAltertProperty is true if any argument has a folder.
            AccessPermissionSelectionDialog dialog = new AccessPermissionSelectionDialog(null, repo, accessPermission, folderAltertProperty,args.Count);
            WPFUtil.ShowModalDialog(dialog);
            
            if (dialog.DialogResult == true)
            {
                // accessResult holds the same argument objects, now carrying the chosen
                // permission.
                List<ReadAccessHandlerArguments> accessResult = new List<ReadAccessHandlerArguments>();
                foreach (ReadAccessHandlerArguments arg in args)
                {
                    // Every argument receives the same scope, owner ID and include-children choice
                    // from the dialog page.
                    AccessPermissionData dd = dialog._Permission_Page.PermissionData;
                    arg.changeAccess_ScopeVisibility = dd.AccessScope;
                    arg.changeAccess_ScopeItemID = dd.ScopeOwnerItemId;
                    arg.changeAccess_IncludeChildrenTrue = dd.IncludeChildren;
                    accessResult.Add(arg);
                }
                SaveAccessPermissionMultipleSelection(accessResult);
            }

        }

        /// <summary>
        /// Reduces the collected entries to one permission for the dialog. A single entry is
        /// returned as it is. Otherwise adjacent pairs are compared: only when both scope and owner
        /// ID differ does it return a new public entry, and otherwise it keeps the later entry.
        /// [Project A, Project A] gives the second entry, [Private X, Team Y] gives public, and
        /// [Project A, Team A] with the same owner ID returns Team A.
        /// </summary>
        private static AccessPermissionData GetReadAccessPermission(List<AccessPermissionData> visibilityDataList)
        {
            AccessPermissionData data = new AccessPermissionData();
            if (visibilityDataList.Count <= 1)
            {
                return visibilityDataList[0];
            }
            for (int i = 1; i < visibilityDataList.Count; i++)
            {
                if (visibilityDataList[i-1].AccessScope != visibilityDataList[i].AccessScope &&
                    visibilityDataList[i - 1].ScopeOwnerItemId != visibilityDataList[i].ScopeOwnerItemId)
                {
                    data.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
                    return data;
                }
                // With two or more entries the loop runs at least once, so the initial empty data
                // is always replaced, either here or by the public result.
                data = visibilityDataList[i];
            }
            return data;
           
        }

        /// <summary>
        /// Completion of the single-selection fetch. It reads only the first report, converts it to
        /// an AccessPermissionData, shows the dialog and, on OK, stores the choice in arg and
        /// starts the save.
        /// </summary>
        public static void HandleAccessOperationRunCompleted(ReadAccessHandlerArguments arg, ScmVersionablePermissionsResult result, bool cancelled, Exception error)
        {
            if (cancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.AccessPermissions_FetchingPermissions,
                                        SCMUILibraryResources.AccessPermissions_ErrorFetchingPermissions,
                                        error);
                return;
            }

            // HandleAccessOperationRun returns null for invalid arguments; in that case nothing is
            // shown.
            if (result == null)
            {
                return;
            }

            string repoUrl = arg.repositoryURL;

            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
            if (repo == null)
            {
                // Thrown before the try, so the trace handler below does not catch it.
                throw new UnknownRepositoryException(
                        repoUrl,
                        TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories()
                );
            }

            try
            {
                AccessPermissionData visibilityData = new AccessPermissionData();
                visibilityData.AccessScope = null;

                // A result with no reports is presented as public.
                if (result.Reports == null || 
                    result.Reports.Length == 0)
                {
                    visibilityData.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
                }
                else
                {
                    // Only Reports[0] is examined; any further reports in the result are not read.
                    if (result.Reports[0].IsReportOfInaccessible != null &&
                        result.Reports[0].IsReportOfInaccessible.Equals("true"))
                    {
                        MessageDialog.DetailedError(null,
                            SCMUILibraryResources.AccessPermissions_FetchingPermissions,
                            SCMUILibraryResources.AccessPermissions_AccessDeniedTitle,
                            SCMUILibraryResources.AccessPermissions_AccessDeniedMessage);
                        return;
                    }

                    if (result.Reports[0].ReadContext != null &&
                        result.Reports[0].ReadContext.ItemType != null)
                    {
                        if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.PUBLIC_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            visibilityData.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
                        }
                        else if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.PRIVATE_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            visibilityData.AccessScope = AccessPermissionData.PRIVATE_SCOPE;
                            visibilityData.ScopeOwnerlabel = result.Reports[0].ReadContextLabel;
                            visibilityData.ScopeOwnerItemId = result.Reports[0].ReadContext.ItemId;
                        }
                        else if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.PROJECT_AREA_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            visibilityData.AccessScope = AccessPermissionData.PROJECT_AREA_SCOPE;
                            visibilityData.ScopeOwnerlabel = result.Reports[0].ReadContextLabel;
                            visibilityData.ScopeOwnerItemId = result.Reports[0].ReadContext.ItemId;
                        }
                        else if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.TEAM_AREA_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            visibilityData.AccessScope = AccessPermissionData.TEAM_AREA_SCOPE;
                            visibilityData.ScopeOwnerlabel = result.Reports[0].ReadContextLabel;
                            visibilityData.ScopeOwnerItemId = result.Reports[0].ReadContext.ItemId;
                        }
                        else if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.ACCESS_GROUP_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            visibilityData.AccessScope = AccessPermissionData.ACCESS_GROUP_SCOPE;
                            visibilityData.ScopeOwnerItemId = result.Reports[0].ReadContext.ItemId;
                            visibilityData.ScopeOwnerlabel = result.Reports[0].ReadContextLabel;
                        }
                    }
                }

                // Reached when the first report's type matched none of the known scopes, or the
                // report had no read context.
                if (visibilityData.AccessScope == null)
                {
                    MessageDialog.DetailedError(null,
                                SCMUILibraryResources.AccessPermissions_FetchingPermissions, 
                                SCMUILibraryResources.AccessPermissions_ErrorFetchingPermissions,
                                SCMUILibraryResources.AccessPermission_FailedAccessPermission);
                    return;
                }

                // HandleAccessOperationRun set IsFolderSelected while building the request, and
                // the dialog uses it to learn whether a folder is part of the selection.
                AccessPermissionSelectionDialog dialog = new AccessPermissionSelectionDialog(null, repo, visibilityData,arg.IsFolderSelected);
                WPFUtil.ShowModalDialog(dialog);

                if (dialog.DialogResult == true)
                {
                    // Set ReadAccessHandlerArgument with returned access and call save operation
                    AccessPermissionData dd = dialog._Permission_Page.PermissionData;
                    arg.changeAccess_ScopeVisibility = dd.AccessScope;
                    arg.changeAccess_ScopeItemID = dd.ScopeOwnerItemId;
                   
                    arg.changeAccess_IncludeChildrenTrue = dd.IncludeChildren;
                    // The save runs in a new OperationRunner on the same arg object, which now
                    // holds the chosen scope, owner ID and include-children flag.
                    SaveAccessPermission(arg);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog or from starting the save are only traced; the user
                // sees no message.
                RTCTrace.Msg(TraceLevel.Error, "Error in AccessPermissionHandler:HandleAccessOperationRunCompleted " + ex.Message);
            }

        }

        /// <summary>
        /// Fetch step of the single-selection path. It returns null for invalid arguments before
        /// the monitor is begun. Otherwise it builds one get request from arg's versionables and
        /// returns the server result, giving all 10 units to one sub-monitor.
        /// </summary>
        public static ScmVersionablePermissionsResult HandleAccessOperationRun(ReadAccessHandlerArguments arg, IProgressMonitor monitor)
        {
            if (arg == null ||
                String.IsNullOrEmpty(arg.componentID) ||
                arg.versionables.Count < 1)
            {
                return null;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.AccessPermissions_FetchingPermissions, 10);
            try
            {
                string repoUrl = arg.repositoryURL;

                ITeamRepository repo =
                    TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
                if (repo == null)
                {
                    throw new UnknownRepositoryException(
                            repoUrl,
                            TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories()
                    );
                }

                ParmsGetVersionablePermissions parm = new ParmsGetVersionablePermissions();
                parm.componentId = arg.componentID;

                // The check above already returned null when Count is below 1, so when the loop
                // runs the three arrays always exist.
                if (arg.versionables.Count > 0)
                {
                    parm.versionableItemId = new string[arg.versionables.Count];
                    parm.versionableItemType = new string[arg.versionables.Count];
                    parm.versionableItemTypeNamespace = new string[arg.versionables.Count];
                }

                for (int i = 0; i < arg.versionables.Count; i++)
                {
                    parm.versionableItemId[i] = arg.versionables[i].ItemID;
                    if (arg.versionables[i].Type.Equals(VERSIONABLE_FILE_TYPE, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[i].Type.Equals(VERSIONABLE_FILE_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        parm.versionableItemType[i] = VERSIONABLE_FILE_ITEM_TYPE;
                        parm.versionableItemTypeNamespace[i] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                    }
                    else if(arg.versionables[i].Type.Equals(VERSIONABLE_SYMBOLIC_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[i].Type.Equals(VERSIONABLE_SYM_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[i].Type.Equals(VERSIONABLESYMBOLICLINK, StringComparison.InvariantCultureIgnoreCase))
                    {
                        parm.versionableItemType[i] = VERSIONABLESYMBOLICLINK;
                        parm.versionableItemTypeNamespace[i] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                    }
                    else
                    {
                        parm.versionableItemType[i] = VERSIONABLE_FOLDER_ITEM_TYPE;
                        parm.versionableItemTypeNamespace[i] = VERSIONABLE_FOLDER_ITEM_NAMESPACE;

                        // Marks arg as a folder selection for the completion callback. Any type
                        // not recognised as a file or a link counts as a folder here.
                        arg.IsFolderSelected = true;
                    }
                }

                // Checked once, immediately before the server call.
                ProgressMonitorUtil.CheckCancel(monitor);

                return ScmClient.DefaultInstance.GetVersionablePermissions(repo, parm, new SubProgressMonitor(monitor,10));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Starts the single save with its own progress dialog. SaveAccessOperationRun does the
        /// work and SaveAccessOperationRunCompleted reports the outcome.
        /// </summary>
        private static void SaveAccessPermission(ReadAccessHandlerArguments readAccessHandlerArguments)
        {
            ProgressMonitorDialog progress = new ProgressMonitorDialog(null, SCMUILibraryResources.AccessPermissions_SettingPermissions);
            OperationRunner<ReadAccessHandlerArguments, bool> orSetReadAccess = new OperationRunner<ReadAccessHandlerArguments, bool>(progress);

            orSetReadAccess.Run(SaveAccessOperationRun,
                                readAccessHandlerArguments,  
                                SaveAccessOperationRunCompleted);
        }

        /// <summary>
        /// List counterpart of SaveAccessPermission: one runner and one progress dialog for all
        /// arguments.
        /// </summary>
        private static void SaveAccessPermissionMultipleSelection(List<ReadAccessHandlerArguments> readAccessHandlerArguments)
        {
            ProgressMonitorDialog progress = new ProgressMonitorDialog(null, SCMUILibraryResources.AccessPermissions_SettingPermissions);
            OperationRunner<List<ReadAccessHandlerArguments>, bool> orSetReadAccess = new OperationRunner<List<ReadAccessHandlerArguments>, bool>(progress);

            orSetReadAccess.Run(SaveAccessOperationRunMultipleSelection,
                                readAccessHandlerArguments,
                                SaveAccessOperationRunCompletedMultipleSelection);
        }

        /// <summary>
        /// Save step for multiple selection. It sends one set request per argument, in list order,
        /// and returns false at the first incomplete argument; the arguments before it have already
        /// been saved by then.
        /// </summary>
        private static bool SaveAccessOperationRunMultipleSelection(List<ReadAccessHandlerArguments> args, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.AccessPermissions_SettingPermissions, 10);
            try
            {
                // The 10 units are divided among the arguments with integer division: 3 arguments
                // get 3 units each, 9 in total, and more than 10 arguments get 0 units each.
                int workTimes = 10 / args.Count;
                foreach (ReadAccessHandlerArguments arg in args)
                {
                    if (arg == null ||
                        String.IsNullOrEmpty(arg.componentID) ||
                        arg.versionables.Count < 1)
                    {
                        return false;
                    }

                    if (String.IsNullOrEmpty(arg.changeAccess_ScopeVisibility))
                    {
                        return false;
                    }

                    string repoUrl = arg.repositoryURL;

                    ITeamRepository repo =
                        TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
                    if (repo == null)
                    {
                        throw new UnknownRepositoryException(
                                repoUrl,
                                TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories()
                        );
                    }

                    ParmsSetVersionablePermissionsRequest parms = new ParmsSetVersionablePermissionsRequest();

                    // Each request targets the argument's own component and repository URL.
                    parms.componentItemId = arg.componentID;
                    parms.repositoryUrl = repoUrl;
                    parms.readContext = new ParmsItemHandle();

                    // Public scope is expressed by sending no read context. The other scopes fill
                    // the handle created above with the chosen owner ID and their type pair. A
                    // scope value that matches none of these leaves that handle empty in the
                    // request.
                    if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PUBLIC_SCOPE)
                    {
                        parms.readContext = null;
                    }
                    else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PRIVATE_SCOPE)
                    {
                        parms.readContext.itemId = arg.changeAccess_ScopeItemID;
                        parms.readContext.itemTypeName = PRIVATE_SCOPE_ITEM_TYPE;
                        parms.readContext.itemTypeNamespace = PRIVATE_SCOPE_ITEM_NAMESPACE;
                    }
                    else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PROJECT_AREA_SCOPE)
                    {
                        parms.readContext.itemId = arg.changeAccess_ScopeItemID;
                        parms.readContext.itemTypeName = PROJECTAREA_SCOPE_ITEM_TYPE;
                        parms.readContext.itemTypeNamespace = PROJECTAREA_SCOPE_ITEM_NAMESPACE;
                    }
                    else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.TEAM_AREA_SCOPE)
                    {
                        parms.readContext.itemId = arg.changeAccess_ScopeItemID;
                        parms.readContext.itemTypeName = TEAMAREA_SCOPE_ITEM_TYPE;
                        parms.readContext.itemTypeNamespace = PROJECTAREA_SCOPE_ITEM_NAMESPACE;
                    }
                    else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.ACCESS_GROUP_SCOPE)
                    {
                        parms.readContext.itemId = arg.changeAccess_ScopeItemID;
                        parms.readContext.itemTypeName = ACCESS_GROUP_ITEM_TYPE;
                        parms.readContext.itemTypeNamespace = ACCESS_GROUP_ITEM_NAMESPACE;
                    }

                    if (arg.versionables.Count > 0)
                    {
                        parms.versionables = new ParmsVersionable[arg.versionables.Count];
                    }

                    for (int i = 0; i < arg.versionables.Count; i++)
                    {
                        ParmsVersionable parm = new ParmsVersionable();

                        parm.itemId = arg.versionables[i].ItemID;
                        
                        // The set request uses the lower-case types "file", "symbolic_link" and
                        // "folder", unlike the get request. "File" or "FileItem" maps to file.
                        if (arg.versionables[i].Type.Equals(VERSIONABLE_FILE_TYPE, StringComparison.InvariantCultureIgnoreCase) ||
                            arg.versionables[i].Type.Equals(VERSIONABLE_FILE_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // "File" and "FileItem" are both sent as "file".
                            parm.versionableItemType = VERSIONABLE_FILE_TYPE.ToLower();
                        }
                        else if(arg.versionables[i].Type.Equals(VERSIONABLE_SYMBOLIC_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                            arg.versionables[i].Type.Equals(VERSIONABLE_SYM_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                            arg.versionables[i].Type.Equals(VERSIONABLESYMBOLICLINK, StringComparison.InvariantCultureIgnoreCase))
                        {
                            parm.versionableItemType = VERSIONABLE_SYMBOLIC_LINK;
                        }
                        else
                        {
                            parm.versionableItemType = VERSIONABLE_FOLDER_TYPE;
                        }

                        parms.versionables[i] = parm;
                    }

                    // Including children needs the parent seed. If any seed field is missing, the
                    // save stops with false for this argument and all later ones.
                    if (arg.changeAccess_IncludeChildrenTrue)
                    {
                        if (String.IsNullOrEmpty(arg.parentSeed_ItemID) ||
                            String.IsNullOrEmpty(arg.parentSeed_Type) ||
                            String.IsNullOrEmpty(arg.parentSeed_repoUrl))
                        {
                            return false;
                        }

                        parms.seed = new ParmsComponentSeed();
                        parms.seed.itemId = arg.parentSeed_ItemID;
                        parms.seed.itemTypeId = arg.parentSeed_Type;
                        parms.seed.repositoryUrl = arg.parentSeed_repoUrl;
                    }

                    // Checked before each argument's request, so a cancel stops the save between
                    // arguments.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    // Each argument's request reports progress to its own share of the units
                    // computed above.
                    FilesystemClient.DefaultInstance.SetVersionablePermissions(parms, new SubProgressMonitor(monitor, workTimes));
                }
            }
            finally
            {
                monitor.Done();
            }

            return true;
        }
        /// <summary>
        /// Save step for a single selection. The validation returns false before BeginWork, so an
        /// invalid argument ends without touching the monitor.
        /// </summary>
        private static bool SaveAccessOperationRun(ReadAccessHandlerArguments arg, IProgressMonitor monitor)
        {
            if (arg == null ||
                String.IsNullOrEmpty(arg.componentID) ||
                arg.versionables.Count < 1)
            {
                return false;
            }

            // changeAccess_ScopeVisibility stays empty until the dialog result has been copied
            // into arg.
            if (String.IsNullOrEmpty(arg.changeAccess_ScopeVisibility))
            {
                return false;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.AccessPermissions_SettingPermissions, 10);
            try
            {
                string repoUrl = arg.repositoryURL;

                ITeamRepository repo =
                    TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUrl);
                if (repo == null)
                {
                    throw new UnknownRepositoryException(
                            repoUrl,
                            TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories()
                    );
                }

                ParmsSetVersionablePermissionsRequest parms = new ParmsSetVersionablePermissionsRequest();

                parms.componentItemId = arg.componentID;
                parms.repositoryUrl = repoUrl;
                parms.readContext = new ParmsItemHandle();

                // Same scope mapping as the multiple-selection save. String == compares contents
                // and is case-sensitive.
                if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PUBLIC_SCOPE)
                {
                    parms.readContext = null;
                }
                else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PRIVATE_SCOPE)
                {
                    parms.readContext.itemId = arg.changeAccess_ScopeItemID;
                    parms.readContext.itemTypeName = PRIVATE_SCOPE_ITEM_TYPE;
                    parms.readContext.itemTypeNamespace = PRIVATE_SCOPE_ITEM_NAMESPACE;
                }
                else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PROJECT_AREA_SCOPE)
                {
                    parms.readContext.itemId = arg.changeAccess_ScopeItemID;
                    parms.readContext.itemTypeName = PROJECTAREA_SCOPE_ITEM_TYPE;
                    parms.readContext.itemTypeNamespace = PROJECTAREA_SCOPE_ITEM_NAMESPACE;
                }
                else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.TEAM_AREA_SCOPE)
                {
                    parms.readContext.itemId = arg.changeAccess_ScopeItemID;
                    parms.readContext.itemTypeName = TEAMAREA_SCOPE_ITEM_TYPE;
                    parms.readContext.itemTypeNamespace = PROJECTAREA_SCOPE_ITEM_NAMESPACE;
                }
                else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.ACCESS_GROUP_SCOPE)
                {
                    parms.readContext.itemId = arg.changeAccess_ScopeItemID;
                    parms.readContext.itemTypeName = ACCESS_GROUP_ITEM_TYPE;
                    parms.readContext.itemTypeNamespace = ACCESS_GROUP_ITEM_NAMESPACE;
                }

                if (arg.versionables.Count > 0)
                {
                    parms.versionables = new ParmsVersionable[arg.versionables.Count];
                }

                for (int i = 0; i < arg.versionables.Count; i++)
                {
                    ParmsVersionable parm = new ParmsVersionable();
                    
                    parm.itemId = arg.versionables[i].ItemID;
                    // Same lower-case type mapping as in SaveAccessOperationRunMultipleSelection.
                    if (arg.versionables[i].Type.Equals(VERSIONABLE_FILE_TYPE, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[i].Type.Equals(VERSIONABLE_FILE_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        parm.versionableItemType = VERSIONABLE_FILE_TYPE.ToLower();
                    }
                    else if(arg.versionables[i].Type.Equals(VERSIONABLE_SYMBOLIC_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[i].Type.Equals(VERSIONABLE_SYM_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[i].Type.Equals(VERSIONABLESYMBOLICLINK, StringComparison.InvariantCultureIgnoreCase))
                    {
                        parm.versionableItemType = VERSIONABLE_SYMBOLIC_LINK;
                    }
                    else
                    {
                        parm.versionableItemType = VERSIONABLE_FOLDER_TYPE;
                    }

                    parms.versionables[i] = parm;
                }

                // With include-children set, a missing seed field returns false, and the
                // completion then shows the incomplete-change message.
                if (arg.changeAccess_IncludeChildrenTrue)
                {
                    if (String.IsNullOrEmpty(arg.parentSeed_ItemID) ||
                        String.IsNullOrEmpty(arg.parentSeed_Type) ||
                        String.IsNullOrEmpty(arg.parentSeed_repoUrl))
                    {
                        return false;
                    }

                    parms.seed = new ParmsComponentSeed();
                    parms.seed.itemId = arg.parentSeed_ItemID;
                    parms.seed.itemTypeId = arg.parentSeed_Type;
                    parms.seed.repositoryUrl = arg.parentSeed_repoUrl;
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                // Unlike the multiple save, this request uses the whole monitor rather than a
                // sub-monitor.
                FilesystemClient.DefaultInstance.SetVersionablePermissions(parms, monitor);
            }
            finally
            {
                monitor.Done();
            }

            return true;
        }

        /// <summary>
        /// Completion of the single save. A cancel ends silently and an error goes to
        /// ExceptionHandler. A false result shows the incomplete-change message. Only a successful
        /// save raises the read-access changed event, with a null sender.
        /// </summary>
        public static void SaveAccessOperationRunCompleted(ReadAccessHandlerArguments arg, bool result, bool cancelled, Exception error)
        {
            if (cancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.AccessPermissions_SettingPermissions,
                                        SCMUILibraryResources.AccessPermissions_ErrorSettingPermissions,
                                        error);
                return;
            }

            if (!result)
            {
                MessageDialog.Info(SCMUILibraryResources.AccessPermissions_SettingPermissions,
                                    SCMUILibraryResources.AccessPermissions_SetPermissionIncomplete);
                return;
            }

            ReadAccessEventsMediator.DefaultInstance.RaiseReadAccessPermissionChangedEvent(null , new EventArgs());
        }

        /// <summary>
        /// Same outcome handling for the list save. A false result here can follow a partial save,
        /// because the arguments before the failing one were already sent.
        /// </summary>
        public static void SaveAccessOperationRunCompletedMultipleSelection(List<ReadAccessHandlerArguments> args, bool result, bool cancelled, Exception error)
        {
            if (cancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.AccessPermissions_SettingPermissions,
                                        SCMUILibraryResources.AccessPermissions_ErrorSettingPermissions,
                                        error);
                return;
            }

            if (!result)
            {
                MessageDialog.Info(SCMUILibraryResources.AccessPermissions_SettingPermissions,
                                    SCMUILibraryResources.AccessPermissions_SetPermissionIncomplete);
                return;
            }

            // Raised once for the whole list, not once per argument.
            ReadAccessEventsMediator.DefaultInstance.RaiseReadAccessPermissionChangedEvent(null, new EventArgs());
        }
    }
}
