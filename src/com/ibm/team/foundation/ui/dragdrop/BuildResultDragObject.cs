/*
 * Drag payload for a build result that also records the item id of its build definition, next to
 * the base fields.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    public class BuildResultDragObject : RTCDragObject
    {
        public string BuildDefinitonItemId { get; private set; }

        public BuildResultDragObject(string itemId, string definitionItemId, string repositoryURL, string description)
            : base(itemId, repositoryURL, description)
        {
            this.BuildDefinitonItemId = definitionItemId;
        }
    }
}
