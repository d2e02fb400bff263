/*
 * Drag payload for a work item query that adds nothing to the base item id, repository URL and
 * description.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    using System.Windows.Controls;
    
    public class WorkItemQueryDragObject : RTCDragObject
    {
        public WorkItemQueryDragObject(string itemId, string repositoryURL, string description) : base(itemId, repositoryURL, description)
        {
        }
    }
}
