/*
 * Item for the component combo box. It is either a real component, built from one of several DTO
 * or model types with its item id, name and optional owner, or a special placeholder row.
 * Placeholders come from the static node properties, carry IsSpecial and an empty ItemID, and are
 * recognised by comparing Name with a localized resource string. Every instance gets the same
 * component icon.
 */
using System;
using System.Globalization;

using com.ibm.team.foundation.ui.labels;
using com.ibm.team.process.client;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.rest.dto;

namespace com.ibm.team.scm.ui.searchdata {
    public class ComponentData : ComboData {

        /// <summary>
        /// Read from localized resources once, when the type is first used. The Is...Node checks
        /// compare against these values.
        /// </summary>
        private static string ANY_COMPONENT = SCMUILibraryResources.AnyComponent;
        private static string BROWSE = SCMUILibraryResources.Browse;
        private static string PROCESSING = SCMUILibraryResources.Processing;
        private static string SELECT_A_COMPONENT = SCMUILibraryResources.Select_A_Component;

        public string ItemID { get; private set; }
        public string Name { get; private set; }
        public string Owner { get; private set; }
        public bool IsSpecial { get; private set; }

        /// <summary>
        /// Only the id and name of the nested component are kept. An owner, when given, is shown in
        /// DisplayName.
        /// </summary>
        public ComponentData(ComponentDTO component, string owner) {
            this.ItemID = component.Component.ItemId;
            this.Name = component.Component.Name;
            this.Owner = owner;
            this.IsSpecial = false;
            this.Icon = SetIcon();
        }

        public ComponentData(ScmComponent component, string owner) {
            this.ItemID = component.ItemId;
            this.Name = component.Name;
            this.Owner = owner;
            this.IsSpecial = false;
            this.Icon = SetIcon();
        }

        public ComponentData(com.ibm.team.scm.Component component, string owner) {
            this.ItemID = component.ItemId;
            this.Name = component.Name;
            this.Owner = owner;
            this.IsSpecial = false;
            this.Icon = SetIcon();
        }

        /// <summary>
        /// Leaves Owner empty, so DisplayName shows the name alone.
        /// </summary>
        public ComponentData(string itemId, string name) {
            this.ItemID = itemId;
            this.Name = name;
            this.Owner = string.Empty;
            this.IsSpecial = false;
            this.Icon = SetIcon();
        }

        private string SetIcon() {
            return "..\\compont_obj.gif";
        }

        private ComponentData(string name) {
            this.ItemID = string.Empty;
            this.Name = name;
            this.Owner = string.Empty;
            this.IsSpecial = true;
            this.Icon = SetIcon();
        }

        /// <summary>
        /// Returns a new instance on each read, so recognise placeholders with IsAnyComponentNode
        /// or IsBrowseNode, not by reference.
        /// </summary>
        public static ComponentData AnyComponentNode {
            get { return new ComponentData(ANY_COMPONENT); }
        }

        public static ComponentData SelectAComponentNode {
            get { return new ComponentData(SELECT_A_COMPONENT); }
        }

        public static ComponentData ProcessingNode {
            get { return new ComponentData(PROCESSING); }
        }

        public bool IsBrowseNode {
            // A real component whose name equals the Browse label is not matched, because
            // IsSpecial is false for it.
            get { return this.IsSpecial && this.Name.Equals(BROWSE); }
        }

        public bool IsAnyComponentNode {
            get { return this.IsSpecial && this.Name.Equals(ANY_COMPONENT); }
        }

        public static ComponentData BrowseComponetNode {
            get { return new ComponentData(BROWSE); }
        }

        /// <summary>
        /// With an owner, both parts are escaped for accelerator characters and joined as
        /// Name[Owner]; name Core and owner Build show as Core[Build]. Without an owner, Name is
        /// returned as is.
        /// </summary>
        public string DisplayName {
            get {
                if (!string.IsNullOrEmpty(this.Owner)) {
                    return string.Format(CultureInfo.CurrentCulture, "{0}[{1}]", LabelUtil.PreserveAcceleratorCharacter(this.Name), LabelUtil.PreserveAcceleratorCharacter(this.Owner));
                }
                else {
                    return this.Name;
                }
            }
        }
    }
}
