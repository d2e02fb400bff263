using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply: a load validation collision, with the load locations that clash (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class CollisionDTO : Value
    {
        [DataMember(Name = "detail", Order = 1)]
        public string Detail { get; set; }

        [DataMember(Name = "loadLocations", Order = 2)]
        public LoadLocationDTO[] LoadLocations { get; set; }
    }
}
