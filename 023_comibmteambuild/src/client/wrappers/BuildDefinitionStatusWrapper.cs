namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// The status record of a build definition: the definition and the status of its last
    /// completed build.
    /// </summary>
    public class BuildDefinitionStatusWrapper
    {
        public BuildDefinitionStatusWrapper(BuildDefinitionWrapper definition, string lastCompletedBuildStatus)
        {
            Definition = definition;
            LastCompletedBuildStatus = lastCompletedBuildStatus;
        }

        public BuildDefinitionWrapper Definition { get; private set; }
        public string LastCompletedBuildStatus { get; private set; }
    }
}
