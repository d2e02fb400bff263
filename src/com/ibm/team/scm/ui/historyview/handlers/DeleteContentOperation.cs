/*
 * Sends the server request that deletes one file state's content. Run gets the filesystem REST
 * client and posts the item id, repository URL, state id and force flag, then returns true.
 * Nothing is caught here, so failures reach the caller as exceptions.
 */
namespace com.ibm.team.scm.ui.historyview.handlers
{
	using com.ibm.team.foundation.core.operations;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.core.wrappers;
	using com.ibm.team.filesystem.client;
	using com.ibm.team.filesystem.client.rest.parameters;
	using com.ibm.team.filesystem.common.wrappers;
	using com.ibm.team.repository.dtos;
	using com.ibm.team.scm.common.wrappers;
	
	internal class DeleteContentOperation : AbstractOperation
	{
		private readonly FileItemWrapper fileItem;
		private readonly string stateId;
		private readonly bool forceDelete;
		
		internal DeleteContentOperation(FileItemWrapper fileItem, string stateId, bool forceDelete)
		{
			this.fileItem = fileItem;
			this.stateId = stateId;    
			this.forceDelete = forceDelete;
		}

		public override bool Run(IProgressMonitor monitor)
		{
			try
			{
				ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.DeleteContentProgressMessage, 2);
				var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 1));
				var parms = new ParmsDeleteContent() { itemId = fileItem.FileItemId, repositoryUrl = fileItem.RepositoryURL, stateId = this.stateId, force = forceDelete };
				client.postDeleteContent(parms, new SubProgressMonitor(monitor,2));
			}
			finally
			{
				// Runs even when getting the client or posting throws, so the progress monitor is
				// closed on every path.
				monitor.Done();
			}
			return true;
		}
	}
}
