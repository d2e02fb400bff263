/*
 * Data contracts for contributed menu data: a list of menu items, each with a header, a command
 * name and an enabled flag. The wire names come from the string constants below, so a renamed
 * constant changes the serialized field name.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.process.webui.winform.data
{
    [DataContract]
    public class WebLinkContributedMenuData
    {
        [DataMember(Name = WebLinkContributedMenuDataConsts.MenuItems)]
        public WebContributedMenuItem[] MenuItems { get; set; }
    } // end WebLinkContributedMenuData

    [DataContract]
    public class WebContributedMenuItem
    {
        [DataMember(Name = WebLinkContributedMenuDataConsts.MenuHeader)]
        public string MenuHeader { get; set; }

        [DataMember(Name = WebLinkContributedMenuDataConsts.CommandName)]
        public string CommandName { get; set; }

        /// <summary>
        /// Serialized under "enabled". When a document leaves it out, the value stays false, the
        /// bool default.
        /// </summary>
        [DataMember(Name = WebLinkContributedMenuDataConsts.Enabled)]
        public bool Enabled { get; set; }

    } // end class WebContributedMenuItem

    /// <summary>
    /// Gives the DataMember attributes fixed names, so the serialized names stay the same even when
    /// a property is renamed.
    /// </summary>
    public class WebLinkContributedMenuDataConsts
    {
        public const string MenuHeader = "menuHeader";
        public const string CommandName = "commandName";
        public const string Enabled = "enabled";
        public const string IconUrl = "IconUrl";
        public const string MenuItems = "menuItems";
    }
} // end ns com.ibm.team.process.webui.winform.data
