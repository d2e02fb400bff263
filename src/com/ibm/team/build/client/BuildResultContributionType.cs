namespace com.ibm.team.build.client
{
    /// <summary>
    /// The kinds of a build result's contributions, as their extended contribution type id
    /// (BuildResultContributionWrapper.ExtendedContributionTypeId) names them: the editor sorts a
    /// result's contributions into its tabs by these, and the SCM part finds the build workspace and
    /// the snapshot among them. The editor's rows that come from other parts (deliver target) use
    /// them as their type too.
    /// </summary>
    public static class BuildResultContributionType
    {
        public const string Log = "log";
        public const string Artifact = "artifact";
        public const string Externallink = "link";
        public const string JUnit = "junit";
        public const string Compile = "compile";
        public const string WorkItemIncluded = "workItem";
        public const string WorkItemReported = "reportedWorkItem";
        public const string BUILD_WORKSPACE = "buildWorkspace";
        public const string SNAPSHOT = "snapshot";
        public const string POST_BUILD_DELIVER_TARGET = "postBuildDeliverTarget";
    }
}
