/*
 * Edits source control preferences held in the ScmPreferences singleton through a WPF option page.
 * InitializeUIOnOpen copies each stored preference into its check box or radio button and, for
 * most check boxes, into a private shadow field. Click handlers keep those fields in step with the
 * user's toggles. OnSave first validates the max-changes text box, then writes back only the
 * fields that differ from the stored preference, and for several of them raises a
 * preference-changed event through ScmEventMediator. The radio groups are tracked by dirty flags
 * rather than values, so InitializeUIOnOpen has to run before OnSave, or the shadow fields still
 * hold their false and zero defaults.
 */
using com.ibm.team.scm.ui.validations;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.preferences;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.preference.ui;
using com.ibm.team.foundation.preference.pages;

namespace com.ibm.team.scm.ui.preferences.ui
{
    /// <summary>
    /// Interaction logic for SourceControlOptionUI.xaml
    /// </summary>
    public partial class SourceControlOptionUI : OptionPageUserControl
    {
        /// <summary>
        /// Shadow copies of check box states, refreshed by InitializeUIOnOpen and by the click
        /// handlers; OnSave compares each one with the stored preference and writes it only when
        /// they differ.
        /// </summary>
        private bool _showPendingPatchedInPC = false;
        private bool _promptWhenNewPatchAddedInPC = false;
        private bool _autoResolveOnAccept = false;
        private bool _decoratePCWithBuildErrors = false;
        private bool _showChangeSetFromWebUILinks = false;
      
        private bool _syncPcOnFeedsDeliverEvents = false;

        /// <summary>
        /// Dirty flags set by the radio handlers; nothing shown resets them, so once set, every
        /// later save rewrites the radio states.
        /// </summary>
        private bool _symlinkPreferenceChanged = false;
        private bool _componentHierarchyPreferenceChanged = false;
        private bool _automaticallyDetectExternalChanges = false;
        private bool _refreshSandboxAndRemoteChanges = false;
        private bool _checkForChangesBeforeUpload = false;
        private bool _showComponentCurrentBaseline = false;
        /// <summary>
        /// Last loaded or saved limit; it is 0 until InitializeUIOnOpen runs, and OnSave compares
        /// it with the parsed text box value.
        /// </summary>
        private int _maxChangesInChangeset;
        private bool _showInCompleteChangesWarning = false;

        private bool _promptNotifyBeforeLock = false;
        private bool _reportDeleteDeleteConflicts = false;

        /// <summary>
        /// Used as the DataContext, so XAML bindings on this page resolve against the shared
        /// preferences singleton.
        /// </summary>
        public ScmPreferences Preference
        {
            get
            {
                return ScmPreferences.Instance;
            }
        }

        public SourceControlOptionUI()
        {
            InitializeComponent();

            DataContext = Preference;

            // Binds the text box to its own Text property, which writes to no preference; the
            // binding exists so PosIntValidationRule runs against the typed value.
            var myBinding = new Binding();
            myBinding.Source = MaxChanges_TextBox;
            myBinding.Path = new PropertyPath("Text");
            myBinding.ValidationRules.Add(new PosIntValidationRule());
            MaxChanges_TextBox.SetBinding(TextBox.TextProperty, myBinding);            
        }

        /*
         * This method is responsible for updating content with the latest ScmPreference values.
         */
        public override void InitializeUIOnOpen()
        {
            // The label text for the incomplete-changes warning comes from the resource table
            // rather than the XAML.
            this.showInCompleteChangesWarningText.Text = ScmUILibrary_VSResources.IncompleteChangeWarning_Pref;

            // Each chained assignment sets both the shadow field and the control, so reopening the
            // page drops clicks that were never saved.
            showInCompleteChangesWarning.IsChecked = _showInCompleteChangesWarning = ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges;
            showPendingPatchedInPC.IsChecked = _showPendingPatchedInPC = ScmPreferences.Instance.ShowPendingPatchedInPC;
            syncPcOnFeedsDeliverEvents.IsChecked = _syncPcOnFeedsDeliverEvents = ScmPreferences.Instance.SyncPCWithFeedsDeliverEvents;

            promptNewPatchAddedInPC.IsChecked = _promptWhenNewPatchAddedInPC = ScmPreferences.Instance.PromptWhenNewPatchAddedInPC;
            autoResolveOnAccept.IsChecked = _autoResolveOnAccept = ScmPreferences.Instance.AutoResolveOnAccept;
            decoratePCWithBuildErrors.IsChecked = _decoratePCWithBuildErrors = ScmPreferences.Instance.DecoratePCWithBuildErrors;
            this.showChangesInCE.IsChecked = _showChangeSetFromWebUILinks = ScmPreferences.Instance.ShowChangeSetFromWebUILinks;
            // These radio buttons have no shadow fields; OnSave reads their IsChecked values
            // directly, and only when _symlinkPreferenceChanged is set.
            radio_prompt_broken_link.IsChecked = ScmPreferences.Instance.ShowWarningForBrokenSymbolicLinks;
            radio_prompt_interoperable.IsChecked = ScmPreferences.Instance.ShowWarningForNonInteroperableLinks;
            radio_never_prompt.IsChecked = ScmPreferences.Instance.NeverPromptForBrokenLinks;
            automaticallyDetectExternalChanges.IsChecked = _automaticallyDetectExternalChanges = ScmPreferences.Instance.SyncExternalChangesAutomatically;
            checkForChangesBeforeUpload.IsChecked = _checkForChangesBeforeUpload = ScmPreferences.Instance.CheckForChangesBeforeUpload;
            this.showComponentCurrentBaseline.IsChecked = _showComponentCurrentBaseline = ScmPreferences.Instance.ShowComponentCurrentBaseline;
            reportDeleteDeleteConflicts.IsChecked = _reportDeleteDeleteConflicts = ScmPreferences.Instance.ReportDeleteDeleteConflicts;
            refreshSandboxAndRemoteChanges.IsChecked = _refreshSandboxAndRemoteChanges = ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC;
            refreshRemoteChanges.IsChecked = ScmPreferences.Instance.RefreshRemoteChangesInPC;
            _maxChangesInChangeset = ScmPreferences.Instance.MaxChangesInChangeset;
            // The stored limit is shown as text, e.g. 1000 becomes "1000"; OnSave later re-parses
            // this text.
            MaxChanges_TextBox.Text = _maxChangesInChangeset.ToString();
            show_componenty_hierarchy.IsChecked = ScmPreferences.Instance.ShowComponentHierarchyInPC;
            // The list option is the complement of the hierarchy option; since IsChecked is a
            // nullable bool, a null on the first stays null on the second.
            show_componenty_list.IsChecked = !show_componenty_hierarchy.IsChecked;
            
        }

        public override void SetOptionPage(TeamConcertOptionPage optionPage)
        {
        }

        /*
         * Stores the changed values into the preferences when the user confirms the changes.
         * Returns false when the entered values are not valid.
         */
        public override bool OnSave()
        {
            // A TextBox.Text binding normally pushes its value only on lost focus, so this forces
            // the push now and with it the validation rule, which records any failure on the text
            // box.
            MaxChanges_TextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            // On any validation error the save stops before any preference is written, so an
            // invalid limit leaves every setting unchanged and the caller sees false.
            if (Validation.GetErrors(MaxChanges_TextBox).Count > 0)
            {
                return false;
            }

            /*
             * Save the staging pending patched as saved.
             */
            if (ScmPreferences.Instance.ShowPendingPatchedInPC != _showPendingPatchedInPC)
            {
                ScmPreferences.Instance.ShowPendingPatchedInPC = _showPendingPatchedInPC;

                // declare and instantiate ScmPreferencesEventArgs
                ScmPreferencesEventArgs scmPreferencesEventArgs = new ScmPreferencesEventArgs(ScmPreferenceType.SHOW_PENDING_PATCHES_IN_PC, ScmPreferences.Instance.ShowPendingPatchedInPC);

                // The event carries the new stored value, so listeners need not read the
                // preference back.
                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, scmPreferencesEventArgs);
            }

            /*
             * Save the prompt before opening details pane with incomplete changes as saved.
             */
            if (ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges != _showInCompleteChangesWarning)
            {
                ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges = _showInCompleteChangesWarning;
            }

            /*
             * Save the prompt before adding new deliveries into PC as saved.
             */
            if (ScmPreferences.Instance.PromptWhenNewPatchAddedInPC != _promptWhenNewPatchAddedInPC)
            {
                ScmPreferences.Instance.PromptWhenNewPatchAddedInPC = _promptWhenNewPatchAddedInPC;
            }

            /*
            *  Save the auto resolve on accept as saved.
            */
            if (ScmPreferences.Instance.AutoResolveOnAccept != _autoResolveOnAccept)
            {
                ScmPreferences.Instance.AutoResolveOnAccept = _autoResolveOnAccept;
            }

            /*
             * Save the prompt on Feeds deliver Event in PC as saved.
             */
            if (ScmPreferences.Instance.SyncPCWithFeedsDeliverEvents != _syncPcOnFeedsDeliverEvents)
            {
                ScmPreferences.Instance.SyncPCWithFeedsDeliverEvents = _syncPcOnFeedsDeliverEvents;

            }

            /*
             * Save the decorating of pending changes with build errors as saved.
             */
            if (ScmPreferences.Instance.DecoratePCWithBuildErrors != _decoratePCWithBuildErrors)
            {
                ScmPreferences.Instance.DecoratePCWithBuildErrors = _decoratePCWithBuildErrors;
                // The event is built from the value just stored, so it matches what listeners
                // would read from ScmPreferences.
                ScmPreferencesEventArgs scmPreferencesEventArgs = new ScmPreferencesEventArgs(ScmPreferenceType.DECORATE_BUILD_ERRORS_IN_PC, ScmPreferences.Instance.DecoratePCWithBuildErrors);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, scmPreferencesEventArgs);
            }

            /*
             * Save the showing of change sets from web UI links as saved.
             */
            if (ScmPreferences.Instance.ShowChangeSetFromWebUILinks != _showChangeSetFromWebUILinks)
            {
                ScmPreferences.Instance.ShowChangeSetFromWebUILinks = _showChangeSetFromWebUILinks;
            }

            /*
             * Detect bidirectional changes.
             */
            if (ScmPreferences.Instance.SyncExternalChangesAutomatically != _automaticallyDetectExternalChanges)
            {
                ScmPreferences.Instance.SyncExternalChangesAutomatically = _automaticallyDetectExternalChanges;

                ScmPreferencesEventArgs scmPreferencesEventArgs = new ScmPreferencesEventArgs(ScmPreferenceType.SYNC_EXTERNAL_CHANGES_AUTOMATICALLY, ScmPreferences.Instance.SyncExternalChangesAutomatically);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, scmPreferencesEventArgs);
            }

            /*
 *  Save the check for changes before upload as saved.
 */
            if (ScmPreferences.Instance.CheckForChangesBeforeUpload != _checkForChangesBeforeUpload)
            {
                ScmPreferences.Instance.CheckForChangesBeforeUpload = _checkForChangesBeforeUpload;

                ScmPreferencesEventArgs scmPreferencesEventArgs = new ScmPreferencesEventArgs(ScmPreferenceType.CHECK_IN_CHANGES_BEFORE_UPLOAD, ScmPreferences.Instance.CheckForChangesBeforeUpload);

                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, scmPreferencesEventArgs);
            }

            // The baseline setting follows the same pattern and also raises an event when it
            // changes.
            if (ScmPreferences.Instance.ShowComponentCurrentBaseline != _showComponentCurrentBaseline)
            {
                ScmPreferences.Instance.ShowComponentCurrentBaseline = _showComponentCurrentBaseline;

                var scmPreferencesEventArgs = new ScmPreferencesEventArgs(ScmPreferenceType.SHOW_COMPONENT_CURRENT_BASELINE, ScmPreferences.Instance.ShowComponentCurrentBaseline);
                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, scmPreferencesEventArgs);
            }

            // Like several settings above, this one is written without raising any event.
            if (ScmPreferences.Instance.ReportDeleteDeleteConflicts != _reportDeleteDeleteConflicts)
            {
                ScmPreferences.Instance.ReportDeleteDeleteConflicts = _reportDeleteDeleteConflicts;
            }

            // This field is fed by OnRefreshPreferenceChange rather than a Click handler; it is
            // still saved only when it differs from the stored value.
            if (ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC != _refreshSandboxAndRemoteChanges)
            {
                ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC = _refreshSandboxAndRemoteChanges;
                ScmPreferencesEventArgs scmPreferencesEventArgs = new ScmPreferencesEventArgs(ScmPreferenceType.REFRESH_SANDBOX_AND_REMOTE_CHANGES_IN_PC, ScmPreferences.Instance.RefreshSandboxAndRemoteChangesInPC);
                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, scmPreferencesEventArgs);
            }

            // All three radio states are written together; a null IsChecked counts as false
            // because of the comparison with true.
            if (_symlinkPreferenceChanged)
            {
                ScmPreferences.Instance.ShowWarningForBrokenSymbolicLinks = radio_prompt_broken_link.IsChecked == true;
                ScmPreferences.Instance.ShowWarningForNonInteroperableLinks = radio_prompt_interoperable.IsChecked == true;
                ScmPreferences.Instance.NeverPromptForBrokenLinks = radio_never_prompt.IsChecked == true;
            }
            // The stored value comes from the hierarchy button alone; the list button is taken to
            // be its complement.
            if (_componentHierarchyPreferenceChanged)
            {
                ScmPreferences.Instance.ShowComponentHierarchyInPC = show_componenty_hierarchy.IsChecked == true;
                ScmPreferencesEventArgs scmPreferencesEventArgs = new ScmPreferencesEventArgs(
                    ScmPreferenceType.SHOW_COMPONENT_HIERARCHY, ScmPreferences.Instance.ShowComponentHierarchyInPC);
                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, scmPreferencesEventArgs);
            }
            // ReadMaxNumberOfChangesValue re-parses the text on each call; e.g. loaded 1000 and
            // text "500" gives 500, which differs, so 500 is stored and the event fires.
            if (_maxChangesInChangeset != ReadMaxNumberOfChangesValue())
            {
                _maxChangesInChangeset = ReadMaxNumberOfChangesValue();
                ScmPreferences.Instance.MaxChangesInChangeset = _maxChangesInChangeset;
                // Unlike the other events, this one carries true rather than the new limit, so
                // listeners must read MaxChangesInChangeset from the preferences.
                ScmPreferencesEventArgs scmPreferencesEventArgs = new ScmPreferencesEventArgs(ScmPreferenceType.MAX_CANGES_IN_CHANGESET, true);
                ScmEventMediator.DefaultInstance.OnScmPreferencesChanged(this, scmPreferencesEventArgs);
            }

            return true;
        }

        /// <summary>
        /// The comparison with true maps an indeterminate (null) check box state to false; the
        /// other check box handlers use the same form.
        /// </summary>
        private void CheckBox_ShowPendingPatchedInPC_Click(object sender, RoutedEventArgs e)
        {
            _showPendingPatchedInPC = showPendingPatchedInPC.IsChecked == true;
        }

        private void CheckBox_PromptNewPatchAddedInPC_Click(object sender, RoutedEventArgs e)
        {
            _promptWhenNewPatchAddedInPC = promptNewPatchAddedInPC.IsChecked == true;
        }

        private void CheckBox_AutoResolveOnAccept_Click(object sender, RoutedEventArgs e)
        {
            _autoResolveOnAccept = autoResolveOnAccept.IsChecked == true;
        }

        // Decorate build error check box clicked
        private void CheckBox_DecoratePCWithErrors_Click(object sender, RoutedEventArgs e)
        {
            _decoratePCWithBuildErrors = decoratePCWithBuildErrors.IsChecked == true;
        }

        private void showChangesInCE_Click(object sender, RoutedEventArgs e)
        {
            _showChangeSetFromWebUILinks = showChangesInCE.IsChecked == true;
        }

        private void CheckBox_SyncPcOnFeedsDeliverEvents_Click(object sender, RoutedEventArgs e)
        {
            _syncPcOnFeedsDeliverEvents = syncPcOnFeedsDeliverEvents.IsChecked == true;
        }

        /// <summary>
        /// Only marks the symbolic link group as dirty; which radio button is selected is read at
        /// save time.
        /// </summary>
        private void OnRadioChecked(object sender, RoutedEventArgs e)
        {
            _symlinkPreferenceChanged = true;
        }

        /// <summary>
        /// Only marks the component view choice as dirty; OnSave reads show_componenty_hierarchy
        /// when it applies the change.
        /// </summary>
        private void OnComponentHierarchyChange(object sender, RoutedEventArgs e)
        {
            _componentHierarchyPreferenceChanged = true;
        }

        private void CheckBox_AutomaticallyDetectExternalChanges_Click(object sender, RoutedEventArgs e)
        {
            _automaticallyDetectExternalChanges = automaticallyDetectExternalChanges.IsChecked == true;
        }

        /// <summary>
        /// Reads only refreshSandboxAndRemoteChanges, whatever the sender, so only that value
        /// reaches the shadow field.
        /// </summary>
        private void OnRefreshPreferenceChange(object sender, RoutedEventArgs e)
        {
            _refreshSandboxAndRemoteChanges = refreshSandboxAndRemoteChanges.IsChecked == true;            
        }

        private void CheckBox_CheckForChangesBeforeUpload_Click(object sender, RoutedEventArgs e)
        {
            _checkForChangesBeforeUpload = checkForChangesBeforeUpload.IsChecked == true;
        }

        private void CheckBox_ShowComponentCurrentBaseline_Click(object sender, RoutedEventArgs e)
        {
            _showComponentCurrentBaseline = showComponentCurrentBaseline.IsChecked == true;
        }

        private void CheckBox_ShowInCompleteChangesWarning_Click(object sender, RoutedEventArgs e)
        {
            _showInCompleteChangesWarning = showInCompleteChangesWarning.IsChecked == true;            
        }

        private void CheckBox_ReportDeleteDeleteConflicts_Click(object sender, RoutedEventArgs e)
        {
            _reportDeleteDeleteConflicts = reportDeleteDeleteConflicts.IsChecked == true;
        }

        /// <summary>
        /// Parses the text box and falls back to 1000 whenever the parsed value is not above zero;
        /// e.g. "250" gives 250, while "0" gives 1000 and a warning trace.
        /// </summary>
        private int ReadMaxNumberOfChangesValue()
        {
            int numberOfMaxChanges;
            // C# requires an out argument to be assigned, so numberOfMaxChanges always holds
            // whatever ReadIntegerValue set, even when parsing fails.
            PosIntValidationRule.ReadIntegerValue(MaxChanges_TextBox.Text.ToString(), out numberOfMaxChanges);
            if (numberOfMaxChanges > 0)
            {
                return numberOfMaxChanges;
            }
            RTCTrace.Msg(TraceLevel.Warning, "Could not read maximum number of changes in change set value");
            // The fallback also applies when InitializeUIOnOpen never ran, because the text is
            // then whatever the XAML supplied.
            return 1000;
        }

    }
}
