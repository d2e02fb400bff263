using System;
using System.Diagnostics;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Interaction logic for UnIgnoreListWindow.xaml
    /// </summary>
    public partial class UnIgnoreListWindow : Window
    {
    	#region Private Fields
    	
    	private String sandbox;
        private String shareDirectory;
        private string[] ignorePaths;
        private ObservableCollection<JazzIgnoreRuleDTO> ignoreRuleList = new ObservableCollection<JazzIgnoreRuleDTO>();
        
        #endregion
        
        #region Public Properties
        
        /// <summary>
        /// The list of ignore rules over the selected ignore paths.
        /// This value may be bound into the XAML as a DataSource.
        /// </summary>
        public ObservableCollection<JazzIgnoreRuleDTO> IgnoreRuleList
        {
            get	{ return ignoreRuleList; }
			set { ignoreRuleList = value; }
        }
        
        #endregion
        
        #region Ignore List Window Constructor
        
        public UnIgnoreListWindow(String sandbox, String sharedir, string[] ignorepaths)
        {

            this.InitializeComponent();
            this.sandbox = sandbox;
            this.shareDirectory = sharedir;
            this.ignorePaths = ignorepaths;
        }

        #endregion
        
        #region Event Handlers
        
        private void OK_Clicked(object sender, RoutedEventArgs e)
        {
			this.DialogResult = true;
            this.Close();            
        }

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            // The list is cleared before the rules are gathered, so reloading the window does not
            // repeat earlier rules.
            IgnoreRuleList.Clear();
        	
        	OperationRunner<Object, IList<JazzIgnoreRuleDTO>> opRunner =
                new OperationRunner<Object, IList<JazzIgnoreRuleDTO>>(statusBar);
            // The rules are gathered off the UI thread with progress shown in statusBar, and the
            // completion delegate then fills both lists.
            opRunner.Run(
                new OperationRunner<Object, IList<JazzIgnoreRuleDTO>>.RunWithProgress(ComputeInitialPatternList),
                null,
                new OperationRunner<Object, IList<JazzIgnoreRuleDTO>>.RunCompleted(delegate(object nullObject, IList<JazzIgnoreRuleDTO> result, bool isCancelled, Exception error)
    			{
    				try
    				{     
    					if( error != null )
    					{
    						RTCTrace.Msg(TraceLevel.Warning, "UnignoreListWindowPage::Window_Loaded: error computing initial patterns - " + error);
    					}
    					
    					IList< Pattern > patterns = new List< Pattern >();
    					// On error or no result both lists stay empty; only an actual error is
    					// shown to the user.
    					if( result == null || error != null )
    					{
    						if( error != null )
    						{
    							ExceptionHandler.Handle(SCMUILibraryResources.REMOVE_TITLE, SCMUILibraryResources.ERROR_PATTERNS, error);
    						}
    						return;
    					}
    					
    					foreach( JazzIgnoreRuleDTO ruleDTO in result )
    					{	
    						// Add an entry in observable collection representing IgnoreRuleList for this window
    						IgnoreRuleList.Add( ruleDTO );

    						// Also build up a list of ignore patterns in order to update the FileLisBox
    						patterns.Add( new Pattern( this.sandbox, this.shareDirectory, ruleDTO ) );
    					}
    					
						// The share directory is passed as the sandbox, so preview paths are shown
						// relative to the share, not to the sandbox kept in this window.
						this.fileListBox.PopulateFiles( this.shareDirectory, patterns );	// Populate the FileListbox in the User interface
    				}
    				catch(Exception ex)
    				{
    					// Failures while filling the lists are only logged, leaving whatever was
    					// already added on screen.
    					RTCTrace.Msg(TraceLevel.Warning, "UnIgnoreListWindow::Window_Loaded: error computing ignore patterns: " + ex); 
    				}
    			}));
        }
        
        #endregion
        
        #region Ignore File Utilities
        
        /// <summary>
		/// Determine the ignore rules that cause the selected paths of the
		/// shared sandbox to be ignored.  We inspect the ignore reasons reported
		/// by the file system and collect every rule of each ignored path.
		/// This is a misc, non-filesystem operation,
		/// and so we run it asynchronously with a progress monitor.
		/// </summary>
		/// <param name="monitor">The progress monitor.</param>
        private IList< JazzIgnoreRuleDTO > ComputeInitialPatternList( Object nullObject, IProgressMonitor monitor )
        {
            IList< JazzIgnoreRuleDTO > result = new List< JazzIgnoreRuleDTO >();
			
			// Ten units in total: eight for the property query and two for collecting rules.
			monitor = ProgressMonitorUtil.BeginWork(monitor, "Getting ignore reasons...", 10);
			try
			{
                // choose the FileSystemClient instance to use.
                FilesystemClient client = FilesystemClient.DefaultInstance;

                var properties = client.GetResourceProperties( 
                    client.GetCopyFileArea(shareDirectory), ignorePaths, true, new SubProgressMonitor(monitor, 8) );
    			
    			foreach( ResourcePropertiesDTO dto in properties )
    			{
    				// A path can be ignored without a reported reason; such a path adds no rule.
    				if( dto.Ignored && dto.IgnoreReason != null )
    				{
    					foreach( IgnoreRuleDTO rule in dto.IgnoreReason.Rules )
    					{
    						// Every rule is cast to JazzIgnoreRuleDTO, so a rule of any other type
    						// throws. A rule behind several paths is added once per path.
    						JazzIgnoreRuleDTO fsRule = ( JazzIgnoreRuleDTO ) rule;
    						result.Add(fsRule);
    					}
    				}
    			}
    			monitor.Worked(2);
            }
            finally
            {
                // Done runs even when the query throws, so the progress display is always closed.
                monitor.Done();
            }
            return result;
        }
        #endregion
    }
}
