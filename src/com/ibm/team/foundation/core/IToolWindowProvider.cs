/*
 * Defines a COM-visible contract through which a caller obtains a shell tool window pane.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.Runtime.InteropServices;
using EnvDTE80;

namespace com.ibm.team.foundation.core
{
	[Guid("035CE373-B4A7-4f12-808F-727095D457AE")]
	[ComVisible(true)]
	public interface IToolWindowProvider
	{
		ToolWindowPane GetToolWindow();
	}
}
