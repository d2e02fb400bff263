/*
 * Data contract that deserializes the three kinds of unresolved items the daemon reports under one
 * sandbox folder, each kind in its own array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>
    /// Unresolved local changes and conflicts under a folder of the sandbox.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class UnresolvedFolderSyncDTO : Value
    {
        /// <summary>
        /// Each of these arrays stays null if its member is absent from the reply.
        /// </summary>
        [DataMember(Name = "localChanges", Order = 1)]
        public LocalChangeSyncDTO[] LocalChanges { get; set; }

        [DataMember(Name = "conflicts", Order = 2)]
        public ConflictSyncDTO[] Conflicts { get; set; }

        [DataMember(Name = "localConflicts", Order = 3)]
        public LocalConflictSyncDTO[] LocalConflicts { get; set; }
    }
}
