/*
 * Supplies create-baseline dilemma parameters with every conflict, active-change-set, inaccessible
 * and not-found direction set to "cancel".
 */
using System.Windows;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.filesystem.client.dilemma
{
    public class CreateBaselineDilemma
    {
        static ParmsCreateBaselineDilemmaHandler createBaselineDH;

        public static ParmsCreateBaselineDilemmaHandler DefaultInstance
        {
            get
            {
                // Each read builds a new object and overwrites the static field. Changes to one
                // returned instance therefore never reach later reads, and the field only holds
                // the latest instance.
                createBaselineDH = new ParmsCreateBaselineDilemmaHandler();
                createBaselineDH.conflictedConfigurationsDirection = "cancel";
                createBaselineDH.conflictedConfigurationsInSubcomponentsDirection = "cancel";
                createBaselineDH.activeChangeSetsInSubcomponentsDirection = "cancel";
                createBaselineDH.inaccessibleConfigurationsInSubcomponentsDirection = "cancel";
                createBaselineDH.notFoundConfigurationsInSubcomponentsDirection = "cancel";
                return createBaselineDH;
            }
        }
    }
}
