/*
 * Provides a resume dilemma handler whose overlap, gap and port-in-progress directions all start
 * as cancel. Callers reach it, and may change it, through Instruction.
 */
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /*
	 *  Resume changes dilemma handler
	 */
    public class ResumeChangesDilemma
    {
        private readonly ParmsResumeDilemmaHandler parmsDilemmaHandler;

        public ResumeChangesDilemma()
        {
            parmsDilemmaHandler = new ParmsResumeDilemmaHandler();
            parmsDilemmaHandler.activeChangeSetsOverlapDirection = "cancel";
            parmsDilemmaHandler.gapDirection = "cancel";
            parmsDilemmaHandler.portInProgressDirection = "cancel";
        }

        public ParmsResumeDilemmaHandler Instruction { get { return parmsDilemmaHandler; } }
    }
}
