/*
 * Item for the owner combo box. It describes a contributor, team area or project area, or a
 * special placeholder such as any user or the current user. Real entries keep an item id, a name,
 * a user id and an owner type, and the icon is picked from the type. Placeholders are built by the
 * static properties with empty ids and IsSpecial set, and are recognised by comparing Name with
 * localized resource strings.
 */
using System;

using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.searchdata {
    public class UserData : ComboData {

        private static string CURRENT_USER = SCMUILibraryResources.CurrentUser;
        private static string ANY_USER = SCMUILibraryResources.Any;
        private static string OTHER_USER = SCMUILibraryResources.OtherUser;
        private static string OTHER_TEAM_PA = SCMUILibraryResources.OtherTeamProjectArea;

        public string ItemID { get; private set; }
        public string Name { get; private set; }
        public string UserID { get; private set; }
        public bool IsSpecial { get; private set; }
        public OwnerType Type { get; private set; }

        /// <summary>
        /// A DTO always becomes a contributor entry.
        /// </summary>
        public UserData(ContributorDTO user) : this(user.ItemId, user.Name, user.UserId, OwnerType.CONTRIBUTOR) { }

        /// <summary>
        /// IsSpecial is left false here. Only the private placeholder constructor sets it, after
        /// this one has already chosen the icon from the type.
        /// </summary>
        public UserData(string ItemID, string Name, string UserID, OwnerType type) {
            this.ItemID = ItemID;
            this.Name = Name;
            this.UserID = UserID;
            this.Type = type;
            this.Icon = GetIcon();
        }

        private string GetIcon() {
            // Any type other than team area or project area falls back to the user icon.
            switch (Type) {
                case OwnerType.CONTRIBUTOR: return "..\\" + ImagePool.USER;
                case OwnerType.TEAM_AREA: return "..\\" + ImagePool.TEAM_AREA;
                case OwnerType.PROJECT_AREA: return "..\\" + ImagePool.PROJECT_AREA;
                default: return "..\\" + ImagePool.USER;
            }
        }

        private UserData(string name, OwnerType type) : this(string.Empty, name, string.Empty, type) {
            this.IsSpecial = true;
        }

        /// <summary>
        /// Returns a new instance per read, so use IsAnyUser and the other Is... properties to
        /// recognise it.
        /// </summary>
        public static UserData AnyUser {
            get { return new UserData(ANY_USER, OwnerType.CONTRIBUTOR); }
        }

        public bool IsAnyUser {
            get { return this.IsSpecial && this.Name.Equals(ANY_USER); }
        }

        public bool IsCurrentUser {
            get { return this.IsSpecial && this.Name.Equals(CURRENT_USER); }
        }

        public bool IsTeamPaArea {
            get { return this.IsSpecial && this.Name.Equals(OTHER_TEAM_PA); }
        }

        public static UserData CurrentUserNode {
            get { return new UserData(CURRENT_USER, OwnerType.CONTRIBUTOR); }
        }

        public static UserData OtherUserNode {
            get { return new UserData(OTHER_USER, OwnerType.CONTRIBUTOR); }
        }

        /// <summary>
        /// The only placeholder with the team area type, so it is the one that shows the team area
        /// icon.
        /// </summary>
        public static UserData OtherTeamPaArea {
            get { return new UserData(OTHER_TEAM_PA, OwnerType.TEAM_AREA); }
        }

        public bool IsOtherUser {
            get { return this.IsSpecial && this.Name.Equals(OTHER_USER); }
        }

        public string DisplayName {
            // Escaped for placeholders and real entries alike.
            get { return LabelUtil.PreserveAcceleratorCharacter(this.Name); }
        }
    }
}
