using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Security.Permissions;
using System.Text;

using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.TextManager.Interop;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.service;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.preferences;
using SCWorkspaceWorkingCopy = com.ibm.team.scm.common.WorkspaceWorkingCopy;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.images;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui;
using System.Threading;
using com.ibm.team.filesystem.ui.util;
using EnvDTE;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Ownership: main thread
	/// It makes the most sense to implement below interfaces all in the same class, since
	/// they all deal with different things in the "big picture."  All of these interfaces are
	/// in the 7.1.50++ compatible section of the vs2005 interfaces, except for IVSSccPublish,
	/// which is used for SetState workflows which only function in VS2005 or later.
	/// </summary>
	[
		Guid("A69D9113-A241-4239-9261-C3923CB03B97")
	]
	public class SccProviderService : 
		IVsSccPublish,
		IVsSccProvider,
		IVsSccManager2,
		IVsSccManagerTooltip,
		IVsSolutionEvents,
		IVsSolutionEvents2,
		IVsQueryEditQuerySave2,
		IVsTrackProjectDocumentsEvents2,
		IDisposable,
		IVsSccGlyphs,
		IVsRunningDocTableEvents,
		IVsSccControlNewSolution,
		IVsSccSolution
	{		
		/// <summary>
		/// Refresh, rename and glyph-count paths check this before acting.
		/// </summary>
		private bool active = false; // bool to represent whether this provider is "active" or in the background
		JazzSccProvider sccProvider = null;		
		private uint vsSolutionEventsCookie = 0;			// event cookie for tracking IVsSolutionEvents events
		private uint tpdTrackProjectDocumentsCookie = 0;	// event cookie for tracking IVsTrackProjectDocuments
		private string solutionLocation;					// path to current solution file.
		private bool newWorkspaceCreated = false;			// did Share create a new workspace?
		private bool newComponentCreated = false;			// did Share create a new component?
		private SCWorkspaceWorkingCopy shareToNewComponentWorkspace = null;		// the workspace if a new component was created
		// Note that controlled projects and offline projects are managed *only* by the main thread on purpose.
		// If another thread is needed for these, use a Dispatcher.
		private Hashtable controlledProjects = new Hashtable(); // single store for controlled projs (solution is stored too - GetSolutionFileName())
		/// <summary>
		/// Keys are hierarchies and values only true; presence alone marks a project offline.
		/// </summary>
		private Hashtable offlineProjects = new Hashtable();	// list of controlled projects that are offline

		//custom glyph stuff
		private uint customSccGlyphBaseIndex;
		/// <summary>
		/// The order must match the images in the glyph strip, because each value is added to
		/// customSccGlyphBaseIndex.
		/// </summary>
		enum CustomSccGlyphs { Loaded, Incoming, Outgoing, Conflict }
		private System.Windows.Forms.ImageList customSccGlyphsImageList; // imagelist of custom ico filenames for use with jazz glyphs
		//file locked and conflict notification
		private uint vsRunningDocTableEventsCookie = 0;
		private Dispatcher sccProviderServiceDispatcher;	// dispatcher of the thread that created the service
		/// <summary>
		/// True from OnBeforeCloseSolution until the end of OnAfterCloseSolution.
		/// </summary>
		private bool isSolutionClosing = false;				// stop events handling on solution close

		private EnvDTE.CommandEvents reloadProjectEvent;	//Event for CommandID.ReloadProject
		private EnvDTE.CommandEvents addNewProjectEvent;	//Event for CommandID.AddNewProject
		private EnvDTE.CommandEvents addExistingProjectEvent;	//Event for CommandID.AddExistingProject
		/// <summary>
		/// Set by the reload command handler and cleared when a new or existing project is added.
		/// </summary>
		private bool bReloading = false;					//Used to indicate when a project is reloading, during which OnAfterOpenProject events should be ignored

		// query edit flags tested in QueryEditFiles
		private const uint QueryEditSilentModeFlag = 0x10;
		private const uint QueryEditDisallowInMemoryEditFlag = 0x04;

		// additional information returned by QueryEditFiles
		private const uint MoreInfoSilentControlled = 0x140;
		private const uint MoreInfoEditable = 0x01;
		private const uint MoreInfoInMemoryOnly = 0x120;
		private const uint MoreInfoSilentUncontrolled = 0xC0;
		private const uint MoreInfoNoInMemoryUncontrolled = 0xD0;
		private const uint MoreInfoDefault = 0x40;

		public async System.Threading.Tasks.Task BeginPublishWorkflowAsync(System.Threading.CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();
			// Showing a dialog, so use JoinableTaskFactory to show dialog on main thread
			await Microsoft.VisualStudio.Shell.ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
			// Without an open solution there is nothing to share, so only a warning is shown.
			if (this.sccProvider.IsThereAnActiveSolution())
			{
				// Solutions should be considered in the same regards as projects.
				// setting the ADD_TO_SC flag to 0 for solutions is done for compatibility.
				AddNewSolutionToSourceControl();
			}
			else
			{
				com.ibm.team.foundation.ui.MessageDialog.Warn(ScmUIResources.SHARE_TITLE, ScmUIResources.NO_SHARE_ROOTS);
			}

			// Cancellation is checked before switching threads and again once the share has been
			// started.
			cancellationToken.ThrowIfCancellationRequested();
		}

		/// <summary>
		/// Raised after the solution has been closed.
		/// </summary>
		public event EventHandler AfterCloseSolution;

		/// <summary>
		/// Class contructor.
		/// The purpose of the constructor it to establish connections to the solution
		/// </summary>
		public SccProviderService(JazzSccProvider sccProvider)
		{
			this.sccProvider = sccProvider;
			// The dispatcher of the constructing thread is kept, and all work posted below runs on
			// it. The service must therefore be created on the main thread.
			sccProviderServiceDispatcher = Dispatcher.CurrentDispatcher;

			// Hook up after close solution events.
			IVsSolution vsSolution = (IVsSolution)this.sccProvider.GetService(typeof(SVsSolution));
			vsSolution.AdviseSolutionEvents(this, out vsSolutionEventsCookie);

			// Set up for track documents events.
			IVsTrackProjectDocuments2 trackProjDoc = (IVsTrackProjectDocuments2)sccProvider.GetService(typeof(SVsTrackProjectDocuments));
			trackProjDoc.AdviseTrackProjectDocumentsEvents(this, out tpdTrackProjectDocumentsCookie);

			// Set up for file rename tracking
			IVsRunningDocumentTable trackDocuments = (IVsRunningDocumentTable)sccProvider.GetService(typeof(SVsRunningDocumentTable));
			trackDocuments.AdviseRunningDocTableEvents(this, out vsRunningDocTableEventsCookie);

			// as a listener, manager rather than the service.
			FSServiceInterfaceManager.DefaultInstance.CopyFileAreaConnected
				+= new ProgressMonitorEventHandler<CfaEventArgs>(FSServiceInterfaceManager_CopyFileAreaAdded);
			SyncEventsMediator.DefaultInstance.SyncStatusEvent += new SyncEventsMediator.SyncStatusHandler(OnSyncStatusEventHandler);
			// use the sync cache that knows how to handle Jazz SCC integration with VS SCC means.
			SyncCache.Instance.CurrentSyncCache = new SyncCache_VS
			{
			    ScmFunctions = sccProvider
			};
			// Corruption and migration notices are posted to the main thread before any repair UI
			// runs.
			SyncEventsMediator.DefaultInstance.SandboxCorruptionEvent += this.SyncCache_SandboxCorruptionEvent;
			SyncEventsMediator.DefaultInstance.SandboxMigrationEvent += this.SyncCache_SandboxMigrationEvent;
		}

		private void FSServiceInterfaceManager_CopyFileAreaAdded(object sender, CfaEventArgs e, IProgressMonitor monitor) {
			bool autoCheckin = false;
			int maxThreads = 0;
			// The options are read on the dispatcher thread. Completed runs after that delegate,
			// so maxThreads and autoCheckin hold the read values when they are applied.
			sccProviderServiceDispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(
			delegate() {
				ISccProviderOptions providerOptions = sccProvider.GetSccProviderOptions();
				maxThreads = providerOptions.MaximumThreads;
				ICheckinOptions checkin = sccProvider.GetCheckinOptions();
				autoCheckin = checkin.AutoCheckin;
			})).Completed += delegate(object dispsender, EventArgs dispe) {
				try {
					FilesystemClient client = FilesystemClient.DefaultInstance;
					// A maximum of 0 leaves the client's thread setting unchanged.
					if (maxThreads != 0)
					{
						client.SetMaximumThreads(e.CopyFileArea, maxThreads, null);
					}
					client.SetCheckinPolicy(e.CopyFileArea, autoCheckin, null);
				}
				catch (Exception ex) {
					// Failures to apply the options are only traced; the copy file area stays
					// connected.
					RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
				}
			};
		}

		private void SyncCache_SandboxCorruptionEvent(object sender, SyncEventsMediator.SandboxCorruptionEventArgs e) {
			sccProviderServiceDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => RepairUtil.RepairRequired(e.Sandbox)));
		}

		private void SyncCache_SandboxMigrationEvent(object sender, SyncEventsMediator.SandboxCorruptionEventArgs e) {
			sccProviderServiceDispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => RepairUtil.MigrateRequired(e.Sandbox)));
		}

		/// <summary>
		/// Cleanup - Removes the event handlers.
		/// Should be called when the solution is unloaded to prevent ANR.
		/// </summary>
		public void Dispose()
		{
			// Close solution listening
			if (vsSolutionEventsCookie != 0)
			{
				IVsSolution vsSolution = (IVsSolution)sccProvider.GetService(typeof(SVsSolution));
				// A cookie of 0 means not advised. Resetting it to 0 makes a second Dispose skip
				// the unadvise.
				vsSolution.UnadviseSolutionEvents(vsSolutionEventsCookie);
				vsSolutionEventsCookie = 0;
			}

			// Track document events
			if (tpdTrackProjectDocumentsCookie != 0)
			{
				IVsTrackProjectDocuments2 trackProjDoc = (IVsTrackProjectDocuments2)sccProvider.GetService(typeof(SVsTrackProjectDocuments));
				trackProjDoc.UnadviseTrackProjectDocumentsEvents(tpdTrackProjectDocumentsCookie);
				tpdTrackProjectDocumentsCookie = 0;
			}
			if (vsRunningDocTableEventsCookie != 0)
			{
				IVsRunningDocumentTable trackDocuments = (IVsRunningDocumentTable)sccProvider.GetService(typeof(SVsRunningDocumentTable));
				trackDocuments.UnadviseRunningDocTableEvents(vsRunningDocTableEventsCookie);
				vsRunningDocTableEventsCookie = 0;
			}

			FSServiceInterfaceManager.DefaultInstance.CopyFileAreaConnected
				-= new ProgressMonitorEventHandler<CfaEventArgs>(FSServiceInterfaceManager_CopyFileAreaAdded);
			SyncEventsMediator.DefaultInstance.SyncStatusEvent -= new SyncEventsMediator.SyncStatusHandler(OnSyncStatusEventHandler);
			SyncEventsMediator.DefaultInstance.SandboxCorruptionEvent -= this.SyncCache_SandboxCorruptionEvent;
			SyncEventsMediator.DefaultInstance.SandboxMigrationEvent -= this.SyncCache_SandboxMigrationEvent;

			// Clearing the dispatcher makes OnSyncStatusEventHandler drop any later events.
			sccProviderServiceDispatcher = null;
		}

		/// <summary>
		/// Called by VS to make the Jazz SCC provider active
		/// </summary>
		/// <returns>0 - S_OK</returns>
		public int SetActive()
		{
			RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture, "Provider set active"));
			active = true;
			sccProvider.OnActiveStateChange();
			DomainUpdateEventMediator.DefaultInstance.RaiseDomainAdded("SCM");
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called by VS to make the Jazz SCC provider inactive
		/// </summary>
		/// <returns>0 - S_OK</returns>
		public int SetInactive()
		{
			RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture, "Provider set inactive"));
			this.active = false;
			sccProvider.OnActiveStateChange();
			DomainUpdateEventMediator.DefaultInstance.RaiseDomainRemoved("SCM");
			// VS calls SetInactive when a project is reloaded, so close these windows only if
			// we're really deactivating
			sccProvider.HideAllToolWindows();

			// Clear the sync cache in the background
			new OperationRunner<Object, Object>(new VsStatusbarProgressViewer(sccProviderServiceDispatcher, ScmUIResources.STOPPING_DAEMON)).Run(
			delegate(Object nullObject, IProgressMonitor monitor) {
				try {
					// The sync cache is cleared in the background. Failures are only traced by the
					// completion callback, and S_OK is returned without waiting.
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.STOPPING_DAEMON, 10);
					SyncCache.Instance.UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 10));
					return null;
				}
				finally {
					monitor.Done();
				}
			}, null,
			delegate(Object nullObject, Object result, bool isCancelled, Exception error) {
				if (error != null) {
					RTCTrace.Exception(error);
				}
			});

			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called by VS to see if there is anything currently managed by the SCC provider
		/// </summary>
		/// <param name="pfResult">[out] whether any projects are managed.</param>
		/// <returns>S_OK</returns>
		public int AnyItemsUnderSourceControl(out int pfResult)
		{
			// An inactive provider reports nothing. The solution counts as an item because it is
			// stored in controlledProjects too.
			if (!active)
			{
				pfResult = 0;
			}
			else
			{
				pfResult = ((0 < controlledProjects.Count) ? (1) : (0));
			}
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Browsing for a project is not supported.
		/// </summary>
		/// <returns>E_NOTIMPL</returns>
		public int BrowseForProject(out string pbstrDirectory, out int pfOK)
		{
			pbstrDirectory = null;
			pfOK = 0;
			return (VSConstants.E_NOTIMPL);
		}

		/// <summary>
		/// Browsing for a project is not supported.
		/// </summary>
		/// <returns>E_NOTIMPL</returns>
		public int CancelAfterBrowseForProject()
		{
			return (VSConstants.E_NOTIMPL);
		}

		/// <summary>
		/// Called by VS when determining if the project is under SCC control.
		/// </summary>
		/// <param name="pbInstalled">1</param>
		/// <returns>S_OK</returns>
		public int IsInstalled(out int pbInstalled)
		{
			pbInstalled = 1;
			return (VSConstants.S_OK);
		}		

		/// <summary>
		/// Called when the sync status of resources changed; forwards the update to the main thread.
		/// </summary>
		public void OnSyncStatusEventHandler(object o, SyncEventsMediator.SyncStatusEventArgs e)
		{
			// The field is copied to a local because Dispose sets it to null. After Dispose,
			// events are dropped instead of posted.
			Dispatcher dispatcher = sccProviderServiceDispatcher;
			if (dispatcher != null) {
				dispatcher.BeginInvoke(DispatcherPriority.Background, new SyncEventsMediator.SyncStatusHandler(OnSyncStatusEventHandlerMain), o, e);
			}
		}

		/// <summary>
		/// Refreshes the glyphs of the solution, the projects and the resources whose sync status changed.
		/// </summary>
		public void OnSyncStatusEventHandlerMain(object o, SyncEventsMediator.SyncStatusEventArgs e)
		{
			string[] paths = new string[1];
			VsStateIcon[] glyphs = new VsStateIcon[1];
			uint[] sccStatus = new uint[1];
			IVsHierarchy solutionHierarchy = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));

			// A non-null project list asks for the solution glyph and a full refresh of each
			// listed project.
			List<object> projects = e.pscp2Projects;
			if (projects != null) {
				paths[0] = sccProvider.GetSolutionFileName();
				if (!string.IsNullOrEmpty(paths[0])) {
					SyncCache.Instance.GetSyncStatus(paths[0]);
					GetSccGlyph(1, paths, glyphs, sccStatus);
					solutionHierarchy.SetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_StateIconIndex, glyphs[0]);
				}
				foreach (object project in projects) {
					IVsSccProject2 pscp2Project = project as IVsSccProject2;
					SyncCache.LOG("SccProviderService.OnSyncStatusEventHandlerMain - refresh full project " + pscp2Project, TRACING.all);
					// Zero affected nodes with null arrays asks the project to refresh the glyphs
					// of all its nodes.
					pscp2Project.SccGlyphChanged(0, null, null, null);
				}
			}

			if (e.resourcePaths != null) {
				SyncCache cache = SyncCache.Instance;
				uint[] itemIds = new uint[1];
				foreach (string resourcePath in e.resourcePaths) {
					if (resourcePath == null) {
						continue;
					}
					SyncInfo_VS info = cache.GetSyncStatus(resourcePath) as SyncInfo_VS;
					if (info == null) {
						continue;
					}
					// A path can be the solution file and a project item at once, so both updates
					// may happen for the same path.
					if (info.Solution) {
						paths[0] = resourcePath;
						GetSccGlyph(1, paths, glyphs, sccStatus);
						solutionHierarchy.SetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_StateIconIndex, glyphs[0]);
					}
					if (info.vsProjectInfo != null) {
						// The same path can belong to several projects. Each project gets its own
						// glyph update with its own item id.
						for (int i = 0; i < info.vsProjectInfo.Count; i++) {
							paths[0] = resourcePath;
							GetSccGlyph(1, paths, glyphs, sccStatus);
							itemIds[0] = info.vsProjectInfo[i].itemid;
							IVsSccProject2 pscp2Project = info.vsProjectInfo[i].pHier as IVsSccProject2;
							if (pscp2Project != null) {
								pscp2Project.SccGlyphChanged(1, itemIds, glyphs, sccStatus);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Called in order to determine the control glyph for the specified file which is found in Source Control
		/// </summary>
		/// <param name="cFiles">The number of files in the pszSccFiles array</param>
		/// <param name="rgpszFullPaths">An array of the full path filenames for each file for which a control glyph is requested.  This list should contain no duplicates</param>
		/// <param name="rgsiGlyphs">An array of VsStateIcons indicating the control glyph for each file.</param>
		/// <param name="rgdwSccStatus">An array of SccStatus bit vector values for each file.</param>
		/// <returns>S_OK if succesful, or an error code if failed (E_FAIL)</returns>
		public int GetSccGlyph(
			[In] int cFiles,
			[In] string[] rgpszFullPaths,
			[Out] VsStateIcon[] rgsiGlyphs,
			[Out] uint[] rgdwSccStatus)
		{
			// Only element 0 of each array is read or written. Every caller in this class passes
			// one-element arrays.
			SyncInfo status = SyncCache.Instance.GetSyncStatus(rgpszFullPaths[0]);

			// The checks run in priority order and the first match wins. A locked file shows the
			// locked glyph even if it also has conflicts or outgoing changes.
			if (!status.Shared)
			{
				rgsiGlyphs[0] = VsStateIcon.STATEICON_BLANK;
			}
			else if (status.Locked)
			{
				// Locked maps to the built-in checked-in glyph.
				rgsiGlyphs[0] = VsStateIcon.STATEICON_CHECKEDIN;
			}
			else if (status.Ignored)
			{
				rgsiGlyphs[0] = VsStateIcon.STATEICON_EXCLUDEDFROMSCC;
			}
			else if (status.Conflict)
			{
				// custom glyph
				rgsiGlyphs[0] = (VsStateIcon)(customSccGlyphBaseIndex + (uint)CustomSccGlyphs.Conflict);
			}
			else if (status.Unresolved)
			{
				rgsiGlyphs[0] = VsStateIcon.STATEICON_EDITABLE;
			}
			else if (status.Outgoing)
			{
				// outgoing changes
				// NOTE: Shouldn't be using built-in glyph for outgoing changes.
				// Doing so makes it look like they're checked out on desktop and c2c,
				// and deliverable on desktop.  if someone else owns the file, it's a different story.
				rgsiGlyphs[0] = (VsStateIcon)(customSccGlyphBaseIndex + (uint)CustomSccGlyphs.Outgoing);
			}
			else if (status.Incoming)
			{
				// incoming changes
				rgsiGlyphs[0] = (VsStateIcon)(customSccGlyphBaseIndex + (uint)CustomSccGlyphs.Incoming);
			}
			else
			{
				// loaded w/ No status
				// There's a delta in  Win32 API but not here as controlled, vs controlled and versioned
				rgsiGlyphs[0] = (VsStateIcon)(customSccGlyphBaseIndex + (uint)CustomSccGlyphs.Loaded);
			}

			// The status bits are set independently of the glyph. A locked file with outgoing
			// changes shows the checked-in glyph but still reports SCC_STATUS_CHECKEDOUT.
			if (rgdwSccStatus != null)
			{
				rgdwSccStatus[0] = 0;
				if (status.Shared)
				{
					// This is an assignment, so shared files start from CONTROLLED alone and
					// unshared files report 0.
					rgdwSccStatus[0] = (uint)__SccStatus.SCC_STATUS_CONTROLLED;
				}
				if (status.Unresolved || status.Outgoing)
				{
					rgdwSccStatus[0] |= (uint)__SccStatus.SCC_STATUS_CHECKEDOUT;
				}
			}

			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called by VS to get the Icon glyph for a specified newly controlled file
		/// </summary>
		/// <param name="dwSccStatus">Mask containing the SccStatus</param>
		/// <param name="psiGlyph">[out] VsStateIcon to be returned to shell</param>
		/// <returns>S_OK if successful or else an error code</returns>
		public int GetSccGlyphFromStatus(
			[In] uint dwSccStatus,
			[Out] VsStateIcon[] psiGlyph)
		{
			// Only the exact values 1 and 2 are mapped. Any other value, including both bits
			// together, gets the blank glyph.
			switch (dwSccStatus)
			{
				case 1:
					psiGlyph[0] = VsStateIcon.STATEICON_CHECKEDIN;
					break;
				case 2:
					psiGlyph[0] = VsStateIcon.STATEICON_CHECKEDOUT;
					break;
				default:
					psiGlyph[0] = VsStateIcon.STATEICON_BLANK;
					break;
			}
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called when a project is controlled with a source control project.
		/// </summary>
		/// <param name="pscp2Project">VS source control project pointer</param>
		/// <param name="pszSccProjectName">Source control pProject name.</param>
		/// <param name="pszSccAuxPath">S_FALSE for no aux path</param>
		/// <param name="pszSccLocalPath">S_FALSE for no local path</param>
		/// <param name="pszProvider">Name of the provider</param>
		/// <returns>S_OK</returns>
		public int RegisterSccProject(
			[In] IVsSccProject2 pscp2Project,
			[In] string pszSccProjectName,
			[In] string pszSccAuxPath,
			[In] string pszSccLocalPath,
			[In] string pszProvider)
		{
			string ideProviderName = "Jazz Source Control Provider:{B0BAC05D-2000-41D1-A6C3-704E6C1A3DE2}";
			// Either the provider's current name or the fixed registration string is accepted. Any
			// other provider gets E_FAIL and nothing is registered.
			if (pszProvider.CompareTo(sccProvider.ProviderName) != 0 &&	pszProvider.CompareTo(ideProviderName) != 0) {
				return (VSConstants.E_FAIL);
			}

			// use the sync cache that knows how to handle Jazz SCC integration with VS SCC means.
			SyncCache cache = SyncCache.Instance;
			SyncCache_VS syncCache = cache.CurrentSyncCache as SyncCache_VS;

			// A null project means the solution itself is registering.
			if (pscp2Project == null) {
				// this is solution!
				string slndir = sccProvider.GetSolutionDirectory();
				bool sndb_exists;
				string cfa = AssumeSandbox(slndir, out sndb_exists);
				// This is compared before SetCurrentCopyFileArea so it sees the sandbox the cache
				// held before. It is true when the cache held none or a different one.
				bool archive_exists = (syncCache.Sandbox == null || !ResilientPath.Equals(cfa, syncCache.Sandbox));
				if (sndb_exists) {
					cache.SetCurrentCopyFileArea(cfa, null);
				}

				// This will cause the indexes to rebuild if necessary
				archive_exists = sndb_exists && archive_exists;
				syncCache.SetSolutionPathName(sccProvider.GetSolutionFileName(), archive_exists);

				RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture, "Solution {0} is registering with source control - {1}, {2}, {3}, {4}",
					sccProvider.GetSolutionFileName(), pszSccProjectName, pszSccAuxPath, pszSccLocalPath, pszProvider));
				IVsHierarchy solutionHierachy = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
				string solutionFileName = sccProvider.GetSolutionFileName();
				// controlledProjects is used as a set, so only keys matter. The solution's key is
				// the SVsSolution service object.
				controlledProjects[solutionHierachy] = null;
			}
			else {
				// this is a project!
				String projectFileName = sccProvider.GetProjectFileName(pscp2Project, true);

				bool sndb_exists = false;
				// Without a project file name no sandbox lookup is made, and sndb_exists stays
				// false.
				string cfa = string.IsNullOrEmpty(projectFileName) ? null : AssumeSandbox(projectFileName, out sndb_exists);
				if (sndb_exists) {
					cache.SetCurrentCopyFileArea(cfa, null);
					try {
						// get SyncePreferences and call client
						if (FilesystemClientEnvironment.CurrentScmPreferences.ShouldEnableSandboxListening()) {
							FilesystemClient.DefaultInstance.EnableSandboxListening(null);
						}
						else {
							FilesystemClient.DefaultInstance.DisableSandboxListening(null);
						}
					}
					catch (Exception e) {
						RTCTrace.Exception(e);
					}
				}
				RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture, "Project {0} is registering with source control - {1}, {2}, {3}, {4}",
					sccProvider.GetProjectFileName(pscp2Project), pszSccProjectName, pszSccAuxPath, pszSccLocalPath, pszProvider));

				// register the newly controlled project
				IVsHierarchy hier = (IVsHierarchy)pscp2Project;
				controlledProjects[hier] = null;
				syncCache.RegisterSccProject(pscp2Project, sccProvider.GetProjectFileName(pscp2Project), projectFileName,
					pszSccProjectName, pszSccAuxPath, pszSccLocalPath, pszProvider);
			}

			return (VSConstants.S_OK);
		}
		
		/// <summary>
		/// Called when a project is no longer controlled by source control
		/// </summary>
		/// <param name="pscp2Project">A VS source control project interface for the controlled project</param>
		/// <returns>S_OK if successful.</returns>
		public int UnregisterSccProject([In] IVsSccProject2 pscp2Project)
		{
			IVsHierarchy hier=null;
			if(pscp2Project==null){
				RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture,"Solution {0} is unregistering with source control.", sccProvider.GetSolutionFileName()));
				hier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
			}else{
				RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture,"Project {0} is unregistering with source control.", sccProvider.GetProjectFileName(pscp2Project)));
				hier = (IVsHierarchy)pscp2Project;
			}

			int retVal;

			// S_FALSE is returned when the hierarchy was not registered, but the sync cache is
			// told to unregister in both cases.
			if (controlledProjects.ContainsKey(hier)) {
				controlledProjects.Remove(hier);
				retVal = (VSConstants.S_OK);
			}
			else {
				retVal = (VSConstants.S_FALSE);
			}

			((SyncCache_VS)SyncCache.Instance.CurrentSyncCache).UnregisterSccProject(pscp2Project);
			return retVal;
		}

		/// <summary>
		/// Called by VS to return the tooltip for the Source Control glyph block
		/// </summary>
		/// <param name="phierHierarchy">Project hierachy</param>
		/// <param name="itemidNode">Item id of hierarchy node</param>
		/// <param name="pbstrTooltipText">[out] Tootip text containing status information</param>
		/// <returns>S_OK if successful</returns>
		public int GetGlyphTipText(
							[In] IVsHierarchy	phierHierarchy,
							[In]  UInt32			itemidNode,
							out string			pbstrTooltipText)
		{
			pbstrTooltipText = string.Empty;
			IList<string> filenames = sccProvider.GetNodeFiles(phierHierarchy, itemidNode);
			// A null hierarchy stands for the solution, so its file name is added to the node
			// files.
			if (phierHierarchy == null) {
				filenames.Add(sccProvider.GetSolutionFileName());
			}
			// No files gives an empty tooltip. With several files, only the first decides the
			// text.
			if (filenames.Count == 0) {
				return VSConstants.S_OK;
			}

			SyncInfo status = SyncCache.Instance.GetSyncStatus(filenames[0]);
			// Unshared files get an empty tooltip. The parts follow a fixed order and are joined
			// with ", ". A shared file with no flags shows the loaded text.
			if (status.Shared) {
				IList<string> tooltips = new List<string>();
				if (status.Locked) {
					tooltips.Add(status.LockInfo);
				}
				if (status.Conflict) {
					tooltips.Add(ScmUIResources.Status_Conflict);
				}
				if (status.Unresolved) {
					tooltips.Add(ScmUIResources.Status_Unresolved);
				}
				if (status.Outgoing) {
					tooltips.Add(ScmUIResources.Status_Outgoing);
				}
				if (status.Incoming) {
					tooltips.Add(ScmUIResources.Status_Incoming);
				}
				if (status.Ignored) {
					tooltips.Add(ScmUIResources.Status_Ignored);
				}

				if (tooltips.Count == 0) {
					pbstrTooltipText = ScmUIResources.Status_Loaded;
				} else {
					string[] tiparray = new string[tooltips.Count];
					tooltips.CopyTo(tiparray, 0);
					pbstrTooltipText = string.Join(", ", tiparray);
				}
			}
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called when the solution is closed.
		/// </summary>
		/// <param name="pUnkReserved">Reserved</param>
		/// <returns>S_OK</returns>
		public int OnAfterCloseSolution([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkReserved)
		{			
			// Don't try to uncheckout anymore files etc., the current running instance is terminated
			this.controlledProjects.Clear();
			this.offlineProjects.Clear();
			sccProvider.SolutionHasDirtyProps = false;
			loadingControlledSolutionLocation = string.Empty;
			this.solutionLocation = string.Empty;

			if (AfterCloseSolution != null) {
				AfterCloseSolution(this, null);
			}

			// isSolutionClosing stays true while the AfterCloseSolution handlers run and is
			// cleared only after them.
			isSolutionClosing = false;
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called after a project is loaded.
		/// </summary>
		/// <param name="pStubHierarchy">stub Hierarcy</param>
		/// <param name="pRealHierarchy">Real hierarchy</param>
		/// <returns>S_OK</returns>
		public int OnAfterLoadProject(
							[In]	IVsHierarchy	pStubHierarchy,
							[In]	IVsHierarchy	pRealHierarchy)
		{
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called after a project is opened. When the project was
		/// added to the current solution after opening, 
		/// </summary>
		/// <param name="pHier">Project hierarchy</param>
		/// <param name="fAdded">non-zero if project was added to the solution after the solution </param>
		/// <returns>S_OK</returns>
		public int OnAfterOpenProject(
							[In]	IVsHierarchy	pHierarchy,
							[In]	int				fAdded)
		{
			// Only projects added to an already open solution are handled here.
			if (fAdded == 1)
			{
				// add to controlled projects if sol is controlled, but proj isn't, and share projects is enabled
				IVsHierarchy pSolHierarchy = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
				if (IsProjectControlled(pSolHierarchy)) {

					// Solution folders are bound together with the solution, using the solution
					// location, without any prompt.
					if (sccProvider.IsSolutionFolderProject(pHierarchy)) {
						IVsSccProject2 pscp2Project = (IVsSccProject2) pHierarchy;
						RegisterSccProject(pscp2Project, solutionLocation, string.Empty, string.Empty, sccProvider.ProviderName);
					}
					else if (!bReloading && sccProvider.GetSccProviderOptions().ShareProjects)
					{
						// During a reload the project is not offered for sharing. bReloading is
						// set by the reload command handler and cleared by the add-project
						// handlers.
						Hashtable uncontrolledProject = new Hashtable();
						// Only a project that is not yet controlled is passed on, as a one-entry
						// hashtable.
						if (!IsProjectControlled(pHierarchy)) {
							uncontrolledProject[pHierarchy] = true;
							AddProjectsToSourceControl(ref uncontrolledProject, false);
						}
					}
				}
			}

			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called after a solution is opened.
		/// </summary>
		/// <param name="pUnkReserved">Reserved</param>
		/// <param name="fNewSolution">fNewSolution</param>
		/// <returns>S_OK</returns>
		public int OnAfterOpenSolution([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkReserved, [In] int fNewSolution)
		{
			// A non-empty location means the solution being opened was announced as controlled
			// through LoadingControlledSolutionLocation.
			if (this.loadingControlledSolutionLocation.Length > 0) {

				// add SLN to source control array
				this.RegisterSccProject(null, this.loadingControlledSolutionLocation, string.Empty, string.Empty, sccProvider.ProviderName);

				// Hook up the SLN & projects that are in solution folder
				IEnumerator iEnum = sccProvider.GetSolutionFoldersEnum().Keys.GetEnumerator();
				while (iEnum.MoveNext()) {
					IVsSccProject2 pscp2Project = (IVsSccProject2) iEnum.Current;
					this.RegisterSccProject(pscp2Project, this.loadingControlledSolutionLocation, string.Empty, string.Empty, sccProvider.ProviderName);
				}
			}
			// The pending location is consumed here, so it applies to one solution open only.
			// solutionLocation becomes empty for an uncontrolled solution.
			this.solutionLocation = this.loadingControlledSolutionLocation;
			loadingControlledSolutionLocation = string.Empty;
			return (VSConstants.S_OK);
		}
		
		/// <summary>
		/// Called before a project is closed.
		/// </summary>
		/// <param name="pHierarchy">Project hierarchy</param>
		/// <param name="fRemoved">fRemoved</param>
		/// <returns>S_OK</returns>
		public int OnBeforeCloseProject(
							[In]	IVsHierarchy	pHierarchy,
							[In]	int				fRemoved)
		{
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called before a solution is closed.
		/// </summary>
		/// <param name="pUnkReserved">Reserved</param>
		/// <returns>S_OK</returns>
		public int OnBeforeCloseSolution([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkReserved)
		{
			// This is set first so that code reacting to the unregistrations below already sees
			// the solution closing.
			isSolutionClosing = true;

			// Deregister Sln and Project items in the solution folder.
			IEnumerator iEnum = sccProvider.GetSolutionFoldersEnum().Keys.GetEnumerator();
			// Solution-folder projects are unregistered before the solution itself.
			while (iEnum.MoveNext()) {
				IVsSccProject2 pscp2Project = (IVsSccProject2) iEnum.Current;
				UnregisterSccProject(pscp2Project);
			}
			// Deregister SLN
			UnregisterSccProject(null);
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called when a project is unloaded.
		/// </summary>
		/// <param name="pRealHierarchy">Actual project hierarchy</param>
		/// <param name="pStubHierarchy">Stub hierarchy</param>
		/// <returns>S_OK</returns>
		public int OnBeforeUnloadProject(
							[In]	IVsHierarchy	pRealHierarchy,
							[In]	IVsHierarchy	pStubHierarchy)
		{
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called before the project is closed.
		/// </summary>
		/// <param name="pHier">project hier</param>
		/// <param name="fRemoving">true if this project will be removed.  False if sln is closing or reloading</param>
		/// <param name="pfCancel">true if this project/solution will be cancelled.</param>
		/// <returns>S_OK</returns>
		public int OnQueryCloseProject(
							[In]	IVsHierarchy	pHierarchy,
							[In]	int				fRemoving,
							[In]	ref int			pfCancel)
		{
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called before a solution is closed. Current implemenation is a NOP
		/// </summary>
		/// <param name="pUnkReserved">Reserved</param>
		/// <param name="pfCancel">true is the solution will be cancelled.</param>
		/// <returns>S_OK</returns>
		public int OnQueryCloseSolution([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkReserved, [In] ref int pfCancel)
		{
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called before unloading a project.
		/// </summary>
		/// <param name="pRealHierarchy">Project hierarchy.</param>
		/// <param name="pfCancel">Project will be unloaded.</param>
		/// <returns>S_OK</returns>
		public int OnQueryUnloadProject(
							[In]	IVsHierarchy	pRealHierarchy,
							[In]	ref int			pfCancel)
		{
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called after a solution is merged.
		/// </summary>
		/// <param name="pUnkReserved">Reserved</param>
		/// <returns>S_OK</returns>
		public int OnAfterMergeSolution([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkReserved)
		{
			// Clearing the pending location keeps the next OnAfterOpenSolution from treating a
			// solution as controlled because of an earlier announcement.
			this.loadingControlledSolutionLocation = string.Empty;
			return (VSConstants.S_OK);
		}

		//<IVsQueryEditQuerySave>
		/// <summary>
		/// Called when a batch of save queries begins. This implementation is a NOP.
		/// </summary>
		/// <returns>S_OK</returns>
		public int BeginQuerySaveBatch()
		{
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called when a batch of save queries ends. This implementation is a NOP.
		/// </summary>
		/// <returns>S_OK</returns>
		public int EndQuerySaveBatch()
		{
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called to determine whether a batch of files can be edited in zero or more projects.
		/// Each file may be located anywhere in the file system, and may belong to zero or more projects.  
		/// QueryEdit allows an extension to control whether a file can be edited and/or 
		/// tell the environment information associated with the file (e.g. that it is not in version control 
		/// and therefore can be edited without further action), as well as to optionally notify the user additional information. 
		/// An IDE client will call QueryEditFiles before any files are asked to be edited in the given batched query.
		/// This method is only called when the SCC project is under source control and the files 
		/// that are queried are under the project itself.  VS handles this by calling IsDocumentInAnyProject first.
		/// </summary>
		/// <param name="rgfQueryEdit">QueryEdits flags (consisting of VSQueryEdit* types). Consists of type VSQEQUERYEDITFLAGS.</param>
		/// <param name="cFiles">The number of files.</param>
		/// <param name="rgpszMkDocuments">The files to be edited? </param>
		/// <param name="rgrgf">Flags indicating optional details from VSQueryEditFilesResult. Consists of type VSQEQUERYEDITFILERESULTS.</param>
		/// <param name="rgFlagsFileinfo">The optional file info for file. Consists of type VSQEQS_FILE_ATTRIBUTE_DATA.</param>
		/// <param name="pfEditVerdict">An object containing query result flags. Contains bit flags from the union of VSQueryEditResult and VSQueryEditResultFlags2</param>
		/// <param name="prgfMoreInfo">Flags indicating optional details from VSQueryEditFilesResult. </param>
		/// <returns></returns>
		public int QueryEditFiles(uint rgfQueryEdit, int cFiles, string[] rgpszMkDocuments,
			uint[] rgrgf, VSQEQS_FILE_ATTRIBUTE_DATA[] rgFileInfo,
			out uint pfEditVerdict, out uint prgfMoreInfo)
		{
			// These defaults are what the caller receives on the command-line early return.
			pfEditVerdict = (uint)tagVSQueryEditResult.QER_EditOK;
			prgfMoreInfo = 0;

			// In command-line mode every edit is allowed without consulting the sync cache or
			// showing UI.
			if (sccProvider.InCommandLineMode()) {
				return (VSConstants.S_OK);
			}

			try {
				// QueryEdit has 3 primary responsibilities:
				// 1. When passed the VSQEQS_SilentMode flag, the caller does NOT want any UI shown
				//    The provider should do whatever operation is needed to make the file editable
				//    silently (i.e. during builds)
				// 2. If VSQEQS_SilentMode is NOT specified, then for files that cannot be edited, the
				//    provider should notify the user via the most appropriate UI method.
				// 3. It should manage the "dirty" state of the project and tell VS if it needs to 
				//    save the project through rgfMoreInfo field.
				// Do NOT manage the files coming into QueryEdit.  That is the job of
				// QuerySave, TrackProjectDocuments, and other methods.  The only exception to this is that
				// some (not all) files MAY be returned in rgfMoreInfo, to be handled as appropriate.
				for (int iDoc = 0; iDoc < cFiles; iDoc++)
				{
					// Each document starts out refused. Only the branches below that positively
					// allow editing switch it to QER_EditOK.
					uint qeVerdict = (uint)tagVSQueryEditResult.QER_EditNotOK;                       // default the verdict to "edit not OK"
					uint qeMoreInfo = 0;

					SyncInfo status = SyncCache.Instance.GetSyncStatus(rgpszMkDocuments[iDoc]);

					bool check = File.Exists(rgpszMkDocuments[iDoc]);
					bool isReadOnly = false;
					if (check) {
						FileAttributes fileAttributes = File.GetAttributes(rgpszMkDocuments[iDoc]);
						isReadOnly = (fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
					}

					// A file that is missing (about to be created) or already writable needs no
					// lock. It is always editable, whatever its sync state.
					if (!check || !isReadOnly)
					{
						qeVerdict = (uint)tagVSQueryEditResult.QER_EditOK;
					}
					else if (status.Shared)
					{
						// In silent mode no UI may be shown. The verdict stays refused and only
						// the more-info bits are reported.
						if ((rgfQueryEdit & QueryEditSilentModeFlag) != 0)
						{
							// Silent mode is being requested
							// No prompting...will do it quietly w/ automagic
							qeMoreInfo = MoreInfoSilentControlled;
						}
						else
						{
							var choice = System.Windows.MessageBoxResult.Cancel;
							// The prompt is skipped and a lock is attempted directly in two cases.
							// One is when in-memory editing is disallowed, because the edit must
							// then reach the file. The other is when the preference says not to
							// ask before locking.
							if ((rgfQueryEdit & QueryEditDisallowInMemoryEditFlag) != 0 ||
							    !ScmClient.DefaultInstance.AutoLockOptions.PromptNotifyBeforeLock)	// disallow inmemory edit => save to file
							{
								choice = System.Windows.MessageBoxResult.Yes;
							}
							else {
								// User must be prompted.
								BasicMessageDialog bmd = new BasicMessageDialog(
									null,
									ScmUIResources.DIALOG_ACQUIRE_LOCK_TITLE,
									string.Format(ScmUIResources.DIALOG_ACQUIRE_LOCK_MESSAGE, rgpszMkDocuments[iDoc]),
									SystemIcons.Question,
									BasicMessageDialog.Yes_No_Cancel,
									choice,
									ScmUIResources.LOCK_BUTTON,
									ScmUIResources.EDIT_BUTTON,
									ScmUIResources.Cancel);
								WPFUtil.ShowModalDialog(bmd);
								choice = bmd.Result;
							}

							if (choice == System.Windows.MessageBoxResult.Yes) {
								// User has said, "Lock it!"
								string error = null;
								try {
									IList<string> resourceToLock = new List<string>();
									resourceToLock.Add(rgpszMkDocuments[iDoc]);
									bool ret = LockUnlockUtility.LockResourcesInDefaultFlowTarget(resourceToLock, true);
									// The attribute is read again because success needs both a
									// true return from the lock call and a file that really became
									// writable. Either one alone counts as a failure.
									isReadOnly = (File.GetAttributes(rgpszMkDocuments[iDoc]) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
									if (ret && !isReadOnly) {
										qeVerdict = (uint)tagVSQueryEditResult.QER_EditOK;
										qeMoreInfo = MoreInfoEditable;
									}
									else {
										error = ScmUIResources.ERROR_LOCKING_RESOURCES;
									}
								}
								catch (Exception ex) {
									error = ex.Message;
								}
								// A failed lock, whether returned or thrown, gives the user a
								// second choice. OK makes the file writable locally without a
								// lock; Cancel keeps edits in memory only.
								if (!string.IsNullOrEmpty(error)) {
									if (MessageDialog.OkCancel(ScmUIResources.DIALOG_LOCK_TITLE,
									    string.Format(ScmUIResources.DIALOG_LOCK_MESSAGE, error),
									    System.Windows.MessageBoxResult.Cancel)
										== System.Windows.MessageBoxResult.OK)
									{
										qeVerdict = (uint)tagVSQueryEditResult.QER_EditOK;
										qeMoreInfo = MoreInfoEditable;

										// FileAttributes.Normal replaces all attributes of the
										// file, not just the read-only bit.
										File.SetAttributes(rgpszMkDocuments[iDoc],FileAttributes.Normal);
									}
									else {
										// they will still make changes in memory but it will not be saved.
										qeVerdict = (uint)tagVSQueryEditResult.QER_EditNotOK;
										qeMoreInfo = MoreInfoInMemoryOnly;
									}
								}
							}
							else if (choice  == System.Windows.MessageBoxResult.No) {
								// Choosing plain edit makes the file writable on disk without
								// taking a lock.
								qeVerdict = (uint)tagVSQueryEditResult.QER_EditOK;
								qeMoreInfo = MoreInfoEditable;
								// we will not allow in-memory edit but thats by design and the user has agreed with that.
								// we can skip the change in attribute here because we do not allow in memory edits any way.
								File.SetAttributes(rgpszMkDocuments[iDoc],FileAttributes.Normal);
							}
							else
							{
								// User upset w/prompt
								// keep as "in memory only" and tell the environment for next save we want checkout
								qeVerdict = (uint)tagVSQueryEditResult.QER_EditNotOK;
								qeMoreInfo = MoreInfoInMemoryOnly;
							}
						}
					}
					else if (check & isReadOnly)   //this is not under source control.
					{
						// For read-only files outside source control, silent mode and disallowed
						// in-memory edit each report their own more-info bits with a refused
						// verdict. Otherwise editing is allowed.
						if ((rgfQueryEdit & QueryEditSilentModeFlag) != 0)
						{
							qeMoreInfo = MoreInfoSilentUncontrolled;
						}
						else if ((rgfQueryEdit & QueryEditDisallowInMemoryEditFlag) != 0)
						{
							qeMoreInfo = MoreInfoNoInMemoryUncontrolled;
						}
						else
						{
							qeVerdict = (uint)tagVSQueryEditResult.QER_EditOK;
						}
					}
					else
					{
						qeVerdict = (uint)tagVSQueryEditResult.QER_EditOK;
					}

					prgfMoreInfo |= qeMoreInfo;
					// QER_EditOK is zero and the verdicts are OR-ed together. One refused document
					// therefore refuses the whole batch, and the more-info bits of all documents
					// add up.
					pfEditVerdict |= qeVerdict;
				}
			}
			catch (Exception)
			{
				// If we get unexpected exceptions, make sure the editor doesn't break.
				// default to basic VS Source Control behavior
				pfEditVerdict = (uint)tagVSQueryEditResult.QER_EditNotOK;
				// Any exception overwrites the results already gathered for earlier documents, so
				// the whole batch is refused rather than partly answered.
				prgfMoreInfo = MoreInfoDefault;
			}
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called before a file is saved, to determine whether a file needs to be checked in.
		/// </summary>
		/// <param name="pszMkDocument">The name of the file being queried.  If empty, no file is specified (operation notification).</param>
		/// <param name="rgf">Flags indicating whether the Save will be prompted; if the save is not in-memory, and/or not part of a larger batch.
		/// Consists of VSQSFLAGS.</param>
		/// <param name="pFileInfo">The file info for the file being queried. Consists of type VSQEQS_FILE_ATTRIBUTE_DATA</param>
		/// <param name="pdwQSResult">The result flags. Consists of type VSQueryEditSaveVerdict.</param>
		/// <returns>S_OK if successful</returns>
		public int QuerySaveFile(
							[In]	string pszMkDocument,
							[In]	uint rgf,
							[In]	VSQEQS_FILE_ATTRIBUTE_DATA[] pFileInfo,
							out uint pdwQSResult)
		{
			String[] pszDocuments = new String[1];
			uint[] pdwFlags = new uint[1];
			pszDocuments[0] = pszMkDocument;
			pdwFlags[0] = rgf;
			// The single file is wrapped in one-element arrays. QuerySaveFiles always answers save
			// OK.
			return (QuerySaveFiles(rgf, 1, pszDocuments, pdwFlags, pFileInfo, out pdwQSResult));
		}

		/// <summary>
		/// Called before any number of files is saved.  This implementation is a NOP.
		/// </summary>
		/// <param name="rgfQuerySave">Flags indicating whether the Save will be prompted; if the save is not part of a larger batch.</param>
		/// <param name="cFiles">The number of files.</param>
		/// <param name="rgpszMkDocuments">The names of the files to be saved</param>
		/// <param name="rgrgf">The flags for each file (same as rgf in QuerySaveFile).</param>
		/// <param name="rgFlagsFileinfo">The optional file info for each file. Added types tagVSQEQS_FILE_ATTRIBUTE_DATA.</param>
		/// <param name="pdwQSResult">The verdict (a VSQueryEditSaveVerdict).</param>
		/// <returns></returns>
		public int QuerySaveFiles(
							[In]	uint rgfQuerySave,
							[In]	int cFiles,
							[In]  string[] rgpszMkDocuments,
							[In]	uint[] rgrgf,
							[In]  VSQEQS_FILE_ATTRIBUTE_DATA[] rgFileInfo,
							out uint pdwQSResult)
		{
			pdwQSResult = (uint)tagVSQuerySaveResult.QSR_SaveOK;			// default our verdict: Save OK
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called after a file is saved to an existing file that has not been modified in the
		/// project file because the project was opened before change to the file.  This implementation is a NOP. 
		/// </summary>
		/// <param name="pszMkDocument">The name of the renamed file.</param>
		/// <param name="rgf">Flags indicating whether the Save will be prompted; if the save is not part of a larger batch.</param>
		/// <param name="pFileInfo">The optional file info for each file. Added types __VSQEQS_FILE_ATTRIBUTE_DATA.</param>
		/// <returns>S_OK if successful</returns>
		public int DeclareReloadableFile(
							[In]	string pszMkDocument,
							[In]	uint rgf,
							[In]	VSQEQS_FILE_ATTRIBUTE_DATA[] pFileInfo)
		{
			return (VSConstants.S_OK);
		}

		//IVsQueryEditQuerySave2
		/// <summary>
		/// Called after a file is saved to a new file that has not been added to any project file
		/// File will be open in the editor but not in the hierarchy, declare them as unreloadable
		/// This implementation is a NOP.
		/// </summary>
		/// <param name="pszMkDocument">The name of the renamed file.</param>
		/// <param name="rgf">Flags indicating whether the Save will be prompted; if the save is not in-memory, and/or not part of a larger batch.</param>
		/// <param name="pFileInfo">The optional file info for each file. Added types __VSQEQS_FILE_ATTRIBUTE_DATA. </param>
		/// <returns>S_OK if successful.</returns>
		public int DeclareUnreloadableFile(
							[In]	string pszMkDocument,
							[In]	uint rgf,
							[In]	VSQEQS_FILE_ATTRIBUTE_DATA[] pFileInfo)
		{
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Returns whether a file can be reloaded (when opened and changed).  VS 2005 or later only.
		/// This implementation only returns TRUE.
		/// </summary>
		/// <param name="pszMkDocument">The name of the file tat may be reloaded</param>
		/// <param name="pbResult"></param>
		/// <returns></returns>
		public int IsReloadable(
							[In]	string pszMkDocument,
							out int pbResult)
		{
			pbResult = 1;
			return (VSConstants.S_OK);
		}

		public int OnAfterSaveUnreloadableFile(
			[In]string pszMkDocument,
			[In]uint rgf,
			[In]VSQEQS_FILE_ATTRIBUTE_DATA[] pFileInfo)
		{
			return (VSConstants.S_OK);
		}
		//</IVsQueryEditQuerySave>

		//<IVsTrackProjectDocumentsEvents2>
		/// <summary>
		/// Called BEFORE a directory is added to the project.  
		/// This implementation is a NOP.
		/// </summary>
		/// <param name="pProject">The project to which the directories are being added.</param>
		/// <param name="cDirectories">The number of directories to be added to the project.</param>
		/// <param name="rgpszMkDocuments">The paths to the directorys to be added to the project.</param> 
		/// <param name="rgFlags">The flags for these directories. Consists of type VSQUERYADDDIRECTORYFLAGS.</param>
		/// <param name="pSummaryResult">The summary verdict. Consists of type VSQUERYADDDIRECTORYRESULTS.</param>
		/// <param name="rgResults">The verdicts for an individual directory. Consists of type VSQUERYADDDIRECTORYRESULTS.</param>
		/// <returns>S_OK if successful.</returns>
		public int OnQueryAddDirectories(
			IVsProject pProject,
			int cDirectories,
			string[] rgpszMkDocuments,
			VSQUERYADDDIRECTORYFLAGS[] rgFlags,
			[Out] VSQUERYADDDIRECTORYRESULTS[] pSummaryResult,
			[Out] VSQUERYADDDIRECTORYRESULTS[] rgResults)
		{
			return (VSConstants.E_NOTIMPL);
		}

		/// <summary>
		/// Called after each of the directories is added to the specified project. 
		/// A project that suppports IVsTrackProjectDocuments2 need only notify the environment of the added directories, using a single call.
		/// If one or more directories cannot be added, the project must indicate which ones failed when the project calls OnAfterAddDirectoriesEx.
		/// </summary>
		/// <param name="cProjects">The number of projects to which the files are being added. Will always be 1.</param>
		/// <param name="cDirectories">The number of directories that are being added.</param>
		/// <param name="rgpProjects">The project(s) to which the directories are beig added</param>
		/// <param name="rgFirstIndices">Which indexes in rgpszMkDocuments pertain to each of the projects.</param>
		/// <param name="rgpszMkDocuments">The paths to the directories to be added.</param>
		/// <param name="rgFlags">The flags for each directory.</param>
		/// <returns></returns>
		public int OnAfterAddDirectoriesEx(
							[In]	int cProjects,
							[In]	int cDirectories,
							[In]	IVsProject[] rgpProjects,
							[In]	int[] rgFirstIndices,
							[In]	String[] rgpszMkDocuments,
							[In]	VSADDDIRECTORYFLAGS[] rgFlags)
		{
			IList<string> controlledDirectories = new List<string>();
			for (int i = 0; i < cProjects; i++) {
				IVsSccProject2 pscp2Project = rgpProjects[i] as IVsSccProject2;
				IVsHierarchy hierarchy = rgpProjects[i] as IVsHierarchy;
				if (pscp2Project != null && IsProjectControlled(hierarchy)) {
					// rgFirstIndices[i] is where project i's entries start, and they run to the
					// next project's start or to the end. With 2 projects, 5 directories and
					// indices {0, 3}, project 0 gets 0..2 and project 1 gets 3..4.
					int firstIndex = rgFirstIndices[i];
					int lastindex = cDirectories;
					if (i < cProjects - 1) {
						lastindex = rgFirstIndices[i + 1];
					}

					for (int j = firstIndex; j < lastindex; j++) {
						controlledDirectories.Add(rgpszMkDocuments[j]);
					}
				}
			}

			if (controlledDirectories.Count > 0 && active)
			{
				FilesystemClient client = FilesystemClient.DefaultInstance;
				// The sandbox is taken from the first controlled directory and used for all of
				// them.
				String cfa = client.GetCopyFileArea(controlledDirectories[0]);
				if (!String.IsNullOrEmpty(cfa))
				{
					String[] paths = new String[cDirectories];
					for (int i = 0; i < controlledDirectories.Count; i++)
					{
						// The parent of each added entry is refreshed so the new entry gets picked
						// up.
						paths[i] = ResilientPath.GetDirectoryName(controlledDirectories[i]);
					}
					client.RefreshResourcesInBackground(cfa, paths);
				}
			}

			return (VSConstants.E_NOTIMPL);
		}

		/// <summary>
		/// Queries whether a set of files may be added to the project. This occurs when the user requests
		/// to add new files to a project. This implementation is a NOP.
		/// </summary>
		/// <param name="pProject">The project to which the files are being added.</param>
		/// <param name="cFiles">The number of files to be added to the project.</param>
		/// <param name="rgpszMkDocuments">The paths to the files to be added to the project.</param> 
		/// <param name="rgFlags">The flags for these files. Consists of type VSQUERYADDFILEFLAGS.</param>
		/// <param name="pSummaryResult">The summary verdict. Consists of type VSQUERYADDFILERESULTS.</param>
		/// <param name="rgResults">The verdicts for an individual file. Consists of type VSQUERYADDFILERESULTS.</param>
		/// <returns>S_OK if successful.</returns>
		public int OnQueryAddFiles(
							[In]	IVsProject pProject,
							[In]	int cFiles,
							[In]	string[] rgpszMkDocuments,
							[In]	VSQUERYADDFILEFLAGS[] rgFlags,
							[Out]	VSQUERYADDFILERESULTS[] pSummaryResult,
							[Out]	VSQUERYADDFILERESULTS[] rgResults)
		{
			return (VSConstants.E_NOTIMPL);
		}

		/// <summary>
		/// Called after each of the files has been added to the specified project. 
		/// A project that suppports IVsTrackProjectDocuments2 need only notify the environment of the added files, using a single call.
		/// If one or more files cannot be added, the project must indicate which ones failed when the project calls OnAfterAddFilesEx
		/// </summary>
		/// <param name="cProjects">The number of projects to which the files are being added. Will always be 1.</param>
		/// <param name="cFiles">The number of files that are being added.</param>
		/// <param name="rgpProjects">The project(s) to which the files are beig added</param>
		/// <param name="rgFirstIndices">Which indexes in rgpszMkDocuments pertain to each of the projects.</param>
		/// <param name="rgpszMkDocuments">The paths to the files to be added.</param>
		/// <param name="rgFlags">The flags for each file. Consists of type VSADDFILEFLAGS</param>
		/// <returns></returns>
		public int OnAfterAddFilesEx(
							[In]	int cProjects,
							[In]	int cFiles,
							[In]	IVsProject[] rgpProjects,
							[In]	int[] rgFirstIndices,
							[In]	String[] rgpszMkDocuments,
							[In]	VSADDFILEFLAGS[] rgFlags) 
		{
			IList<string> controlledFiles = new List<string>();
			for (int i = 0; i < cProjects; i++) {
				IVsSccProject2 pscp2Project = rgpProjects[i] as IVsSccProject2;
				IVsHierarchy hierarchy = rgpProjects[i] as IVsHierarchy;
				if (pscp2Project != null && IsProjectControlled(hierarchy)) {
					// The slicing by rgFirstIndices works the same way as in
					// OnAfterAddDirectoriesEx.
					int firstIndex = rgFirstIndices[i];
					int lastindex = cFiles;
					if (i < cProjects - 1) {
						lastindex = rgFirstIndices[i + 1];
					}

					for (int j = firstIndex; j < lastindex; j++) {
						controlledFiles.Add(rgpszMkDocuments[j]);
					}
				}
			}

			if (controlledFiles.Count > 0) {
				// The refresh requires an active provider, but the glyph update below runs either
				// way.
				if (active) {
					FilesystemClient client = FilesystemClient.DefaultInstance;
					String cfa = client.GetCopyFileArea(controlledFiles[0]);
					if (!String.IsNullOrEmpty(cfa))
					{
						String[] paths = new String[cFiles];
						for (int i = 0; i < controlledFiles.Count; i++)
						{
							paths[i] = ResilientPath.GetDirectoryName(controlledFiles[i]);
						}
						client.RefreshResourcesInBackground(cfa, paths);
					}
				}

				// update the glyphs of the added files in every controlled project containing them
				VsStateIcon[] glyphs = new VsStateIcon[1];
				uint[] sccStatus = new uint[1];
				uint[] itemIds = new uint[1];
				// Only the first document's glyph is computed, and it is pushed to every
				// controlled project that contains that document.
				IList<VSITEMSELECTION> projectItems = sccProvider.GetControlledProjectsInfoContainingFile(rgpszMkDocuments[0]);
				if (projectItems != null) {
					for (int i = 0; i < projectItems.Count; i++) {
						GetSccGlyph(1, rgpszMkDocuments, glyphs, sccStatus);
						itemIds[0] = projectItems[i].itemid;
						IVsSccProject2 project = projectItems[i].pHier as IVsSccProject2;
						if (project != null) {
							project.SccGlyphChanged(1, itemIds, glyphs, sccStatus);
						}
					}
				}
			}

			return (VSConstants.E_NOTIMPL);
		}

		/// <summary>
		/// Queries whether files may be removed from a project. Removal is always allowed.
		/// </summary>
		/// <param name="pProject">The project from which the files are being removed.</param>
		/// <param name="cFiles">The number of files to be removed.</param>
		/// <param name="rgpszMkDocuments">The paths to the files to be removed.</param>
		/// <param name="rgFlags">The flags for these files.</param>
		/// <param name="pSummaryResult">The summary verdict.</param>
		/// <param name="rgResults">The verdicts for an individual file.</param>
		/// <returns>S_OK</returns>
		public int OnQueryRemoveFiles(
							[In]	IVsProject pProject,
							[In]	int cFiles,
							[In]	string[] rgpszMkDocuments,
							[In]	VSQUERYREMOVEFILEFLAGS[] rgFlags,
							[Out]	VSQUERYREMOVEFILERESULTS[] pSummaryResult,
							[Out]	VSQUERYREMOVEFILERESULTS[] rgResults)
		{
			// Removal is never vetoed. rgResults may be null and is filled only when given.
			pSummaryResult[0] = VSQUERYREMOVEFILERESULTS.VSQUERYREMOVEFILERESULTS_RemoveOK;
			if (rgResults != null) {
				for (int i = 0; i < cFiles; i++) {
					rgResults[i] = VSQUERYREMOVEFILERESULTS.VSQUERYREMOVEFILERESULTS_RemoveOK;
				}
			}
			return (VSConstants.S_OK);
		}

		/// <summary>
		/// Called after files have been removed from a project; refreshes their parent directories.
		/// </summary>
		/// <param name="cProjects">The number of projects from which the files were removed.</param>
		/// <param name="cFiles">The number of files that were removed.</param>
		/// <param name="rgpProjects">The projects from which the files were removed.</param>
		/// <param name="rgFirstIndices">Which indexes in rgpszMkDocuments pertain to each of the projects.</param>
		/// <param name="rgpszMkDocuments">The paths to the removed files.</param>
		/// <param name="rgFlags">The flags for each file.</param>
		/// <returns></returns>
		public int OnAfterRemoveFiles(
							[In]	int cProjects,
							[In]	int cFiles,
							[In]	IVsProject[] rgpProjects,
							[In]	int[] rgFirstIndices,
							[In]	string[] rgpszMkDocuments,
							[In]	VSREMOVEFILEFLAGS[] rgFlags)
		{
			if (active) {
				FilesystemClient client = FilesystemClient.DefaultInstance;
				// The first document decides the sandbox, and every document's parent folder is
				// refreshed, whichever project it came from.
				String cfa = client.GetCopyFileArea(rgpszMkDocuments[0]);
				if (!String.IsNullOrEmpty(cfa)) {
					String[] paths = new String[cFiles];
					for (int i = 0; i < cFiles; i++) {
						paths[i] = ResilientPath.GetDirectoryName(rgpszMkDocuments[i]);
					}
					client.RefreshResourcesInBackground(cfa, paths);
				}
			}
			return (VSConstants.E_NOTIMPL);
		}

		/// <summary>
		/// Queries whether directories may be removed from a project. This implementation is a NOP.
		/// </summary>
		/// <returns>E_NOTIMPL</returns>
		public int OnQueryRemoveDirectories(
							[In]	IVsProject pProject,
							[In]	int cDirectories,
							[In]	string[] rgpszMkDocuments,
							[In]	VSQUERYREMOVEDIRECTORYFLAGS[] rgFlags,
							[Out]	VSQUERYREMOVEDIRECTORYRESULTS[] pSummaryResult,
							[Out]	VSQUERYREMOVEDIRECTORYRESULTS[] rgResults)
		{
			return (VSConstants.E_NOTIMPL);
		}

		/// <summary>
		/// Called after directories have been removed from a project; refreshes their parent directories.
		/// </summary>
		/// <param name="cProjects">The number of projects from which the directories were removed.</param>
		/// <param name="cDirectories">The number of directories that were removed.</param>
		/// <param name="rgpProjects">The projects from which the directories were removed.</param>
		/// <param name="rgFirstIndices">Which indexes in rgpszMkDocuments pertain to each of the projects.</param>
		/// <param name="rgpszMkDocuments">The paths to the removed directories.</param>
		/// <param name="rgFlags">The flags for each directory.</param>
		/// <returns></returns>
		public int OnAfterRemoveDirectories(
							[In]	int cProjects,
							[In]	int cDirectories,
							[In]	IVsProject[] rgpProjects,
							[In]	int[] rgFirstIndices,
							[In]	string[] rgpszMkDocuments,
							[In]	VSREMOVEDIRECTORYFLAGS[] rgFlags)
		{
			if (active) {
				FilesystemClient client = FilesystemClient.DefaultInstance;
				String cfa = client.GetCopyFileArea(rgpszMkDocuments[0]);
				if (!String.IsNullOrEmpty(cfa)) {
					String[] paths = new String[cDirectories];
					for (int i = 0; i < cDirectories; i++) {
						paths[i] = ResilientPath.GetDirectoryName(rgpszMkDocuments[i]);
					}
					client.RefreshResourcesInBackground(cfa, paths);
				}
			}
			return (VSConstants.E_NOTIMPL);
		}

		/// <summary>
		/// Queries whether files in a project  may be renamed.  This occurs when the user
		/// renames file(s) in the solution explorer (e.g. by editing the rename box of a file 
		/// selected in the project). In this case, rgpszMkOldNames/rgpszMkNewNames are specified 
		/// for N files in the project (N >= 0). rgszMkOldNames[0] is the path to the directory in which the
		/// file resides, and rgpszMkNewNames[0] is the new name given. No file system rename will occur 
		/// until the project indicates that the query succeeded. This implementation is a NOP.
		/// </summary>
		/// <param name="pProject">The project to which the files belong.</param>
		/// <param name="cFiles">The number of files being renamed.</param>
		/// <param name="rgszMkOldNames">The old paths to the files to be renamed.</param>
		/// <param name="rgszMkNewNames">The new paths to the files to be renamed.</param>
		/// <param name="rgFlags">The flags for each file. Consists of type VSQUERYRENAMEFILEFLAGS.</param>
		/// <param name="pSummaryResult">The summary verdict. Consists of type VSQUERYRENAMEFILERESULTS.</param>
		/// <param name="rgResults">The verdicts for an individual file. The are used by our source control extension to determine whether the rename will be permitted -- 
		/// opening an error dialog and returning OLE_E_PROMPTSAVECANCELLED indicates to the caller that the operation is not permitted, and solution explorer will not allow the edit of the name.
		/// Consists of type VSQUERYRENAMEFILERESULTS.</param>
		/// <returns>S_OK if successful.</returns>
		public int OnQueryRenameFiles(
							[In]	IVsProject pProject,
							[In]	int cFiles,
							[In]	string[] rgszMkOldNames,
							[In]	string[] rgszMkNewNames,
							[In]	VSQUERYRENAMEFILEFLAGS[] rgFlags,
							[Out]	VSQUERYRENAMEFILERESULTS[] pSummaryResult,
							[Out]	VSQUERYRENAMEFILERESULTS[] rgResults)
		{
			return (VSConstants.E_NOTIMPL);
		}

		private void RenameWithProgress(string copyFileArea, string oldName, string newName) {
			RenameWithProgress(copyFileArea, new string[] { oldName }, new string[] { newName });
		}

		private void RenameWithProgress(string copyFileArea, IList<string> oldNames, IList<string> newNames) {
			OperationRunner<RenameArguments, Object> operationRunner = new OperationRunner<RenameArguments, Object>(
				new ProgressMonitorDialog(null, ScmUIResources.MOVE_TITLE));
			// The rename blocks and cannot be cancelled, so the repository move is complete before
			// the IDE continues with the renamed file.
			operationRunner.CanCancel = false;
			operationRunner.IsBlocking = true;
			RenameArguments args = new RenameArguments(copyFileArea, oldNames, newNames);

			operationRunner.Run(this.DoRenameWork, args, RenameWorkerCompleted);
		}

		private class RenameArguments {
			private string cfa;
			private IList<string> oldNames;
			private IList<string> newNames;

			public RenameArguments(string cfa, IList<string> oldNames, IList<string> newNames) {
				this.cfa = cfa;
				this.oldNames = oldNames;
				this.newNames = newNames;
			}

			public string CFA {
				get {
					return cfa;
				}
			}

			public IList<string> OldNames {
				get {
					return oldNames;
				}
			}

			public IList<string> NewNames {
				get {
					return newNames;
				}
			}
		}

		private Object DoRenameWork(RenameArguments args, IProgressMonitor monitor) {
			int size = args.OldNames.Count;
			monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.MOVING_RESOURCES, size);
			try {
				StringBuilder errors = new StringBuilder();
				// Each rename is attempted even when an earlier one fails. All messages are joined
				// and thrown once, so RenameWorkerCompleted shows a single warning.
				for (int i = 0; i < size; i++) {
					try {
						RenameResource(args.CFA, args.OldNames[i], args.NewNames[i], new SubProgressMonitor(monitor, 1));
					}
					catch (Exception e) {
						RTCTrace.Msg(TraceLevel.Error, e.Message);
						RTCTrace.Msg(TraceLevel.Verbose, e.StackTrace);
						errors.AppendLine(e.Message);
					}
				}
				if (errors.Length > 0) {
					throw new Exception(errors.ToString());
				}
			}
			finally {
				monitor.Done();
			}
			return null;
		}

		private void RenameResource(string sandbox, string oldName, string newName, IProgressMonitor monitor) {
			// Progress adds up to 10 on every path. A shared target uses 1 for properties, 1 for
			// sync status, 2 for the refresh, 2 for original-path work and 4 for the combine. An
			// unshared target uses 1 plus 9.
			monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(ScmUIResources.MOVING_OLD_NEW, oldName, newName), 10);
			try {
				String newDir = ResilientPath.GetDirectoryName(newName);
				FilesystemClient client = FilesystemClient.DefaultInstance;
				ResourcePropertiesDTO newResourceProps = client.GetResourceProperties(sandbox, newDir, new SubProgressMonitor(monitor, 1));
				// When the target folder is not shared, the rename stays a purely local one.
				if (newResourceProps.Shared) {
					Object syncInfo;
					// The sync status of the old name is read before the refresh below, while the
					// pending change recorded for that name is still there.
					client.GetSyncStatus(sandbox, oldName, out syncInfo, new SubProgressMonitor(monitor, 1));

					LocalChangeSyncDTO local = syncInfo as LocalChangeSyncDTO;
					String parentDir = ResilientPath.GetDirectoryName(oldName);
					client.RefreshResources(sandbox, new String[] { parentDir, newDir }, new SubProgressMonitor(monitor, 2));

					bool created = false;
					if (local != null) {
						// A file that is a pending addition has no repository history to keep, so
						// no delete/add combination is made for it.
						created = local.AdditionType;
						// If the file had already been moved before, its original path is used, so
						// the combination links the new name to the first location.
						if (local.OriginalPath != null) {
							oldName = client.GetOSPath(sandbox, local.OriginalPath, new SubProgressMonitor(monitor, 1));
							parentDir = ResilientPath.GetDirectoryName(oldName);
							client.RefreshResource(sandbox, parentDir, new SubProgressMonitor(monitor, 1));
						}
					}
					else {
						monitor.Worked(2);
					}

					// When the resolved old name equals the new name, the file was moved back to
					// where it started and nothing is combined.
					if (!ResilientPath.Equals(oldName, newName) && !created) {
						client.CombineDeleteAdd(sandbox, oldName, newName, new SubProgressMonitor(monitor, 4));
					}
					else {
						monitor.Worked(4);
					}
				}
				else {
					monitor.Worked(9);
				}
			}
			finally {
				monitor.Done();
			}
		}

		private void RenameWorkerCompleted(RenameArguments args, Object result, bool isCancelled, Exception error) {
			//handle exception
			if (error != null)
			{
				MessageDialog.Warn(ScmUIResources.MOVE_TITLE, ScmUIResources.COULD_NOT_MOVE);
			}
		}

		/// <summary>
		/// Called after the files have been renamed.
		/// </summary>
		/// <param name="cProjects">The number of projects to which the files belong.</param>
		/// <param name="cFiles">The number of files that are being renamed.</param>
		/// <param name="rgpProjects">The projects to which the files belong. Will always be 1.</param>
		/// <param name="rgFirstIndices">Which indexs into rgszMkOldNames apply to each project.</param>
		/// <param name="rgszMkOldNames">The old paths to the files to be renamed.</param>
		/// <param name="rgszMkNewNames">The new paths to the files to be renamed.</param>
		/// <param name="rgFlags">The flags for each file. Consists of type VSRENAMEFILEFLAGS.</param>
		/// <returns>S_OK if successful.</returns>
		public int OnAfterRenameFiles(
							[In]	int cProjects,
							[In]	int cFiles,
							[In]	IVsProject[] rgpProjects,
							[In]	int[] rgFirstIndices,
							[In]	string[] rgszMkOldNames,
							[In]	string[] rgszMkNewNames,
							[In]	VSRENAMEFILEFLAGS[] rgFlags)
		{
			if (!Active) {
				return VSConstants.S_OK;
			}
			string projDir = sccProvider.GetSolutionDirectory();
			// The sandbox comes from the solution directory, with the sync cache's current sandbox
			// as the fallback.
			string topLevelShare = FilesystemClient.DefaultInstance.GetCopyFileArea(projDir) ??
				SyncCache.Instance.GetCopyFileArea();
			if (topLevelShare != null) {
				IList<string> oldNames = new List<string>();
				IList<string> newNames = new List<string>();
				// Only renames that both start and end inside the sandbox are passed on. Moves
				// into or out of it are left alone.
				for (int i = 0; i < cFiles; i++) {
					//If both file names are in part of a shared project
					if (ResilientPath.IsSameOrChildOf(rgszMkOldNames[i], topLevelShare)
						&& ResilientPath.IsSameOrChildOf(rgszMkNewNames[i], topLevelShare)) {
						oldNames.Add(rgszMkOldNames[i]);
						newNames.Add(rgszMkNewNames[i]);
					}
				}
				if (newNames.Count > 0) {
					if (newNames.Count == 1) {
						string oldName = oldNames[0];
						string newName = newNames[0];

						// A single rename goes ahead when it stays in its folder or when the old
						// folder still exists. If the old folder is gone, the entry is taken as
						// part of a folder rename and skipped.
						if (ResilientPath.Equals(ResilientPath.GetDirectoryName(oldName),
								ResilientPath.GetDirectoryName(newName)) ||
							ResilientPath.Exists(ResilientPath.GetDirectoryName(oldName))) {
							RenameWithProgress(topLevelShare, oldName, newName);
						}
					}
					else {
						IList<string> unchangedOldNames = new List<string>();
						IList<string> unchangedNewNames = new List<string>();
						for (int i = 0; i < newNames.Count; i++) {
							string oldName = oldNames[i];
							string newName = newNames[i];
							// An entry is dropped when its old path equals or lies under the old
							// path of a later entry, since renaming that parent carries it along.
							// For example, old names {A\B\f.cs, A\B} keep only A\B. A child listed
							// after its parent is kept.
							bool include = true;
							//Exclude files that are contained in a parent directory being renamed.
							for (int j = i + 1; include == true && j < newNames.Count; j++) {
								if (ResilientPath.IsSameOrChildOf(oldName, oldNames[j])) {
									include = false;
								}
							}
							if (include) {
								unchangedOldNames.Add(oldName);
								unchangedNewNames.Add(newName);
							}
						}
						RenameWithProgress(topLevelShare, unchangedOldNames, unchangedNewNames);
					}
				}
			}
			return (VSConstants.S_OK);
		}		

		/// <summary>
		/// Queries whether directories in a project may be added. This occurs when the user
		/// renames a directory in the solution explorer (e.g. by editing the rename box of a directory 
		/// selected in the project). In this case, rgpszMkOldNames/rgpszMkNewNames are specified 
		/// for N directories in the project (N >= 0). No directory system rename will occur 
		/// until the project indicates that the query succeeded. This implementation is a NOP.
		/// </summary>
		/// <param name="pProject">The project to which the directories belong.</param>
		/// <param name="cDirs">The number of directories being renamed.</param>
		/// <param name="rgszMkOldNames">The old paths to the directories to be renamed.</param>
		/// <param name="rgszMkNewNames">The new paths to the directories to be renamed.</param>
		/// <param name="rgFlags">The flags for each directory. Consists of type VSQUERYRENAMEFILEFLAGS.</param>
		/// <param name="pSummaryResult">The summary verdict. Consists of type VSQUERYRENAMEDIRECTORYRESULTS.</param>
		/// <param name="rgResults">The verdicts for an individual directory. The are used by our source control extension to determine whether the rename will be permitted -- 
		/// opening an error dialog and returning OLE_E_PROMPTSAVECANCELLED indicates to the caller that the operation is not permitted, and solution explorer will not allow the edit of the name.
		/// Consists of type VSQUERYRENAMEDIRECTORYRESULTS.</param>
		/// <returns></returns>
		public int OnQueryRenameDirectories(
							[In]	IVsProject pProject,
							[In]	int cDirs,
							[In]	string[] rgszMkOldNames,
							[In]	string[] rgszMkNewNames,
							[In]	VSQUERYRENAMEDIRECTORYFLAGS[] rgFlags,
							[Out]	VSQUERYRENAMEDIRECTORYRESULTS[] pSummaryResult,
							[Out]	VSQUERYRENAMEDIRECTORYRESULTS[] rgResults)
		{
			return (VSConstants.E_NOTIMPL);
		}
		
		/// <summary>
		/// Called after the directory has been renamed. This implementation is a NOP.
		/// </summary>
		/// <param name="cProjects">The number of projects to which the directories belong.</param>
		/// <param name="cDirs">The number of directories that are being renamed.</param>
		/// <param name="rgpProjects">The projects to which the directories belong.</param>
		/// <param name="rgFirstIndices">Which indexs into rgszMkOldNames apply to each project.</param>
		/// <param name="rgszMkOldNames">The old paths to the directories to be renamed.</param>
		/// <param name="rgszMkNewNames">The new paths to the directories to be renamed.</param>
		/// <param name="rgFlags">The flags for each file. Consists of type VSRENAMEDIRECTORYFLAGS.</param>
		/// <returns>E_NOTIMPL</returns>
		public int OnAfterRenameDirectories(
							[In]	int cProjects,
							[In]	int cDirs,
							[In]	IVsProject[] rgpProjects,
							[In]	int[] rgFirstIndices,
							[In]	string[] rgszMkOldNames,
							[In]	string[] rgszMkNewNames,
							[In]	VSRENAMEDIRECTORYFLAGS[] rgFlags)
		{
			return (VSConstants.E_NOTIMPL);
		}		

		/// <summary>
		/// Additional notification methods on scc status for file(s) changed.
		/// This method is necessary because the existing glyph notification mechanism does not
		/// notify the VS project system on status changes - and as such, we don't get nodes getting
		/// state image change updates inside the project in the VS UI w/o implementing this interface
		/// on the project and a Refresh() method API on the project systems.
		/// This is VS80 or later API only.
		/// </summary>
		/// <param name="cProjects"> The number of projects to which the files belong.</param>
		/// <param name="cFiles">The number of files which are having status changes.</param>
		/// <param name="rgpProjects">The projects to which the files belong.</param>
		/// <param name="rgFirstIndices">Which indexs into rgpszMkDocuments apply to each project.</param>
		/// <param name="rgpszMkDocuments">The old paths to the files that are having status changes.</param>
		/// <param name="rgdwSccStatus">The SCC status flags. Consists of type VsScciSccStatus.</param>
		/// <returns>S_OK if successful.</returns>
		public int OnAfterSccStatusChanged(
							[In]	int cProjects,
							[In]	int cFiles,
							[In]	IVsProject[] rgpProjects,
							[In]	int[] rgFirstIndices,
							[In]	string[] rgpszMkDocuments,
							[In]	uint[] rgdwSccStatus)
		{
			return (VSConstants.E_NOTIMPL);
		}
		//</IVsTrackProjectDocumentsEvents2>

		#region Public interface for SccProviderService

		/// <summary>
		/// Determines whether the provider is active or not
		/// </summary>
		public bool Active
		{
			get
			{
				return this.active;
			}
		}

		/// <summary>
		/// Set from outside before a controlled solution opens, then consumed and cleared by
		/// OnAfterOpenSolution.
		/// </summary>
		private string loadingControlledSolutionLocation = String.Empty;
		/// <summary>
		/// Get/Set Source Control Solution File Location.
		/// This will be set when acting when acting as a custom SCC manager for a solution.
		/// </summary>
		public string LoadingControlledSolutionLocation
		{
			set
			{
				loadingControlledSolutionLocation = value;
			}
		}
		#endregion

		/// <summary>
		/// Check whether project is controlled
		/// </summary>
		/// <param name="pHier">project hier.</param>
		/// <returns>true, if project is controlled, else false.</returns>
		public bool IsProjectControlled(IVsHierarchy pHier)
		{
			// A null hierarchy stands for the solution, matching how RegisterSccProject stores it.
			if (pHier == null) {
				pHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
			}

			return this.controlledProjects.ContainsKey(pHier);
		}

		/// <summary>
		/// Check whether project is offline
		/// </summary>
		/// <param name="pHier">project hier</param>
		/// <returns>true if offline, false otherwise</returns>
		public bool IsProjectOffline(IVsHierarchy pHier)
		{
			if (pHier == null) {
				pHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
			}

			return this.offlineProjects.ContainsKey(pHier);
		}

		/// <summary>
		/// Toggles the project's offline state.
		/// </summary>
		/// <param name="pHier">project hierarchy</param>
		public void ToggleOfflineStatus(IVsHierarchy pHier)
		{
			if (pHier == null) {
				pHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
			}

			// offlineProjects is also used as a set, and presence means offline.
			if (offlineProjects.ContainsKey(pHier)) {
				offlineProjects.Remove(pHier);
			}
			else {
				offlineProjects[pHier] = true;
			}
		}

		#region Share/Disconnect

		/// <summary>
		/// Gets the top level share directory for the solution directory.
		/// Empty string if not a shared project.
		/// </summary>
		/// <returns>the share root for the solution dir.</returns>
		public string GetTopLevelShare() {
			string sandbox = null;
			return GetTopLevelShare(out sandbox);
		}

		/// <summary>
		/// Gets the top level share directory for the solution directory.
		/// Empty string if not a shared project.
		/// </summary>
		/// <returns>the share root for the solution dir.</returns>
		public string GetTopLevelShare(out String cfa) {
			String path = sccProvider.GetSolutionDirectory();
			return GetTopLevelShare(path, out cfa);
		}

		/// <summary>
		/// Gets the top level share directory for the given directory.
		/// Empty string if not a shared project.
		/// </summary>
		/// <returns>Returns path to a shared directory, or empty string if no shared directory exists.</returns>
		/// <param name="path">The directory to get the top level share directory from.</param>
		/// <param name="cfa">The copy-file area.</param>
		public string GetTopLevelShare(string path, out string cfa) {
			FilesystemClient client = FilesystemClient.DefaultInstance;
			cfa = client.GetCopyFileArea(path);
			// cfa is returned even when no share root is found for the path.
			return SandboxUtil.GetShareRoot(cfa, path);
		}

		/// <summary>
		/// Shows the dialog for adding projects to source control, then adds them.
		/// </summary>
		/// <param name="hashUncontrolledProjects">
		/// Hashtable containing uncontrolled projects.
		/// Available projects will be removed from the hashtable.
		/// Picked projects will be turned into controlled projects.
		/// </param>
		/// <param name="addSolutionToSourceControl">flag indicating whether the solution is to be added to SCC or not.</param>
		public void AddProjectsToSourceControl(ref Hashtable hashUncontrolledProjects, bool addSolutionToSourceControl) {
			ISccInteractionService interactionService = sccProvider.GetService(typeof(SSccInteractionService)) as ISccInteractionService;

			ICollection uncontrolledProjects = hashUncontrolledProjects.Keys;

			// testing the first uncontrolled project to get sandbox.
			string slndir = sccProvider.GetSolutionDirectory();
			bool exist;
			// When the solution directory lies in no sandbox, AssumeSandbox proposes its parent
			// directory and exist is false.
			string sandbox = AssumeSandbox(slndir, out exist);

			List<Pattern> excludeList = new List<Pattern>();
			// Share roots are keyed with ResilientPathComparer, so paths that comparer treats as
			// equal share one entry.
			Hashtable shareRootsProject = new Hashtable(new ResilientPathComparer());
			string[] shareRoots;
			string selectedShareRootSolution = null;

			if (addSolutionToSourceControl) {
				if (!exist) {
					bool? upToSandbox = interactionService.GetSandboxLocation(ref sandbox);
					// Only an explicit false from the dialog aborts. A null result continues with
					// the location as it stands.
					if (upToSandbox.HasValue && upToSandbox == false) {
						return;
					}
				}

				string shareRoot = null;
				new OperationRunner<Object, Object>(interactionService.GetProgressViewer(ScmUIResources.SHARE_TITLE)) { IsBlocking = true, CanCancel = false }.Run(
				delegate(Object nullObj, IProgressMonitor monitor) {
					monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(ScmUIResources.Getting_share_root, slndir), 10);
					try {
						monitor.Worked(2);
						shareRoot = SandboxUtil.GetShareRoot(sandbox, slndir, new SubProgressMonitor(monitor, 5));
						return null;
					}
					finally {
						monitor.Worked(2);
						monitor.Done();
					}
				}, null, null);
				// An empty share root means the solution itself is not shared. The method
				// continues as a projects-only share.
				if (string.IsNullOrEmpty(shareRoot)) {
					addSolutionToSourceControl = false;
				} else {
					selectedShareRootSolution = shareRoot;
					shareRoots = new string[] { shareRoot };
					shareRootsProject[shareRoot] = new List<IVsHierarchy>();
					excludeList.AddRange(sccProvider.GetSolutionOnlyExcludeList(sandbox, shareRoot));
				}
			}

			Hashtable projectNames = new Hashtable(new ResilientPathComparer());
			IList<IVsHierarchy> orphanedProjects = new List<IVsHierarchy>();

			// we prompt before sharing every project which doesn't have some share root already,
			// and gather all the different share roots, too.
			bool oneSandbox = false;
			foreach (IVsHierarchy vsHierarchy in uncontrolledProjects) {
				IVsSccProject2 pscp2Project = (IVsSccProject2)vsHierarchy;
				string projectName = sccProvider.GetProjectFileName(pscp2Project, true);

				// With no existing sandbox and no solution share, the first project with a file
				// name chooses the sandbox. All later projects reuse that choice.
				if (!exist && !addSolutionToSourceControl && !oneSandbox && !string.IsNullOrEmpty(projectName)) {
					string projDir = sccProvider.GetProjectDirectory(projectName);
					sandbox = AssumeSandbox(projDir, out exist);

					oneSandbox = true;
					if (!exist) {
						bool? upToSandbox = interactionService.GetSandboxLocation(ref sandbox);
						if (upToSandbox.HasValue && upToSandbox == false) {
							return;
						}
					}
				}

				string shareRoot = null;
				// A project without a file name gets no share root and ends up in
				// orphanedProjects.
				if (!string.IsNullOrEmpty(projectName)) {
					new OperationRunner<Object, Object>(interactionService.GetProgressViewer(ScmUIResources.SHARE_TITLE)) { IsBlocking = true, CanCancel = false }.Run(
					delegate(Object nullObj, IProgressMonitor monitor) {
						monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.PROPERTIES_PROGRESS, 10);
						try {
							monitor.Worked(3);
							shareRoot = SandboxUtil.GetShareRoot(sandbox, projectName, new SubProgressMonitor(monitor, 5));
							return null;
						}
						finally {
							monitor.Worked(2);
							monitor.Done();
						}
					}, null, null);
				}

				if (string.IsNullOrEmpty(shareRoot)) {
					orphanedProjects.Add(vsHierarchy);
				}
				else {
					IList<IVsHierarchy> projects = new List<IVsHierarchy>();
					if (shareRootsProject.ContainsKey(shareRoot)) {
						projects = (IList<IVsHierarchy>)shareRootsProject[shareRoot];
					}
					else {
						shareRootsProject[shareRoot] = projects;
					}
					projects.Add(vsHierarchy);

					IList<string> names = new List<string>();

					if (projectNames.ContainsKey(shareRoot)) {
						names = (IList<string>)projectNames[shareRoot];
					}
					else {
						projectNames[shareRoot] = names;
					}
					names.Add(projectName);
				}
			}
			// The caller's hashtable is pruned here. Projects without a share root are not shared
			// and stay uncontrolled.
			foreach (IVsHierarchy orphaned in orphanedProjects) {
				hashUncontrolledProjects.Remove(orphaned);
			}
			// There is nothing to share. The caller's hashtable has already lost its orphaned
			// projects at this point.
			if (shareRootsProject.Count <= 0) {
				MessageDialog.Warn(ScmUIResources.SHARE_TITLE, ScmUIResources.NO_SHARE_ROOTS);
				return;
			}

			foreach (string projDir in projectNames.Keys) {
				// The solution's own root received its solution-only exclusions above. They are
				// added here only for other roots, so no root gets them twice.
				if (selectedShareRootSolution == null || !ResilientPath.Equals(selectedShareRootSolution, projDir)) {
					excludeList.AddRange(sccProvider.GetSolutionOnlyExcludeList(sandbox, projDir));
				}
				IList<string> names = (IList<string>)projectNames[projDir];
				excludeList.AddRange(sccProvider.GetProjectsExcludeList(sandbox, projDir, names));
			}

			shareRoots = new string[shareRootsProject.Count];
			shareRootsProject.Keys.CopyTo(shareRoots, 0);

			bool cancel = false;
			IList<string> validShareRoots;
			Hashtable rootProperties = null;
			// With no sandbox on disk there is nothing to query yet, so every root is treated as
			// not yet shared.
			if (!exist) {
				IList<string> temp = new List<string>(shareRoots);
				validShareRoots = temp;
			}
			else {
				// The returned list holds the roots not yet shared. When it is empty, every root
				// is already shared and the wizard is told to review ignores.
				validShareRoots = FilterSharedRoots(sandbox, shareRoots, out rootProperties, out cancel);
			}
			if (cancel) {
				return;
			}

			ShareWizardInput input = new ShareWizardInput();
			input.Sandbox = sandbox;
			input.ShareRoots = shareRoots;
			input.SelectedShareRoots = selectedShareRootSolution == null ? null : new string[] { selectedShareRootSolution };
			input.ReviewIgnores = validShareRoots.Count == 0;
			input.DefaultIgnoreList = excludeList;
			input.ProjectNames = projectNames;
			input.RootProperties = rootProperties;
			input.SelectedItems = sccProvider.GetProjectsForSelectedItems().ToList();
			// combine all the project names...
			List<String> allProjectNames = new List<String>();
			foreach (IList<String> projectNamesList in projectNames.Values) {
				allProjectNames.AddRange(projectNamesList);
			}
			input.SubDirectoriesList = allProjectNames;

			// we may get project names if the projects are already shared; determine a valid root.
			for (int i = 0; i < allProjectNames.Count && !Directory.Exists(allProjectNames[i]); ++i) {
				input.SubDirectoriesList[i] = ResilientPath.GetDirectoryName(allProjectNames[i]);
			}

			// ask user for input
			ShareWizardOutput output;

			// Declining the wizard binds nothing, but the caller's hashtable stays pruned.
			if (!interactionService.GetWizardOutput(input, out output)) {
				// user declined
				return;
			}

			List<string> sVerifieldShareRootList = new List<string>();
			// A copy is iterated because validShareRoots is changed inside the loop, which would
			// break enumeration of the list itself.
			sVerifieldShareRootList.AddRange(validShareRoots);
			foreach (String root in sVerifieldShareRootList)
			{
				if (!ResilientPath.Contains(output.ShareRoots, root))
				{
					validShareRoots.Remove(root);
				}
			}

			// remove unselected projects
			foreach (string rootPath in shareRootsProject.Keys) {
				// Projects under a root the user left unselected in the wizard are dropped from
				// the caller's hashtable and stay uncontrolled.
				if (!output.ShareRoots.Contains(rootPath) && shareRootsProject.Contains(rootPath)) {
					foreach (IVsHierarchy project in (IList<IVsHierarchy>)shareRootsProject[rootPath]) {
						hashUncontrolledProjects.Remove(project);
					}
				}
			}

			ShareArguments_VS shareVSArgs = new ShareArguments_VS();
			shareVSArgs.Output = output;
			shareVSArgs.Sandbox = sandbox;
			shareVSArgs.ShareSolution = addSolutionToSourceControl;
			shareVSArgs.ReviewIgnores = validShareRoots.Count == 0;
			shareVSArgs.ShareRoots = validShareRoots;
			shareVSArgs.Projects = new List<IVsHierarchy>();
			foreach (IVsHierarchy project in hashUncontrolledProjects.Keys) {
				shareVSArgs.Projects.Add(project);
			}

			foreach (IVsHierarchy uncontrolledProj in hashUncontrolledProjects.Keys) {
				IVsSccProject2 scc = (IVsSccProject2)uncontrolledProj;
				// Placeholder binding strings mark each project as controlled before the share
				// runs. DoneShareOperation clears them again if the share fails or is cancelled.
				scc.SetSccLocation("<Project Location In Database>", "<Source Control Database>",
								"<Local Binding Root of Project>", sccProvider.ProviderName);
				controlledProjects[uncontrolledProj] = null;
			}

			if (addSolutionToSourceControl) {
				IVsHierarchy pHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
				controlledProjects[pHier] = null;
				sccProvider.SolutionHasDirtyProps = true;
			}
			// save project
			IVsSolution vsSol = (IVsSolution)sccProvider.GetService(typeof(SVsSolution));
			// The save writes the new bindings into the solution and project files before the
			// share starts.
			vsSol.SaveSolutionElement((UInt32)(__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty), null, 0);

			SyncCache cache = SyncCache.Instance;
			SyncCache_VS syncCache = cache.CurrentSyncCache as SyncCache_VS;

			if (addSolutionToSourceControl || hashUncontrolledProjects.Keys.Count > 0) {
				string dir = cache.GetCopyFileArea();

				bool switchedSandbox = false;
				// The cache is switched only when it holds no sandbox or a different one. switchedSandbox
				// tells SetSolutionPathName whether that switch happened.
				if (dir == null || !ResilientPath.Equals(dir, sandbox)) {
					switchedSandbox = true;
					new OperationRunner<Object, Object>(interactionService.GetProgressViewer(ScmUIResources.SHARE_TITLE)) { IsBlocking = true, CanCancel = false }.Run(
					delegate(Object nullObj, IProgressMonitor monitor) {
						monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.SHARING_SELECTED, 10);
						try {
							cache.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 10));
							return null;
						}
						finally {
							monitor.Done();
						}
					}, null, null);
				}

				syncCache.SetSolutionPathName(sccProvider.GetSolutionFileName(), switchedSandbox);
			}


			// register new controlled projects
			foreach (IVsHierarchy uncontrolledProj in hashUncontrolledProjects.Keys) {
				// Every project left in the hashtable is registered with the sync cache, so its
				// glyphs are tracked from now on.
				IVsSccProject2 scc = (IVsSccProject2)uncontrolledProj;

				String projectFileName = sccProvider.GetProjectFileName(scc);
				controlledProjects[uncontrolledProj] = null;
				syncCache.RegisterSccProject(scc, projectFileName, sccProvider.GetProjectFileName(scc, true),
					null, null, null, null);
			}

			if (addSolutionToSourceControl) {
				// register solution hierarchy
				IVsHierarchy pHier = (IVsHierarchy)sccProvider.GetService(typeof(SVsSolution));
				string solutionFileName = sccProvider.GetSolutionFileName();
				controlledProjects[pHier] = null;
			}

			// The share runs through the operation runner with DoneShareOperation as its
			// completion. Unbinding on failure and the follow-up events happen there, not in this
			// method.
			OperationRunner<ShareArguments, ShareResultDTO> runner =
				new OperationRunner<ShareArguments, ShareResultDTO>(
					interactionService.GetProgressViewer(ScmUIResources.SHARE_TITLE));
			runner.Run(RunShareOperation, shareVSArgs, DoneShareOperation);
		}

		private ShareResultDTO RunShareOperation(ShareArguments args, IProgressMonitor monitor) {
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.SHARING_SELECTED, 100);
				// The out arguments land in fields so DoneShareOperation can read them once the
				// share is over. The share gets 90 units and the finally block reports the last
				// 10, totalling the 100 begun.
				return ShareDisconnectUtility.Share(args, out this.newComponentCreated,
					out this.newWorkspaceCreated, out this.shareToNewComponentWorkspace,
					new SubProgressMonitor(monitor, 90));
			}
			finally {
				monitor.Worked(10);
				monitor.Done();
			}
		}

		public event EventHandler AddedToSourceControl;

		private void DoneShareOperation(ShareArguments args, ShareResultDTO result, bool isCancelled, Exception error) {
			// These flags are the ones written by the last RunShareOperation. Refreshing all
			// workspaces already covers a new component, so the component refresh runs only when
			// no workspace was created.
			if (this.newWorkspaceCreated) {
				// refresh workspaces
				RefreshMyWorkspaces();
			}
			else if (this.newComponentCreated) {
				// refresh open workspace UI, if we're showing it
				RefreshWorkspaceWithNewComponent();
			}

			// Overlaps count only when a result carries a non-empty ShareOverlaps array. A null
			// result never counts as overlapping.
			bool hadOverlaps = result != null && result.ShareOverlaps != null && result.ShareOverlaps.Length > 0;

			// first check if user cancelled, in which case this is basically disconnect - unbind all projects
			// or if user canceled, there's no repository error and the user chose not to review
			// the ignored items or if there was an overlap
			if (isCancelled || (!args.ReviewIgnores && result == null || error != null) || hadOverlaps) {
				// The condition above groups as: cancelled, or (no ignore review and no result),
				// or an error, or overlaps. In each case the placeholder bindings set before the
				// share are removed again.
				try {
					ShareArguments_VS vsArgs = args as ShareArguments_VS;
					if (vsArgs == null) {
						// args are null, we cannot unbind.
						throw new TeamRepositoryException(ScmUIResources.INVALID_SHARE_ARGS);
					}

					// undo share (gotta unbind)
					UnbindProjects(vsArgs.Projects, vsArgs.ShareSolution);

					if (error != null) {
						ExceptionHandler.Handle(ScmUIResources.SHARE_TITLE, ScmUIResources.ERROR_SHARING, error);
					}
					if (hadOverlaps) {
						MessageDialog.SimpleErrorMessage(null, ScmUIResources.SHARE_TITLE, ScmUIResources.OVERLAPS_DETECTED);
					}
					return;
				}
				catch (Exception e) {
					// If unbinding throws, the failure is only traced and execution goes on to the
					// symlink warnings and events below.
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
						"SccProviderService::DoneShareOperation: error Unbinding: " + e);
				}
			}

			if (result != null) {
				if (result.CommitDilemma.BrokenLinks != null || result.CommitDilemma.NonInteroperableLinks != null) {
					GiveSymlinkWarnings(result);
				}
			}

			List<string> shareRoots = new List<string>();
			shareRoots.AddRange(args.ShareRoots);

			ScmEventMediator.DefaultInstance.OnFoldersShared(args.Sandbox, shareRoots);

			// raise Added-To-Source-Control event, so that the cores can deal with the updated binding.
			EventHandler evt = AddedToSourceControl;
			// The handler was copied to evt so an unsubscribe between the null check and the call
			// cannot leave a null delegate.
			if (evt != null) {
				evt(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Tells the user about symbolic link issues, and offers to unshare the folder, because
		/// the workspace will not be able to be delivered.
		/// </summary>
		/// <param name="resultDto">result of the share operation</param>
		private void GiveSymlinkWarnings(ShareResultDTO resultDto) {
			// deal with overlaps
			// tell user if symlinks broken
			if (!ScmPreferences.Instance.NeverPromptForBrokenLinks) {
		        CheckinUndoUtility.GiveSymbolicLinkRelatedWarning(resultDto.CommitDilemma.BrokenLinks, resultDto.CommitDilemma.NonInteroperableLinks);
			}
		}

		/// <summary>
		/// Refresh workspace UI because a new component has been created for a shared workspace.
		/// </summary>
		private void RefreshWorkspaceWithNewComponent() {
		    ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(shareToNewComponentWorkspace);
		}

		/// <summary>
		/// If a new workspace was created because of the share/disconnect/whatever
		/// operation, and we're not already showing the workspace stuff, then we
		/// need to refresh.
		/// This refreshes all workspaces!
		/// </summary>
		private void RefreshMyWorkspaces() {
		    ScmEventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed();
		}

		/// <summary>
		/// Disconnect the given projects and solution from source control.
		/// @see ShareDisconnectUtility.Disconnect(...)
		/// </summary>
		/// @param parent (UI thread only) to bring up the outgoing changes wizard on error
		/// @param hashControlledProjects a set of selected projects.
		/// @param removeSolutionFromSourceControl whether or not to disconnect the solution.
		public void DisconnectProjectsFromSourceControl(DependencyObject parent,
													ref Hashtable hashControlledProjects, bool removeSolutionFromSourceControl) {

			string slndir = sccProvider.GetSolutionDirectory();

			bool exist;
			string sandbox = AssumeSandbox(slndir, out exist);

			IList<IVsHierarchy> chosenProjects = new List<IVsHierarchy>();
			bool sandboxSet = false;
			foreach (IVsHierarchy hierarchy in hashControlledProjects.Keys) {
				IVsSccProject2 scc = (IVsSccProject2)hierarchy;
				string projectName = sccProvider.GetProjectFileName(scc, true);

				// The sandbox is chosen the same way as when sharing. If the solution directory
				// has no sandbox and the solution is not being disconnected, the first named
				// project's directory decides.
				if (!exist && !removeSolutionFromSourceControl && !sandboxSet && !string.IsNullOrEmpty(projectName)) {
					string projDir = sccProvider.GetProjectDirectory(projectName);
					sandbox = AssumeSandbox(projDir, out exist);

					sandboxSet = true;
				}

				chosenProjects.Add(hierarchy);
			}

			DisconnectArguments_VS args = new DisconnectArguments_VS();
			args.Projects = chosenProjects;
			args.IncludesSolution = removeSolutionFromSourceControl;
			args.Sandbox = sandbox;

			IList<string> shareRoots = new List<string>();
			List<string> addRoots = new List<string>();
			// Share roots are looked up only when a sandbox exists. Otherwise the disconnect gets
			// an empty root list.
			if (exist) {
				string shareRoot = SandboxUtil.GetShareRoot(sandbox, slndir);
				if (removeSolutionFromSourceControl && !string.IsNullOrEmpty(shareRoot)) {
					shareRoots.Add(shareRoot);
				}

				foreach (IVsHierarchy hierarchy in hashControlledProjects.Keys) {
					IVsSccProject2 scc = (IVsSccProject2)hierarchy;
					string projectName = sccProvider.GetProjectFileName(scc, true);

					string projShareRoot = string.IsNullOrEmpty(projectName) ? null : SandboxUtil.GetShareRoot(sandbox, projectName);
					
					// addRoots collects project roots that are not yet in the list. These are the
					// roots the user is warned about below.
					if (!String.IsNullOrEmpty(projShareRoot) && !ResilientPath.Contains(shareRoots, projShareRoot)) {
						shareRoots.Add(projShareRoot);
						addRoots.Add(projShareRoot);
					}
				}
			}

			ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(
				parent as FrameworkElement, ScmUIResources.DISCONNECT_TITLE);
			OperationRunner<Object, ResourcePropertiesDTO[]> opProps = new OperationRunner<Object, ResourcePropertiesDTO[]>(progressDialog);
			opProps.IsBlocking = true;
			FilesystemClient fsClient = FilesystemClient.DefaultInstance;

			opProps.Run(delegate(Object nullObj, IProgressMonitor monitor) {
				monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
				try {
					if (addRoots.Count > 0) {
						return fsClient.GetResourceProperties(sandbox, addRoots.ToArray(), new SubProgressMonitor(monitor, 10));
					}
					return null;
				}
				finally {
					monitor.Done();
				}
			}, null, delegate(Object nullObj, ResourcePropertiesDTO[] addRootProps, bool isCancelled, Exception error) {
				if (isCancelled) {
					return;
				}

				// When properties came back, only roots reported as shared stay in addRoots.
				// Without properties the list stays as gathered.
				if (addRootProps != null) {
					addRoots.Clear();
					foreach (ResourcePropertiesDTO props in addRootProps) {
						if (props.Shared) {
							addRoots.Add(props.FullPath);
						}
					}
				}

				// warn if the solution or projects are not available
				if (addRoots.Count > 0) {
					string[] paths = new string[addRoots.Count];
		
					for (int index = 0; index < addRoots.Count; index++) {
						paths[index] = fsClient.GetRelativePath(addRoots[index]);
					}

					string roots = string.Join("\n", paths);
					MessageBoxResult mbRes = MessageDialog.YesNoCancel(
						ScmUIResources.DISCONNECT_TITLE,
						string.Format(ScmUIResources.DISCONNECT_WARNING, roots),
						MessageBoxResult.Yes);

					// Yes disconnects every root. No leaves the listed project roots out of the
					// disconnect. Cancel stops before anything is changed.
					switch (mbRes) {
						case MessageBoxResult.Yes: {
								break;
							}
						case MessageBoxResult.Cancel: {
								return;
							}
						case MessageBoxResult.No: {
								foreach (string addRoot in addRoots) {
									shareRoots.Remove(addRoot);
								}
								break;
							}
					}
				}

				args.ShareRoots = shareRoots;
				// The disconnect reuses the same progress dialog and starts only after this
				// callback has settled the roots.
				new OperationRunner<DisconnectArguments, Object>(progressDialog)
					.Run(DoDisconnectWork, args, DisconnectWorkerCompleted);
			});
		}

		private Object DoDisconnectWork(DisconnectArguments args, IProgressMonitor monitor) {
			return ShareDisconnectUtility.Disconnect(args, monitor);
		}

		private void DisconnectWorkerCompleted(DisconnectArguments args, Object result, bool isCancelled, Exception error) {
			if (isCancelled) {
				return;
			}

			if (error != null) {
				ExceptionHandler.Handle(ScmUIResources.DISCONNECT_TITLE, ScmUIResources.COULD_NOT_DISCONNECT, error);
				return;
			}

			// unbind has to be outside of the thread - has to running on the main thread
			try {
				DisconnectArguments_VS vsArgs = args as DisconnectArguments_VS;
				if (vsArgs == null) {
					// args are null, we cannot unbind.
					throw new TeamRepositoryException(ScmUIResources.INVALID_SHARE_ARGS);
				}

				// unbind the projects
				UnbindProjects(vsArgs.Projects, args.IncludesSolution);

				List<string> shareRoots = new List<string>();
				shareRoots.AddRange(args.ShareRoots);

				// Folders are reported as disconnected only after the projects have been unbound.
				ScmEventMediator.DefaultInstance.OnFoldersDisconnected(args.Sandbox, shareRoots);
			}
			catch (Exception e) {
				RTCTrace.Msg(TraceLevel.Warning, "SccProviderService::DisconnectWorkerCompleted: error unbinding: " + e);
			}
		}

		/// <summary>
		/// Unbinds projects.
		/// </summary>
		/// <param name="chosenProjects">list of projects to be unbound.</param>
		/// <param name="includesSolution">unbind solution if true.</param>
		public void UnbindProjects(IList<IVsHierarchy> chosenProjects, bool includesSolution) {
			foreach (IVsHierarchy vsHierarchy in chosenProjects) {
				IVsSccProject2 scc = (IVsSccProject2)vsHierarchy;
				// Empty strings clear the stored binding. UnregisterSccProject then drops the
				// project from controlledProjects and the sync cache.
				scc.SetSccLocation(string.Empty, string.Empty, string.Empty, string.Empty);
				UnregisterSccProject(scc);
			}

			// if we disconnect the solution, we have to also disconnect the whole solution and all of
			// the projects within it, even though we don't offer the user the option to do this currently.
			if (includesSolution) {
				// Marking the solution properties dirty makes the save below write the solution
				// without its binding.
				sccProvider.SolutionHasDirtyProps = true;
				UnregisterSccProject(null);
			}

			// save the package options, so the new bindings aren't lost
			IVsSolution vsSol = (IVsSolution)sccProvider.GetService(typeof(SVsSolution));
			vsSol.SaveSolutionElement((UInt32)(__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty), null, 0);
		}

		#endregion

		#region Misc commands

		/// <summary>
		/// Adds a file to the repository. This implementation is a NOP.
		/// </summary>
		/// <param name="file">the file to be added</param>
		public void AddFileToSourceControl(string file) {
		}

		/// <summary>
		/// Checks in the specified files
		/// </summary>
		/// <param name="files"></param>
		public void CheckinFiles(string[] files) {
			// Pending saves are written first. If the save does not return S_OK, nothing is
			// checked in.
			if (VSConstants.S_OK != ((IVsSolution)sccProvider.GetService(typeof(SVsSolution))).SaveSolutionElement((UInt32)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty, null, 0)) {
				return;
			}

			string sandbox;
			string sharedir = GetTopLevelShare(out sandbox);

			// The sandbox and share root of the last file win. With an empty array, those of the
			// solution directory are used.
			foreach (string file in files) {
				sharedir = GetTopLevelShare(file, out sandbox);
			}

			// No sandbox means the files lie outside any sandbox, so nothing is done.
			if (sandbox == null) {
				return;
			}

			CheckinUndoUtility.CheckIn(sandbox, sharedir, files, false, null);
		}

		/// <summary>
		/// Deliver the specified files to the repository
		/// </summary>
		/// <param name="files"></param>
		public void DeliverFiles(string[] files) {
			string sandbox;
			string sharedir = GetTopLevelShare(out sandbox);

			foreach (string file in files) {
				sharedir = GetTopLevelShare(file, out sandbox);
			}

			if (sandbox == null) {
				return;
			}

			DeliverScmPreferences options = new DeliverScmPreferences(false, DeliverScmPreferences.PendingChangesOption.PROMPT);
			options.PickChangeSetsCallback = delegate(DeliverData deliverData) {
				DeliverChangeSetDialog selectDialog = new DeliverChangeSetDialog(deliverData);

				// ShowModalDialog returning false or null both count as not confirmed, and null is
				// handed back instead of change sets.
				if (WPFUtil.ShowModalDialog(selectDialog) != true) {
					return null;
				}
				return selectDialog.PickedChangeSets;
			};
			// Deliver runs only inside the callback given to the login step.
			DeliverFilesUtility.DoLoginBeforeDeliver(sandbox, sharedir, new ThreadStart(delegate() {
				DeliverFilesUtility.Deliver(sandbox, sharedir, files, options);
			}));
		}

		/// <summary>
		/// Accept the specified files from the repository
		/// </summary>
		/// <param name="files"></param>
		public void AcceptFiles(string[] files) {
            string sandbox;
			string sharedir = GetTopLevelShare(out sandbox);

			foreach (string file in files) {
				sharedir = GetTopLevelShare(file, out sandbox);
			}

			if (sandbox == null) {
				return;
			}

            AcceptScmPreferences options = new AcceptScmPreferences(false, AcceptScmPreferences.PendingChangesOption.PROMPT);

			// Accept runs only inside the callback given to the login step.
			AcceptFilesUtility.DoLoginBeforeAccept(
				sandbox,
				sharedir,
				new ThreadStart(delegate() {
					new AcceptVersionablesHandler(new AcceptParameters {
						sandbox = sandbox,
						shareDir = sharedir,
						versionables = files,
                        acceptScmPrefs = options
					}).ExecuteCommandExplicitly(null);
				}));
		}

		/// <summary>
		/// Gets a list of controlled projects which contain the specified file.
		/// </summary>
		/// <param name="file">the file to search for</param>
		/// <returns>null, if no projects contain the file.</returns>
		public IList<VSITEMSELECTION> GetControlledProjectsContainingFile(string file) {
			// -1 never equals a count, so every controlled project is scanned.
			return GetControlledProjectsContainingFile(file, -1);
		}

		/// <summary>
		/// Gets a list of controlled projects which contain the specified file.
		/// </summary>
		/// <param name="file">the file to search for</param>
		/// <param name="numberOfProjects">the number of projects for which to get VSITEMSELECTION_ARR.</param>
		/// <returns>null, if no projects contain the file.</returns>
		public IList<VSITEMSELECTION> GetControlledProjectsContainingFile(string file, int numberOfProjects) {
			IList<VSITEMSELECTION> itemSelection = new List<VSITEMSELECTION>();

			IEnumerator enumerator = controlledProjects.Keys.GetEnumerator();
			while (enumerator.MoveNext()) {
				IVsHierarchy hierarchy = (IVsHierarchy)enumerator.Current;

				if ((IVsHierarchy)sccProvider.GetService(typeof(SVsSolution)) == hierarchy) {
					// The solution file is matched case-insensitively. A null pHier with
					// VSITEMID_ROOT stands for the solution.
					if (file.ToLower().CompareTo(sccProvider.GetSolutionFileName().ToLower()) == 0) {
						VSITEMSELECTION vsItemSelection;
						vsItemSelection.itemid = VSConstants.VSITEMID_ROOT; //0xFFFFFFFE - solution
						vsItemSelection.pHier = null;
						itemSelection.Add(vsItemSelection);
					}
				}
				else {
					IVsProject vsProject = hierarchy as IVsProject;
					int isDocInSolution;
					UInt32 itemId;
					VSDOCUMENTPRIORITY[] priority = new VSDOCUMENTPRIORITY[1];
					if (vsProject != null && VSConstants.S_OK == vsProject.IsDocumentInProject(file, out isDocInSolution, priority, out itemId)) {
						if (0 != isDocInSolution) {
							VSITEMSELECTION vsItemSelection;
							vsItemSelection.itemid = itemId;
							vsItemSelection.pHier = hierarchy;
							itemSelection.Add(vsItemSelection);
						}
					}
				}
				// The scan stops as soon as the requested number of matches is reached, and the
				// solution entry counts as a match.
				if (itemSelection != null && itemSelection.Count == numberOfProjects) {
					return itemSelection;
				}
			}
			return itemSelection;
		}

		public bool IsSolutionClosing {
			get { return this.isSolutionClosing; }
		}

		#endregion

		#region IVsSccManagerTooltip

		public int GetCustomGlyphList(
			uint BaseIndex,
			out IntPtr pdwImageListHandle) 
		{
			// The image list is built on the first call only. customSccGlyphBaseIndex keeps that
			// first BaseIndex, and later values are ignored.
			if (customSccGlyphsImageList == null)
			{
				customSccGlyphBaseIndex = BaseIndex;
				
				customSccGlyphsImageList = new System.Windows.Forms.ImageList();
				// Magenta pixels in the strip are drawn transparent.
				customSccGlyphsImageList.TransparentColor = System.Drawing.Color.FromArgb(255, 0, 255);
				customSccGlyphsImageList.ImageSize = new System.Drawing.Size(7, 16);
				// Set the strip of icon images to the list
				System.Drawing.Image stripImage = ScmUIImages.SccGlyphs;
				// AddStrip cuts the strip into 7x16 images from left to right, and CustomSccGlyphs
				// indexes that order. With BaseIndex 20, Conflict is shown as state icon 23.
				customSccGlyphsImageList.Images.AddStrip(stripImage);
			}

			pdwImageListHandle = customSccGlyphsImageList.Handle;

			return VSConstants.S_OK;
		}
		#endregion

		#region IVsRunningDocTableEvents

		public int OnAfterAttributeChange(uint docCookie, uint grfAttribs) {
			return VSConstants.S_OK;
		}

		public int OnAfterDocumentWindowHide(uint docCookie, IVsWindowFrame pFrame) {
			return VSConstants.S_OK;
		}

		public int OnAfterFirstDocumentLock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining) {
			return VSConstants.S_OK;
		}

		public int OnAfterSave(uint docCookie) {
			// when a document is saved refresh the item.
			if (active) {
				uint grfRDTFlags, dwReadLocks, dwEditLocks;
				string pszMkDocumentSaved;
				IVsHierarchy pHierSaved;
				uint itemidSaved;
				IntPtr ppunkDocDataSaved;

				((IVsRunningDocumentTable)sccProvider.GetService(typeof(SVsRunningDocumentTable))).GetDocumentInfo(docCookie,
				   out grfRDTFlags, out dwReadLocks, out dwEditLocks, out pszMkDocumentSaved, out pHierSaved, out itemidSaved, out ppunkDocDataSaved);

				FilesystemClient fsClient = FilesystemClient.DefaultInstance;
				string cfa = fsClient.GetCopyFileArea(pszMkDocumentSaved);

				// Only saves of files inside a sandbox and in a controlled project trigger a
				// refresh.
				if (!string.IsNullOrEmpty(cfa)) {
					if (GetControlledProjectsContainingFile(pszMkDocumentSaved).Count > 0) {
						IList<string> documents = sccProvider.GetNodeFiles(pHierSaved, itemidSaved);
						// All files of the saved node are refreshed together. When the node
						// reports none, the saved path alone is refreshed.
						if (documents.Count > 0) {
							string[] paths = new string[documents.Count];
							documents.CopyTo(paths, 0);
							fsClient.RefreshResourcesInBackground(cfa, paths);
						}
						else {
							fsClient.RefreshResourceInBackground(cfa, pszMkDocumentSaved);
						}
					}
				}
			}
			return VSConstants.S_OK;
		}

		public int OnBeforeDocumentWindowShow(uint docCookie, int fFirstShow, IVsWindowFrame pFrame) {
			return VSConstants.S_OK;
		}

		public int OnBeforeLastDocumentUnlock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining) {
			return VSConstants.S_OK;
		}

		#endregion

		#region IVsSccControlNewSolution

		/// <summary>
		/// Adds all loaded projects to source control in shared mode.
		/// </summary>
		public int AddNewSolutionToSourceControl() {
			Hashtable loadedControllableProjects = sccProvider.GetLoadedControllableProjectsEnum();

			// The callee prunes the hashtable. S_OK is returned even when nothing ends up shared.
			AddProjectsToSourceControl(ref loadedControllableProjects, true);

			return VSConstants.S_OK;
		}

		//IVsSccControlNewSolution
		public int GetDisplayStringForAction(out string pbstrActionName) {
			pbstrActionName = ScmUIResources.SHARE_SOLUTION_IN_JAZZ;
			return VSConstants.S_OK;
		}

		#endregion

		#region IDEPluginServices

		public SearchView GetSearchView() {
			return sccProvider.GetSearchView();
		}

		public ChangeSetExplorerView GetChangeSetExplorerView() {
			return sccProvider.GetChangeSetExplorerView();
		}

		public AbstractPendingChangesControl GetPendingChangesView() {
			return sccProvider.GetPendingChangesView();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Finds a sandbox such that path is inside the sandbox.
		/// </summary>
		/// <param name="shareDir">The path to check for.</param>
		/// <returns>The sandbox or null.</returns>
		private string AssumeSandbox(string shareDir) {
			bool exists;
			return AssumeSandbox(shareDir, out exists);
		}

		private string AssumeSandbox(string shareDir, out bool exists) {
			string cfa = FilesystemClient.DefaultInstance.GetCopyFileArea(shareDir);
			exists = cfa != null;
			// With no sandbox, the parent folder of the path is proposed instead and exists is
			// false. For example, C:\src\App yields C:\src.
			if (!exists) {
				cfa = ResilientPath.GetDirectoryName(shareDir);
			}
			return cfa;
		}

		/// <summary>
		/// Filter out unshared directories.
		/// </summary>
		/// <param name="shareRoots"></param>
		/// <returns></returns>
		private IList<string> FilterSharedRoots(string sandbox, string[] shareRoots,
														out Hashtable rootProperties, out bool cancelled) {

			IList<string> unSharedRoots = new List<string>();
			ResourcePropertiesDTO[] retRootProperties = null;
			bool retCancelled = false;

			ISccInteractionService interactionService = sccProvider.GetService(typeof(SSccInteractionService)) as ISccInteractionService;
			new OperationRunner<Object, ResourcePropertiesDTO[]>
				(interactionService.GetProgressViewer(ScmUIResources.SHARE_TITLE)) { IsBlocking = true }.Run(
			delegate(Object nullObj, IProgressMonitor monitor) {
				monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
				try {
					return FilesystemClient.DefaultInstance.GetResourceProperties(
						sandbox, shareRoots, new SubProgressMonitor(monitor, 10));
				}
				finally {
					monitor.Done();
				}
			}, null, delegate(Object nullObj, ResourcePropertiesDTO[] result, bool isCancelled, Exception error) {
				// These locals carry the results out of the completion callback and are read right
				// after Run.
				retCancelled = isCancelled;
				if (isCancelled) {
					return;
				}

				// On error or with no result, the list comes back empty and cancelled is false.
				// AddProjectsToSourceControl then sets ReviewIgnores as if every root were already
				// shared.
				if (result == null || error != null) {
					if (error != null) {
						ExceptionHandler.Handle(ScmUIResources.SHARE_TITLE, ScmUIResources.ERROR_RESOURCE_PROPERTIES, error);
					}
				}
				else {
					retRootProperties = result;
					if (result != null) {
						foreach (ResourcePropertiesDTO props in result) {
							if (!props.Shared) {
								unSharedRoots.Add(props.FullPath);
							}
						}
					}
				}
			});
			// The table is keyed with ResilientPathComparer, so path lookups follow that
			// comparer's notion of equality.
			rootProperties = new Hashtable(new ResilientPathComparer());
			if (retRootProperties != null) {
				foreach (ResourcePropertiesDTO res in retRootProperties) {
					rootProperties[res.FullPath] = res;
				}
			}
			cancelled = retCancelled;
			return unSharedRoots;
		}

		/// <summary>
		/// Hooks the Reload Project, Add New Project and Add Existing Project commands, so that a
		/// project reopened by a reload is not offered for sharing again (bReloading). The event
		/// objects are kept in fields: DTE drops the handlers of one no longer referenced.
		/// </summary>
		public void InterceptProjectEvents(EnvDTE80.DTE2 dte2) {
			EnvDTE.Events events = dte2.Events;
			string std97 = VSConstants.GUID_VSStandardCommandSet97.ToString("B");
			reloadProjectEvent = events.get_CommandEvents(std97, (int)VSConstants.VSStd97CmdID.ReloadProject);
			reloadProjectEvent.BeforeExecute += OnReloadProjectBeforeExecute;
			addNewProjectEvent = events.get_CommandEvents(std97, (int)VSConstants.VSStd97CmdID.AddNewProject);
			addNewProjectEvent.BeforeExecute += OnAddNewProjectBeforeExecute;
			addExistingProjectEvent = events.get_CommandEvents(std97, (int)VSConstants.VSStd97CmdID.AddExistingProject);
			addExistingProjectEvent.BeforeExecute += OnAddExistingProjectBeforeExecute;
		}

		/// <summary>
		/// Marks the start of a project reload.
		/// </summary>
		private void OnReloadProjectBeforeExecute(string guid, int id, object custIn, object custOut, ref bool cancel) {
			// Stays set until an add-project command clears it, so OnAfterOpenProject skips
			// sharing in the meantime.
			this.bReloading = true;
		}

		/// <summary>
		/// Clears the reloading marker.
		/// </summary>
		private void OnAddNewProjectBeforeExecute(string guid, int id, object custIn, object custOut, ref bool cancel) {
			this.bReloading = false;
		}

		/// <summary>
		/// Clears the reloading marker.
		/// </summary>
		private void OnAddExistingProjectBeforeExecute(string guid, int id, object custIn, object custOut, ref bool cancel) {
			this.bReloading = false;
		}
		#endregion
	}
}
