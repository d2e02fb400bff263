/*
 * Per-file results of a load, a cancel flag and a list of shareables. The flag and the arrays are
 * read independently, so a cancelled reply can still carry entries in either array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class LoadFileOperationResultDTO : Value
    {
        [DataMember(Name = "fileResults", Order = 1)]
        public LoadFileResultDTO[] FileResults { get; set; }

        [DataMember(Name = "cancelled", Order = 2)]
        public bool Cancelled { get; set; }

        [DataMember(Name = "localChangeLocations", Order = 3)]
        public ShareableDTO[] LocalChangeLocations { get; set; }
    }
}
