using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    /// <summary>
    /// The progress of one daemon request, sent on the notification channel under the key the
    /// request named in its X-Request-Progress header. progress is cumulative.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.service.fsdaemon")]
    public class ProgressMonitorDTO
    {
        [DataMember(Name = "progress", Order = 1)]
        public double progress;

        [DataMember(Name = "taskName", Order = 2)]
        public string taskName;

        [DataMember(Name = "subTask", Order = 3)]
        public string subTask;

        [DataMember(Name = "cancelled", Order = 4)]
        public bool cancelled;
    }
}
