/*
 * Supplies a fixed file state id without contacting the repository, marking the monitor done at
 * once because there is no work to report.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.handlers {
	public class SimpleFileStateProvider : IFileStateProvider {
		private readonly string fileStateId;
		
		public SimpleFileStateProvider(string fileStateId) {
			this.fileStateId = fileStateId;
		}
		
		public string GetFileState(ITeamRepository rep, IProgressMonitor monitor) {
			ProgressMonitorUtil.Done(monitor);
			return fileStateId;
		}
	}
}
