namespace com.ibm.team.build.data
{
    /// <summary>
    /// The kinds of node under a project area's "Builds" node.
    /// </summary>
    public enum BuildTreeItemType
    {
        BUILDS_FOLDER,
        BUILD_ENGINES_ROOT_FOLDER,
        BUILD_DEFINITIONS_ROOT_FOLDER,
        BUILD_ENGINE,
        BUILD_DEFINITION,
        BUILD_FOLDER,
        BUILD_QUEUE
    }
}
