/*
 * Keeps a fixed set of identifiers in two forms: each is a const string and also a static readonly
 * Guid parsed from that string when the class is initialized, so both forms always carry the same
 * value. The string forms are compile-time constants, so they can be used in attribute arguments,
 * where C# accepts nothing else.
 */
using System;

namespace com.ibm.team.process.ui.teamartifacts
{
    static class GuidList
    {
        public const string guidTeamArtifactPkgString = "e3d45b5d-7b6a-48ec-a368-2715ea70f57f";
        public const string guidTeamArtifactCmdSetString = "9ffbb50c-327d-4eb5-ac03-dbccf5b8fa86";
        /// <summary>
        /// The same literal appears in the Guid attribute on TeamArtifactToolWindow, so changing it
        /// here alone would make the two disagree.
        /// </summary>
        public const string guidToolWindowPersistanceString = "083f051d-4b7f-49be-9539-e1d7c838b257";
        public const string guidFeedsCmdSetString = "dc669942-1c37-4dcb-9cee-a9fe621accb1";
        /// <summary>
        /// Mixed-case hex digits are fine here, because the Guid string constructor ignores letter
        /// case.
        /// </summary>
        public const string guidRTCDebugViewCmdSetString = "FC86FC16-AB09-4054-8D2F-439B7576DAF9";
        public const string guidTeamDashboardCmdSetString = "D1CD384A-8E0D-4e43-BFD7-35195697EE3D";
        public const string guidTeamAdvisorCmdSetString = "ADF1BF21-92DD-4820-A341-F52B244A7240";

        public const string guidRtcEditorCmdSetString = "4f0e8316-3c15-44d9-a586-9dde25b72a54";
        public const string guidRtcEditorFactoryString = "017fc19a-2606-4c8f-8f51-1340396be746";

        /// <summary>
        /// Each Guid is parsed during type initialization. A malformed string would throw there,
        /// and the first read of any of these Guid fields would then fail with a
        /// TypeInitializationException.
        /// </summary>
        public static readonly Guid guidTeamArtifactPkg = new Guid(guidTeamArtifactPkgString);
        public static readonly Guid guidTeamArtifactCmdSet = new Guid(guidTeamArtifactCmdSetString);
        public static readonly Guid guidToolWindowPersistance = new Guid(guidToolWindowPersistanceString);
        public static readonly Guid guidFeedsCmdSet = new Guid(guidFeedsCmdSetString);
        public static readonly Guid guidRTCDebugViewCmdSet = new Guid(guidRTCDebugViewCmdSetString);
        public static readonly Guid guidTeamDashboardCmdSet = new Guid(guidTeamDashboardCmdSetString);
        public static readonly Guid guidTeamAdvisorCmdSet = new Guid(guidTeamAdvisorCmdSetString);

        public static readonly Guid guidRtcEditorCmdSet = new Guid(guidRtcEditorCmdSetString);
        public static readonly Guid guidRtcEditorFactory = new Guid(guidRtcEditorFactoryString);
    };
}
