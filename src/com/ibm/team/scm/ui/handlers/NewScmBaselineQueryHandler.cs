/*
 * Opens a new, empty baseline query editor whose owner is resolved from the selected tree item. It
 * calls the base class's getOwnerInput and GetTeamRepository on the same item and builds a query
 * input with the Baseline result type. The controller comes from GetControllerForNew, not from the
 * id-keyed lookup used for editing.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.editors.query;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System.Windows;

namespace com.ibm.team.scm.ui.handlers
{
    internal class NewScmBaselineQueryHandler : AbstractNewScmQueryHandler
    {
        public NewScmBaselineQueryHandler(DependencyObject parent, TreeItem item, ISearchViewProvider searchViewProvider)
            : base(parent, item, searchViewProvider, SCMUILibraryCommands.NewBaselineQuery)
        {
        }

        public override string ActionTitle
        {
            get
            {
                return ScmUIResources.NEW_BASELINE_QUERY;
            }
        }

        protected override void OpenEditorForNewQuery()
        {
            // Can-execute already required this owner to be non-null, but it is worked out again
            // here at execution time.
            OwnerEditorInput input = getOwnerInput(selectedItem as ScmTreeItem);
            IScmQueryRunner queryRunner = new ScmQueryRunner(searchViewProvider);
            QueryItemEditorInput queryEditorInput = new QueryItemEditorInput(GetTeamRepository(selectedItem), input, queryRunner, "com.ibm.team.scm.Baseline");

            RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetControllerForNew(parent, BaselineQueryEditViewControllerFactory.DefaultInstance);
            controller.SetEditorData(queryEditorInput);
            controller.CreateTabbedEditor(ScmUIResources.BASELINE_QUERY_CAPTION, SCMImageCollection.GetImageUri("scm_query_baseline_obj.gif"), null);
        }
    }
}
