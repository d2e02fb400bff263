/*
 * Holds image path and icon file names, plus one lazily built placeholder row whose workspace name
 * is the repository-matches separator text.
 */
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    public class ChangeFlowTargetConstants
    {
        public const string RELATIVEPATH = "..\\..\\images\\";
        public const string STREAM_ICON = "stream_obj.gif";
        public const string WORKSPACE_ICON = "workspace_obj.gif";
        public const string SEPARATOR_ICON = "Jazz_16.gif";

        private static WorkspaceViewModel DUMMY_WORKSAPC;

        public static WorkspaceViewModel DUMMY_WORKSPACE
        {
            get
            {
                // Built on the first read and reused afterwards, so every caller gets the same
                // instance; the filters in FlowTargetDataHandler find the separator by reference
                // equality.
                return DUMMY_WORKSAPC ??
                       (DUMMY_WORKSAPC = new WorkspaceViewModel(new Workspace
                       {
                           Name = SCMUILibraryResources.RepositoryMatchesSeparator
                       }));
            }
        }
    }
}
