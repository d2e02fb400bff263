/*
 * Dialog that hosts a permission selection page for either a stream or a workspace. The isStream
 * flag picks both the summary text and the page's item type. The page's completeness events switch
 * the action button on and off. The dialog is owned by the parent's Win32 window.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Interop;

using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacepermission;

namespace com.ibm.team.scm.ui.dialogs
{
	public partial class WorkspacePermissionDialog : RTCDialog
	{
		private DependencyObject parent;

		public WorkspacePermissionDialog( DependencyObject parent, VisibilityData data, bool isStream )
		{
			this.InitializeComponent();
			this.Title = SCMUILibraryResources.WorkspacePermissionDialog_WindowTitle;
			_Top_StackPanel.PanelName = SCMUILibraryResources.WorkspacePermissionDialog_Title;
			if( isStream == true ) {
				_Top_StackPanel.PanelSummary = SCMUILibraryResources.WorkspacePermissionDialog_DescriptionForStream;
			} else {
				_Top_StackPanel.PanelSummary = SCMUILibraryResources.WorkspacePermissionDialog_DescriptionForWorkspace;
			}
			// Registers this dialog as the handler for the button panel's actions.
			_Button_Panel.SetActionHandler( this );

			// The handlers are attached before PermissionData is set. If the page raises a
			// completeness event while it takes the data, the dialog still receives it.
			_Permission_Page.PermissionSelectionIncomplete += new EventHandler<EventArgs>(_Permission_Page_PermissionSelectionIncomplete);
			_Permission_Page.PermissionSelectionComplete += new EventHandler<EventArgs>(_Permission_Page_PermissionSelectionComplete);
			_Permission_Page.PermissionData = data;

			this.parent = parent;
			// Makes the dialog owned by the Win32 window behind the parent element.
			WPFUtil.ParentToWin32Window(parent, this);

			if (isStream) {
				_Permission_Page.setItemType(VisibilitySelectionPage.ItemType.Stream);
			} else {
				_Permission_Page.setItemType(VisibilitySelectionPage.ItemType.Workspace);
			}
		}

		/// <summary>
		/// Enables the action button and clears any error shown in the top panel.
		/// </summary>
		private void _Permission_Page_PermissionSelectionComplete( object sender, EventArgs e )
		{
			_Button_Panel.EnableActionButton = true;
			_Top_StackPanel.ClearError();
		}

		/// <summary>
		/// Only disables the button. An error already shown in the top panel stays in place.
		/// </summary>
		private void _Permission_Page_PermissionSelectionIncomplete( object sender, EventArgs e )
		{
			_Button_Panel.EnableActionButton = false;
		}
	}
}
