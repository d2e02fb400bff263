using System.Collections.Generic;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// What the read access command works on: versionables of one component in a repository, the
    /// workspace or stream they are seen from (the parent seed), and, once the user chose, the
    /// new read scope (public, private, project area, team area or access group) and whether it
    /// applies to the children of folders too.
    /// </summary>
    public class ReadAccessHandlerArguments
    {
        public List<VersionableInfo> versionables;
        public string repositoryURL;
        public string componentID;

        public string parentSeed_ItemID;
        public string parentSeed_repoUrl;
        public string parentSeed_Type;

        public string changeAccess_ScopeVisibility;
        public string changeAccess_ScopeItemID;
        public bool changeAccess_IncludeChildrenTrue;

        /// <summary>Whether a folder is among the versionables (set while their permissions are fetched).</summary>
        public bool IsFolderSelected;
    }
}
