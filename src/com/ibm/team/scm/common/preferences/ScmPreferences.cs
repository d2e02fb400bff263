/*
 * Singleton that exposes source-control user settings as typed properties, all stored in one
 * preference file named by DEFAULT_REPOSITORY_PREFS. Each setting lives under a store (node) name
 * and a key; most boolean setters write lowercase "true"/"false", and getters compare the stored
 * text with "true", so any other text reads as false. Most accessors use the preferences object
 * cached by the constructor, while a few fetch or reload the file on each call. The symbolic-link
 * settings use GetPreferenceNode, GetAttributeValue and SetAttributeValue, which create a missing
 * node or attribute and save at once. The maximum-changes setting parses an integer and falls back
 * to 1000.
 */
using System;
using System.Diagnostics;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.common.preferences
{
    /// <summary>
    /// Only one object exists, reached through Instance; the constructor is private and runs once
    /// when the static field is initialized.
    /// </summary>
    public class ScmPreferences
    {

        #region Private fields

        /// <summary>
        /// Name of the single preference file shared by every setting. It is passed to
        /// GetCurrentPreferences and ReloadCurrentPreferences.
        /// </summary>
        const string DEFAULT_REPOSITORY_PREFS = "dialogstore.prefs";

        /// <summary>
        /// Lowercase on purpose: setters write value.ToString().ToLower(), and bool.ToString()
        /// gives "True", which would not equal VAL_TRUE without the ToLower.
        /// </summary>
        const string VAL_TRUE = "true";
        const string VAL_FALSE = "false";
        /// <summary>
        /// The new-patch prompt stores its value under this key, inverted: a stored "true" means
        /// the prompt is turned off.
        /// </summary>
        const string DO_NOT_ASK_AGAIN = "do_not_ask_again";
        /// <summary>
        /// ShowChangeSets is the store name and ShowChangeSetsKey is the key inside it. The same
        /// pattern applies to the store and key pairs below.
        /// </summary>
        const string ShowChangeSets = "ShowinCEForCSLinksinWebUI";
        const string ShowChangeSetsKey = "show_CE_web_ui_links";
        /// <summary>
        /// Store name and key for the replace-with-baseline choice. That node is looked up and
        /// written with a null id, unlike the other stores.
        /// </summary>
        const string ReplaceWithBaselineSelection = "ReplaceWithBaselineSelection";
        const string ReplaceWithBaseline = "ReplaceWithBaseline";


        /// <summary>
        /// Several keys below share PENDING_CHANGES_PREFS_STORE. Keys are only unique within their
        /// store.
        /// </summary>
        const string PENDING_CHANGES_PREFS_STORE = "pending.changes.prefs";
        const string PORT_ACTION_PREFS_STORE = "port.action.prefs";
        const string SYNC_PENDING_CHANGES_PREFS_STORE = "pending.changes.sync.prefs";
        const string PC_REFRESH_SANDBOX_KEY = "refresh_sandbox_on_manual_refresh_in_pc";
        const string PC_SHOW_PATCHES_KEY = "show_pending_patches_in_pc";
        const string PC_SHOW_COMPONENT_HIERARCHY_KEY = "show_component_hierarchy_in_pc";
        const string PC_SYNC_EVENTS_KEY = "sync_pending_changes_with_feeds";
        const string PC_DECORATE_BUILD_ERRORS_KEY = "decorate_build_errors_in_pc";
        const string SYNC_AUTOMATICALLY_EXTERNAL_CHANGES_KEY = "sync_external_changes_automatically";
        const string CHECK_FOR_CHANGES_BEFORE_UPLOAD_KEY = "check_for_changes_before_upload";
        const string SHOW_COMPONENT_CURRENT_BASELINE_KEY = "show_component_current_baseline";
        const string MAX_CHANGES_IN_CHANGESET = "max_changes_in_changeset";
        const string PC_REFRESH_REMOTE_CHANGES_KEY = "refresh_remote_changes_in_pc";
        const string PC_REFRESH_SANDBOX_AND_REMOTE_CHANGES_KEY = "refresh_sandbox_and_remote_changes_in_pc";
        const string PC_SHOW_PORTS_KEY = "show_ports_in_pc";
        const string REPORT_DELETE_DELETE_CONFLICTS_KEY = "report_delete_delete_conflicts";

        /// <summary>
        /// These key names are public, so code outside this class can read or write the same
        /// entries by name.
        /// </summary>
        public const string PC_HIDE_WARNING_FOR_DISCONNECTED_COMPONENT = "hide_warning_for_disconnected_component";
        public const string PORT_COMPARE_EDITOR_HIDE_PROMPT_FOR_HIDDEN_OUTGOING = "compare_change_hide_warning_outgoing_changes_hidded";
        public const string PORT_EDITOR_HIDE_PROMPT_FOR_CLOSING_EDITOR = "port_editor_will_close_warning";

        const string SANDBOX_PREFS_STORE = "sandbox.prefs";
        const string PROMPT_USER_FOR_SOLUTION_OPEN_KEY = "prompt_user_for_solution_open";

        const string VERSION_ID_PREFS_STORE = "versionId.prefs";
        const string INCLUDE_VERSION_ID_IN_HISTORY = "include_versionId_in_history";
        const string INCLUDE_VERSION_ID_IN_INTERMEDIATE_HISTORY = "include_versionId_in_intermediate_history";
        const string INCLUDE_VERSION_ID_IN_REPOSITORY_BROWSER = "include_versionId_in_repository_browser";

        /// <summary>
        /// Public store name for the change-summary node. The
        /// NoDetailsPanePromptOnIncompleteChanges getter creates this node when it is absent.
        /// </summary>
        public const string CHANGE_SUMMARY_PREFS_STORE = "changesummary.prefs";
        public const string CHANGE_SUMMARY_PREF_KEY_NO_DETAILS_PANE_PROMPT_ON_INCOMPLETE_CHANGES = "changesummary.no_details_pane_prompt_on_incomplete_changes";


        const string NEW_PATCH_ADDED_INTO_PC_PREFS_STORE = "patch.added.into.pc.prefs";
        const string DONT_PROMPT_WHEN_PATCH_ADDED_INTO_KEY = "do_not_ask_again";
        const string DELIVER_OPERATION_PREFS_STORE = "operation.deliver.prefs";
        const string WARN_ON_BUILD_ERRORS_KEY = "warn_on_build_errors";
        /// <summary>
        /// Node name for the link-warning settings. The three keys that follow are attributes on
        /// one node with id DUMMY_UNIQUE_ID, handled by the attribute helpers rather than
        /// UserPreferences.SetPreference.
        /// </summary>
        const string SYMBOLIC_LINK_WITH_WARNING_ACTION = "symbolic.link.with.warning.action";
        const string WARN_ON_BROKEN_LINK = "warn_on_broken_link";
        const string WARN_ON_NON_INTEROPERABLE_LINK = "warn_on_non_interoperable_link";
        const string NEVER_PROMPT_ON_BROKEN_LINK = "never_warn_on_broken_link";

        const string ACCEPT_OPERATION_PREFS_STORE = "operation.accept.prefs";
        const string AUTO_RESOLVE_ON_ACCEPT = "auto_resolve_on_accept";

        //DummyUnique Id to find node for any other purpose
        const string DUMMY_UNIQUE_ID = "1";

        /// <summary>
        /// Store and key for whether a repository workspace is loaded after it is created.
        /// </summary>
        const string WORKSPACE_LOAD_PREFS = "workspace.load.prefs";
        const string LOAD_REPOSITORY_WORKSPACE_AFTER_CREATION = "load.repository.workspace.after.creation";

        /// <summary>
        /// Fallback used when the stored maximum is missing or does not parse. It is also passed to
        /// GetPreference as that key's default.
        /// </summary>
        int DEFAULT_MAX_CHANGES = 1000;

        /// <summary>
        /// Loaded once in the constructor and reused by most accessors. Some getters fetch or
        /// reload the file instead of using this field.
        /// </summary>
        readonly UserPreferences repositoryPreferences;

        #endregion
    

        #region Singleton Instance

        //singleton instance
        static readonly ScmPreferences instance = new ScmPreferences();
        ScmPreferences()
        {
            // Loads the preference file as it stands when the singleton is first created.
            repositoryPreferences = UserPreferences.GetCurrentPreferences(DEFAULT_REPOSITORY_PREFS);
        }
        /// <summary>
        /// The single shared object. Every caller reads and writes through the same cached
        /// preferences.
        /// </summary>
        public static ScmPreferences Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Lets other code open the same preference file by name.
        /// </summary>
        public string GetDefaultRepositoryPrefsFileName
        {
            get
            {
                return DEFAULT_REPOSITORY_PREFS;
            }
        }

        #endregion

        #region Internal

        /// <summary>
        /// Defaults to true when nothing is stored. Setting the value writes "true" or "false"
        /// under the change-set store.
        /// </summary>
        public bool ShowChangeSetFromWebUILinks
        {
            get
            {
                return GetChangeSetFromWebUILinks();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, ShowChangeSets, ShowChangeSetsKey, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Passes "true" as the default to GetPreference, then compares the stored text with
        /// "true". Any other text, including null, gives false.
        /// </summary>
        private bool GetChangeSetFromWebUILinks()
        {
            UserPreference csPreference = UserPreferences.GetPreference(repositoryPreferences, ShowChangeSets, ShowChangeSetsKey, VAL_TRUE);
            return VAL_TRUE.Equals(csPreference.Get(ShowChangeSetsKey));
        }

        /// <summary>
        /// Inverse view of NoDetailsPanePromptOnIncompleteChanges. It reads and writes the same
        /// stored key with the meaning flipped.
        /// </summary>
        public bool DetailsPanePromptOnIncompleteChanges
        {
            get
            {
                return !NoDetailsPanePromptOnIncompleteChanges;
            }
            set
            {
                NoDetailsPanePromptOnIncompleteChanges = !value;
            }
        }

        /// <summary>
        /// The getter fetches the current preferences instead of using the field. If the
        /// change-summary node is absent, it first adds one holding "False" and saves the file. The
        /// local variable hides the field of the same name.
        /// </summary>
        public bool NoDetailsPanePromptOnIncompleteChanges
        {
            get
            {
                //if preference is not set, set it
                UserPreferences repositoryPreferences = UserPreferences.GetCurrentPreferences(DEFAULT_REPOSITORY_PREFS);
                UserPreference[] prefs = repositoryPreferences.GetPreferences(CHANGE_SUMMARY_PREFS_STORE);
                if (prefs == null || prefs.Length == 0)
                {
                    UserPreference changeSummaryPref = new UserPreference(CHANGE_SUMMARY_PREFS_STORE, CHANGE_SUMMARY_PREFS_STORE);
                    changeSummaryPref.Put(CHANGE_SUMMARY_PREF_KEY_NO_DETAILS_PANE_PROMPT_ON_INCOMPLETE_CHANGES, false.ToString());
                    repositoryPreferences.AddPreference(changeSummaryPref);
                    repositoryPreferences.Save();
                }


                // Fetches the preferences again after the possible save, so the lookup below runs
                // against the file state that includes any node just added.
                repositoryPreferences = UserPreferences.GetCurrentPreferences(DEFAULT_REPOSITORY_PREFS);
                prefs = repositoryPreferences.GetPreferences(CHANGE_SUMMARY_PREFS_STORE);
                bool result = false;
                // bool.TryParse ignores case, so "False" written above and "true" both parse. A
                // missing node or text such as "yes" returns false.
                if (prefs == null || prefs.Length == 0 || !bool.TryParse(prefs[0].Get(CHANGE_SUMMARY_PREF_KEY_NO_DETAILS_PANE_PROMPT_ON_INCOMPLETE_CHANGES), out result))
                {
                    return false;
                }

                return result;
            }
            // The setter never creates the node. If the node is absent, it traces an error and
            // drops the value, so the getter must have run at least once for a write to take
            // effect.
            set
            {
                UserPreferences repositoryPreferences = UserPreferences.GetCurrentPreferences(DEFAULT_REPOSITORY_PREFS);
                UserPreference[] prefs = repositoryPreferences.GetPreferences(CHANGE_SUMMARY_PREFS_STORE);
                if (prefs == null || prefs.Length == 0)
                {
                    RTCTrace.Msg(TraceLevel.Error, "ScmPreferences.set_NoDetailsPanePromptOnIncompleteChanges(): Preference not found!!!");
                    return;
                }

                bool val = value;
                // Writes bool.ToString(), i.e. "True"/"False", not the lowercase form used
                // elsewhere. The getter's case-insensitive TryParse reads either form.
                prefs[0].Put(CHANGE_SUMMARY_PREF_KEY_NO_DETAILS_PANE_PROMPT_ON_INCOMPLETE_CHANGES, val.ToString());
                repositoryPreferences.UpdatePreference(prefs[0]);
                repositoryPreferences.Save();

            }
        }

        /// <summary>
        /// Store names are exposed so other code can address the same nodes.
        /// </summary>
        public string GetPendingChangesPrefsStoreName
        {
            get
            {
                return PENDING_CHANGES_PREFS_STORE;
            }
        }

        public string GetPortActionPrefsStoreName
        {
            get
            {
                return PORT_ACTION_PREFS_STORE;
            }
        }


        /// <summary>
        /// Defaults to true. The value is stored in the pending-changes store.
        /// </summary>
        public bool RefreshSandboxOnManualRefreshInPC
        {
            get
            {
                return GetRefreshSandboxOnManualRefresh();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_REFRESH_SANDBOX_KEY, value.ToString().ToLower());
            }
        }

        private bool GetRefreshSandboxOnManualRefresh()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_REFRESH_SANDBOX_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(pcPreference.Get(PC_REFRESH_SANDBOX_KEY));
        }

        /// <summary>
        /// Defaults to true. The value is stored in the pending-changes store.
        /// </summary>
        public bool ShowPendingPatchedInPC
        {
            get
            {
                return GetShowPendingPatchedInPC();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_PATCHES_KEY, value.ToString().ToLower());
            }
        }

        public bool ShowComponentHierarchyInPC
        {
            get
            {
                return GetShowComponentHierarchyInPC();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_COMPONENT_HIERARCHY_KEY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Read-only value derived from RefreshSandboxAndRemoteChangesInPC. That setting defaults
        /// to false, so this one defaults to true.
        /// </summary>
        public bool RefreshRemoteChangesInPC
        {
            get
            {
                return !RefreshSandboxAndRemoteChangesInPC;
            }
        }

        /// <summary>
        /// Defaults to false. Writing true makes RefreshRemoteChangesInPC read false.
        /// </summary>
        public bool RefreshSandboxAndRemoteChangesInPC
        {
            get
            {
                return GetRefreshSandboxAndRemoteChanges();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_REFRESH_SANDBOX_AND_REMOTE_CHANGES_KEY, value.ToString().ToLower());
            }
        }

        private bool GetRefreshSandboxAndRemoteChanges()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_REFRESH_SANDBOX_AND_REMOTE_CHANGES_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(pcPreference.Get(PC_REFRESH_SANDBOX_AND_REMOTE_CHANGES_KEY));
        }

        /// <summary>
        /// Kept in the sync store, not the pending-changes store. Defaults to false.
        /// </summary>
        public bool SyncPCWithFeedsDeliverEvents
        {
            get
            {
                return GetSyncPCWithFeedsDeliverEvents();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, SYNC_PENDING_CHANGES_PREFS_STORE, PC_SYNC_EVENTS_KEY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Also kept in the sync store. Defaults to true.
        /// </summary>
        public bool SyncExternalChangesAutomatically
        {
            get
            {
                return GetSyncExternalChangesAutomatically();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, SYNC_PENDING_CHANGES_PREFS_STORE, SYNC_AUTOMATICALLY_EXTERNAL_CHANGES_KEY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool CheckForChangesBeforeUpload
        {
            get
            {
                return GetCheckForChangesBeforeUpload();
            }
            set
            { 
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, CHECK_FOR_CHANGES_BEFORE_UPLOAD_KEY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Its getter reloads the file on every read instead of using the cached field.
        /// </summary>
        public bool ShowComponentCurrentBaseline
        {
            get
            {
                return GetShowComponentCurrentBaseline();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, SHOW_COMPONENT_CURRENT_BASELINE_KEY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Its getter also reloads the file on every read. Defaults to false.
        /// </summary>
        public bool ReportDeleteDeleteConflicts
        {
            get
            {
                return GetReportDeleteDeleteConflicts();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, REPORT_DELETE_DELETE_CONFLICTS_KEY, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Read-only here; it can only be changed through the public key name. Each read reloads
        /// the file.
        /// </summary>
        public bool HideWarningForDisconnectedComponent
        {
            get
            {
               return GetPreferenceForDisconnectedComponent();
            }
        } 

        /// <summary>
        /// Stored in the port-action store. Defaults to false.
        /// </summary>
        public bool HideWarningForHiddenOutgoingChangesInCompare
        {
            get
            {
                return GetPreferenceForHiddenOutgoing();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PORT_ACTION_PREFS_STORE, PORT_COMPARE_EDITOR_HIDE_PROMPT_FOR_HIDDEN_OUTGOING, value.ToString().ToLower());
            }
        }

        public bool HideWarningForPortEditorClosingAutomatically
        {
            get
            {
                return GetPreferenceForEditorClosing();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PORT_ACTION_PREFS_STORE, PORT_EDITOR_HIDE_PROMPT_FOR_CLOSING_EDITOR, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// The setter stores the integer as text, for example 500 becomes "500".
        /// </summary>
        public int MaxChangesInChangeset
        {
            get
            {
                return GetMaxChangesInChangeset();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, MAX_CHANGES_IN_CHANGESET, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool GetShowPendingPatchedInPC()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_PATCHES_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(pcPreference.Get(PC_SHOW_PATCHES_KEY));
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool GetShowComponentHierarchyInPC()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_COMPONENT_HIERARCHY_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(pcPreference.Get(PC_SHOW_COMPONENT_HIERARCHY_KEY));
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool GetSyncPCWithFeedsDeliverEvents()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, SYNC_PENDING_CHANGES_PREFS_STORE, PC_SYNC_EVENTS_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(pcPreference.Get(PC_SYNC_EVENTS_KEY));
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool GetSyncExternalChangesAutomatically()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, SYNC_PENDING_CHANGES_PREFS_STORE, SYNC_AUTOMATICALLY_EXTERNAL_CHANGES_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(pcPreference.Get(SYNC_AUTOMATICALLY_EXTERNAL_CHANGES_KEY));
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool GetCheckForChangesBeforeUpload()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, CHECK_FOR_CHANGES_BEFORE_UPLOAD_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(pcPreference.Get(CHECK_FOR_CHANGES_BEFORE_UPLOAD_KEY));
        }

        /// <summary>
        /// Passes the result of ReloadCurrentPreferences rather than the cached field, so a value
        /// written to the file by another preferences object is seen.
        /// </summary>
        private bool GetShowComponentCurrentBaseline()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(UserPreferences.ReloadCurrentPreferences(DEFAULT_REPOSITORY_PREFS), PENDING_CHANGES_PREFS_STORE, SHOW_COMPONENT_CURRENT_BASELINE_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(pcPreference.Get(SHOW_COMPONENT_CURRENT_BASELINE_KEY));
        }

        private bool GetReportDeleteDeleteConflicts()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(UserPreferences.ReloadCurrentPreferences(DEFAULT_REPOSITORY_PREFS), 
				PENDING_CHANGES_PREFS_STORE, REPORT_DELETE_DELETE_CONFLICTS_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(pcPreference.Get(REPORT_DELETE_DELETE_CONFLICTS_KEY));
        }

        /// <summary>
        /// Reloads the file like the two getters above. This is the only getter that also checks
        /// the returned preference for null before reading it, and it gives false when it is null.
        /// </summary>
        private bool GetPreferenceForDisconnectedComponent()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(UserPreferences.ReloadCurrentPreferences(DEFAULT_REPOSITORY_PREFS), PENDING_CHANGES_PREFS_STORE, PC_HIDE_WARNING_FOR_DISCONNECTED_COMPONENT, VAL_FALSE);
            return (pcPreference != null && VAL_TRUE.Equals(pcPreference.Get(PC_HIDE_WARNING_FOR_DISCONNECTED_COMPONENT)));
        }


        /// <summary>
        /// Returns the stored number when it parses and DEFAULT_MAX_CHANGES otherwise. For example,
        /// " 250 " is trimmed to "250" and gives 250, while "abc" or null gives 1000.
        /// </summary>
        private int GetMaxChangesInChangeset()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, MAX_CHANGES_IN_CHANGESET, DEFAULT_MAX_CHANGES.ToString());
            int value = -1;
            string pcValue = pcPreference.Get(MAX_CHANGES_IN_CHANGESET);
            if (!String.IsNullOrEmpty(pcValue))
            {
                pcValue = pcValue.Trim();
                bool success = true;
                if (!String.IsNullOrEmpty(pcValue))
                {
                    // TryParse sets value to 0 on failure, but success is then false, so the
                    // default is returned instead.
                    success = Int32.TryParse(pcValue, out value);
                }
                if (success)
                {
                    return value;
                }
            }

            return DEFAULT_MAX_CHANGES;
        }

        /// <summary>
        /// Defaults to true. The value is stored in the pending-changes store.
        /// </summary>
        public bool DecoratePCWithBuildErrors
        {
            get
            {
                return GetDecoratePCWithBuildErrors();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_DECORATE_BUILD_ERRORS_KEY, value.ToString().ToLower());
            }
        }

        private bool GetDecoratePCWithBuildErrors()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_DECORATE_BUILD_ERRORS_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(pcPreference.Get(PC_DECORATE_BUILD_ERRORS_KEY));
        }

        private bool GetShowPortsInPendingChangesPreference()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PENDING_CHANGES_PREFS_STORE, PC_SHOW_PORTS_KEY, VAL_FALSE);
            return VAL_TRUE.Equals(pcPreference.Get(PC_SHOW_PORTS_KEY));
        }


        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool GetPreferenceForHiddenOutgoing()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PORT_ACTION_PREFS_STORE, PORT_COMPARE_EDITOR_HIDE_PROMPT_FOR_HIDDEN_OUTGOING, VAL_FALSE);
            return VAL_TRUE.Equals(pcPreference.Get(PORT_COMPARE_EDITOR_HIDE_PROMPT_FOR_HIDDEN_OUTGOING));
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool GetPreferenceForEditorClosing()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, PORT_ACTION_PREFS_STORE, PORT_EDITOR_HIDE_PROMPT_FOR_CLOSING_EDITOR, VAL_FALSE);
            return VAL_TRUE.Equals(pcPreference.Get(PORT_EDITOR_HIDE_PROMPT_FOR_CLOSING_EDITOR));
        }

        /// <summary>
        /// Reading has side effects: the first read can create the link-warning node and write the
        /// default attribute "true", saving the file each time it does.
        /// </summary>
        public bool ShowWarningForBrokenSymbolicLinks
        {
            get
            {
                UserPreference pcPreference = GetPreferenceNode(repositoryPreferences, ScmPreferences.SYMBOLIC_LINK_WITH_WARNING_ACTION, ScmPreferences.DUMMY_UNIQUE_ID);
                if (pcPreference != null)
                {
                    // VAL_TRUE here is the default that is written when the attribute is absent,
                    // not the value being compared.
                    string val = GetAttributeValue(repositoryPreferences, pcPreference, WARN_ON_BROKEN_LINK, VAL_TRUE);
                    return VAL_TRUE.Equals(val);
                }

                return false;
            }
            set
            {
                // The setter also creates the node if needed, then replaces the attribute and
                // saves.
                UserPreference node = GetPreferenceNode(repositoryPreferences, ScmPreferences.SYMBOLIC_LINK_WITH_WARNING_ACTION, ScmPreferences.DUMMY_UNIQUE_ID);
                if (node != null)
                {
                    SetAttributeValue(repositoryPreferences, node, WARN_ON_BROKEN_LINK, value.ToString().ToLower());
                }
            }
        }

        /// <summary>
        /// Same node as the broken-link warning, but this attribute defaults to false.
        /// </summary>
        public bool ShowWarningForNonInteroperableLinks
        {
            get
            {
                UserPreference pcPreference = GetPreferenceNode(repositoryPreferences, ScmPreferences.SYMBOLIC_LINK_WITH_WARNING_ACTION, ScmPreferences.DUMMY_UNIQUE_ID);
                if (pcPreference != null)
                {
                    string val = GetAttributeValue(repositoryPreferences, pcPreference, WARN_ON_NON_INTEROPERABLE_LINK, VAL_FALSE);
                    return VAL_TRUE.Equals(val);
                }

                return false;
            }
            set
            {
                UserPreference node = GetPreferenceNode(repositoryPreferences, ScmPreferences.SYMBOLIC_LINK_WITH_WARNING_ACTION, ScmPreferences.DUMMY_UNIQUE_ID);
                if (node != null)
                {
                    SetAttributeValue(repositoryPreferences, node, WARN_ON_NON_INTEROPERABLE_LINK, value.ToString().ToLower());
                }
            }
        }

        /// <summary>
        /// Same node as the two link warnings above; this attribute also defaults to false.
        /// </summary>
        public bool NeverPromptForBrokenLinks
        {
            get
            {
                UserPreference pcPreference = GetPreferenceNode(repositoryPreferences, ScmPreferences.SYMBOLIC_LINK_WITH_WARNING_ACTION, ScmPreferences.DUMMY_UNIQUE_ID);
                if (pcPreference != null)
                {
                    string val = GetAttributeValue(repositoryPreferences, pcPreference, NEVER_PROMPT_ON_BROKEN_LINK, VAL_FALSE);
                    return VAL_TRUE.Equals(val);
                }

                return false;
            }
            set
            {
                UserPreference node = GetPreferenceNode(repositoryPreferences, ScmPreferences.SYMBOLIC_LINK_WITH_WARNING_ACTION, ScmPreferences.DUMMY_UNIQUE_ID);
                if (node != null)
                {
                    SetAttributeValue(repositoryPreferences, node, NEVER_PROMPT_ON_BROKEN_LINK, value.ToString().ToLower());
                }
            }
        }

        /// <summary>
        /// Looks up a node by key and id and creates it when missing. The new node is added to and
        /// saved through the field rather than the parent argument; every caller passes the field,
        /// so both refer to the same object.
        /// </summary>
        private UserPreference GetPreferenceNode(UserPreferences parent, string nodeKey, string id)
        {
            UserPreference node = parent.GetPreferences(nodeKey, id);
            if (node == null)
            {
                node = new UserPreference(nodeKey, id);
                repositoryPreferences.AddPreference(node);
                repositoryPreferences.Save();
            }
            return node;
        }

        /// <summary>
        /// attributeValue acts as the default. A stored value, even an empty string, is returned as
        /// is; only a null lookup writes the default, updates the node and saves.
        /// </summary>
        private string GetAttributeValue(UserPreferences parent, UserPreference node, string attributeName, string attributeValue)
        {
            string val = node.Get(attributeName);
            if (val != null)
            {
                //attribute is here, so return the value
                return val;
            }
            else
            {
                //attribute is NOT here, so set it with default value and return the value
                node.Put(attributeName, attributeValue);
                parent.UpdatePreference(node);
                parent.Save();
                return attributeValue;
            }
        }

        /// <summary>
        /// Removes any existing value before putting the new one, then updates the node and saves.
        /// Every call writes the file.
        /// </summary>
        private void SetAttributeValue(UserPreferences parent, UserPreference node, string attributeName, string attributeValue)
        {
            if (node.Get(attributeName) != null)
            {
                //attribute is here, so remove it and add the new value
                node.Remove(attributeName);
            }
            // add new value to attribute
            node.Put(attributeName, attributeValue);
            parent.UpdatePreference(node);
            parent.Save();
        }

        /// <summary>
        /// Kept in the sandbox store. Defaults to true.
        /// </summary>
        public bool PromptUserForSolutionOpen
        {
            get
            {
                return GetPromptUserForSolutionOpen();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, SANDBOX_PREFS_STORE, PROMPT_USER_FOR_SOLUTION_OPEN_KEY, value.ToString().ToLower());
            }
        }

        private bool GetPromptUserForSolutionOpen()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, SANDBOX_PREFS_STORE, PROMPT_USER_FOR_SOLUTION_OPEN_KEY, VAL_TRUE);
            return VAL_TRUE.Equals(pcPreference.Get(PROMPT_USER_FOR_SOLUTION_OPEN_KEY));
        }

        /// <summary>
        /// Kept in its own workspace-load store. Defaults to true.
        /// </summary>
        public bool IsWorkspaceToBeLoadedAfterCreation
        {
            get
            {
                return GetWorkspaceLoadPreferenceAfterCreation();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, WORKSPACE_LOAD_PREFS, LOAD_REPOSITORY_WORKSPACE_AFTER_CREATION, value.ToString().ToLower());
            }
        }

        private bool GetWorkspaceLoadPreferenceAfterCreation()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, WORKSPACE_LOAD_PREFS, LOAD_REPOSITORY_WORKSPACE_AFTER_CREATION, VAL_TRUE);
            return VAL_TRUE.Equals(pcPreference.Get(LOAD_REPOSITORY_WORKSPACE_AFTER_CREATION));
        }

        public string GetNewPatchAddedIntoPCPrefsStoreName
        {
            get
            {
                return NEW_PATCH_ADDED_INTO_PC_PREFS_STORE;
            }
        }

        /// <summary>
        /// Stored inverted under the do-not-ask-again key. Setting true writes "false", and the
        /// getter returns true only when the stored text is exactly "false".
        /// </summary>
        public bool PromptWhenNewPatchAddedInPC
        {
            get
            {
                return GetPromptWhenNewPatchAddedInPC();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, NEW_PATCH_ADDED_INTO_PC_PREFS_STORE, DO_NOT_ASK_AGAIN, (!value).ToString().ToLower());
            }
        }

        /// <summary>
        /// The default "false" means the prompt is on when nothing is stored. Text such as "yes"
        /// turns the prompt off.
        /// </summary>
        private bool GetPromptWhenNewPatchAddedInPC()
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, NEW_PATCH_ADDED_INTO_PC_PREFS_STORE, DO_NOT_ASK_AGAIN, VAL_FALSE);
            return VAL_FALSE.Equals(pcPreference.Get(DO_NOT_ASK_AGAIN));
        }

        /// <summary>
        /// Defaults to false. GetAutoResolveOnAccept below is also public and returns the same
        /// value.
        /// </summary>
        public bool AutoResolveOnAccept
        {
            get
            {
                return GetAutoResolveOnAccept();
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, ACCEPT_OPERATION_PREFS_STORE, AUTO_RESOLVE_ON_ACCEPT, value.ToString().ToLower());
            }
        }

        public bool GetAutoResolveOnAccept()
        {
            UserPreference acceptPreference = UserPreferences.GetPreference(repositoryPreferences, ACCEPT_OPERATION_PREFS_STORE, AUTO_RESOLVE_ON_ACCEPT, VAL_FALSE);
            return VAL_TRUE.Equals(acceptPreference.Get(AUTO_RESOLVE_ON_ACCEPT));
        }

        /// <summary>
        /// The three version-id settings share one store and one reader,
        /// GetIncludeVersionIdPreference, and each defaults to true.
        /// </summary>
        public bool IncludeVersionIdInHistory
        {
            get
            {
                return GetIncludeVersionIdPreference(INCLUDE_VERSION_ID_IN_HISTORY);
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, VERSION_ID_PREFS_STORE, INCLUDE_VERSION_ID_IN_HISTORY, value.ToString().ToLower());
            }
        }

        public bool IncludeVersionIdInIntermediateHistory
        {
            get
            {
                return GetIncludeVersionIdPreference(INCLUDE_VERSION_ID_IN_INTERMEDIATE_HISTORY);
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, VERSION_ID_PREFS_STORE, INCLUDE_VERSION_ID_IN_INTERMEDIATE_HISTORY, value.ToString().ToLower());
            }
        }

        public bool IncludeVersionIdInRepositoryBrowser
        {
            get
            {
                return GetIncludeVersionIdPreference(INCLUDE_VERSION_ID_IN_REPOSITORY_BROWSER);
            }
            set
            {
                UserPreferences.SetPreference(repositoryPreferences, VERSION_ID_PREFS_STORE, INCLUDE_VERSION_ID_IN_REPOSITORY_BROWSER, value.ToString().ToLower());
            }
        }

        /// <summary>
        /// key picks which of the three version-id entries to read. "true" is passed as the default
        /// for each.
        /// </summary>
        private bool GetIncludeVersionIdPreference(String key)
        {
            UserPreference pcPreference = UserPreferences.GetPreference(repositoryPreferences, VERSION_ID_PREFS_STORE, key, VAL_TRUE);
            return VAL_TRUE.Equals(pcPreference.Get(key));
        }
        
        /// <summary>
        /// Backed by a node with a null id. Its values are written with bool.ToString(), not the
        /// lowercase form.
        /// </summary>
        public bool ReplaceBaselineWithHierarchy
        {
            get
            {
                return GetReplaceBaselineWithHierarchy();
            }
            set
            {
                SetReplaceBaselineWithHierarchy(value);
            }
        }


        /// <summary>
        /// If no node exists, it writes true and returns true. Otherwise Boolean.Parse reads
        /// "True"/"False" in any case; text that is not a boolean throws FormatException, and a
        /// null value throws ArgumentNullException.
        /// </summary>
        private bool GetReplaceBaselineWithHierarchy()
        {
            UserPreference node = repositoryPreferences.GetPreferences(ReplaceWithBaselineSelection, null);
            if (node == null)
            {
                SetReplaceBaselineWithHierarchy(true);
                return true;
            }

            return Boolean.Parse(node.Get(ReplaceWithBaseline));
        }


        /// <summary>
        /// Builds a fresh node each time instead of fetching the stored one, hands it to
        /// UpdatePreference, and saves the file.
        /// </summary>
        private void SetReplaceBaselineWithHierarchy(bool replaceWith)
        {
            UserPreference node = new UserPreference(ReplaceWithBaselineSelection, null);
            node.Put(ReplaceWithBaseline, replaceWith.ToString());

            repositoryPreferences.UpdatePreference(node);
            repositoryPreferences.Save();
        }
        #endregion
    }
}
