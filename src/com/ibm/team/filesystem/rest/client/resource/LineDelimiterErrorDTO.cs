/*
 * One entry of CommitDilemmaDTO.LineDelimiterFailures: the share, the file's PathDTO and a reason
 * string from the daemon. The reason is free text kept as sent, not a code this contract
 * interprets.
 */
using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply: a file whose line delimiters are inconsistent on check-in.</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class LineDelimiterErrorDTO : Value
    {
        [DataMember(Name = "share", Order = 1)]
        public ShareDTO Share { get; set; }

        [DataMember(Name = "fileName", Order = 2)]
        public PathDTO FileName { get; set; }

        [DataMember(Name = "reason", Order = 3)]
        public string Reason { get; set; }
    }
}
