/*
 * Holds the change log options as plain properties, filled from the shared ChangeLogPreferences
 * instance when constructed. The dialog edits the properties freely; nothing reaches the
 * preferences until Save copies every property back. getSavedReRootDepth reads the preferences
 * directly, so it reports the saved depth even after ReRootDepth has been changed here.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.changeset.persistence;

namespace com.ibm.team.filesystem.changeset.ui.menu.ChangeLog
{
    /// <summary>
    /// The change log options the user picks in the save-change-log dialog. They start as the
    /// choices last saved in the change log preferences and are written back by Save().
    /// </summary>
    public class ChangeLogParms
    {
        /// <summary>
        /// Chooses which flow direction's targets the change log shows; it is stored in and read
        /// from the preferences through ShowTargets.
        /// </summary>
        public enum FlowDirection
        {
            Incoming,
            Outgoing,
            Both
        }

        /// <summary>
        /// Each option is copied one by one from the preferences, so a new option needs a line here
        /// and a matching line in Save, or it will not persist.
        /// </summary>
        public ChangeLogParms()
        {
            ChangeLogPreferences prefs = ChangeLogPreferences.Instance;
            SaveToClipboard = prefs.SaveToClipboard;
            SaveToFile = prefs.SaveToFile;
            AreaLocation = prefs.AreaLocation;
            // A fresh list is always created, so SavedAreaLocations is never null after
            // construction even when nothing was stored.
            SavedAreaLocations = new List<string>();
            List<string> saved = prefs.SavedAreaLocations;
            if (saved != null)
            {
                foreach (string location in saved)
                {
                    // Empty or null entries are dropped; a stored ["a", "", null, "b"] becomes
                    // ["a", "b"].
                    if (!string.IsNullOrEmpty(location))
                    {
                        SavedAreaLocations.Add(location);
                    }
                }
            }
            IncludeComponents = prefs.IncludeComponents;
            IncludeBaselines = prefs.IncludeBaselines;
            IncludeBaselinesCreator = prefs.IncludeBaselinesCreator;
            IncludeBaselinesCreationDate = prefs.IncludeBaselinesCreationDate;
            IncludeChangeSets = prefs.IncludeChangeSets;
            IncludeChangeSetsCreator = prefs.IncludeChangeSetsCreator;
            IncludeChangeSetsCreationDate = prefs.IncludeChangeSetsCreationDate;
            ShowChildWorkItems = prefs.ShowChildWorkItems;
            IncludeWorkItems = prefs.IncludeWorkItems;
            IncludeFSChanges = prefs.IncludeFSChanges;
            IncludeVersionIds = prefs.IncludeVersionIDs;
            IncludeItemIds = prefs.IncludeItemIDs;
            HideEmptyDirections = prefs.HideEmptyDirections;
            HideUnchangedComps = prefs.HideUnchangedComps;
            OutputInCSV = prefs.OutputInCSV;
            ContributorName = prefs.ContributorName;
            Date = prefs.Date;
            ReRootDepth = prefs.ReRootDepth;
            ShowTargets = prefs.ShowTargets;
        }

        /// <summary>
        /// None of these setters validate or persist; values live only in this object until Save.
        /// </summary>
        public bool SaveToClipboard { get; set; }
        public bool SaveToFile { get; set; }
        public string AreaLocation { get; set; }
        public List<string> SavedAreaLocations { get; set; }
        public bool IncludeComponents { get; set; }
        public bool IncludeBaselines { get; set; }
        public bool IncludeBaselinesCreator { get; set; }
        public bool IncludeBaselinesCreationDate { get; set; }
        public bool IncludeChangeSets { get; set; }
        public bool IncludeChangeSetsCreator { get; set; }
        public bool IncludeChangeSetsCreationDate { get; set; }
        public bool ShowChildWorkItems { get; set; }
        public bool IncludeWorkItems { get; set; }
        public bool IncludeFSChanges { get; set; }
        public bool IncludeVersionIds { get; set; }
        public bool IncludeItemIds { get; set; }
        public bool HideEmptyDirections { get; set; }
        public bool HideUnchangedComps { get; set; }
        public bool OutputInCSV { get; set; }
        public string ContributorName { get; set; }
        public string Date { get; set; }
        /// <summary>
        /// The depth type comes from the persistence namespace and is written back to the
        /// preferences as is.
        /// </summary>
        public Depth ReRootDepth { get; set; }
        public FlowDirection ShowTargets { get; set; }

        /// <summary>
        /// The depth last saved, as the index of the "group work items under" choice.
        /// </summary>
        public int getSavedReRootDepth()
        {
            // Reads the preferences, not the ReRootDepth property, so unsaved edits here are not
            // reflected; the enum is cast to its underlying integer.
            return (int)ChangeLogPreferences.Instance.ReRootDepth;
        }

        /// <summary>
        /// Writes the options back to the change log preferences; an unset location is stored as
        /// the preferences' "no path" marker.
        /// </summary>
        public void Save()
        {
            // Every option is written, including ones the user did not touch, so the preferences
            // end up matching this object completely.
            ChangeLogPreferences prefs = ChangeLogPreferences.Instance;
            prefs.SaveToClipboard = SaveToClipboard;
            prefs.SaveToFile = SaveToFile;
            prefs.AreaLocation = AreaLocation ?? "null";
            // A null list is stored as an empty list, so the constructor later starts from no
            // saved locations rather than failing.
            prefs.SavedAreaLocations = SavedAreaLocations ?? new List<string>();
            prefs.IncludeComponents = IncludeComponents;
            prefs.IncludeBaselines = IncludeBaselines;
            prefs.IncludeBaselinesCreator = IncludeBaselinesCreator;
            prefs.IncludeBaselinesCreationDate = IncludeBaselinesCreationDate;
            prefs.IncludeChangeSets = IncludeChangeSets;
            prefs.IncludeChangeSetsCreator = IncludeChangeSetsCreator;
            prefs.IncludeChangeSetsCreationDate = IncludeChangeSetsCreationDate;
            prefs.ShowChildWorkItems = ShowChildWorkItems;
            prefs.IncludeWorkItems = IncludeWorkItems;
            prefs.IncludeFSChanges = IncludeFSChanges;
            prefs.IncludeVersionIDs = IncludeVersionIds;
            prefs.IncludeItemIDs = IncludeItemIds;
            prefs.HideEmptyDirections = HideEmptyDirections;
            prefs.HideUnchangedComps = HideUnchangedComps;
            prefs.OutputInCSV = OutputInCSV;
            prefs.ContributorName = ContributorName;
            prefs.Date = Date;
            prefs.ReRootDepth = ReRootDepth;
            // ShowTargets is written last; the order of these assignments carries no meaning,
            // since each sets an independent preference.
            prefs.ShowTargets = ShowTargets;
        }
    }
}
