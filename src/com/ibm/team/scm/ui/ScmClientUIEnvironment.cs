using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Where the SCM UI library finds what its host supplies: the load helper of the load wizard,
    /// how files are opened, the graphical baseline view and the scripting mediators of embedded
    /// pages. The host (the IDE package) sets them at start; until then the library's own load
    /// helper and mediator provider serve, and no file opener or baseline view is set.
    /// </summary>
    public static class ScmClientUIEnvironment
    {
        static ScmClientUIEnvironment()
        {
            CurrentClientLoadHelper = new DefaultScmClientLoadHelper();
            ScriptingMediatorProvider = new com.ibm.team.scm.ui.util.ScriptingMediatorProvider();
        }

        public static IScmClientLoadHelper CurrentClientLoadHelper { get; set; }

        public static IFileOpenUtility CurrentFileOpenUtility { get; set; }

        public static IGraphicalBaselineViewProvider GraphicalBaselineViewProvider { get; set; }

        public static IScriptingMediatorProvider ScriptingMediatorProvider { get; set; }
    }
}
