using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
	
	/// <summary>
	/// Interaction logic for IgnoreListWindow.xaml
	/// </summary>
	public partial class IgnoreListWindow : Window
	{
		private IList< Pattern > newPatterns = new List<Pattern>();
		public IList< Pattern > NewPatterns { get { return this.newPatterns; } }
		
		private string assumedSandbox;
		private string[] originalIgnores;
		private System.Windows.Threading.DispatcherTimer delayTimer;
		
		private const string COMMA_SEPARATOR = ", ";
		private const string ASTERISK_PREFIX = "*";
		
		public IList<string> IgnoredFiles {
			get {
				IList< string > list = new List< string >();
				foreach( ListBoxItem item in this.fileListBox.MatchedFiles )
				{
					list.Add( item.Tag as string );
				}
				
				return list;
			}
		}

		public IgnoreListWindow ( string sandbox, string sharedir, string[] ignorepaths )
		{
			this.InitializeComponent();
			this.originalIgnores = ignorepaths;
			
			// With no sandbox, the parent of the share directory stands in for it and is used for
			// every relative path and rule below.
			this.assumedSandbox = sandbox ?? ResilientPath.GetDirectoryName( sharedir );
			
			IList< string > extensions = new List< string >();
			for( int i = 0; i < ignorepaths.Length; ++i )
			{
				string path = ignorepaths[ i ];
				if( i == 0 )
				{
					// Only the first selected path seeds the pattern text; the other paths only
					// contribute extensions and ancestors.
					this.patternText.Text = ResilientPath.GetFileName( path );
				}
				
				string extension = this.GetExtension( path );
				if( !extensions.Contains( extension ) )
				{
					extensions.Add( extension );
				}
				
				this.fileListBox.AddListBoxItem( this.assumedSandbox, path );
				
				//Seed ancestor choices
				String projectShareRoot = ResilientPath.GetDirectoryName(sharedir);
				// The walk climbs from the selected path to the parent of the share directory,
				// adding each ancestor in between once. It ends only if that parent lies on the
				// path's chain, so a path outside the share keeps climbing.
				while (!ResilientPath.Equals(path = ResilientPath.GetDirectoryName(path), projectShareRoot))
				{
					String relativePath = ResilientPath.GetRelativePath(path, this.assumedSandbox);
					if (!ResilientPath.Contains(this.AncestorComboBox.Items, relativePath))
					{
						this.AncestorComboBox.Items.Add(relativePath);						
					}
				}
			}
			
			//Sort the ancestor choices in descending order
			SortDescription descending = new SortDescription(".",ListSortDirection.Descending);
			// A descending sort puts deeper folders, which have longer relative paths under the
			// same prefix, ahead of their parents.
			AncestorComboBox.Items.SortDescriptions.Add(descending);
			
			string[] extarray = new string[ extensions.Count ];
			extensions.CopyTo( extarray, 0 );
			this.extLabel.Text = string.Join( COMMA_SEPARATOR, extarray );
			
			delayTimer = new System.Windows.Threading.DispatcherTimer();
			// 700ms - the typing delay and difficulty to type two successive characters in the same time.
			delayTimer.Interval = TimeSpan.FromMilliseconds( 700 );
			delayTimer.Tick += new EventHandler( delayTimer_Tick );
		}
		
		private string GetExtension( string path )
		{
			// For a folder the "extension" is the folder name itself, so that name, not "*.ext",
			// becomes the pattern; a file "a.txt" gives "*.txt".
			if( Directory.Exists( path ) )
			{
				return ResilientPath.GetFileName( path );
			}
			return ASTERISK_PREFIX + ResilientPath.GetExtension( path );
		}
		
		private void ok_Clicked( object sender, RoutedEventArgs e )
		{
			this.DialogResult = true;
			
			// the timer is being used, let's handle it immediately and close the window
			if( delayTimer.IsEnabled )
			{
				// A pending typing delay is flushed first so the preview matches the last text
				// typed before the dialog closes.
				TickRecomputeIgnores();
			}
			
			// recompute on close of the window to save some seconds
			if( this.fileListBox.MatchedFiles.Count > 0 )
			{
				// Patterns are rebuilt only when the preview is not empty, so an empty match
				// leaves NewPatterns as it was before.
				this.newPatterns = this.LocatePatterns();
			}
			
			this.Close();
		}
		
		private void patternRadio_Checked( object sender, RoutedEventArgs e )
		{
			// enable the editable text pattern box
			patternText.IsEnabled = true;
		}
		
		private void patternRadio_Unchecked( object sender, RoutedEventArgs e )
		{
			// disable the editable text pattern box
			patternText.IsEnabled = false;
		}
		
		private void RecomputeIgnores( object sender, RoutedEventArgs e )
		{
			this.RecomputeIgnores();
		}
		
		/// <summary>
		/// Computes the list of files that will be ignored once the rule is 
		/// added to the ignore file.
		/// </summary>
		private void RecomputeIgnores()
		{
			this.fileListBox.ClearFiles();
			this.findLabel.Visibility = Visibility.Visible;
			
			// The new operation "MUST" run on main thread, so use the dispatcher pipe 
			System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Background, ( ThreadStart ) delegate
			{
				IList< Pattern > patterns = this.LocatePatterns();
				this.fileListBox.PopulateFiles( this.assumedSandbox, patterns );
			});
			
			this.findLabel.Visibility = Visibility.Hidden;
		}
		
		private IList< Pattern > LocatePatterns()
		{
			IList< Pattern > currentIgnores = new List<Pattern>();
			
			for (int i=0; i<this.originalIgnores.Length; ++i) 
			{
				string currentIgnore = this.originalIgnores[i];
				string filename = ResilientPath.GetFileName(currentIgnore);
				string pattern = string.Empty;
				if (this.nameRadio.IsChecked == true)
				{
					pattern = filename;
				}
				else if (this.extRadio.IsChecked == true)
				{
					pattern = this.GetExtension(currentIgnore);
				}				
				else if (this.patternRadio.IsChecked == true)
				{
					pattern = this.patternText.Text;
				}
				
				string location = "directory-local";
				
				if (this.globalRadio.IsChecked == true)
				{
					string searchLocation = ResilientPath.Combine(this.assumedSandbox,
																this.AncestorComboBox.SelectedItem.ToString()); 		
			
					//We need to capture ancestor case here
					currentIgnore = ResilientPath.Combine(searchLocation, filename);
					location = "directory-recursive";
				}

				string dir = SandboxUtil.GetShareRoot(this.assumedSandbox, currentIgnore);

				// only add directory as a pattern once, dup * files are okay 
				if(this.patternRadio.IsChecked == true)
				{
					bool added = false;
					foreach(Pattern p in currentIgnores)
					{
						if(ResilientPath.Equals(p.Directory, dir))
						{
							added = true;
							break;
						}
					}
					if(added)
						continue;
				}
				// Adding Ignore entry pattern to List (currentIgnores) for 
				// populating the file list box (Preview of matching files which will be ignored)
				currentIgnores.Add( new Pattern( this.assumedSandbox, pattern, location, dir, currentIgnore ) );
			}
			
			return currentIgnores;
		}
		
		private void patternText_TextChanged( object sender, TextChangedEventArgs e )
		{
			// Text set while the box is disabled, such as the constructor seeding it, starts no
			// timer.
			if( sender is TextBox && !( ( TextBox ) sender).IsEnabled )
			{
				return;
			}
			// if the timer is not running, just start it
			if( !( delayTimer.IsEnabled ) )
			{
				delayTimer.Start();
			}
			// the timer is already enabled so the user is still typing
			// stop then start again in the event they are not done typing.
			else
			{
				// Restarting resets the 700 ms delay, so the preview is computed only once typing
				// pauses.
				delayTimer.Stop();
				delayTimer.Start();
			}
		}
		
		private void delayTimer_Tick( object sender, EventArgs e )
		{
			this.TickRecomputeIgnores();
		}
		
		private void TickRecomputeIgnores()
		{
			// first stop the timer
			delayTimer.Stop();
			
			this.RecomputeIgnores();
		}
		
		private void AncestorComboBox_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			this.RecomputeIgnores();
		}
	}
}
