/*
 * Supplies deliver dilemma parameters whose component-flow, non-default-target and
 * incoming-replace settings are all "cancel".
 */
using System.Windows;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.filesystem.client.dilemma
{
    public class DeliverDilemma
    {
        static ParmsDeliverDilemmaHandler deliverDH;

        public static ParmsDeliverDilemmaHandler DefaultInstance
        {
            get
            {
                // The object is built anew on every read, so edits to one returned instance do not
                // carry over to the next.
                deliverDH = new ParmsDeliverDilemmaHandler();
                deliverDH.flowComponents = "cancel";
                deliverDH.flowToNonDefault = "cancel";
                deliverDH.flowWithIncomingReplace = "cancel";
                return deliverDH;
            }
        }
    }
}
