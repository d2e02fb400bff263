/*
 * Turns saved favorite entries with type id "rtcreport" back into report objects for the favorites
 * view. It supplies the default-report icon, rebuilds a ReportWrapper from the stored repository
 * URL, project area and packed item ids, and opens the report's web page on double-click. Entries
 * of any other type get a null icon and a null wrapper.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;

using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.ui.favorites;

using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.util;

namespace com.ibm.team.reports.teamartifact {
	public class ReportFavoritesObjectsResolver : IFavoriteObjectResolver {
		
		public Uri GetIconUri(WrapperData wrapperData) {			
			string wrapperTypeId = wrapperData.TypeId;
			if (wrapperTypeId == "rtcreport") {
				return ReportsImageCollection.GetImageUri(ReportsImageCollection.DEFAULT_REPORT);
			}			
			return null;
		}

		public Wrapper GetWrapperObject(WrapperData wrapperData) {
			string wrapperTypeId = wrapperData.TypeId;
			if (wrapperTypeId == "rtcreport") {
				// The repository is looked up by URL, and the project area is looked up only if a
				// repository was found. Either one can be missing, and then PaName ends up empty
				// instead of the call failing.
				ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapperData.RepoURL);
				ProjectAreaWorkingCopy paWorkingCopy = null;
				if (repo != null) {
					paWorkingCopy = ProcessClient.DefaultInstance.GetConnectedProjectArea(repo, wrapperData.OwiningPA);
				}
				String wrapperItemId;
				String wrapperItemStateId;
				// The stored ItemId packs the item id and the state id together. If it cannot be
				// split, no wrapper is built, and ExecuteDblClickAction then does nothing.
				if (!WrapperData.GetItemIds(wrapperData.ItemId, out wrapperItemId, out  wrapperItemStateId)) {
					return null;
				}
				// The constructor takes the state id before the item id.
				return new ReportWrapper(wrapperData.RepoURL, wrapperData.Name, wrapperData.OwiningPA, wrapperItemStateId, wrapperItemId) { PaName = paWorkingCopy != null ? paWorkingCopy.DTO.Name : System.String.Empty };
			}
			return null;
		}
		
		/// <summary>
		/// Favorite report entries supply no drag object.
		/// </summary>
		public RTCDragObject GetDragObject(WrapperData wrapperData) {
			return null;
		}
		
		public void ExecuteDblClickAction(WrapperData wrapperData) {
			ReportWrapper reportWrapper = this.GetWrapperObject(wrapperData) as ReportWrapper;		
			if (reportWrapper != null) {
				// if the PA does not exist or not connected, we can not launch the report.
				if (!String.IsNullOrEmpty(reportWrapper.PaName))			
					ReportsUtil.ShowReportsPage(reportWrapper);
			}
		}
	
		public void UpdateTreeItems(System.Collections.Generic.List<TreeItem> tList) {
		}
	}	
}
