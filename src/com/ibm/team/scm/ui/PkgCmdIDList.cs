namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Command ids of the package, each with the command set (GuidList) it belongs to. They must
    /// match the ids in JazzSccProvider.vsct, the command table that ProvideMenuResource(1000, 1)
    /// names.
    /// </summary>
    internal static class PkgCmdIDList
    {
        // GuidList.guidSccProviderCmdSet: Solution Explorer and editor commands.
        public const int icmdCheckin = 0x100;
        public const int icmdCheckinAll = 0x101;
        public const int icmdDeliver = 0x102;
        public const int icmdAccept = 0x103;
        public const int icmdAddToSourceControl = 0x104;
        public const int icmdDisconnectFromJazz = 0x105;
        public const int icmdPrevious = 0x106;
        public const int icmdRemoteFile = 0x107;
        public const int icmdShowHistory = 0x108;
        public const int icmdIgnore = 0x109;
        public const int icmdUnIgnore = 0x10A;
        public const int icmdUndo = 0x10B;
        public const int icmdMoveInRepository = 0x10C;
        public const int icmdLock = 0x10D;
        public const int icmdUnlock = 0x10E;
        public const int icmdRefresh = 0x10F;
        public const int icmdAnnotate = 0x110;
        public const int icmdMoveResource = 0x111;
        public const int icmdProperties = 0x112;
        public const int icmdOpenRelatedArtifacts = 0x113;
        public const int icmdAddRelatedArtifacts = 0x114;
        public const int icmdRemoveRelatedArtifacts = 0x115;
        public const int icmdSearchView = 0x116;
        public const int icmdSearchWorkspaceStream = 0x117;
        public const int icmdSearchComponent = 0x118;
        public const int icmdSearchSnapshots = 0x119;
        public const int icmdSearchBaselines = 0x11A;
        public const int icmdSearchChangesets = 0x11B;
        public const int icmdSearchFiles = 0x11C;
        public const int icmdSearchLocks = 0x11D;

        // GuidList.guidFilesystemClientCmdSet: the filesystem client's windows and editors.
        public const int icmdPendingChangesView = 0x100;
        public const int icmdSandboxExplorer = 0x101;
        public const int icmdOpenLCSEditor = 0x102;

        // GuidList.guidScmUIHistoryViewCmdSet
        public const int icmdHistoryView = 0x100;

        // GuidList.guidChangeSetExplorerCmdSet
        public const int icmdChangeSetExplorerView = 0x100;

        // GuidList.guidChangeSummaryCmdSet
        public const int icmdChangeSummaryView = 0x100;

        // GuidList.guidRepositoryFileBrowserCmdSet
        public const int icmdFileBrowser = 0x100;
    }
}
