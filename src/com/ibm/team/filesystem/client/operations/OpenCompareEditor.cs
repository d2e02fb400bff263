/*
 * Opens compare and merge views for pending changes, change sets, property details and conflicts
 * by sending requests to a compare REST client that is looked up per sandbox (cfa). Each public
 * operation starts 10 units of work on the monitor, gives 2 to getting the client and 7 or 8 to
 * the request, and calls Done in a finally block. External tool settings and compare properties
 * are all read from the shared static Options. When Options is null, no external tool is sent and
 * compare properties go out as null. After a two-way compare, any compare properties the service
 * returns are written back into Options and saved.
 */
using System;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// All members are static, and the only state is Options, so calls from any caller share the
    /// same preferences.
    /// </summary>
    public class OpenCompareEditor
    {
        /// <summary>
        /// Must be set before opening compares for external tools to apply. When it is null, every
        /// external tool getter returns null, compare properties are sent as null, and nothing is
        /// saved.
        /// </summary>
        public static IExternalCompareOptions Options { get; set; }
    	
     	
    	/// <summary>
    	/// Input to ToCompare, ToMerge and ToMergeLocal: the runtime type of Artifact chooses the
    	/// compare path, and OpenExternalCompare asks for the configured external tool.
    	/// </summary>
    	public class CompareEditorArgs
    	{
    		public PendingChangesArtifact Artifact { get; set; }
    		public bool OpenExternalCompare { get; set; }
    	}
    	/// <summary>
    	/// Title and message carried by ExternalComparePreferencesException when a configured
    	/// executable or argument string is empty.
    	/// </summary>
    	public class ExternalCompareOptionsError
    	{
	    	public string ErrorTitle { get; set; }
	    	public string ErrorMessage { get; set; }
    	}
    	
    	/// <summary>
    	/// Tests the artifact against PatchChangeArtifact, LocalChangeArtifact and ChangeArtifact
    	/// in that order and runs the first branch that matches. Any other artifact type does
    	/// nothing, and the result is null in every case.
    	/// </summary>
    	public static object ToCompare(CompareEditorArgs toOpen, IProgressMonitor monitor)
    	{
			if (toOpen.Artifact is PatchChangeArtifact)
			{
				PatchChangeArtifact a = toOpen.Artifact as PatchChangeArtifact;
				ChangeSyncDTO c = a.change;
				string filePath = c.PathHint;
				// A patch change is compared locally against its after state, using the change's
				// path hint as the local file path.
				OpenCompareEditor.OpenOnChangeAndLocal(a.patchArtifact.patch.RepositoryUrl, a.cfa, c.VersionableItemId, c.AfterStateId, filePath, toOpen.OpenExternalCompare, monitor);
			} 
			else if (toOpen.Artifact is LocalChangeArtifact)
			{
				LocalChangeArtifact a = toOpen.Artifact as LocalChangeArtifact;
				LocalChangeSyncDTO c = a.localChange;
				// Takes the first non-null path: for example, with ResultingPath null and Path
				// set, Path is used, and OriginalPath is read only when both are null.
				string filePath = c.ResultingPath ?? c.Path ?? c.OriginalPath;
				OpenCompareEditor.OpenOnChangeAndLocal(a.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl, a.componentArtifact.workspaceArtifact.cfa, c.TargetVersionableItemId, c.TargetVersionableStateId, filePath, toOpen.OpenExternalCompare, monitor);
			}
			
			else if (toOpen.Artifact is ChangeArtifact)
			{
				ChangeArtifact a = toOpen.Artifact as ChangeArtifact;
				// An outgoing change in the active change set of a loaded component, when it is
				// not a move, has its after content in the sandbox. So the local file is compared
				// with the before state; any other change is compared remote to remote.
				if (a.changeSetArtifact.artifactStatus == ArtifactStatus.Outgoing
					&& a.changeSetArtifact.changeSet.IsActive 
					&& a.changeSetArtifact.componentArtifact.component.Loaded
					&& !a.change.MoveType)
				{
                    string beforeStateId = null;
                    // A recorded last merge state takes priority over the plain before state, the
                    // same rule OpenOnChangeSync applies.
                    if (a.change.LastMergeState == null)
                    {
                        beforeStateId = a.change.BeforeStateId;
                    }
                    else
                    {
                        beforeStateId = a.change.LastMergeState;
                    }
					FilesystemClient fClient = FilesystemClient.DefaultInstance;
					string repoUrl = a.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
					// Looks up the loaded file in the sandbox by workspace, component and item id.
					// When nothing is found, the change's path hint is used instead.
					string localPath = fClient.FindShareableInSandbox(a.cfa, repoUrl, a.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId, a.changeSetArtifact.componentArtifact.component.ComponentItemId, a.change.VersionableItemId, "file", null);
					if (string.IsNullOrEmpty(localPath))
					{
						localPath = a.change.PathHint;
					}
					OpenCompareEditor.OpenOnChangeAndLocal(repoUrl, a.cfa, a.change.VersionableItemId, beforeStateId, localPath, toOpen.OpenExternalCompare, monitor);
				}
				else
				{
					// Remote two-way compare of the change's before (or last merge) state against
					// its after state.
					OpenCompareEditor.OpenOnChangeSync(a.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl, a.changeSetArtifact.componentArtifact.workspaceArtifact.cfa, a.change, toOpen.OpenExternalCompare, monitor);
				}
			}
    		return null;
    	}
        
                
        /// <summary>
        /// Compares two repository states of one item; if the item was renamed, the before side
        /// uses PathHint and the after side uses NewPathHint.
        /// </summary>
        public static void OpenOnChangeSync(string repoUrl, string cfa, ChangeSyncDTO change, bool externalCompareEditor, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);

            try
            {                   
                ICompareRestClient compareClient = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));
                                              
                ParmsShowItemCompare parms = new ParmsShowItemCompare();
                parms.repositoryUrl = repoUrl;
                parms.itemId = change.VersionableItemId;      
                parms.versionableItemType = "file";
                if (change.LastMergeState == null)
                {
                    parms.beforeStateId = change.BeforeStateId;
                }
                else
                {
                    parms.beforeStateId = change.LastMergeState;
                }
                parms.beforePathHint = change.PathHint;                
    			parms.afterStateId = change.AfterStateId;
                parms.afterPathHint = change.NewPathHint;   
                
                // The external tool is requested only for file items. Its getter may throw
                // ExternalComparePreferencesException for incomplete preferences, and that happens
                // before any request is sent.
                parms.externalTool = change.VersionableItemType.Equals("file") && externalCompareEditor ? GetTwoWayRemoteExternalTool() : null;
                parms.compareProperties = GetCompareProperties();
                
                // The service may return updated compare properties; SetCompareProperties stores
                // them in Options only if they differ.
                SetCompareProperties(compareClient.postShowFileItemCompare(parms, new SubProgressMonitor(monitor, 8)));     
            }
            finally
            {
                monitor.Done();
            }
            
        }

        /// <summary>
        /// Shorthand for a file item.
        /// </summary>
        public static void OpenOnChangeAndLocal(string repoUrl, string cfa, string itemId, string stateId, string localPath, bool externalCompare, IProgressMonitor monitor)
        {
            OpenOnChangeAndLocal(repoUrl, cfa, itemId, stateId, localPath, "file", externalCompare, monitor);
        }
        
        /// <summary>
        /// Compares a repository state of an item with the file at localPath in the sandbox. Any
        /// type other than "file" never gets an external tool.
        /// </summary>
        public static void OpenOnChangeAndLocal(string repoUrl, string cfa, string itemId, string stateId, string localPath, string versionableItemType, bool externalCompare, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);

            try
            {                   
                ICompareRestClient compareClient = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));

                ParmsShowLocalChangeCompare parms = new ParmsShowLocalChangeCompare();
                parms.repositoryUrl = repoUrl;
                parms.itemId = itemId;
                parms.stateId = stateId;
                // The same cfa value serves as the key for finding the client and as the sandbox
                // path sent to the service.
                parms.sandboxPath = cfa;
                parms.path = localPath;
                parms.versionableItemType = versionableItemType;
                // Uses the local two-way arguments, which differ from the remote ones used for
                // repository-to-repository compares.
                parms.externalTool = versionableItemType.Equals("file") && externalCompare ? GetTwoWayLocalExternalTool() : null;
                parms.compareProperties = GetCompareProperties();

                SetCompareProperties(compareClient.postShowLocalFileChangeCompare(parms, new SubProgressMonitor(monitor, 7)));               
            }
            finally
            {
                monitor.Done();
            }
        }
       
        /// <summary>
        /// Three-way compare of a versionable in a workspace component. The external tool is used
        /// whenever requested, with no file-type check, and the response is not read, so compare
        /// properties are never saved from here.
        /// </summary>
        public static void OpenOnContentChangeCompare(string cfa, string repositoryUrl, string workspaceId, string componentId, string versionableId, string name, bool externalCompare, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);

            try
            {                   
                ICompareRestClient compareClient = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));
                
                ParmsShowVersionableChangeCompare parms = new ParmsShowVersionableChangeCompare();
                parms.workspace = new ParmsWorkspace() {repositoryUrl = repositoryUrl, workspaceItemId = workspaceId};
                parms.componentId = componentId;
                parms.versionableId = versionableId;
                parms.name = name;
                parms.externalTool = externalCompare ? GetThreeWayExternalTool() : null;
                parms.compareProperties = GetCompareProperties();
                parms.useThreeWayCompare = true;

                compareClient.postShowVersionableChangeCompare(parms, new SubProgressMonitor(monitor, 7));               
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Opens the compare for one property change detail. No external tool or compare properties
        /// are sent.
        /// </summary>
        public static void OpenChangeDetailCompare(string cfa, string repositoryUrl, string workspaceId, string componentId, string versionableId, 
           string changeDetailId,  IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);

            try
            {                   
                ICompareRestClient compareClient = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));

                ParmsShowVersionableChangeCompare.ParmsShowPropertyChangeDetailCompare parms = new ParmsShowVersionableChangeCompare.ParmsShowPropertyChangeDetailCompare();
                parms.workspace = new ParmsWorkspace() { repositoryUrl = repositoryUrl, workspaceItemId = workspaceId };
                parms.componentId = componentId;
                parms.versionableId = versionableId;
                parms.propertyChangeDetailId = changeDetailId;
                
                compareClient.postShowPropertyChangeDetailCompare(parms, new SubProgressMonitor(monitor, 7));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Both sides use the same Path as hint, and the built-in compare view is always used.
        /// </summary>
        public static void OpenOnChangeSet(string repoUrl, string cfa, ChangeDTO change, IProgressMonitor monitor)
        {
            OpenOnRawChange(repoUrl, cfa, change.ItemId, change.BeforeStateId, change.Path, change.AfterStateId, change.Path, false, monitor);
        }
    
        /// <summary>
        /// Takes the before and after states straight from the change, without the LastMergeState
        /// substitution that OpenOnChangeSync applies.
        /// </summary>
        public static void OpenOnChangeSet(string repoUrl, string cfa, ChangeSyncDTO change, IProgressMonitor monitor)
        {
            // Uses the external editor when Options asks for it; with no Options, the built-in
            // compare view.
            OpenOnRawChange(repoUrl, cfa, change.VersionableItemId, change.BeforeStateId, change.PathHint, change.AfterStateId, change.PathHint, Options != null && Options.UseExternalEditor, monitor);
        }

        /// <summary>
        /// Overloads fill in defaults down to the full form: null label suffixes and type "file".
        /// </summary>
        public static void OpenOnRawChange(string repoUrl, string cfa, string fileItemId, string beforeStateId, string beforePathHint, string afterStateId, string afterPathHint, bool externalCompareEditor, IProgressMonitor monitor)
        {
            OpenOnRawChange(repoUrl, cfa, fileItemId, beforeStateId, beforePathHint, afterStateId, afterPathHint, null, null, externalCompareEditor, monitor);
        }
        
        public static void OpenOnRawChange(string repoUrl, string cfa, string fileItemId, string beforeStateId, string beforePathHint, string afterStateId, string afterPathHint, string beforeLabelSuffix, string afterLabelSuffix, bool externalCompareEditor, IProgressMonitor monitor)
        {
            OpenOnRawChange(repoUrl, cfa, fileItemId, beforeStateId, beforePathHint, afterStateId, afterPathHint, "file", beforeLabelSuffix, afterLabelSuffix, externalCompareEditor, monitor);
        }
    
        public static void OpenOnRawChange(string repoUrl, string cfa, string fileItemId, string beforeStateId, string beforePathHint, string afterStateId, string afterPathHint, string versionableItemType, bool externalCompareEditor, IProgressMonitor monitor)
        {
            OpenOnRawChange(repoUrl, cfa, fileItemId, beforeStateId, beforePathHint, afterStateId, afterPathHint, "file", null, null, externalCompareEditor, monitor);
        }
        
        /// <summary>
        /// Full form that every OpenOnRawChange overload ends in. Label suffixes are passed through
        /// to the service unchanged, and only "file" items get an external tool.
        /// </summary>
        public static void OpenOnRawChange(string repoUrl, string cfa, string fileItemId, string beforeStateId, string beforePathHint, string afterStateId, string afterPathHint, string versionableItemType, string beforeLabelSuffix, string afterLabelSuffix, bool externalCompareEditor, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
            try
            {
                ICompareRestClient compareClient = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));
                
                ParmsShowItemCompare parms = new ParmsShowItemCompare();
                parms.repositoryUrl = repoUrl;
                parms.itemId = fileItemId;
                parms.versionableItemType = versionableItemType;
                parms.beforeStateId = beforeStateId;
                parms.beforePathHint = beforePathHint;
                parms.afterStateId = afterStateId;
                parms.afterPathHint = afterPathHint;
                parms.beforeLabelSuffix = beforeLabelSuffix;
                parms.afterLabelSuffix = afterLabelSuffix;
                parms.externalTool = versionableItemType.Equals("file") && externalCompareEditor ? GetTwoWayRemoteExternalTool() : null;
                parms.compareProperties = GetCompareProperties();

                // Same write-back of returned compare properties as OpenOnChangeSync.
                SetCompareProperties(compareClient.postShowFileItemCompare(parms, new SubProgressMonitor(monitor, 8)));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Only a ConflictArtifact leads to a request, and the result is null in every case.
        /// </summary>
        public static string ToMerge(CompareEditorArgs compareArgs, IProgressMonitor monitor)
        {
        	monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
        	try
        	{
				// The early return still runs the finally block, so the monitor begun above is
				// marked done even when no request is made.
				if (!(compareArgs.Artifact is ConflictArtifact)) return null;
				ConflictArtifact ca = compareArgs.Artifact as ConflictArtifact;
				ICompareRestClient compareClient = getCompareClient(ca.componentArtifact.workspaceArtifact.cfa, new SubProgressMonitor(monitor, 2));
				
				ParmsSyncDescription parms = new ParmsSyncDescription();
				parms.id = ca.conflict.Id;
				// Conflicts use the three-way tool, so its executable and arguments are checked
				// here and may throw.
				parms.externalTool = compareArgs.OpenExternalCompare ? GetThreeWayExternalTool() : null;
                compareClient.postShowConflictCompare(parms, new SubProgressMonitor(monitor, 8));           
        	} 
        	finally
        	{
        		monitor.Done();
        	}
        	return null;
        }

        
        /// <summary>
        /// Same as ToMerge, but for a LocalConflictArtifact, sent to the same conflict compare
        /// endpoint.
        /// </summary>
        public static string ToMergeLocal(CompareEditorArgs compareArgs, IProgressMonitor monitor)
        {
        	monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
        	try
        	{
				if (!(compareArgs.Artifact is LocalConflictArtifact)) return null;
				LocalConflictArtifact ca = compareArgs.Artifact as LocalConflictArtifact;
                ICompareRestClient compareClient = getCompareClient(ca.componentArtifact.workspaceArtifact.cfa, new SubProgressMonitor(monitor, 2));

                ParmsSyncDescription parms = new ParmsSyncDescription();
                parms.id = ca.conflict.Id;
                parms.externalTool = compareArgs.OpenExternalCompare ? GetThreeWayExternalTool() : null;
                compareClient.postShowConflictCompare(parms, new SubProgressMonitor(monitor, 8));
            }
        	finally
        	{
        		monitor.Done();
        	}
        	return null;
        }

        /// <summary>
        /// Always asks for the three-way external tool, so the built-in view is used only when
        /// Options is null. The nullable conflict id is passed through as given.
        /// </summary>
        public static string ToMerge(string cfa, int? conflictId, IProgressMonitor monitor)
        {
        	monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
        	try
        	{
                ICompareRestClient compareClient = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));

                ParmsSyncDescription parms = new ParmsSyncDescription();
                parms.id = conflictId;
                parms.externalTool = GetThreeWayExternalTool();
                compareClient.postShowConflictCompare(parms, new SubProgressMonitor(monitor, 8));
            }
        	finally
        	{
        		monitor.Done();
        	}
        	return null;
        }

		/// <summary>
		/// Quotes the executable but not the arguments: executable tool.exe with arguments "-a -b"
		/// gives "\"tool.exe\" -a -b", so spaces in the executable path survive.
		/// </summary>
		private static string commandLine = "\"{0}\" {1}";
        
        /// <summary>
        /// A new lookup on each call, keyed by sandbox, with progress reported on the given
        /// monitor.
        /// </summary>
        private static ICompareRestClient getCompareClient(string cfa, IProgressMonitor monitor)
        {
            return FSServiceInterfaceManager.DefaultInstance.GetServiceInterface<ICompareRestClient>(cfa, monitor);
        }
        
        private static string GetCompareProperties()
        {
            if (Options == null)
            {
                return null;
            }
            else
            {
                return Options.CompareProperties;
            }
        }
        
        /// <summary>
        /// Sets the compare properties.
        /// </summary>
        private static void SetCompareProperties(string newCompareProperties)
        {
        	// Saves only when Options exists, the returned value is non-null, and it differs from
        	// the stored one. For example, a stored "x" and a returned "x" cause no Save.
        	if (Options != null && newCompareProperties != null && !newCompareProperties.Equals(GetCompareProperties()))
	        {
	            Options.CompareProperties = newCompareProperties;
	            Options.Save();
	        }        	
        }

        /// <summary>
        /// Returns null when Options is null or the tool does not support compare. The filter
        /// instruction maps ALWAYS to "always", WHEN_MATCHES_FILTER to "inclusive" and
        /// WHEN_DOES_NOT_MATCH_FILTER to "exclusive", and any other value falls back to "always".
        /// The file patterns come from ExternalEditorFilter.
        /// </summary>
        private static ParmsExternalTool GetCompareExternalTool(string commandLine)
        {
            if (Options != null)
            {
                if (!Options.SupportsCompare)
                {
                    return null;
                }
                else
                {
                    ParmsExternalTool ext = new ParmsExternalTool();
                    ext.externalTool = commandLine;

                    int filterInstruction = Options.ExternalEditorFilterInstruction;
                
                    if(filterInstruction == ExternalCompareToolPreferences.ALWAYS)
                    {
                        ext.policy = "always";
                    }
                    else if(filterInstruction == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER)
                    {
                        ext.policy = "inclusive";
                    }
                    else if(filterInstruction == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER)
                    {
                        ext.policy = "exclusive";
                    }
                    else
                    {
                        ext.policy = "always";
                    }

                    ext.filePatterns = Options.ExternalEditorFilter;
                    
                    return ext;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the executable before the arguments, so when both are empty only the executable
        /// error is thrown.
        /// </summary>
        private static ParmsExternalTool GetTwoWayLocalExternalTool()
        {
            if (Options == null)
            {
                return null;
            }

            // Called before any preference is read, so the checks below see the values as they
            // stand after PreOpen.
            Options.PreOpen();

            if (string.IsNullOrEmpty(Options.TwoWayExecutable))
            {
                throw new ExternalComparePreferencesException(
                    new ExternalCompareOptionsError() {
                        ErrorTitle = FilesystemClientResources.InvalidExecutablePath_Title,
                        ErrorMessage = FilesystemClientResources.InvalidTwoWayExectuablePath_Summary
                    });
            }
            else if (string.IsNullOrEmpty(Options.TwoWayLocalArguments))
            {
                throw new ExternalComparePreferencesException(
                    new ExternalCompareOptionsError() {
                        ErrorTitle = FilesystemClientResources.IncompleteArguments_Title,
                        ErrorMessage = FilesystemClientResources.TwoWayIncompleteArguments_Summary
                    });
            }

            return GetCompareExternalTool(GetTwoWayCommandLine(Options.TwoWayLocalArguments));
        }

        /// <summary>
        /// Same checks as the local variant, but against the remote argument string.
        /// </summary>
        private static ParmsExternalTool GetTwoWayRemoteExternalTool()
        {
            if (Options == null)
            {
                return null;
            }

            Options.PreOpen();

            if(string.IsNullOrEmpty(Options.TwoWayExecutable))
            {
                throw new ExternalComparePreferencesException(
                    new ExternalCompareOptionsError() {
                        ErrorTitle = FilesystemClientResources.InvalidExecutablePath_Title,
                        ErrorMessage = FilesystemClientResources.InvalidTwoWayExectuablePath_Summary
                    });
            }
            else if (string.IsNullOrEmpty(Options.TwoWayRemoteArguments))
            {
                throw new ExternalComparePreferencesException(
                    new ExternalCompareOptionsError() {
                        ErrorTitle = FilesystemClientResources.IncompleteArguments_Title,
                        ErrorMessage = FilesystemClientResources.TwoWayIncompleteArguments_Summary
                    });
            }
                
            return GetCompareExternalTool(GetTwoWayCommandLine(Options.TwoWayRemoteArguments));
        }

        /// <summary>
        /// Three-way checks for conflicts and content compares; a missing argument string throws
        /// with the merge-arguments message.
        /// </summary>
        private static ParmsExternalTool GetThreeWayExternalTool()
        {
            if(Options == null)
            {
                return null;
            }
            
            Options.PreOpen();

            if(string.IsNullOrEmpty(Options.ThreeWayExecutable))
            {
                throw new ExternalComparePreferencesException(
                    new ExternalCompareOptionsError() {
                        ErrorTitle = FilesystemClientResources.InvalidExecutablePath_Title,
                        ErrorMessage = FilesystemClientResources.InvalidThreeWayExecutablePath_Summary
                    });
            }
            else if (string.IsNullOrEmpty(Options.ThreeWayArguments))
            {
                throw new ExternalComparePreferencesException(
                    new ExternalCompareOptionsError() {
                        ErrorTitle = FilesystemClientResources.IncompleteArguments_Title,
                        ErrorMessage = FilesystemClientResources.NoExternalMergeArgs_Message
                    });
            }
            
            // The command line reads ThreeWayArguments itself, the value just checked to be
            // non-empty.
            return GetCompareExternalTool(GetThreeWayCommandLine());
        }
        
        /// <summary>
        /// Returns null without Options; the callers shown have already returned when Options is
        /// null.
        /// </summary>
        private static string GetTwoWayCommandLine(string arguments)
        {
            if (Options != null)
            {
                return String.Format(commandLine, Options.TwoWayExecutable, arguments);
            }
            else
            {
                return null;
            }
        }
        
        private static string GetThreeWayCommandLine()
        {
            //Assumption: This path will never be reached without any first null check on Options
            if (Options != null)
            {
                return String.Format(commandLine, Options.ThreeWayExecutable, Options.ThreeWayArguments);
            }
            else
            {
                return null;
            }
        }        

        /// <summary>
        /// Builds the auto-resolve tool parameters after PreOpen. Returns null when Options is
        /// null, when UseExternalAuto is false or when SupportsAuto is false.
        /// </summary>
        public static ParmsExternalTool getExternalAutoResolveParms()
        {
            if (Options != null)
            {
                Options.PreOpen();
                if (!Options.UseExternalAuto || !Options.SupportsAuto)
                {
                    return null;
                }
                else
                {
ParmsExternalTool ext = new ParmsExternalTool();
// Same quoted-executable format as the compare command lines.
ext.externalTool = String.Format(commandLine, Options.AutoExecutable, Options.AutoArguments);

// Same mapping as GetCompareExternalTool, but read from the auto-resolve instruction, and the
// patterns come from ExternalAutoFilter.
int filterInstruction = Options.ExternalAutoFilterInstruction;

if(filterInstruction == ExternalCompareToolPreferences.ALWAYS)
{
    ext.policy = "always";
}
else if(filterInstruction == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER)
{
    ext.policy = "inclusive";
}
else if(filterInstruction == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER)
{
    ext.policy = "exclusive";
}
else
{
    ext.policy = "always";
}

ext.filePatterns = Options.ExternalAutoFilter;
                    
return ext;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
