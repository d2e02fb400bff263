/*
 * Groups, by kind, the items the daemon reports as check-in problems, each kind in its own array
 * of a resource or core contract. A kind with nothing to report may come back null rather than
 * empty, so callers test each array before reading it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.dilemma
{
    /// <summary>
    /// Problems met while checking in before an operation (e.g. files whose predecessor was deleted).
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
    public class CommitDilemmaDTO : Value
    {
        [DataMember(Name = "predecessorDeletedShareables", Order = 1)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] PredecessorDeletedShareables { get; set; }
        /// <summary>
        /// Broken links and non-interoperable links share one element type, SymlinkWarningDTO, and
        /// differ only in which array holds them.
        /// </summary>
        [DataMember(Name = "brokenLinks", Order = 2)]
        public com.ibm.team.filesystem.rest.client.resource.SymlinkWarningDTO[] BrokenLinks { get; set; }

        [DataMember(Name = "nonInteroperableLinks", Order = 3)]
        public com.ibm.team.filesystem.rest.client.resource.SymlinkWarningDTO[] NonInteroperableLinks { get; set; }

        [DataMember(Name = "encodingFailures", Order = 4)]
        public com.ibm.team.filesystem.rest.client.resource.EncodingErrorDTO[] EncodingFailures { get; set; }

        [DataMember(Name = "lineDelimiterFailures", Order = 5)]
        public com.ibm.team.filesystem.rest.client.resource.LineDelimiterErrorDTO[] LineDelimiterFailures { get; set; }
    }
}
