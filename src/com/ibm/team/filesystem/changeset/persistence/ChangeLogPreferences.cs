/*
 * Stores the user's change log options in the "changelog.prefs" user preference store and exposes
 * each option as a typed property backed by a string value. Every getter reads through
 * UserPreferences.GetPreference with a per-key default and converts the stored text, and every
 * setter writes the text form straight back with SetPreference. Booleans round-trip as lowercase
 * "true" or "false", enums by member name, and the saved area list as one comma-joined string. A
 * single shared instance loads the store once and is reached through Instance.
 */
using System.Collections.Generic;
using ChangeLog = com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;
using com.ibm.team.foundation.core.preferences;
namespace com.ibm.team.filesystem.changeset.persistence {
	public class ChangeLogPreferences {
		/// <summary>
		/// Name of the preference store, also passed with every read and write so they all target
		/// the same store.
		/// </summary>
		private const string DEFAULT_REPOSITORY_PREFS = "changelog.prefs";
		private const string VAL_TRUE = "true", VAL_FALSE = "false";
		private const string CONTRIBUTOR_DEFAULT_FORMAT = "{name} <{email}>";
		private const string DATE_DEFAULT_FORMAT = "yyyy/MM/dd HH:mm:ss";
		/// <summary>
		/// Text stored when no path has been saved; the getters that use it turn it into null.
		/// </summary>
		private const string UNSET_PATH = "null";
		/// <summary>
		/// This and FLOW_TARGETS_DEFAULT serve both as the stored default and as a case label in
		/// the matching getter, so each must equal the enum member name the setter writes.
		/// </summary>
		private const string RE_ROOT_DEPTH_DEFAULT = "Disabled";
		private const string FLOW_TARGETS_DEFAULT = "Both";

		/// <summary>
		/// Keys under which each option is stored; renaming one makes previously saved values
		/// unreachable, and reads then fall back to the default.
		/// </summary>
		private const string SAVE_TO_CLIPBOARD = "save_to_clipboard", SAVE_TO_FILE = "save_to_file", AREA_LOCATION = "area_location",
		INCLUDE_COMPONENTS = "include_components", INCLUDE_BASELINES = "include_baselines", INCLUDE_BASELINES_CREATOR = "include_baselines_creator",
		INCLUDE_BASELINES_CREATION_DATE = "include_baselines_creation_date", INCLUDE_CHANGE_SETS = "include_change_sets",
		INCLUDE_CHANGE_SETS_CREATOR = "include_change_sets_creator", INCLUDE_CHANGE_SETS_CREATION_DATE = "include_change_sets_creation_date",
		SHOW_CHILD_WORK_ITEMS = "show_child_work_items", INCLUDE_WORK_ITEMS = "include_work_items", INCLUDE_FS_CHANGES = "include_fs_changes",
		INCLUDE_VERSION_IDS = "include_version_ids", INCLUDE_ITEM_IDS = "include_item_ids", HIDE_EMPTY_DIRECTIONS = "hide_empty_directions",
		HIDE_UNCHANGED_COMPS = "hide_unchanged_comps", OUTPUT_IN_CSV = "output_in_csv", CONTRIBUTOR_NAME = "contributor_name", DATE = "date", RE_ROOT_DEPTH = "re_root_depth", SHOW_FLOW_TARGETS = "show_flow_targets", 
		SAVED_AREA_LOCATIONS = "saved_area_locations";

		private readonly UserPreferences changeLogPreferences;

		/// <summary>
		/// Created when the type is first used, and the private constructor keeps it the only
		/// instance.
		/// </summary>
		private static readonly ChangeLogPreferences instance = new ChangeLogPreferences();

		private ChangeLogPreferences() {
			// Loads the store once; every property reads and writes through this handle.
			changeLogPreferences = UserPreferences.GetCurrentPreferences(DEFAULT_REPOSITORY_PREFS);
		}

		public static ChangeLogPreferences Instance { get { return instance; } }

		public bool SaveToClipboard {
			get { return GetSaveToClipboard(); }
			// bool.ToString gives "True" or "False", so ToLower is needed for the getter's exact
			// match against "true".
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVE_TO_CLIPBOARD, value.ToString().ToLower()); }
		}
		private bool GetSaveToClipboard() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVE_TO_CLIPBOARD, VAL_TRUE);
			// The comparison is case-sensitive: any stored text other than "true", including
			// "True", reads as false. Saving to the clipboard is on by default.
			return VAL_TRUE.Equals(setting.Get(SAVE_TO_CLIPBOARD));
		}

		public bool SaveToFile {
			get { return GetSaveToFile(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVE_TO_FILE, value.ToString().ToLower()); }
		}
		private bool GetSaveToFile() {
			// Saving to a file is off by default.
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVE_TO_FILE, VAL_FALSE);
			return VAL_TRUE.Equals(setting.Get(SAVE_TO_FILE));
		}

		public string AreaLocation {
			get { return GetAreaLocation(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, AREA_LOCATION, value.ToString()); }
		}
		private string GetAreaLocation() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, AREA_LOCATION, UNSET_PATH);
			string location = setting.Get(AREA_LOCATION);
			// The "null" marker is read back as null, so callers see no location until one has
			// been saved.
			return (location.Equals(UNSET_PATH)) ? null : location;
		}

		public bool IncludeComponents {
			get { return GetIncludeComponents(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_COMPONENTS, value.ToString().ToLower()); }
		}
		private bool GetIncludeComponents() {
			// Components, baselines, change sets and work items default to included, while the
			// creator, creation date, ID and other detail options default to off.
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_COMPONENTS, VAL_TRUE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_COMPONENTS));
		}

		public bool IncludeBaselines {
			get { return GetIncludeBaselines(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES, value.ToString().ToLower()); }
		}
		private bool GetIncludeBaselines() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES, VAL_TRUE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_BASELINES));
		}

		public bool IncludeBaselinesCreator {
			get { return GetIncludeBaselinesCreator(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES_CREATOR, value.ToString().ToLower()); }
		}
		private bool GetIncludeBaselinesCreator() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES_CREATOR, VAL_FALSE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_BASELINES_CREATOR));
		}

		public bool IncludeBaselinesCreationDate {
			get { return GetIncludeBaselinesCreationDate(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES_CREATION_DATE, value.ToString().ToLower()); }
		}
		private bool GetIncludeBaselinesCreationDate() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_BASELINES_CREATION_DATE, VAL_FALSE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_BASELINES_CREATION_DATE));
		}

		public bool IncludeChangeSets {
			get { return GetIncludeChangeSets(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS, value.ToString().ToLower()); }
		}
		private bool GetIncludeChangeSets() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS, VAL_TRUE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_CHANGE_SETS));
		}

		public bool IncludeChangeSetsCreator {
			get { return GetIncludeChangeSetsCreator(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS_CREATOR, value.ToString().ToLower()); }
		}
		private bool GetIncludeChangeSetsCreator() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS_CREATOR, VAL_FALSE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_CHANGE_SETS_CREATOR));
		}

		public bool IncludeChangeSetsCreationDate {
			get { return GetIncludeChangeSetsCreationDate(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS_CREATION_DATE, value.ToString().ToLower()); }
		}
		private bool GetIncludeChangeSetsCreationDate() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_CHANGE_SETS_CREATION_DATE, VAL_FALSE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_CHANGE_SETS_CREATION_DATE));
		}

		public bool ShowChildWorkItems {
			get { return GetShowChildWorkItems(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SHOW_CHILD_WORK_ITEMS, value.ToString().ToLower()); }
		}
		private bool GetShowChildWorkItems() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SHOW_CHILD_WORK_ITEMS, VAL_FALSE);
			// Child work items are hidden unless the user turns them on.
			return VAL_TRUE.Equals(setting.Get(SHOW_CHILD_WORK_ITEMS));
		}

		public bool IncludeWorkItems {
			get { return GetIncludeWorkItems(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_WORK_ITEMS, value.ToString().ToLower()); }
		}
		private bool GetIncludeWorkItems() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_WORK_ITEMS, VAL_TRUE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_WORK_ITEMS));
		}

		public bool IncludeFSChanges {
			get { return GetIncludeFSChanges(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_FS_CHANGES, value.ToString().ToLower()); }
		}
		private bool GetIncludeFSChanges() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_FS_CHANGES, VAL_FALSE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_FS_CHANGES));
		}

		public bool IncludeVersionIDs {
			get { return GetIncludeVersionIDs(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_VERSION_IDS, value.ToString().ToLower()); }
		}
		private bool GetIncludeVersionIDs() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_VERSION_IDS, VAL_FALSE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_VERSION_IDS));
		}

		public bool IncludeItemIDs {
			get { return GetIncludeItemIDs(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_ITEM_IDS, value.ToString().ToLower()); }
		}
		private bool GetIncludeItemIDs() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, INCLUDE_ITEM_IDS, VAL_FALSE);
			return VAL_TRUE.Equals(setting.Get(INCLUDE_ITEM_IDS));
		}

		public bool HideEmptyDirections {
			get { return GetHideEmptyDirections(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, HIDE_EMPTY_DIRECTIONS, value.ToString().ToLower()); }
		}
		private bool GetHideEmptyDirections() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, HIDE_EMPTY_DIRECTIONS, VAL_FALSE);
			// Empty directions are shown by default.
			return VAL_TRUE.Equals(setting.Get(HIDE_EMPTY_DIRECTIONS));
		}

		public bool HideUnchangedComps {
			get { return GetHideUnchangedComps(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, HIDE_UNCHANGED_COMPS, value.ToString().ToLower()); }
		}
		private bool GetHideUnchangedComps() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, HIDE_UNCHANGED_COMPS, VAL_FALSE);
			return VAL_TRUE.Equals(setting.Get(HIDE_UNCHANGED_COMPS));
		}

		public bool OutputInCSV {
			get { return GetOutputInCSV(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, OUTPUT_IN_CSV, value.ToString().ToLower()); }
		}
		private bool GetOutputInCSV() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, OUTPUT_IN_CSV, VAL_FALSE);
			// CSV output stays off until it is explicitly set.
			return VAL_TRUE.Equals(setting.Get(OUTPUT_IN_CSV));
		}

		public string ContributorName {
			get { return GetContributorName(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, CONTRIBUTOR_NAME, value.ToString()); }
		}
		private string GetContributorName() {
			// Default contributor template; the placeholders in braces are stored as plain text
			// and this class never fills them in.
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, CONTRIBUTOR_NAME, CONTRIBUTOR_DEFAULT_FORMAT);
			return setting.Get(CONTRIBUTOR_NAME);
		}

		public string Date {
			get { return GetDate(); }
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, DATE, value.ToString()); }
		}
		private string GetDate() {
			// The default is a custom date and time format pattern kept as text; this class only
			// stores it and never applies it.
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, DATE, DATE_DEFAULT_FORMAT);
			return setting.Get(DATE);
		}

		public ChangeLog.Depth ReRootDepth {
			get { return GetReRootDepth(); }
			// Stores the enum member name, so Depth.Root becomes "Root", which GetReRootDepth maps
			// back.
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, RE_ROOT_DEPTH, value.ToString()); }
		}

		public ChangeLog.ChangeLogParms.FlowDirection ShowTargets {
			get { return GetShowTargets(); }
			// Stores the member name for GetShowTargets to parse back.
			set { UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SHOW_FLOW_TARGETS, value.ToString()); }
		}

		public List<string> SavedAreaLocations {
			get { return GetSavedAreaLocations();  }
			set
			{
				string areaLocations = string.Empty;
                // Joins with commas, so ["C:\a", "D:\b"] is stored as "C:\a,D:\b". A location
                // containing a comma comes back as two entries, and an empty list is stored as an
                // empty string that reads back as a list holding one empty string.
                areaLocations = string.Join(",", value);
				UserPreferences.SetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVED_AREA_LOCATIONS, areaLocations);
			}
		}
		private List<string> GetSavedAreaLocations() {
			// The "null" marker means nothing has been saved yet; the getter returns null in that
			// case and also when the setting or its value is null.
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SAVED_AREA_LOCATIONS, UNSET_PATH);
			if (setting!=null) {
				string areaLocation = setting.Get(SAVED_AREA_LOCATIONS);
				if (areaLocation != null)
				{
					if (areaLocation.Equals(UNSET_PATH))
						return null;
					// Splits on commas, reversing the setter, so "a,b" gives ["a", "b"].
					return new List<string>(areaLocation.Split(','));
				}
			}
			return null;
		}



		/// <summary>
		/// Maps the stored name back to a direction. "Both" is returned when nothing was stored,
		/// but an unrecognized string maps to Outgoing, not to Both.
		/// </summary>
		private ChangeLog.ChangeLogParms.FlowDirection GetShowTargets() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, SHOW_FLOW_TARGETS, FLOW_TARGETS_DEFAULT);
			string depth = setting.Get(SHOW_FLOW_TARGETS);

			switch (depth) {
			case "Incoming": return ChangeLog.ChangeLogParms.FlowDirection.Incoming;
			case "Outgoing": return ChangeLog.ChangeLogParms.FlowDirection.Outgoing;
			case FLOW_TARGETS_DEFAULT: return ChangeLog.ChangeLogParms.FlowDirection.Both;
			default: return ChangeLog.ChangeLogParms.FlowDirection.Outgoing;
			}

		}
		/// <summary>
		/// Each recognized name maps to the Depth member of the same name; anything else, like the
		/// default "Disabled", yields Disabled.
		/// </summary>
		private ChangeLog.Depth GetReRootDepth() {
			UserPreference setting = UserPreferences.GetPreference(changeLogPreferences, DEFAULT_REPOSITORY_PREFS, RE_ROOT_DEPTH, RE_ROOT_DEPTH_DEFAULT);
			string depth = setting.Get(RE_ROOT_DEPTH);

			switch (depth) {
			case RE_ROOT_DEPTH_DEFAULT: return ChangeLog.Depth.Disabled;
			case "Root": return ChangeLog.Depth.Root;
			case "FlowDirections": return ChangeLog.Depth.FlowDirections;
			case "Components": return ChangeLog.Depth.Components;
			case "Baselines": return ChangeLog.Depth.Baselines;
			default: return ChangeLog.Depth.Disabled;
			}
		}
	}
}
