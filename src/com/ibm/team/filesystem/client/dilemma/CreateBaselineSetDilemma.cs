/*
 * Supplies create-baseline-set dilemma parameters with all seven directions, the
 * hierarchy-not-in-snapshot one included, set to "cancel".
 */
using System.Windows;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.filesystem.client.dilemma
{
    public class CreateBaselineSetDilemma
    {
        static ParmsCreateBaselineSetDilemmaHandler createBaselineSetDH;

        public static ParmsCreateBaselineSetDilemmaHandler DefaultInstance
        {
            get
            {
                // A new object is made on every read and stored in the static field, replacing the
                // previous one. Callers may edit what they receive without touching instances
                // handed out before or after.
                createBaselineSetDH = new ParmsCreateBaselineSetDilemmaHandler();
                createBaselineSetDH.conflictedConfigurationsDirection = "cancel";
                createBaselineSetDH.conflictedConfigurationsInSubcomponentsDirection = "cancel";
                createBaselineSetDH.activeChangeSetsInConfigurationsDirection = "cancel";
                createBaselineSetDH.activeChangeSetsInSubcomponentsDirection = "cancel";
                createBaselineSetDH.inaccessibleConfigurationsInSubcomponentsDirection = "cancel";
                createBaselineSetDH.notFoundConfigurationsInSubcomponentsDirection = "cancel";
                createBaselineSetDH.entireHierarchyNotInSnapshotDirection = "cancel";
                return createBaselineSetDH;
            }
        }
    }
}
