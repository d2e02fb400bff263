/*
 * Delegate that receives unresolved file sync entries and returns a MessageBoxResult.
 */
using com.ibm.team.filesystem.client;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.scm.ui.dilemmas
{
	public delegate MessageBoxResult AskOnUnresolvedChanges( IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos );
}
