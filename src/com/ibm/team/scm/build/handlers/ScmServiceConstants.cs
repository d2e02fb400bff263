namespace com.ibm.team.scm.build.handlers
{
    /// <summary>Where the repository serves SCM items, below its "resource/" path.</summary>
    internal static class ScmServiceConstants
    {
        /// <summary>A workspace (or stream) by its item id: resource/itemOid/com.ibm.team.scm.Workspace/&lt;id&gt;.</summary>
        public const string WORKSPACE_SERVICE = "itemOid/com.ibm.team.scm.Workspace";
    }
}
