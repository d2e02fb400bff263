/*
 * Drag payload for a team area that keeps a separate display name next to the base item id, URL
 * and description.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    public class TeamAreaDragObject : RTCDragObject
    {
        public string Name { get; private set; }

        public TeamAreaDragObject(string itemId, string repositoryURL, string description, string name) : base(itemId, repositoryURL, description)
        {
            this.Name = name;
        }
    }
}
