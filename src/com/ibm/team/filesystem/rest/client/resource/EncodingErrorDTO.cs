using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply: a file whose encoding could not be worked out on check-in.</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class EncodingErrorDTO : Value
    {
        [DataMember(Name = "shareable", Order = 1)]
        public ShareableDTO Shareable { get; set; }

        [DataMember(Name = "directionProvided", Order = 2)]
        public bool DirectionProvided { get; set; }
    }
}
