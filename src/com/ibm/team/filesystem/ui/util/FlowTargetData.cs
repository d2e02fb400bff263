using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// One flow target that outgoing change sets are delivered to: its repository, its project
    /// area with the deliver preconditions (process XML) read from it, and the change sets of the
    /// pending changes view that flow to it.
    /// </summary>
    public class FlowTargetData
    {
        private readonly List<PCTreeItem> changeSets = new List<PCTreeItem>();

        public string RepositoryURL { get; set; }

        public string ProjectAreaName { get; set; }

        public string ProjectAreaId { get; set; }

        /// <summary>True when the target is a stream (only streams are analysed before deliver).</summary>
        public bool IsStream { get; set; }

        /// <summary>The project area's deliver preconditions, as process configuration XML.</summary>
        public string PreCondtionXML { get; set; }

        /// <summary>True when the process configuration could not be read.</summary>
        public bool ProcessError { get; set; }

        public void AddChangeSet(PCTreeItem changeSet)
        {
            changeSets.Add(changeSet);
        }

        public List<PCTreeItem> GetChangeSets()
        {
            return changeSets;
        }
    }
}
