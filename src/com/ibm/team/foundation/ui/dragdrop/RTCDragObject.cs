namespace com.ibm.team.foundation.ui.dragdrop
{
    using System.Windows.Controls;

    /// <summary>
    /// Base of every drag payload here. ItemId, RepositoryURL and Description are fixed at
    /// construction, and only ProjectAreaItemId can be set later. Null arguments are stored as
    /// given.
    /// </summary>
    public abstract class RTCDragObject
    {
        public const string Key = "RTCDragDataFormat";

        private readonly string itemId;
        private readonly string repositoryURL;
        private readonly string description;

        public RTCDragObject(string itemId, string repositoryURL, string description)
        {
            this.itemId = itemId;
            this.repositoryURL = repositoryURL;
            this.description = description;
        }

        public string ItemId
        {
            get
            {
                return this.itemId;
            }
        }

        public string RepositoryURL
        {
            get
            {
                return this.repositoryURL;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
        }

        /// <summary>
        /// The Id of the project area which contains this object
        /// This is only used by WorkItem drag objects. This is set from the ClientUI to
        /// determine if a drop of this object is permissible into a Deliverable
        /// </summary>
        public string ProjectAreaItemId { get; set; }
    }
}
