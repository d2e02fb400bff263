using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    /// <summary>
    /// Sent on the notification channel (key AcceptQueueDTORefreshNotification) when the ports of a
    /// workspace changed: the components whose current port or accept queue changed.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.service.fsdaemon")]
    public class AcceptQueueDTORefreshEvent
    {
        [DataMember(Name = "workspaceId", Order = 1)]
        public string workspaceId;

        [DataMember(Name = "componentIdsWithCurrentPatchChanges", Order = 2)]
        public string[] componentIdsWithCurrentPatchChanges;

        [DataMember(Name = "componentIdsWithAcceptQueueChanges", Order = 3)]
        public string[] componentIdsWithAcceptQueueChanges;
    }
}
