using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.scm.ui
{
	// this class actually holds disconnect arguments required from VS  
	public class DisconnectArguments_VS : DisconnectArguments
	{
		/// <summary>
		/// Visual Studio project hierarchies the disconnect applies to, in addition to the base
		/// arguments.
		/// </summary>
		public IList<IVsHierarchy> Projects { get; set; }
	}
}
