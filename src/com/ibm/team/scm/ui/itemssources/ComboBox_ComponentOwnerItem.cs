/*
 * Wraps owner choices for a combo box. OwnerData holds an owner's item id, name, user id, kind and
 * icon file name. ComboBox_ComponentOwnerItem copies its display name and resolved icon URI into
 * read-only properties for binding. Besides real contributors, team areas and project areas,
 * OwnerData offers placeholder entries for any user, current user, other user and other team or
 * project area. These are built through a private constructor that marks them special, and the Is…
 * properties recognise a placeholder by that mark plus its localized name.
 */
using System;

using com.ibm.team.scm.ui;
using com.ibm.team.process.common;
using com.ibm.team.foundation.ui.labels;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ComboBox_ComponentOwnerItem
    {
        private OwnerData handle;
        private string name;
        private Uri icon;

        /// <summary>
        /// Name and icon URI are captured once here, so setting handle.Icon later does not change
        /// what this item shows.
        /// </summary>
        public ComboBox_ComponentOwnerItem(OwnerData handle)
        {
            this.name = handle.DisplayName;
            this.handle = handle;
            this.icon = SCMImageCollection.GetImageUri(handle.Icon);
        }

        public String Name
        {
            get { return name; }
        }

        public OwnerData Handle
        {
            get { return handle; }
        }

        public Uri Icon
        {
            get { return icon; }
        }
    }


    /// <summary>
    /// data structure used to display ownership in combo box.
    /// </summary>
    public class OwnerData
    {
        /// <summary>
        /// Localized labels read once, when the class is first used. The placeholder properties use
        /// them as names and the Is… checks compare against them.
        /// </summary>
        private static string CURRENT_USER = com.ibm.team.scm.ui.resources.SCMUILibraryResources.CurrentUser;
        private static string ANY_USER = com.ibm.team.scm.ui.resources.SCMUILibraryResources.Any;
        private static string OTHER_USER = com.ibm.team.scm.ui.resources.SCMUILibraryResources.OtherUser;
        private static string OTHER_TEAM_PA = com.ibm.team.scm.ui.resources.SCMUILibraryResources.OtherTeamProjectArea;

        private string icon;

        public String Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public string DisplayName
        {
            get
            {
                return LabelUtil.PreserveAcceleratorCharacter(Name);
            }
        }

        public String ItemID { get; private set; }
        public String Name { get; private set; }
        public String UserID { get; private set; }
        /// <summary>
        /// True only for placeholders made by the private constructor, so a real contributor whose
        /// name equals a placeholder label is never taken for one.
        /// </summary>
        public Boolean IsSpecial { get; private set; }

        public OwnerType Type { get; private set; }

        public OwnerData(ContributorWorkingCopy user)
			: this(user.ItemId, user.Name, user.UserId, OwnerType.CONTRIBUTOR)
		{
		}

        public OwnerData(String ItemID, String Name, String UserID, OwnerType type)
        {
            this.ItemID = ItemID;
            this.Name = Name;
            this.UserID = UserID;
            this.Type = type;
            // Must follow the Type assignment, because GetIcon switches on it.
            this.Icon = GetIcon();
        }

        private String GetIcon()
        {
            switch (Type)
            {
                case OwnerType.CONTRIBUTOR:
                    return SCMImageCollection.USER;
                case OwnerType.TEAM_AREA:
                    return "teamarea_obj.gif";
                case OwnerType.PROJECT_AREA:
                    return "projectarea_obj.gif";
                // Any other OwnerType falls back to the user icon.
                default:
                    return SCMImageCollection.USER;
            }
        }

        /// <summary>
        /// Placeholders get empty ItemID and UserID, so code that needs a real item id has to check
        /// IsSpecial first.
        /// </summary>
        private OwnerData(string name, OwnerType type)
            : this(String.Empty, name, String.Empty, type)
        {
            IsSpecial = true;
        }

        /// <summary>
        /// Each read returns a new instance, so compare with IsAnyUser rather than by reference;
        /// the same holds for the other placeholder properties.
        /// </summary>
        public static OwnerData AnyUser
        {
            get { return new OwnerData(ANY_USER, OwnerType.CONTRIBUTOR); }
        }

        public Boolean IsAnyUser
        {
            get { return IsSpecial && this.Name.Equals(ANY_USER); }
        }

        public Boolean IsCurrentUser
        {
            get { return IsSpecial && this.Name.Equals(CURRENT_USER); }
        }

        public Boolean IsTeamPaArea
        {
            get { return IsSpecial && this.Name.Equals(OTHER_TEAM_PA); }
        }

        public static OwnerData CurrentUserNode
        {
            get
            {
                return new OwnerData(CURRENT_USER, OwnerType.CONTRIBUTOR);
            }
        }

        public static OwnerData OtherUserNode
        {
            get
            {
                return new OwnerData(OTHER_USER, OwnerType.CONTRIBUTOR);
            }
        }

        public static OwnerData OtherTeamPaArea
        {
            get
            {
                return new OwnerData(OTHER_TEAM_PA, OwnerType.TEAM_AREA);
            }
        }

        public Boolean IsOtherUser
        {
            get { return IsSpecial && this.Name.Equals(OTHER_USER); }
        }
    }

}
