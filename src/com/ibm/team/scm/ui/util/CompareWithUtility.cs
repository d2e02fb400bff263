/*
 * Starts two kinds of comparison for a local file: against its previous state, and against a
 * remote version picked in a wizard. Each public entry point finds the file's sandbox if one isn't
 * given, then runs a login operation. The real work happens in a callback that runs after login,
 * so the repository is only touched once login is done. That callback fetches resource properties
 * through an operation runner with a progress dialog. Its completion delegate then deals with
 * cancellation, errors, access and sharing before passing control to
 * FilesystemUtil.CompareWithProgress or to the remote file selection wizard.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.wizards.remotefileselectionwizard;
using System.Windows;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.util
{
	/// <summary>
	/// Holds only static methods and no fields, so each call carries its sandbox and file path
	/// through its own arguments and closures.
	/// </summary>
	public class CompareWithUtility
	{
		/// <summary>
		/// The sandbox is looked up here, before login, and passed on to the two-argument overload.
		/// </summary>
		public static void Compare(string currentFile)
		{
			FilesystemClient instance = FilesystemClient.DefaultInstance;
			string sandbox = instance.GetCopyFileArea(currentFile);
			Compare(sandbox, currentFile);
		}
		
		/// <summary>
		/// The login step runs first; the comparison itself starts in the callback only after
		/// login.
		/// </summary>
		public static void Compare(string sandbox, string currentFile)
		{
			List<string> resourceList = new List<string>();
			resourceList.Add(currentFile);
			// The delegate captures sandbox and currentFile, so the post-login step gets exactly
			// these values, including a null or empty sandbox that ComparePostLogin then resolves
			// itself.
			FilesystemUtil.DoLoginOperation(sandbox, resourceList.ToArray(),
				SCMUILibraryResources.CompareWithPrevious,
				delegate() { ComparePostLogin(sandbox, currentFile); }, true);
		}
		
		/// <summary>
		/// Runs once login has finished, fetches the properties of the single file, and decides in
		/// the completion delegate whether a comparison is allowed.
		/// </summary>
		private static void ComparePostLogin(string sandbox, string currentFile)
		{
			FilesystemClient instance = FilesystemClient.DefaultInstance;
			// An empty or null sandbox is looked up again from the file, so callers may pass
			// either.
			if (string.IsNullOrEmpty(sandbox)) 
			{
			    sandbox = instance.GetCopyFileArea(currentFile);
			}
			// The dialog, titled with the CompareWithPrevious resource, is given to the runner,
			// which shows progress while DoGetResourceProperties runs with the sandbox and file.
			ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, SCMUILibraryResources.CompareWithPrevious);
			OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> resourcePropertiesRunner =
				new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(progressMonitor);
			resourcePropertiesRunner.Run(FilesystemUtil.DoGetResourceProperties,
			                             new FilesystemUtil.GetResourcePropertiesArgs(sandbox, currentFile, true),
			                             delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error)
			                             {
			                             	// A cancelled lookup ends quietly, with no message.
			                             	if (isCancelled)
			                             	{
			                             		return;
			                             	}
			                             	if (error != null)
			                             	{
			                             		// Out-of-sync workspaces get their own warning;
			                             		// every other error goes to the generic handler
			                             		// under the CompareWithPrevious title.
			                             		if (error is WorkspaceOutofSyncException)
			                             		{
			                             			FilesystemUtil.WarnOutOfSyncWorkspaces((WorkspaceOutofSyncException)error);
			                             		}
			                             		else
			                             		{
			                             			ExceptionHandler.Handle(
			                             				SCMUILibraryResources.CompareWithPrevious,
			                             				SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
			                             		}
			                             		return;
			                             	}
			                             	// Reached only when the lookup ended without an error,
			                             	// because the error branch returns; properties are
			                             	// then set.
			                             	if (properties.PermissionsContext != null && !properties.PermissionsContext.Accessible)
			                             	{
			                             		// Only a permissions context that is present and
			                             		// reports the file as inaccessible stops the
			                             		// comparison; a null context counts as accessible.
			                             		// The dialog offers just an OK button and is shown
			                             		// modally before returning.
			                             		BasicMessageDialogWithDetails noAccessPrompt = new BasicMessageDialogWithDetails(
			                             			null,
			                             			SCMUILibraryResources.CompareWithPrevious,
			                             			new MessageDetails(SCMUILibraryResources.AccessPermission_CompareInaccessibleFile, MessageId.CRRTC8539E, null, null),
			                             			System.Drawing.SystemIcons.Error,
			                             			BasicMessageDialog.OK, MessageBoxResult.OK);
			                             		WPFUtil.ShowModalDialog(noAccessPrompt);
			                             		return;
			                             	}
			                             	// Any exception from the share lookup, the login check
			                             	// or the comparison is written to the trace as a
			                             	// warning plus the exception, and the user sees
			                             	// nothing.
			                             	try
			                             	{
			                             		// The repository check runs only for shared files;
			                             		// an unshared file ends here with no message.
			                             		if(properties.Shared && RepositoryConnectionUtils.LoginSuccessfully(Dispatcher.CurrentDispatcher,
																							FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId)))
			                             		{
		                             				// The comparison receives the sandbox after the
		                             				// empty check above, so it may differ from what the
		                             				// caller passed.
		                             				FilesystemUtil.CompareWithProgress(sandbox, currentFile);
		                             			}
			                                } 
											catch (Exception e) 
			                                {
												RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error comparing with previous, for file " + currentFile);
			                                    RTCTrace.Exception(e); 
			                                }
			                             });
		}
		
		/// <summary>
		/// Mirrors the one-argument Compare: the sandbox is found from the file before login, then
		/// the full overload is called.
		/// </summary>
		public static void CompareWithRemote(string currentFile)
		{
			FilesystemClient instance = FilesystemClient.DefaultInstance;
			string sandbox = instance.GetCopyFileArea(currentFile);
			CompareWithRemote(sandbox, currentFile);
		}
		
		public static void CompareWithRemote(string sandbox, string currentFile)
		{
			List<string> resourceList = new List<string>();
			resourceList.Add(currentFile);
			// As in Compare, the work runs in a callback after login, and this operation is titled
			// with the CompareWithRemote resource.
			FilesystemUtil.DoLoginOperation(sandbox, resourceList.ToArray(),
				SCMUILibraryResources.CompareWithRemote, delegate() { CompareWithRemotePostLogin(sandbox, currentFile); }, true);
		}
		
		/// <summary>
		/// Unlike ComparePostLogin, an empty sandbox is not looked up again here; it is passed as
		/// given to the property lookup and to the wizard.
		/// </summary>
		private static void CompareWithRemotePostLogin(string sandbox, string currentFile)
		{
			FilesystemClient instance = FilesystemClient.DefaultInstance;
			ResourcePropertyData propData = null;
			
			ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, SCMUILibraryResources.CompareWithPrevious);
			OperationRunner<object, ResourcePropertyData> resourcePropertiesRunner =
				new OperationRunner<object, ResourcePropertyData>(progressMonitor);
			// Blocking mode is set here, unlike the other runners in this file.
			resourcePropertiesRunner.IsBlocking = true;
			// The object parameter receives the null passed as the runner's argument just after
			// this delegate.
			resourcePropertiesRunner.Run(delegate(object nullObject, IProgressMonitor monitor)
			         	{
			         		// Work is counted out of 100: 30 are reported up front and 50 go to
			         		// the property lookup, so the bar reaches 80 before Done closes it.
			         		monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.PROPERTIES_PROGRESS, 100);
			         		try
			         		{
			         			monitor.Worked(30);
			         			return ResourcePropertyData.GetResourceProperties(currentFile, sandbox, true, new SubProgressMonitor(monitor, 50));
			         		}
			         		finally
			         		{
			         			// Done sits in finally, so the monitor closes whether the property
			         			// lookup returns or throws.
			         			monitor.Done();
			         		}
			         	}, null,
			                             delegate(object nulObject, ResourcePropertyData result, bool isCancelled, Exception error)
			                             {
			                             	// A null result with no error ends quietly; an error
			                             	// arriving with no result goes on to the error check
			                             	// and is reported.
			                             	if (isCancelled || (result == null && error == null))
			                             	{
			                             		return;
			                             	}
			                             	if (error != null)
			                             	{
			                             		ExceptionHandler.Handle(
			                             			SCMUILibraryResources.CompareWithRemote,
			                             			SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
			                             		return;
			                             	}
			                             	// The result is stored in the outer local that this
			                             	// delegate captured; the code below reads it from
			                             	// there.
			                             	propData = result;
			                             	try {
			                             		// The repository URI comes straight from the
			                             		// property data, whereas ComparePostLogin asks
			                             		// FilesystemClient for it by repository id.
			                             		if(propData.IsShared && RepositoryConnectionUtils.LoginSuccessfully(Dispatcher.CurrentDispatcher,
																							propData.RepositoryURI))
			                             		{
			                             			// No parent is passed, and local compare is always
			                             			// requested on this path.
			                             			CompareWithRemote(null, propData.RepositoryURI, propData.ComponentId, propData.ItemId, propData.StateId, currentFile, true, sandbox);
			                             		}
			                             	}
			                             	catch (Exception e)
			                             	{
			                             		// Only the exception is traced here, with no warning
			                             		// message naming the file as in ComparePostLogin.
			                             		RTCTrace.Exception(e);
			                             	}
			                             });
		}
		
		/// <summary>
		/// Any failure while building or showing the wizard is only traced, never shown to the
		/// user.
		/// </summary>
		public static void CompareWithRemote(DependencyObject parent, string repositoryURI, string compId, string itemId, string stateId, string localFilePath, bool useLocalCompare, string sandbox) 
		{
	        try
	        {   
	        	// Every argument goes to the controller unchanged, and parent may be null, as it
	        	// is on the post-login path. Show is called straight after construction, so a
	        	// failure in either step lands in the same catch.
	        	SelectRemoteFileWizardController wcontroller = new SelectRemoteFileWizardController(parent, repositoryURI, compId, itemId, stateId, localFilePath, useLocalCompare, sandbox);
	        	wcontroller.Show();
	        }
	        catch (Exception ex)
	        {
	            RTCTrace.Exception(ex);
	        }
	    }
	}
}
