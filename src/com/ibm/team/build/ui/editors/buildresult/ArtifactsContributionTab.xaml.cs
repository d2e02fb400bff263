/*
 * Shows the build's downloadable artifacts in a sortable list control and stores the user's chosen
 * sort column and direction as preferences. Initialize disables the tab, shows a pending header
 * and starts the artifact fetch through an OperationRunner that reports to the status bar. The
 * fetch fills the shared editor data under a lock. When the runner completes, FinishArtifactsFetch
 * moves to the UI thread, restores the header, loads the list or marks the tab as hidden when
 * there is no artifact view object, then enables the tab and notifies the controller.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.build.ui.editors.buildresult {
	/// <summary>
	/// Interaction logic for ArtifactsContributionTab.xaml
	/// </summary>
	internal partial class ArtifactsContributionTab : BuildEditorContributionTab {

		/// <summary>
		/// Held for the whole fetch body, so overlapping fetches for this tab run one at a time.
		/// </summary>
		private readonly Object _fetchLockObj = new Object();

		/// <summary>
		/// Held while the UI update in FinishArtifactsFetch runs on the dispatcher.
		/// </summary>
		private readonly Object _updateLockObj = new Object();

		private readonly DownloadItemListControl _ctrl;

		private static String SORT_COLUMN_KEY = "build.result.download.artifact.column.sort";
		/// <summary>
		/// Both keys are passed to DownloadItemSorter and are also written by SaveSortOrder, so
		/// they must stay identical in both places.
		/// </summary>
		private static String SORT_COLUMN_ORDER_KEY = "build.result.download.artifact.coloumn.sort.order.ascending";

		public ArtifactsContributionTab( BuildResultEditorData be_data )
			: base( BuildUIResources.ArtifactsTab, be_data ) {
			InitializeComponent( );

			this._ctrl = new DownloadItemListControl( new DownloadItemSorter( SORT_COLUMN_KEY, SORT_COLUMN_ORDER_KEY ) );
			// After each sort in the list view, the column and direction are written through
			// SaveSortOrder.
			this._ctrl.DownloadsListView.PostSortHandler = SaveSortOrder;
			this.Grid_1.Children.Add( this._ctrl );
		}

		public static Boolean SaveSortOrder( SortDescription arg ) {
			BuildPreferenceManager.SetPreference( SORT_COLUMN_KEY, arg.PropertyName );
			// The direction is stored through Boolean.ToString, so ascending is saved as "True"
			// and descending as "False".
			BuildPreferenceManager.SetPreference( SORT_COLUMN_ORDER_KEY, arg.Direction.Equals(ListSortDirection.Ascending).ToString( ) );
			return true;
		}

		public override void Initialize( ) {
			// The header reads as the pending text, then "...", then the tab name, until
			// FinishArtifactsFetch puts back the plain tab name.
			String tab_string = String.Format("{0}...{1}", BuildUIResources.BuildPending, BuildUIResources.ArtifactsTab);
			BeData.GetController( ).SetTabItemHeader( BuildUIResources.ArtifactsTab, tab_string );
			this.DisableTab( );

			OperationRunner<ArtifactsContributionTab, Object> runner = new OperationRunner<ArtifactsContributionTab, object>( new VsStatusbarProgressViewer( Dispatcher, BuildUIResources.FetchingArtifacts ) );
			runner.Run( ( tab, monitor ) => {
				try {
					lock (tab._fetchLockObj) {
						ProgressMonitorUtil.BeginWork( monitor, BuildUIResources.FetchingArtifacts, 100 );
						// The sub-monitor takes all 100 units begun on the monitor; Done in the
						// finally ends the progress even if the fetch throws.
						tab.BeData.SetArtifactContributorTabData( tab.Dispatcher, new SubProgressMonitor( monitor, 100 ) );
						return null;
					}
				} finally {
					monitor.Done( );
				}
			}, this, this.FinishArtifactsFetch );
		}

		/// <summary>
		/// After a cancel or an error the exception is traced, the header restored, the tab enabled
		/// and OnTabCompletedLoadingEvent raised, all on the UI thread.
		/// </summary>
		private void FinishArtifactsFetch( ArtifactsContributionTab tab, Object nullObj, bool isCanceled, Exception exception ) {

			if (exception != null) {
				com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception( exception );
			}

			// The exception is traced before this check, so a failure is logged even when the tab
			// or the editor data is missing.
			if (this.BeData == null || tab == null) {
				return;
			}

			tab.Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.DataBind, new System.Threading.ThreadStart( ( ) => {
				lock (tab._updateLockObj) {
					try {
						// On cancel or error only the header is restored and _displayTab keeps its
						// earlier value; the finally block still enables the tab and raises the
						// event.
						if (isCanceled || exception != null) {
							this.BeData.GetController( ).SetTabItemHeader( BuildUIResources.ArtifactsTab, BuildUIResources.ArtifactsTab );
							return;
						}
						this._displayTab = true;
						this.BeData.GetController( ).SetTabItemHeader( BuildUIResources.ArtifactsTab, BuildUIResources.ArtifactsTab );
						// Without an artifact view object, _displayTab is false and the
						// controller's OnTabCompletedLoadingEvent collapses this tab.
						if (this.BeData.ArtifactViewObject == null) {
							this._displayTab = false;
							return;
						}
						this._ctrl.Initialize( this.BeData.ArtifactViewObject.Downloads );
					} catch (Exception exc) {
						com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception( exc );
					} finally {
						// Runs on every path, including the early returns, so the tab always ends
						// enabled and the controller always hears that loading finished.
						this.EnableTab( );
						this.BeData.GetController( ).OnTabCompletedLoadingEvent( this , new System.EventArgs( ) );
					}
				}

			} ) );

		}

		public override void Dispose( ) {

		}

		public override void DisableTab( ) {
			this.IsEnabled = false;
		}

		public override void EnableTab( ) {
			this.IsEnabled = true;
		}
	}
}
