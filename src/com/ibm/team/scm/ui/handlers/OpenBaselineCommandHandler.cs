/*
 * Opens a baseline in a read-only tabbed editor, or brings forward an editor already open for it.
 * The wrapper and parent given at construction supply the editor key, the repository URL, and the
 * name used in the error message.
 */
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.editors;

using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.editors.baseline;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.scm.ui.handlers
{
    public class OpenBaselineCommandHandler : CommandHandler
    {
        private readonly BaselineWrapper baselineWrapper;
        private readonly DependencyObject parent;

        public OpenBaselineCommandHandler(BaselineWrapper baselineWrapper, DependencyObject parent)
            : base(parent, com.ibm.team.scm.ui.commands.SCMUILibraryCommands.OpenBaseline)
        {
            this.baselineWrapper = baselineWrapper;
            this.parent = parent;            
        }

        protected void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Enablement is delegated to the base class's EvaluateCanExecute.
            args.CanExecute = EvaluateCanExecute(sender, args);
        }

        override public string ActionTitle
        {
            get
            {
                return SCMUIConstants.OPEN_BASELINE_ACTION_NAME;
            }
        }

        override protected string ErrorMessage
        {
            get
            {
                return string.Format(ScmUILibrary_VSResources.OPEN_BASELINE_FAILED_MESSAGE, baselineWrapper.Name);
            }
        }

        override protected void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {

            if (baselineWrapper != null)
            {
                // The read-only hint is set on a new wrapper built from the given one, and that
                // new wrapper is what the editor tab receives.
                BaselineWrapper editWrapper = new BaselineWrapper(baselineWrapper);
                // ReadOnly because we DON'T want to edit the Baseline name (it is immutable)
                editWrapper.ViewHint = WrapperViewContext.ReadOnly;

                bool existing;

                // Controllers are keyed by baseline item ID, so opening the same baseline again
                // reuses its editor. existing reports that reuse, and then the editor is only
                // shown.
                RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(parent, editWrapper.BaselineItemId, out existing, BaselineEditViewControllerFactory.DefaultInstance);

                if (existing)
                {
                    controller.ShowEditor();
                    return;
                }

                // The repository is looked up from the baseline's repository URL.
                BaselineEditorData editorData = new BaselineEditorData(TeamRepositoryClient.DefaultInstance.GetTeamRepository(baselineWrapper.RepositoryURL), editWrapper);

                controller.SetEditorData(editorData);
                controller.CreateTabbedEditor(ScmUILibrary_VSResources.BASELINE_CAPTION,
                                        SCMImageCollection.GetImageUri("baseline_obj.gif"),
                                        editWrapper
                                    );

            }

        }
    }
}
