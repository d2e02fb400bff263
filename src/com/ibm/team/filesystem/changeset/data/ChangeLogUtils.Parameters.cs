/*
 * Builds the change log request from the user's choices. SetChangeLogParms copies each option from
 * ChangeLogParms into a new ParmsChangeLogCE and gives the result back to the caller. Options that
 * only make sense under another option, such as a baseline's creator under baselines, are forced
 * off when that option is off. Reroot depth and flow direction are turned from enum values into
 * the fixed strings the request carries.
 */
namespace com.ibm.team.filesystem.changeset.data
{
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;

    /// <summary>
    /// The part of the change log helpers that needs no daemon: the user's options turned into
    /// the change log request.
    /// </summary>
    public static partial class ChangeLogUtils
    {
        /// <summary>
        /// Convert the user input to a readable format for the server
        /// </summary>
        /// <param name="inputUUID">Input Item Id</param>
        /// <param name="userSelection">Chenged log parms to specify accepted input from user</param>
        public static ParmsChangeLogCE SetChangeLogParms(string inputUUID, ChangeLogParms userSelection)
        {
            ParmsChangeLogCE parms = new ParmsChangeLogCE();
            parms.inputID = inputUUID;
            parms.includeComponents = userSelection.IncludeComponents;

            parms.includeBaselines = userSelection.IncludeBaselines;
            // Creator and creation date are kept only while baselines are included. For example,
            // IncludeBaselines false with IncludeBaselinesCreator true gives showBaselineCreator
            // false.
            parms.showBaselineCreator = parms.includeBaselines ? userSelection.IncludeBaselinesCreator : false;
            parms.showBaselineCreationDate = parms.includeBaselines ? userSelection.IncludeBaselinesCreationDate : false;

            parms.includeChangeSets = userSelection.IncludeChangeSets;
            // Change sets follow the same rule as baselines: their creator and date only count
            // when change sets are included.
            parms.showChangeSetCreator = parms.includeChangeSets ? userSelection.IncludeChangeSetsCreator : false;
            parms.showChangeSetCreationDate = parms.includeChangeSets ? userSelection.IncludeChangeSetsCreationDate : false;

            // One option, ShowChildWorkItems, turns on both the work items and the OSLC links
            // shown under change sets.
            parms.showChangeSetWorkItems = userSelection.ShowChildWorkItems;
            parms.showChangeSetOslcLinks = userSelection.ShowChildWorkItems;

            // In the same way, IncludeWorkItems includes work items and OSLC links together.
            parms.includeWorkItems = userSelection.IncludeWorkItems;
            parms.includeOslcLinks = userSelection.IncludeWorkItems;

            // IncludeFSChanges alone decides versionables, version identifiers and paths. Version
            // IDs are shown whenever versionables are, and full IDs only if the user also chose
            // IncludeVersionIds.
            parms.showVersionables = userSelection.IncludeFSChanges;
            parms.includeVersionIdentifiers = userSelection.IncludeFSChanges;
            parms.showVersionIDs = parms.showVersionables ? true : false;
            parms.showFullVersionIDs = parms.showVersionables ? userSelection.IncludeVersionIds : false;

            parms.includePaths = userSelection.IncludeFSChanges;
            parms.showFullVersionIDs = parms.includePaths ? userSelection.IncludeVersionIds : false;

            parms.pruneEmptyDirections = userSelection.HideEmptyDirections;
            parms.pruneUnchangedComponents = userSelection.HideUnchangedComps;
            parms.outputInCSV = userSelection.OutputInCSV;

            // Disabled sends no reroot depth (null). Each other depth maps to its own entry
            // identifier, from the root down to baselines.
            switch (userSelection.ReRootDepth)
            {
                case Depth.Disabled:
                    parms.workitemRerootDepth = null;
                    break;
                case Depth.Root:
                    parms.workitemRerootDepth = "clentry_root";
                    break;
                case Depth.FlowDirections:
                    parms.workitemRerootDepth = "clentry_direction";
                    break;
                case Depth.Components:
                    parms.workitemRerootDepth = "clentry_component";
                    break;
                case Depth.Baselines:
                    parms.workitemRerootDepth = "clentry_baseline";
                    break;
            }

            parms.contribFormat = userSelection.ContributorName;
            parms.dateFormat = userSelection.Date;

            // Only Both shows direction nodes and sets includeDirection. A single direction hides
            // the direction nodes. A value outside these three cases leaves the direction fields
            // as the new object holds them.
            switch (userSelection.ShowTargets)
            {
                case ChangeLogParms.FlowDirection.Incoming:
                    parms.flowDirection = "incoming";
                    parms.showDirectionNodes = false;
                    break;
                case ChangeLogParms.FlowDirection.Outgoing:
                    parms.flowDirection = "outgoing";
                    parms.showDirectionNodes = false;
                    break;
                case ChangeLogParms.FlowDirection.Both:
                    parms.flowDirection = "incoming_outgoing";
                    parms.showDirectionNodes = true;
                    parms.includeDirection = true;
                    break;
            }
            parms.showItemIDs = userSelection.IncludeItemIds;
            return parms;
        }
    }
}
