using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto
{
    /// <summary>
    /// What the server status service reports about the server.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository.service.internal.dto")]
    public class ServerInfoDTO : Value
    {
        [DataMember(Name = "databaseAvailable")]
        public bool DatabaseAvailable { get; set; }

        [DataMember(Name = "buildId")]
        public string BuildId { get; set; }

        [DataMember(Name = "version")]
        public string Version { get; set; }

        [DataMember(Name = "publicURI")]
        public string PublicURI { get; set; }

        [DataMember(Name = "serverState")]
        public ServerStateDTO ServerState { get; set; }
    }

    /// <summary>
    /// The server's identity state: its id changes when the server is renamed, with a message
    /// telling of the change.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository.service.internal.dto")]
    public class ServerStateDTO : Value
    {
        [DataMember(Name = "serverStateId")]
        public string ServerStateId { get; set; }

        [DataMember(Name = "lastStateChangeMessage")]
        public string LastStateChangeMessage { get; set; }
    }
}
