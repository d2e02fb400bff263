/*
 * Holds one component row of the change summary: its identity, a display label and the parent
 * entries beneath it. Both constructors turn null or empty name and id strings into empty strings
 * before anything reads them, so Name, ItemId and WorkspaceId are never null afterwards. The label
 * is built once at construction from Name and the inaccessible count, and SetDisplayText can later
 * replace it. Children are added only through AddChild, which skips duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.changesummary.resources;

namespace com.ibm.team.filesystem.changesummary.data
{
    public class ChangeSummaryComponentEntry
    {
        public enum ChangeType
        {
            Addition,
            Removal
        }

        public string Name { get; private set; }
        public string DisplayText { get; private set; }
        public string ItemId { get; private set; }
        public string WorkspaceId { get; private set; }
        public List<ChangeSummaryParentEntry> Children { get; private set; }
        public bool IsInaccessible { get; private set; }

        public bool IsSubComponentChange { get; private set; }


        /// <summary>
        /// Assigned only when IsSubComponentChange is true. Otherwise it keeps the enum's default
        /// value, which is Addition because that is the first member.
        /// </summary>
        public ChangeType SubcomponentChangeType { get; private set; }

        public bool IsMissingFromWorkspaceOrStream { get; set; }

        public bool SkipContextSpecificMenuActions { get; set; }

        /// <summary>
        /// Used only when the initial DisplayText is built, where any value above zero adds the
        /// formatted inaccessible suffix.
        /// </summary>
        private readonly long inaccessibleCount;

        public ChangeSummaryComponentEntry(string name, string itemId, string workspaceId, long inaccessibleCount)
        {
            Name = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                Name = name;
            }

            ItemId = string.Empty;
            if (!string.IsNullOrEmpty(itemId))
            {
                ItemId = itemId;
            }

            WorkspaceId = string.Empty;
            if (!string.IsNullOrEmpty(workspaceId))
            {
                WorkspaceId = workspaceId;
            }

            this.inaccessibleCount = inaccessibleCount;

            SetDisplayTextOnInaccessibleChildrens();

            Children = new List<ChangeSummaryParentEntry>();
        }

        public ChangeSummaryComponentEntry(string name, string itemId, string workspaceId, long inaccessibleCount,
                bool isInaccessible, bool isSubComponentChange, ChangeType subcomponentChangeType, 
                bool isMissingFromWorkspaceOrStream, bool skipContextSpecificMenuActions)
            : this(name, itemId, workspaceId, inaccessibleCount)
        {
            IsInaccessible = isInaccessible;
            IsSubComponentChange = isSubComponentChange;
            if (isSubComponentChange)
            {
                SubcomponentChangeType = subcomponentChangeType;
            }
            IsMissingFromWorkspaceOrStream = isMissingFromWorkspaceOrStream;
            SkipContextSpecificMenuActions = skipContextSpecificMenuActions;
        }

        /// <summary>
        /// Add's change summary parent entry
        /// </summary>
        /// <param name="child"></param>
        public void AddChild(ChangeSummaryParentEntry child)
        {
            // Duplicates are found with List.Contains, which uses the entry type's Equals, so
            // adding the same child twice leaves a single copy.
            if (!Children.Contains(child))
            {
                Children.Add(child);
            }
        }

        private void SetDisplayTextOnInaccessibleChildrens()
        {
            // Example: Name "Core" with a count of 3 gives "Core " followed by the resource text
            // formatted with 3. A count of 0 or less gives just "Core".
            DisplayText = inaccessibleCount > 0 ?
                Name + " " + String.Format(ChangeSummaryViewResources.InaccessibleChange, inaccessibleCount) :
                Name;
        }

        ///<summary>
        /// <para>Sets the display text based on whether the name of the item is {@code null}</para>
        /// <para>Format of the display name is "item_name displayText"</para>
        /// <para>Examples</para>
        /// <para>Component Name - []</para>
        /// <para>Component Name - [changes hidden as the destination is not an ancestor]</para>
        /// <para>displayText - [] </para>
        /// <para>displayText - [changes hidden as the destination is not an ancestor]</para>
        ///</summary>
        /// <param name="displayText">text that is appended to the name</param>
        public void SetDisplayText(string displayText)
        {
            // The argument replaces the whole label, so the inaccessible-count suffix set at
            // construction is lost, and a null or empty argument resets the label to Name alone.
            // Because Name is never null here, an empty Name yields the argument with no leading
            // space.
            if (displayText != null && displayText.Length > 0)
            {
                if (Name != null && Name.Length > 0)
                {
                    DisplayText = Name + " " + displayText;
                }
                else
                {
                    DisplayText = displayText;
                }
            }
            else
            {
                DisplayText = Name;
            }
        }
    }
}
