using System;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// This class serves as a central event hub for detecting 
	/// when the current user gets access to read CCM records
	/// </summary>
	public class ReadAccessEventsMediator
	{
		private static ReadAccessEventsMediator instance = null;
		private static object lockInstance = new object();

		private ReadAccessEventsMediator() {	}

		public static ReadAccessEventsMediator DefaultInstance
		{
			get 
			{
				// Both the check and the creation are inside the lock, so only one instance is
				// ever created.
				lock(lockInstance)
				{
					if (instance == null)
					{
						instance = new ReadAccessEventsMediator();
					}
				}
				return instance;
			}
		}

		public event EventHandler OnReadAccessPermissionChanged;
		
		public void RaiseReadAccessPermissionChangedEvent(object sender, EventArgs e)
		{
			// Invokes with the caller's sender and arguments; with no subscribers nothing happens.
			if (OnReadAccessPermissionChanged != null)
			{
				OnReadAccessPermissionChanged(sender, e);
			}
		}
	}
}
