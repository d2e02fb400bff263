/*
 * Static helpers for the reports tree: finding a node's owning project area, opening a report's
 * web page, reloading a domain or folder node's children, and getting the node's cached data
 * provider.
 */
using System;
using com.ibm.team.foundation.ui;
using System.Windows.Threading;
using com.ibm.team.reports.data;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.reports.resources;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.reports.client;
using com.ibm.team.reports.teamartifact;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;

namespace com.ibm.team.reports.util {	
	public class ReportsUtil {
		public static ProjectAreaWorkingCopy GetProjectArea(TreeItem item) {			
			if (item == null) {
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "PROJECT_AREA_TREE_ITEM_NOT_FOUND");
				return null;
			}

			if (item is TATreeItem) {			
				return item.Handle as ProjectAreaWorkingCopy;
			}
			// Walks up the Parent chain until it reaches a TATreeItem. A chain with none ends at
			// null, which logs a warning and returns null. A TATreeItem whose Handle is not a
			// project area working copy also gives null.
			return GetProjectArea(item.Parent);
        }
		
		public static void ShowReportsPage(ReportsTreeViewItem item) {
			ShowReportsPage(item.Handle as ReportWrapper);
		}
				
		/// <summary>
		/// A handle that is not a ReportWrapper arrives here as null, and nothing is opened.
		/// </summary>
		public static void ShowReportsPage(ReportWrapper wrapper) {
			if (wrapper != null) {
				OpenInWebBrowser(wrapper.WebURI);
			}
		}

		public static void OpenInWebBrowser(String uri) {
			WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(uri);
		}

		public static void Refresh(ReportsTreeViewItem item, ReportsTreeViewDataProvider provider, Dispatcher dispatcher) {
			ProjectAreaWorkingCopy paCopy = GetProjectArea(item);			
			if (paCopy != null && paCopy.Parent != null && paCopy.Parent.State == com.ibm.team.repository.common.TeamRepositoryState.CONNECTED) {
				// Children are removed first and then re-added by the provider for domain and
				// folder nodes. Other types gain no children, but the pending-children computation
				// starts for every type.
				item.Clear();		
				PendingChildrenComputer c = new PendingChildrenComputer(dispatcher);
				try {
					switch (item.Type) {
						case ReportsTreeItemType.REPORTS_DOMAIN:
							provider.AddReportsDomainItemChildren(item);
							break;
						case ReportsTreeItemType.REPORTS_FOLDER:
							provider.AddReportsFolderItemChildren(item);
							break;
					}
					c.StartPendingChildrenComputation(item, null);
				} catch (Exception e) {
					// When the exception wraps another, the error dialog shows the inner message.
					// The trace records the dialog title text and the outer message.
					MessageDetails details = new MessageDetails(e.InnerException != null ? e.InnerException.Message : e.Message);
 					MessageDialog.Error(ReportsUIResources.ErrorFetchingPlanData, details);
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ReportsUIResources.ErrorFetchingPlanData);											
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);											
				}
			}
		}

		public static ReportsTreeViewDataProvider GetDataProvider(ReportsTreeViewItem item) {
			return ReportsTeamArtifactsContributions.GetDataProvider(ReportsUtil.GetProjectArea(item));
		}

		public static void SetSortAttribute(ReportsTreeViewItem reportItem) {
			switch (reportItem.Type) {
				case ReportsTreeItemType.REPORTS_DOMAIN:
				case ReportsTreeItemType.REPORTS_FOLDER:
				case ReportsTreeItemType.REPORT:
					reportItem.SortAttribute = reportItem.Name;
					break;
			}
		}

	}
}
