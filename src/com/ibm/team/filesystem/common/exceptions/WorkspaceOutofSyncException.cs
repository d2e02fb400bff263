/*
 * A repository exception that carries a message plus its own copy of a list of component
 * identifiers.
 */
using System.Collections.Generic;
using com.ibm.team.repository;

namespace com.ibm.team.filesystem.common.exceptions 
{
    public class WorkspaceOutofSyncException : TeamRepositoryException 
    {
        public List<string> OutOfSyncComponents { get; private set; }
        public WorkspaceOutofSyncException(string message, List<string> outOfSyncComps)
            : base(message) 
        {
            // Entries are copied, so later changes to the caller's list do not reach this one; a
            // null list throws in the loop.
            this.OutOfSyncComponents = new List<string>();
            foreach (string s in outOfSyncComps)
            {
                this.OutOfSyncComponents.Add(s);
            }
        }
    }
}
