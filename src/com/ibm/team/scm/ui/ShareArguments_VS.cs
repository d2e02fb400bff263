/*
 * Share arguments that also carry the Visual Studio projects involved.
 */
using System.Collections.Generic;

using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.scm.ui
{
	public class ShareArguments_VS  : ShareArguments
	{
		public IList<IVsHierarchy> Projects {get; set; }
	}
}
