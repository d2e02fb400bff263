/*
 * Provides the page RepositoryBrowserView shows for IN_PROGRESS_PAGE; constructing it only loads
 * its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.filebrowser.view
{
	/// <summary>
	/// Interaction logic for FileBrowserInProgressPage.xaml
	/// </summary>
	public partial class FileBrowserInProgressPage : UserControl
	{
        public FileBrowserInProgressPage(RepositoryBrowserView input)
		{
			this.InitializeComponent();		
		}
	}
}
