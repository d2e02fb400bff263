using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    /// <summary>
    /// Sent on the notification channel (key SandboxCorruptionNotification) when a sandbox's
    /// metadata needs migrating or is corrupt.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.service.fsdaemon")]
    public class RestCorruptCopyFileAreaEvent
    {
        [DataMember(Name = "sandboxPath", Order = 1)]
        public string sandboxPath;

        [DataMember(Name = "needsMigration", Order = 2)]
        public bool needsMigration;

        [DataMember(Name = "isCorrupt", Order = 3)]
        public bool isCorrupt;
    }
}
