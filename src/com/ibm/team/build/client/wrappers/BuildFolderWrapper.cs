using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// A folder of build definitions: item id, id (its name), the project area and process area
    /// it belongs to.
    /// </summary>
    public class BuildFolderWrapper : Wrapper
    {
        public BuildFolderWrapper(string repositoryURL, string id, string itemId, string owningProjectArea)
        {
            this.repositoryURL = repositoryURL;
            Id = id;
            ItemId = itemId;
            OwningProjectArea = owningProjectArea;
        }

        private readonly string repositoryURL;

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }
        public string ItemId { get; set; }
        public string Id { get; set; }
        public string OwningProcessArea { get; set; }
        public string OwningProjectArea { get; set; }

        // A folder is the same folder by its item id, whichever fetch made the wrapper.
        public override bool Equals(object obj)
        {
            BuildFolderWrapper other = obj as BuildFolderWrapper;
            return other != null && string.Equals(ItemId, other.ItemId);
        }

        public override int GetHashCode()
        {
            return ItemId == null ? 0 : ItemId.GetHashCode();
        }
    }
}
