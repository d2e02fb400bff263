/*
 * Drag payload for a project area that carries only the base item id, repository URL and
 * description.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    public class ProjectAreaDragObject : RTCDragObject
    {
        public ProjectAreaDragObject(string itemId, string repositoryURL, string description) : base(itemId, repositoryURL, description)
        {
        }
    }
}
