/*
 * Loads the components of the seed workspace through a blocking OperationRunner with a progress
 * dialog, then fills a shared list on the page's dispatcher. Selecting items in the list box
 * copies them into data.Components. Every item is selected when the list loads, so by default all
 * components are included. If the fetch fails or is cancelled, the list is cleared and Finish is
 * disabled. Finish returns the wizard data to the controller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core;

namespace com.ibm.team.scm.ui.wizards.newstream
{
	public partial class NewStream_Page3 : RTCPage
	{
		public delegate void UpdateComponentSource();
		/// <summary>
		/// Static, so every instance of this page shares one collection; each construction clears
		/// and refills it.
		/// </summary>
		public static WorkerThreadObservableCollection<Component> ComponentListSource = new WorkerThreadObservableCollection<Component>();
		
		public NewStream_Page3( NewStreamWizardController controller ) : base( controller )
		{
			InitializeComponent();
			ButtonPanel.SetNavigationHandler( this );
			NewStreamWizardData data = Controller.WizardData as NewStreamWizardData;
			DataContext = data;

			// When the seed is not a stream, the components caption is replaced with the resource
			// text for a workspace seed.
			if ( !data.SeedWorkspace.Stream )
			{
				TextBox_Components.Text = SCMUILibraryResources.NEW_STREAM_FROM_WORKSPACE_COMPONENTS_AVAILABLE;
			}
			
			ProgressMonitorDialog progressMonitor 
				= new ProgressMonitorDialog( Controller.Parent as FrameworkElement, 
					SCMUILibraryResources.FETCHING_COMPONENTS_TITLE );
			OperationRunner<Workspace, object> runner = new OperationRunner<Workspace, object>( progressMonitor );
			runner.IsBlocking = true;
			runner.Run( 
				delegate( Workspace stream, IProgressMonitor progM ) 
				{
					// The 100 work units split as 10 before the fetch, 80 for the fetch's
					// sub-monitor and 10 in the finally block.
					progM = ProgressMonitorUtil.BeginWork( progM, 
									SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 
									100 );
					try
					{
						progM.Worked( 10 );

						List<Component> components = FetchComponents(
									stream,
									new SubProgressMonitor( progM, 80) );
						
						UpdateComponentSource updateSource = new UpdateComponentSource(
							delegate()
							{
								ComponentListSource.Clear();
								foreach ( Component component in components )
								{
									ComponentListSource.Add( component );
								}
							}
						);
						// The collection is replaced on the page's dispatcher through
						// Dispatcher.Invoke, not directly from the operation delegate.
						Dispatcher.Invoke(DispatcherPriority.Normal, updateSource);
					}
					finally
					{
						// Runs even if the fetch throws, so the monitor always reaches its total
						// and is marked done.
						progM.Worked( 10 );
						progM.Done();
					}
			
					return null;
				},
				data.SeedWorkspace, 
				WorkerComplete
			);
		}

		/// <summary>
		/// Called when the runner ends. On cancellation or error it empties the list and disables
		/// Finish. Errors are also shown through ExceptionHandler. Any exception raised while doing
		/// this is traced as a warning and not rethrown.
		/// </summary>
		private void WorkerComplete( Workspace workspace, object result,
                                     bool isCancelled, Exception error )
        {
            try
            {
                if ((isCancelled == true) || error != null)
                {
					UpdateComponentSource updateSource = new UpdateComponentSource(
						delegate()
						{
							ComponentListSource.Clear();
							ButtonPanel.EnableFinishButton = false;
						}
					);
					Dispatcher.Invoke(DispatcherPriority.Normal, updateSource);
                    if (error != null) 
					{
                        ExceptionHandler.Handle( Controller.Parent, 
													SCMUILibraryResources.FETCHING_COMPONENTS_TITLE,
													SCMUILibraryResources.FETCHING_COMPONENTS_ERROR, 
													error );
						ButtonPanel.EnableFinishButton = false;
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                        "NewRepositoryWorkspace_Page3::WorkerComplete: error " + e);
            }
        }

		/// <summary>
		/// Returns the components of the workspace from SourceRepository. A null or empty result,
		/// or a TeamRepositoryException (which is traced), yields an empty list, so callers never
		/// get null.
		/// </summary>
		private List<Component> FetchComponents( Workspace workspace, IProgressMonitor monitor )
		{
			NewStreamWizardData data = Controller.WizardData as NewStreamWizardData;
			List<Component> outbound = null;
			try
			{
				Component[] componentArray =
					ScmClient.DefaultInstance.GetComponentsByWorkspace( 
						data.SourceRepository,
						workspace,
						monitor );
				if ( componentArray != null && componentArray.Length > 0 )
				{
					outbound = new List<Component>( componentArray );
					return outbound;
				}
			}
			catch ( com.ibm.team.repository.TeamRepositoryException e )
			{
				RTCTrace.Msg(
					System.Diagnostics.TraceLevel.Warning, e );	
			}
			return new List<Component>();
		}
		
		private void ListBox_Components_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
			NewStreamWizardData data = Controller.WizardData as NewStreamWizardData;
	
			// data.Components is rebuilt from the full selection on each change, so it always
			// mirrors the list box.
			data.Components.Clear();
			for ( int i = 0; i < this.ListBox_Components.SelectedItems.Count; ++i )
			{
				Component comp = this.ListBox_Components.SelectedItems[i] as Component;
				data.Components.Add( comp );
			}
		}

		private void OnClickDeselectAllButton( object sender, RoutedEventArgs e )
		{
			this.ListBox_Components.UnselectAll();
		}
			
		private void OnClickSelectAllButton( object sender, RoutedEventArgs e )
		{
			this.ListBox_Components.SelectAll();
		}

		/// <summary>
		/// Selecting all on load makes every fetched component part of the new stream unless the
		/// user deselects it.
		/// </summary>
		private void ListBox_Components_Loaded( object sender, RoutedEventArgs e )
		{
			this.ListBox_Components.SelectAll();
		}

		public override void Finish()
		{
			this.Controller.OnReturn( 
				this, new WizardReturnEventArgs( WizardResult.Finished, Controller.WizardData ) ); 
		}

	}
}
