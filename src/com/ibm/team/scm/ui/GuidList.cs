/*
 * Holds the identifiers that the package, its source-control provider and service, and several
 * command sets are registered and looked up under. Some command-set identifiers exist twice: as a
 * string constant and as a Guid parsed from that same constant, so the two forms cannot drift
 * apart. Being const, the string forms can be used where C# requires compile-time constants, such
 * as attribute arguments, which a static readonly Guid cannot be.
 */
using System;

namespace com.ibm.team.scm.ui
{
    public static class GuidList
    {
        public const string guidFilesystemClientCmdSetString = "3158de49-cbfb-40d6-a76a-af361e85e57c";
        public const string guidScmUIHistoryViewCmdSetString = "26a7e559-6baa-4500-801d-7c607aa6bf22";
        public const string guidChangeSetExplorerCmdSetString = "56187b21-a063-4406-bc7b-57f443d1e979";
        public const string guidRepositoryFileBrowserCmdSetString = "335f7656-6f75-41f6-a60c-6008874545ab";
        public const string guidTextMarkerService = "BE9AC792-DCDB-4fe1-BB1D-095553365420";
        public const string guidAnnotationTextMarker = "29EB72E9-95AA-4f14-A5EA-AD62A72EAF9D";
        /// <summary>
        /// The Guid constructor accepts the braced form as well as the bare hyphenated form used at
        /// 21, and both parse to the same value.
        /// </summary>
        public static readonly Guid guidSccProvider = new Guid("{A2A26E11-F0AF-4f12-A447-DCDBB6430F9B}");
        public static readonly Guid guidSccProviderService = new Guid("{A69D9113-A241-4239-9261-C3923CB03B97}");
        public static readonly Guid guidSccProviderPkg = new Guid("{AC8810C5-F6E7-4145-83AA-FDFFF6F5506D}");
        public static readonly Guid guidSccProviderCmdSet = new Guid("{A52E84A7-1E8D-4973-8408-31A7C8BE9ED4}");
        /// <summary>
        /// These fields are parsed when the type is initialized, so a malformed string constant
        /// above would surface as a TypeInitializationException on the first access to any GuidList
        /// member.
        /// </summary>
        public static readonly Guid guidFilesystemClientCmdSet = new Guid(guidFilesystemClientCmdSetString);
        public static readonly Guid guidScmUIHistoryViewCmdSet = new Guid(guidScmUIHistoryViewCmdSetString);
        public static readonly Guid guidChangeSetExplorerCmdSet = new Guid(guidChangeSetExplorerCmdSetString);
        public static readonly Guid guidChangeSummaryCmdSet = new Guid("A815D7E8-75B3-45C2-9A19-7179012C9CF5"); // from ChangeSummaryView.vsct
        public static readonly Guid guidRepositoryFileBrowserCmdSet = new Guid(guidRepositoryFileBrowserCmdSetString);
    }
}
