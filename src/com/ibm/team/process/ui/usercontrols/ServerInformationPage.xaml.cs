namespace com.ibm.team.process.ui.usercontrols
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using com.ibm.team.foundation.core.utils;
	using com.ibm.team.process.ui.resources;
    using com.ibm.team.RTC.NET.diagnostic;

	/// <summary>
	/// This page that lists version, server info, build id and the link to more information.
	/// </summary>
	public partial class ServerInformationPage : UserControl
	{
        /// <summary>
        /// Address of the purchase page opened by the link.
        /// </summary>
        private String moreInformationUrl = "https://vendor.example/pub/rtc-buy.htm";
		public ServerInformationPage()
		{
			this.InitializeComponent();
			CreateMoreInformationLink();
		}
		
		/// <summary>
		/// Creates a hyperlink that handles the click event to open the more information page.
		/// </summary>
		private void CreateMoreInformationLink()
		{
			String linkText = ProcessUIResources.MORE_SERVER_INFOMRATION_LINK;
			// The trailing newline is part of the link text run, so it sits inside the hyperlink.
			linkText += "\n";
			Run run = new Run(linkText);
			Hyperlink link = new Hyperlink(run);
			link.Name = "MoreServerInformation";
			link.Click += this.MoreServerInformation;
			// Text is cleared first so the hyperlink inline is the block's only content.
			this._TextBlock_MoreInformation.Text = string.Empty;
			this._TextBlock_MoreInformation.Inlines.Add(link);
		}

		/// <summary>
		/// Redirects the user to the default browser to display the buy page.
		/// </summary>
		private void MoreServerInformation(object sender, RoutedEventArgs e)
		{
            BrowserUtil.OpenInDefaultBrowser(moreInformationUrl);
		}
	}
}
