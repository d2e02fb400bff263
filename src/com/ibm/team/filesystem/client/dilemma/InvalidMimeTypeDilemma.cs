/*
 * Holds invalid-MIME-type dilemma parameters whose general instruction starts as "cancel".
 */
using System.Windows;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.client.dilemma
{
    public class InvalidMimeTypeDilemma
    {
        private ParmsInvalidMimeTypeDilemmaHandler invalidMimeDilemma;

        public InvalidMimeTypeDilemma()
        {
            this.invalidMimeDilemma = new ParmsInvalidMimeTypeDilemmaHandler();
            this.invalidMimeDilemma.generalInstruction = "cancel";
        }

        public ParmsInvalidMimeTypeDilemmaHandler Instruction
        {
            get { return invalidMimeDilemma; }
        }

        /// <summary>
        /// Reads and writes the general instruction on the same object that Instruction returns, so
        /// a value set here is what callers of Instruction see.
        /// </summary>
        public string InvalidMimeDilemmaGeneralInstruction
        {
            get { return invalidMimeDilemma.generalInstruction; }
            set { invalidMimeDilemma.generalInstruction = value; }
        }
    }
}
