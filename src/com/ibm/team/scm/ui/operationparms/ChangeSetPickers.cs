/*
 * Delegate that takes DeliverData and returns an array of OutgoingFileSyncInformation.
 */
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.operationparms
{
	public delegate OutgoingFileSyncInformation[] ChangeSetsPicker( util.DeliverData deliverData );
}
