using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A path as its segments, from the root down.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class PathDTO : Value
    {
        [DataMember(Name = "segments", Order = 1)]
        public string[] Segments { get; set; }
    }
}
