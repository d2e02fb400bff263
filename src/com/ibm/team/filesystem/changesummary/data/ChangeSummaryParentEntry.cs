/*
 * Groups change summary item entries under one parent, identified by an item id and a path that is
 * kept ending in a slash.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.changesummary.resources;

namespace com.ibm.team.filesystem.changesummary.data {
    public class ChangeSummaryParentEntry {

        private string m_path;

        private static readonly string UNRESOLVED_ENTRY_TEXT = ChangeSummaryViewResources.UnresolvedEntry;

        public string Path {
            get {
                return m_path;
            }
            // Appends a slash unless the value is null or already ends in one, so "src" becomes
            // "src/"; the unresolved-entry default goes through this too.
            private set {
                m_path = value;
                if (m_path != null && !m_path.EndsWith("/")) {
                    m_path += "/";
                }
            }
        }

        public string ItemId { get; private set; }

        public List<ChangeSummaryItemEntry> Children { get; private set; }

        public ChangeSummaryParentEntry(string itemId, string path) {
            Children = new List<ChangeSummaryItemEntry>();
            ItemId = string.Empty;
            Path = UNRESOLVED_ENTRY_TEXT;
            // A path is kept only when the item id is non-empty; with an empty id, ItemId stays
            // empty and Path stays the unresolved text even if a path was passed.
            if (!string.IsNullOrEmpty(itemId)) {
                ItemId = itemId;
                if (!string.IsNullOrEmpty(path)) {
                    Path = path;
                }
            }
        }

        public void AddChild(ChangeSummaryItemEntry childItem) {
            // Skips a child that is already in the list, so adding the same entry twice leaves one
            // copy.
            if (!Children.Contains(childItem)) {
                Children.Add(childItem);
            }
        }
    }
}
