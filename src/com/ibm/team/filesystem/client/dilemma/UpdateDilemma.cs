/*
 * Provides an update dilemma handler that continues past items inaccessible for update and past
 * sibling shares to add. Its external tool settings come from OpenCompareEditor when the handler
 * is built, and callers reach it through Instruction.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.filesystem.client.dilemma
{
    /*
	 *  Update dilemma handler
	 */
    public class UpdateDilemma
    {
        private readonly ParmsUpdateDilemmaHandler parmsDilemmaHandler;

        public UpdateDilemma()
        {
            parmsDilemmaHandler = new ParmsUpdateDilemmaHandler();
            parmsDilemmaHandler.inaccessibleForUpdateInstruction = "continue";
            parmsDilemmaHandler.siblingSharesToAddInstruction = "continue";
            parmsDilemmaHandler.externalTool = OpenCompareEditor.getExternalAutoResolveParms();
        }

        public ParmsUpdateDilemmaHandler Instruction { get { return parmsDilemmaHandler; } }
    }
}
