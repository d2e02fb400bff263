/*
 * Holds the page ids that RepositoryBrowserView.SetActiveViewPage switches on; any other string
 * falls through to the initial page.
 */
using System;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.filebrowser.resources;

namespace com.ibm.team.scm.ui.filebrowser.view
{
	class FileBrowserPageRegistry
	{
		public const String INITIAL_PAGE = "com.ibm.team.scm.ui.filebrowser.view.initial";
		public const String IN_PROGRESS_PAGE = "com.ibm.team.scm.ui.filebrowser.view.inprogress";
		public const String LIST_VIEW_PAGE = "com.ibm.team.scm.ui.filebrowser.view.list";
	}
}
