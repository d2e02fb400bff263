/*
 * Keeps the numeric command identifiers the package refers to as compile-time constants, in two
 * groups: cmdid values for commands and tool windows, and icmd values for further commands.
 */
namespace com.ibm.team.process.ui.teamartifacts
{
    // Helper class that exposes the command IDs used by the package
    internal static class PkgCmdIDList
    {
        public const uint cmdidTeamArtifactCommand = 0x100;
        public const uint cmdidTeamArtifactToolWindow = 0x101;
        public const uint cmdidFileBrowser = 0x102;
        public const uint cmdidFeedSupport = 0x103;
        public const uint cmdidRTCDebugLog = 0x105;
        public const uint cmdidTeamDashboardToolWindow = 0x106;
        public const uint cmdidTeamAdvisorToolWindow = 0x107;

        /// <summary>
        /// This second group is listed apart from the cmdid group; its values start at 0x102 and
        /// then run on from 0x108.
        /// </summary>
        public const uint icmdAcceptTeamInvite = 0x102;
        public const uint icmdRTCHelp = 0x108;
        public const uint icmdOpenTeamArtifact = 0x109;
        public const uint icmdSubmitBug = 0x110;
        public const uint icmdAskQuestion = 0x111;
        public const uint icmdAboutRTC = 0x112;
    };
};
