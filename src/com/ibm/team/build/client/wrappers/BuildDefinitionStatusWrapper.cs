namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// The status record of a build definition: its item id, its id (Name) and the status of its
    /// last completed build.
    /// </summary>
    public class BuildDefinitionStatusWrapper
    {
        public BuildDefinitionStatusWrapper(string buildDefinitionUuid, string name, string lastStatus)
        {
            BuildDefinitionUuid = buildDefinitionUuid;
            Name = name;
            LastStatus = lastStatus;
        }

        public string BuildDefinitionUuid { get; private set; }
        public string Name { get; private set; }
        public string LastStatus { get; private set; }
    }
}
