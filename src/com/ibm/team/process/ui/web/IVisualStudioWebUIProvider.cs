/*
 * COM-visible web client UI provider that also returns the tool window panes hosting its web
 * pages.
 */
namespace com.ibm.team.process.ui.web
{
	using System;
	using System.Runtime.InteropServices;

	using com.ibm.team.process.ui;

	using Microsoft.VisualStudio.Shell;

	[Guid("1866692A-C40D-4043-922E-BE25964DC334")]
	[ComVisible(true)]
	public interface IVisualStudioWebUIProvider : IWebClientUIProvider
	{
		ToolWindowPane[] GetWebUIToolWindows();
	}
}
