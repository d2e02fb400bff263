/*
 * Drag payload for a change set that adds nothing to the base item id, repository URL and
 * description.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    using System.Windows.Controls;

    public class ChangeSetDragObject : RTCDragObject
    {
        public ChangeSetDragObject(string itemId, string repositoryURL, string description) : base(itemId, repositoryURL, description)
        {
        }
    }
}
