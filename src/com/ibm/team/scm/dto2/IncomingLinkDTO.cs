/*
 * Carries a display label, an icon URI and a source URI for one incoming link. All three are plain
 * strings, with no URI validation in this type.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class IncomingLinkDTO : Value
    {
        [DataMember(Name = "displayLabel", Order = 1)]
        public string DisplayLabel { get; set; }
        [DataMember(Name = "iconURI", Order = 2)]
        public string IconURI { get; set; }
        [DataMember(Name = "sourceURI", Order = 3)]
        public string SourceURI { get; set; }
    }
}
