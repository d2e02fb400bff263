/*
 * Data contract that deserializes the daemon's reply listing the shareables matched for one
 * requested versionable.
 */
using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.share
{
    /// <summary>Daemon reply: the shareables found for one requested versionable.</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.share")]
    public class FindShareableDTO : Value
    {
        /// <summary>
        /// Left null when the reply omits this member.
        /// </summary>
        [DataMember(Name = "shareables", Order = 1)]
        public ShareableDTO[] Shareables { get; set; }
    }
}
