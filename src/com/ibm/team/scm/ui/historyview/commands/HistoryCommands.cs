/*
 * Declares the shared routed commands of the history view, each pairing a localized label with a
 * command name and HistoryCommands as owner type. Menu contributions set one of these as an item's
 * Command and attach a handler's CommandBinding to the item. Most labels come from
 * ScmUIHistoryViewResources, two come from ScmUILibraryCommonMessages, and HistoryGraph reuses a
 * library command instead of creating one.
 */
using System.Windows.Input;

namespace com.ibm.team.scm.ui.historyview.commands {
    /// <summary>
    /// Routed commands for the history view. The second constructor argument is the command name;
    /// the label comes from resources.
    /// </summary>
    public class HistoryCommands {
        /// <summary>
        /// All members are static, so an instance carries no state of its own.
        /// </summary>
        public HistoryCommands() { }

        /// <summary>
        /// Static fields are initialized once per application domain, so every binding and menu
        /// item shares these instances and WPF matches bindings by reference.
        /// </summary>
        public static RoutedUICommand RefreshView = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_refreh_label, "Refresh", typeof(HistoryCommands));

        /// <summary>
        /// Each menu contribution in these files uses this one command. What runs depends on the
        /// binding the item carries, which comes from a component, file, operation or symlink
        /// handler.
        /// </summary>
        public static RoutedUICommand ShowHistoryView = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_show_history_label, "ShowHistoryView", typeof(HistoryCommands));

        /// <summary>
        /// The field is BackInHistory while the command name is "ShowPreviousHistories". Bindings
        /// match the instance, not the name, so the mismatch does not affect which handler runs.
        /// </summary>
        public static RoutedUICommand BackInHistory = new RoutedUICommand
               (ScmUIHistoryViewResources.HistoryCommands_show_previous_histories, "ShowPreviousHistories", typeof(HistoryCommands));

        /// <summary>
        /// Paired with InCurrentOutgoingFlowTarget below. The two differ only in label and name, so
        /// each needs its own binding.
        /// </summary>
        public static RoutedUICommand InCurrentIncomingFlowTarget = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_show_in_current_incoming_flow_target_label, "ShowInCurrentIncomingFlowTarget", typeof(HistoryCommands));

        public static RoutedUICommand InCurrentOutgoingFlowTarget = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_show_in_current_outgoing_flow_target_label, "ShowInCurrentOutgoingFlowTarget", typeof(HistoryCommands));

        /// <summary>
        /// The name "ShowComponentHistory" differs from the field name InComponent.
        /// </summary>
        public static RoutedUICommand InComponent = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_show_in_component_label, "ShowComponentHistory", typeof(HistoryCommands));

        public static RoutedUICommand AllInRepository = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_show_all_in_repository_label, "ShowAllInRepository", typeof(HistoryCommands));

        /// <summary>
        /// Shares the command instance from the library, so bindings for either field respond to
        /// the same command.
        /// </summary>
        public static RoutedUICommand HistoryGraph = com.ibm.team.scm.ui.commands.SCMUILibraryCommands.ComponentHistory;

        public static RoutedUICommand ShowBaselines = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_show_baselines_label, "ShowBaselinesHistory", typeof(HistoryCommands));

        /// <summary>
        /// Its label comes from the shared library messages, not the history view resources. The
        /// same holds for CompareWithLocal.
        /// </summary>
        public static RoutedUICommand CompareWithPrevious = new RoutedUICommand
                (com.ibm.team.scm.ui.ScmUILibraryCommonMessages.CompareWithPrevious, "CompareWithPrevious", typeof(HistoryCommands));
        
        public static RoutedUICommand CompareWithLocal = new RoutedUICommand
                (com.ibm.team.scm.ui.ScmUILibraryCommonMessages.CompareWithLocal, "CompareWithLocal", typeof(HistoryCommands));

        public static RoutedUICommand CompareWithOther = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_compare_with_others_label, "CompareWithOther", typeof(HistoryCommands));

        public static RoutedUICommand OpenChangeSet = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_open_changeset_label, "OpenChangeSet", typeof(HistoryCommands));

        /// <summary>
        /// This is a different command instance from OpenChangeSet, so a binding for one does not
        /// handle the other.
        /// </summary>
        public static RoutedUICommand OpenChangeSetFile = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_open_file_label, "OpenChangeSetFile", typeof(HistoryCommands));

        public static RoutedUICommand LoadFile = new RoutedUICommand(
            ScmUIHistoryViewResources.HistoryCommands_load_file_label, "LoadFile", typeof(HistoryCommands));

        public static RoutedUICommand DeleteContent = new RoutedUICommand
                (ScmUIHistoryViewResources.HistoryCommands_delete_content, "DeleteContent", typeof(HistoryCommands));

        public static RoutedUICommand ShowInHistory = new RoutedUICommand(
            ScmUIHistoryViewResources.HistoryCommands_show_in_history_label, "ShowInHistory", typeof(HistoryCommands));
    }
}
