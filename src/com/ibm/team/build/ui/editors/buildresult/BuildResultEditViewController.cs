/*
 * Drives the build result editor. During layout it creates the shared editor data and a fixed list
 * of tabs, all of them disabled. FetchEditDataOperation loads the build result and the tab data
 * with progress reporting. DisplayInitialEditData then enables the tabs, adds them to the editor
 * once and initializes each one. Tabs report back through SetTabItemHeader and
 * OnTabCompletedLoadingEvent. A subscription to build result updates shows a refresh hint, or
 * closes the editor when this build result is deleted.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.editors;
using System.Windows.Threading;
using com.ibm.team.build.events;
using com.ibm.team.build.resources;
using com.ibm.team.build.data;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.ui.editors.buildresult {
	internal sealed class BuildResultEditViewController : RtcEditViewController, IBuildResultEditor {

		/// <summary>
		/// Keeps the tabs from being added a second time when DisplayInitialEditData runs more than
		/// once.
		/// </summary>
		private bool _tabsAdded = false;
		private String _buildeditorId;
		private BuildEditorUpdateHintControl _buildEditorUpdateHint;
		private BuildResultEditorData _beEditorData;
		private String _repositoryUrl;
		private String _buildResultItemId;

		/// <summary>
		/// The list order is the order in which tabs are added to the editor, and the first entry
		/// supplies the fallback dispatcher.
		/// </summary>
		private List<BuildEditorContributionTab> TabControls = new List<BuildEditorContributionTab>( );	

		private String BuildResultLabel {
			get {
				return _beEditorData.GetBuildLabel( );
			}
		}

		public BuildResultEditViewController( DependencyObject parent, string uniqueFileName, uint uniqueDocumentId )
			: base( parent, uniqueFileName, uniqueDocumentId, false ) {
			
		}

		public BuildResultEditViewController( DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, Boolean newArtifact )
			: base( parent, uniqueFileName, uniqueDocumentId, newArtifact ) {
			
		}

		protected override string EditedArtifactId {
			get { return _buildeditorId; }
			set { _buildeditorId = value; }
		}

		protected override void LayoutEditor( ){
			Initialize( );
			// Set after Initialize, so until then GetDispatcher falls back to the first tab's
			// dispatcher.
			CurrentDispatcher = Dispatcher.CurrentDispatcher;
		}

		private void Initialize( ) {
			// Wrapper must be a BuildResultWrapper here; otherwise the cast yields null and
			// reading ItemId throws.
			BuildResultWrapper buildresultWrapper = this.Wrapper as BuildResultWrapper;
			_buildResultItemId = buildresultWrapper.ItemId;
			_repositoryUrl = buildresultWrapper.RepositoryURL;
			_beEditorData = new BuildResultEditorData(this);

			InitializeTabs( );

			_buildEditorUpdateHint = new BuildEditorUpdateHintControl( );
			this.AddCustomComtrolPanel( _buildEditorUpdateHint );

			AddSubscriptions( );
		}

		private void InitializeTabs() {
			TabControls.Add( new OverviewTab( _beEditorData ) );
			TabControls.Add( new PropertiesTab( _beEditorData ) );
			TabControls.Add( new ActivitiesTab( _beEditorData ) );
			TabControls.Add( new LogContributionTab( _beEditorData ) );
			TabControls.Add( new ExternalLinksContributionTab( _beEditorData ) );
			TabControls.Add( new ArtifactsContributionTab( _beEditorData ) );
			TabControls.Add( new TestsContributionTab( _beEditorData ) );
			TabControls.Add( new CompileContributionTab( _beEditorData ) );
			TabControls.Add( new WorkItemTab( _beEditorData ) );

			// Tabs stay disabled until DisplayInitialEditData enables them once data is loaded.
			DisableTabs( );
		}

		private void DisableTabs( ) {
			foreach (BuildEditorContributionTab tab in TabControls) {
				tab.DisableTab( );
			}
		}

		protected override Object FetchEditDataOperation( object arg, IProgressMonitor monitor ) {
			try {
				// The 100 units are split into 85 for loading the build result and 15 for the tab
				// data.
				monitor = ProgressMonitorUtil.BeginWork( monitor, BuildUIResources.BuildEditorInitializingMessage, 100 );
				_beEditorData.InitializeBuildResultWrapper( _repositoryUrl, _buildResultItemId, new SubProgressMonitor( monitor, 85 ) );
				// Depends on InitializeTabs having filled TabControls, because it uses the first
				// tab's dispatcher.
				_beEditorData.SetTabData( TabControls[ 0 ].Dispatcher, new SubProgressMonitor( monitor, 15 ) );
				return null;
			} finally {
				// Reports the full 100 units and ends the monitor even when loading throws.
				monitor.Worked( 100 );
				monitor.Done( );
			}
		}

		protected override void DisplayInitialEditData( ) {
			this._buildEditorUpdateHint.HideHint( );

			this.EnableTabs( );

			if (!_tabsAdded) {
				foreach(BuildEditorContributionTab tab in TabControls) {
					AddTab( tab.Key, tab );
				}
				_tabsAdded = true;
			}

			
			// Every tab's Initialize runs on each display, not only on the first, so tabs start
			// their own loading again each time.
			foreach (BuildEditorContributionTab tab in TabControls) {
				tab.Initialize( );
			}
			BuildsEventMediator.DefaultInstance.RaiseBuildRequestContributionEvent( this, new RequestBuildContributionEventArgs( _beEditorData.GetBuildResultWrapper( ) ) );
		}

		private void EnableTabs()
		{
			foreach (BuildEditorContributionTab tab in TabControls) {
				tab.EnableTab( );
			}
		}

		public override string GetCaption( ){
			// The getter calls GetBuildLabel on each read, so the label is fetched twice when it
			// is non-empty.
			if (!String.IsNullOrEmpty( BuildResultLabel )) {
				return BuildResultLabel;
			} else {
				return BuildUIResources.BuildResultEditor;
			}
		}

		protected override void Cleanup( ){
			foreach (BuildEditorContributionTab tab in TabControls) {
				// The tabs are disposed first, then the update subscription is removed, and then
				// the base cleanup runs.
				tab.Dispose( );
			}
			RemoveSubscriptions( );
			base.Cleanup( );
		}

		private void AddSubscriptions() {
			BuildsEventMediator.DefaultInstance.UpdateBuildResult += this.UpdateBuildResult;
		}

		private void RemoveSubscriptions() {
			BuildsEventMediator.DefaultInstance.UpdateBuildResult -= this.UpdateBuildResult;
		}

		public void OnTabCompletedLoadingEvent( object sender, EventArgs e ) {
			try {
				BuildEditorContributionTab tab = sender as BuildEditorContributionTab;
				if (tab != null) {
					// A tab's _displayTab decides this, for example false when the artifacts tab
					// finds no artifact view object.
					if (!tab.ShouldDisplayTab( )) {
						ChangeTabVisibility( tab.Key, Visibility.Collapsed );
					} else {
						ChangeTabVisibility( tab.Key, Visibility.Visible );
					}
				}
			} catch (Exception exc) {
				RTCTrace.Exception( exc );
			}
		}

		protected override Object RunSaveOperation( object arg, IProgressMonitor monitor ) {
			if (_beEditorData != null) {
				_beEditorData.RunSaveOperation( );
			}

			return null;
		}

		public void SetTabItemHeader( String key, String header ) {
			// A missing tab or a null header leaves the header unchanged, and failures while
			// setting it are only traced.
			TabItem tab = this.editor.GetTabItem( key );
			if (tab == null) {
				return;
			}
			try {
				if (header == null) {
					return;
				}
				tab.Header = header;
			} catch (Exception exc) {
				RTCTrace.Exception( exc );
			}
		}

		public void FocusTabItem( String key ) {
			TabItem tab = this.editor.GetTabItem( key );
			if (tab == null) {
				return;
			}
			tab.Focus( );
		}

		private void UpdateBuildResult(Object sender, BuildResultUpdateEventArgument e) {
			if (e.Wrapper == null) {
				return;
			}
			BuildResultWrapper eventWrapper = e.Wrapper;
			BuildResultWrapper currentWrapper = this.Wrapper as BuildResultWrapper;
			if (currentWrapper == null) {
				return;
			}
			
			// Only updates for the build result shown in this editor are handled, matched by
			// ItemId.
			if (!eventWrapper.ItemId.Equals( currentWrapper.ItemId )) {
				return;
			}
			if (e.IsDeleteResult) {
				CloseEditor( false );
			} else {
				DisplayUpdateHint( );
			}		
		}

		internal void DisplayUpdateHint() {
			_buildEditorUpdateHint.ShowHint( BuildUIResources.BuildUpdatesAvailable, Refresh );
		}

		public override void Refresh() {
			// The tabs are disabled here and stay inactive until DisplayInitialEditData enables
			// them again.
			DisableTabs( );
			base.Refresh( );
		}

		public void AddBuildContributionViewObject(BuildContributionViewObject obj) {
			_beEditorData.AddBuildContributionViewObject( GetDispatcher(), obj);
		}

		public Dispatcher GetDispatcher() {
			// Uses the first tab's dispatcher while CurrentDispatcher is still null, before
			// LayoutEditor has set it.
			return CurrentDispatcher ?? TabControls[0].Dispatcher;
		}
	}
}
