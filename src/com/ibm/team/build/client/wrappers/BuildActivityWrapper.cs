using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// One activity of a build: its id and parent's id, label, start and duration (milliseconds)
    /// and whether it completed; ChildActivities is filled by the activity view.
    /// </summary>
    public class BuildActivityWrapper
    {
        public BuildActivityWrapper()
        {
            ChildActivities = new List<BuildActivityWrapper>();
        }

        public string Id { get; set; }
        public string ParentId { get; set; }
        public string Label { get; set; }
        public long StartTime { get; set; }
        public long Duration { get; set; }
        public bool IsComplete { get; set; }
        public List<BuildActivityWrapper> ChildActivities { get; private set; }
    }
}
