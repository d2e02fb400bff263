/*
 * Holds a change set together with its creator, the contributor who added it, and when.
 */
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.client
{
    public class ScmChangeSetWithDetails
    {
        public ScmChangeSet ScmChangeSet { get; set; }
        public ScmContributor Creator { get; set; }
        public ScmContributor AddedBy { get; set; }
        /// <summary>
        /// Kept as a string; nothing here parses or checks its format.
        /// </summary>
        public string DateAdded { get; set; }
    }
}
