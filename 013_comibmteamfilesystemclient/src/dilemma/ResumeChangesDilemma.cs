using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.repository.transport.client;
using com.ibm.team.repository.transport.client.integration;
using com.ibm.team.repository.transport.client.integration.servicepublisher;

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
            // All three resume problems (overlapping active change sets, gaps and ports in
            // progress) cancel the operation by default.
            parmsDilemmaHandler = new ParmsResumeDilemmaHandler();
            parmsDilemmaHandler.activeChangeSetsOverlapDirection = "cancel";
            parmsDilemmaHandler.gapDirection = "cancel";
            parmsDilemmaHandler.portInProgressDirection = "cancel";
        }

        public ParmsResumeDilemmaHandler Instruction { get { return parmsDilemmaHandler; } }
    }
}
