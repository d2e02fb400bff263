/*
 * Signature for handlers of a browser navigation error event.
 */
namespace com.ibm.team.process.ui.web  
{
	public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);
}
