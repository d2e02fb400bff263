/*
 * Three strings for one link: a local description, a resolved description and a URI. The URI stays
 * a plain string, not a System.Uri, so it is never parsed or checked here.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>
    /// An OSLC link of a change set.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class OslcLinkDTO : Value
    {
        [DataMember(Name = "localDescription", Order = 1)]
        public string LocalDescription { get; set; }

        [DataMember(Name = "resolvedDescription", Order = 2)]
        public string ResolvedDescription { get; set; }

        [DataMember(Name = "uri", Order = 3)]
        public string Uri { get; set; }
    }
}
