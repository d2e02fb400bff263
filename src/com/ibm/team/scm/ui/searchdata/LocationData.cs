/*
 * Item for the location combo box. It covers real workspaces, streams and other typed locations,
 * plus special placeholder rows such as any location or the baseline choice. Real entries keep an
 * item id, a name and a type string, and their icon is chosen from the type and the stream flag.
 * Placeholders come from the static node properties, with IsSpecial set, an empty ItemID and a
 * null IdType, and are told apart by comparing Name with localized resource strings.
 */
using System;
using System.Globalization;

using com.ibm.team.foundation.ui.labels;
using com.ibm.team.process.client;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.resources;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.searchdata {
    public class LocationData : ComboData {

        private static string ANY_LOCATION = SCMUILibraryResources.AnyLocation;
        private static string WORKSPACE_STREAM = SCMUILibraryResources.WorksapceOrStream;
        private static string BASELINE = SCMUILibraryResources.Baseline;
        private static string STREAM = SCMUILibraryResources.Stream_menu;
        private static string SELECT_A_LOCATION = SCMUILibraryResources.Select_A_Location;

        public string ItemID { get; private set; }
        public string Name { get; private set; }
        public string IdType { get; private set; }
        public bool IsSpecial { get; private set; }
        public bool IsStream { get; private set; }

        /// <summary>
        /// IsStream stays false here, so an entry with type "workspace" gets the workspace icon and
        /// any other type gets the streams icon.
        /// </summary>
        public LocationData(string itemID, string name, string type) {
            this.ItemID = itemID;
            this.Name = name;
            this.IsSpecial = false;
            this.IdType = type;
            this.Icon = GetIcon(this.IdType, false);
        }

        /// <summary>
        /// Always records the type as workspace, streams included. IsStream tells the two apart and
        /// picks the icon.
        /// </summary>
        public LocationData(string itemID, string name, bool isStream) {
            this.ItemID = itemID;
            this.Name = name;
            this.IsSpecial = false;
            this.IdType = "workspace";
            this.Icon = GetIcon(this.IdType, isStream);
            IsStream = isStream;
        }

        /// <summary>
        /// For type "workspace", true gives stream_obj and false gives workspace_obj. Any other
        /// type, null included, gives streams_obj.
        /// </summary>
        private static string GetIcon(string type, bool isStream) {
            if (type == "workspace")
            {
                return isStream ? "..\\stream_obj.gif" : "..\\workspace_obj.gif";
            }
            else {
                return "..\\streams_obj.gif";
            }
        }

        /// <summary>
        /// Placeholder rows all share the streams icon and have no type, so IsWorkspaceStream is
        /// false for them.
        /// </summary>
        private LocationData(string name) {
            this.ItemID = string.Empty;
            this.Name = name;
            this.IsSpecial = true;
            this.IdType = null;
            this.Icon = "..\\streams_obj.gif";
        }

        /// <summary>
        /// Each read builds a new instance, so test placeholders with the Is...Node properties.
        /// </summary>
        public static LocationData AnyLocationNode {
            get { return new LocationData(ANY_LOCATION); }
        }

        public static LocationData SelectALocationNode {
            get { return new LocationData(SELECT_A_LOCATION); }
        }

        public bool IsAnyLocationNode {
            get { return this.IsSpecial && this.Name.Equals(ANY_LOCATION); }
        }

        public bool IsSelectALocationNode {
            get { return this.IsSpecial && this.Name.Equals(SELECT_A_LOCATION); }
        }

        public static LocationData WorkspaceStreamLocationNode {
            get { return new LocationData(WORKSPACE_STREAM); }
        }

        public static LocationData StreamLocationNode {
            get { return new LocationData(STREAM); }
        }

        public static LocationData BaselineLocationNode {
            get { return new LocationData(BASELINE); }
        }

        /// <summary>
        /// Placeholder names are returned unescaped. Real names pass through
        /// PreserveAcceleratorCharacter, and the "{0}" format adds nothing beyond that.
        /// </summary>
        public string DisplayName {
            get {
                if (this.IsSpecial) {
                    return this.Name;
                }
                return string.Format(CultureInfo.CurrentCulture, "{0}", LabelUtil.PreserveAcceleratorCharacter(this.Name));
            }
        }

        public bool IsWorkspaceStreamNode {
            get {
                return this.IsSpecial && this.Name.Equals(WORKSPACE_STREAM);
            }
        }

        public bool IsStreamNode {
            get {
                return this.IsSpecial && this.Name.Equals(STREAM);
            }
        }

        /// <summary>
        /// True for any real entry typed workspace, which includes streams made by the bool
        /// constructor; check IsStream to separate them.
        /// </summary>
        public bool IsWorkspaceStream {
            get {
                return !this.IsSpecial && !string.IsNullOrEmpty(this.IdType) && "workspace".Equals(this.IdType);
            }
        }

        public bool IsBaselineNode {
            get { return this.IsSpecial && this.Name.Equals(BASELINE); }
        }

    }
}
