using com.ibm.team.filesystem.changeset.resources;

namespace com.ibm.team.filesystem.changeset.ui
{
    public class PathItemsInfo
    {
        private bool isBaseline;
        private static readonly string WorkspaceOrStream = ChangeSetExplorerResources.WorkspaceOrStream;

        /// <summary>
        /// Gets whether the given ComboBoxInfo item is a special item.
        /// </summary>
        public bool IsSpecial { get; private set; }

        /// <summary>
        /// Gets the ItemId
        /// </summary>
        public string ItemId { get; private set; }

        /// <summary>
        /// Gets the given change set name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the item Id type of baseline or workspace
        /// </summary>
        public string ItemIdType
        {
            get
            {
                // The returned text is the type string handed back to the caller by
                // GetSelectedItemType.
                return isBaseline ? "baseline" : "workspace";
            }
        }

        /// <summary>
        /// Creates a PathItemsInfo instance with given change set name. While at the same
        /// time, it also contains the change set Id.
        /// </summary>
        /// <param name="name">Change set name</param>
        /// <param name="id">Change set Id</param>
        public PathItemsInfo(string name, string id, bool isBaseline)
        {
            this.IsSpecial = false;
            this.Name = name;
            this.ItemId = id;
            this.isBaseline = isBaseline;
        }

        /// <summary>
        /// Builds the placeholder entry that opens the workspace or stream picker. Its id is empty,
        /// it is never a baseline, and IsSpecial marks it as not a real choice.
        /// </summary>
        public static PathItemsInfo GetWorksapceOrStreamItem()
        {
            return new PathItemsInfo(WorkspaceOrStream, string.Empty,false)
                    { IsSpecial = true };
        }

        /// <summary>
        /// Gets whether it is for changing the from or to
        /// </summary>
        public bool IsWorksapceOrStreamItem
        {
            get
            {
                // Both checks are needed because only the placeholder is created with IsSpecial
                // set and the shared WorkspaceOrStream name.
                return this.IsSpecial && this.Name.Equals(WorkspaceOrStream);
            }
        }

        /// <summary>
        /// Gets the corresponding string value of this PathItemsInfo instance.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Determines whether the specified change set is equal to the current change set.
        /// </summary>
        /// <param name="obj">the specified change set name</param>
        public override bool Equals(object obj)
        {
            PathItemsInfo other = obj as PathItemsInfo;
            if (other != null)
            {
                // Equality uses Name and ItemId only, so the combo's Contains treats a repeat pick
                // of the same workspace as already listed even though it is a new instance.
                return this.Name.Equals(other.Name) && this.ItemId.Equals(other.ItemId);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular change set.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash stays reference-based and does not follow the Name and ItemId equality, so
            // these items should not be used as keys in hashed collections.
            return base.GetHashCode();
        }
    }
}
