/*
 * Treats the string given to the attribute as a resource key and shows its localized text, falling
 * back to the key itself when no resource exists.
 */
using System.ComponentModel;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    public class GlobalDisplayNameAttribute : DisplayNameAttribute
    {
        public GlobalDisplayNameAttribute(string displayName) : base(displayName) { }

        public override string DisplayName
        {
            get
            { 
                return SCMUILibraryResources.ResourceManager.GetString(DisplayNameValue) ?? base.DisplayName;
            }
        }
    }
}
