/*
 * Drag payload for a work item that adds the numeric work item id to the base fields. The id is
 * set once in the constructor and exposed read-only.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    using System.Windows.Controls;

    public class WorkItemDragObject : RTCDragObject
    {
        public int Id {
            get {
                return id;
            }
        }

        private int id;
        public WorkItemDragObject(string itemId, string repositoryURL, string description, int workitemId)
            : base(itemId, repositoryURL, description)
        {
            id = workitemId;
        }
    }
}
