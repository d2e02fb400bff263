/*
 * Drag payload for a workspace or stream, with a flag set at construction that tells which one:
 * true means a stream.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    public class WorkspaceStreamDragObject : RTCDragObject
    {
        public WorkspaceStreamDragObject(string itemId, string repositoryURL, string description, bool isStream)
            : base(itemId, repositoryURL, description)
        {
            this.IsStream = isStream;
        }

        public bool IsStream { get; private set; }
    }

}
