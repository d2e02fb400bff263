using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply: the outcome of loading one file.</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class LoadFileResultDTO : Value
    {
        [DataMember(Name = "failureStatus", Order = 1)]
        public LoadFailureStatusDTO FailureStatus { get; set; }
    }

    /// <summary>Daemon reply: a status as the daemon sends it (severity code and message).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class LoadFailureStatusDTO : Value
    {
        [DataMember(Name = "severity", Order = 1)]
        public int Severity { get; set; }

        [DataMember(Name = "message", Order = 2)]
        public string Message { get; set; }
    }

    /// <summary>The daemon's severity codes that the client tells apart.</summary>
    public enum KnownSeverity
    {
        OK = 0,
        INFO = 1,
        WARNING = 2,
        ERROR = 4,
        CANCEL = 8
    }
}
