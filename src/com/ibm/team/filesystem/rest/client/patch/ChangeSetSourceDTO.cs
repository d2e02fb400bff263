/*
 * Three strings naming a source, its type and a description. SourceType stays the daemon's raw
 * text, so any comparison against known types is left to whoever reads this contract.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.patch
{
    /// <summary>
    /// Where a change set being ported comes from.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
    public class ChangeSetSourceDTO : Value
    {
        [DataMember(Name = "sourceId", Order = 1)]
        public string SourceId { get; set; }

        [DataMember(Name = "sourceType", Order = 2)]
        public string SourceType { get; set; }

        [DataMember(Name = "description", Order = 3)]
        public string Description { get; set; }
    }
}
