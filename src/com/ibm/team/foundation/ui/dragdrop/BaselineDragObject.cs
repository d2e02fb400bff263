/*
 * Drag payload for a baseline whose description is the id, a colon and the name, so id 3 and name
 * "Sprint" give "3:Sprint". It also carries the wrapper passed in by the caller.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    using System.Windows.Controls;
    using com.ibm.team.foundation.core.wrappers;

    public class BaselineDragObject : RTCDragObject
    {
        private readonly Wrapper baselineWrapper;

        public BaselineDragObject(string itemId, string repositoryURL, string name, int id, Wrapper wrapper)
            : base(itemId, repositoryURL, string.Format("{0}:{1}", id, name))
        {
            this.baselineWrapper = wrapper;
        }

        public Wrapper BaselineWrapper
        {
            get
            {
                return this.baselineWrapper;
            }
        }
    }
}
