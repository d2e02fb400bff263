/*
 * Provides a sandbox update dilemma handler. It has backup enabled and continues when content has
 * been deleted. The two settings live in separate sub-handlers, each built here and attached to
 * the main handler, which callers reach through Instruction.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.filesystem.client.dilemma
{
    /*
	 *  Update Sandbox dilemma handler
	 */
    public class UpdateSandboxDilemma
    {
        private readonly ParmsSandboxUpdateDilemmaHandler parmsDilemmaHandler;

        public UpdateSandboxDilemma()
        {
            parmsDilemmaHandler = new ParmsSandboxUpdateDilemmaHandler();
            var backupPrefs = new ParmsBackupDilemmaHandler() { backupEnabled = true };
            parmsDilemmaHandler.backupDilemmaHandler = backupPrefs;
            var deletedContentPrefs = new ParmsDeletedContentDilemmaHandler();
            deletedContentPrefs.deletedContentDirection = "continue";
            parmsDilemmaHandler.deletedContentDilemmaHandler = deletedContentPrefs;
        }

        public ParmsSandboxUpdateDilemmaHandler Instruction { get { return parmsDilemmaHandler; } }
    }
}
