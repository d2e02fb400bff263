using System;

using com.ibm.team.scm.ui;

using System.Collections.Generic;

using com.ibm.team.filesystem.client;


namespace com.ibm.team.scm.ui
{
	public class ShareArguments
	{
		/// <summary>
		/// New share children are checked in unless the caller turns this off; the other flags
		/// default to false.
		/// </summary>
		public ShareArguments()
		{
			this.CheckInNewShareChildren = true; // We'll default to true and have the caller just have to override if not
		}
			
		public String Sandbox{ get; set; }
		public ShareWizardOutput Output{ get; set; }
		public Boolean ShareSolution{ get; set; }
		public Boolean ReviewIgnores{ get; set; }
		public IList< String > ShareRoots{ get; set; }
		public Boolean CheckInNewShareChildren{ get; set; }
	}
}
