/*
 * Holds the complete-current-port dilemma parameters with unresolved changes set to "cancel", and
 * hands that same object out through Instruction so callers change it in place.
 */
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    public class CompleteCurrentPortDilemma
    {
        private readonly ParmsCompleteCurrentPortDilemmaHandler parmsDilemmaHandler;

        public CompleteCurrentPortDilemma()
        {
            parmsDilemmaHandler = new ParmsCompleteCurrentPortDilemmaHandler();
            parmsDilemmaHandler.unresolvedChangesInstruction = "cancel";
        }

        public ParmsCompleteCurrentPortDilemmaHandler Instruction
        {
            get { return parmsDilemmaHandler; }
        }
    }
}
