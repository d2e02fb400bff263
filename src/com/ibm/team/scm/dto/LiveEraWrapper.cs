/*
 * Pairs a component entry with a full change history item named era. Arrays of these make up
 * LiveWorkspaceData.liveEras.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class LiveEraWrapper : Value
    {
        [DataMember(Name = "entry", Order = 1)]
        public ComponentEntry Entry { get; set; }

        [DataMember(Name = "era", Order = 2)]
        public ChangeHistory Era { get; set; }
    }
}
