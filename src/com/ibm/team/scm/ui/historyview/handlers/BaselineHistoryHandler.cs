/*
 * Opens baseline history for one component. Executing the command wraps the stored component in a
 * BaselineResultInput and hands it to the history view package. The command stays enabled unless
 * the component's sync data marks it as locally removed.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers {
    public class BaselineHistoryHandler : CommandHandler {

        private readonly IHistoryViewPackage historyViewPackage;
        private readonly ComponentWrapper componentWrapper;

        /// <summary>
        /// No parent element is passed to the base handler; the package and the component are kept
        /// for execution.
        /// </summary>
        public BaselineHistoryHandler(IHistoryViewPackage historyViewPackage, ComponentWrapper componentWrapper) : base(null, HistoryCommands.ShowBaselines) {
            this.historyViewPackage = historyViewPackage;
            this.componentWrapper = componentWrapper;
           
        }

        override public string ActionTitle {
            get {
                return ScmUIHistoryViewResources.BaselineHistoryBinding_error_title;
            }
        }

        override protected string ErrorMessage {
            get {
                return ScmUIHistoryViewResources.BaselineHistoryBinding_error_message;
            }
        }

        override protected void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            BaselineResultInput baselineResultInput = new BaselineResultInput(componentWrapper);
            historyViewPackage.ShowHistory(baselineResultInput);
        }

        override protected bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {

            // The describing DTO may be null or of another type, and then the cast yields null and
            // the command is enabled. For example, a ComponentSyncDTO with LocalRemovedType true
            // disables the command, and one with false enables it.
            ComponentSyncDTO component = componentWrapper.DescribingDTO as ComponentSyncDTO;
            return (component == null || !component.LocalRemovedType);
        }
    }
}
