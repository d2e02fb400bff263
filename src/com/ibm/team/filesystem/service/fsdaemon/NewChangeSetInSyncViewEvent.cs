using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    /// <summary>
    /// Sent on the notification channel (key NewChangeSetDTORefreshNotification) while a change set
    /// is being created in a workspace component; state is one of IFilesystemRestClientConsts'
    /// NewChangeSetInSyncViewState values.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.service.fsdaemon")]
    public class NewChangeSetInSyncViewEvent
    {
        [DataMember(Name = "state", Order = 1)]
        public string state;

        [DataMember(Name = "changeSetId", Order = 2)]
        public string changeSetId;

        [DataMember(Name = "componentId", Order = 3)]
        public string componentId;

        [DataMember(Name = "workspaceId", Order = 4)]
        public string workspaceId;
    }
}
