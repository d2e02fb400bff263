/*
 * Shows the file browser's starting page and fills its browserViewMessage text block with the
 * localized initial message as soon as the XAML has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.scm.ui.filebrowser.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.filebrowser.view
{
	/// <summary>
	/// Interaction logic for FileBrowserInitialPage.xaml
	/// </summary>
	public partial class FileBrowserInitialPage : UserControl
	{
        public FileBrowserInitialPage(RepositoryBrowserView input)
		{
			this.InitializeComponent();
			SetMessage();
		}

        public void SetMessage()
		{
			// Clearing first keeps repeated calls from stacking copies of the message.
			browserViewMessage.Inlines.Clear();
            Run run = new Run(RepositoryBrowserResources.FILE_BROWSER_INITIAL_MESSAGE);
			browserViewMessage.Inlines.Add(run);
		}
	}
}
