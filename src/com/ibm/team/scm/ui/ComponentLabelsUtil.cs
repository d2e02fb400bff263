/*
 * Picks decorator text for hierarchical component labels from the library's resource strings,
 * returning null when no decoration applies so that callers can leave the label plain.
 */
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
    class ComponentLabelsUtil
    {
        public static string GetSubcomponentCycleText(IHierarchicalComponentWorkingCopy component)
        {
            // A cycle that contains the component itself takes precedence over a cycle elsewhere
            // in its branch.
            if (component.InCycle)
            {
                return SCMUILibraryResources.SubcomponentCycleDecorator;
            }
            if (component.BranchContainsCycles)
            {
                return SCMUILibraryResources.SubcomponentCycleInBranchDecorator;
            }

            return null;
        }

        public static string GetMissingComponentText(IHierarchicalComponentWorkingCopy component, bool isStream)
        {
            // The missing and inaccessible texts split on IsAccessible, so at most one of them
            // applies to a component.
            if (component is MissingComponentWorkingCopy && !component.InWorkspace && component.IsAccessible)
            {
                return isStream ? SCMUILibraryResources.ComponentMissingInStream : SCMUILibraryResources.ComponentMissingInWorkspace;
            }

            return null;
        }

        public static string GetInaccessibleComponentText(IHierarchicalComponentWorkingCopy component)
        {
            if (component is MissingComponentWorkingCopy && !component.IsAccessible)
            {
                return SCMUILibraryResources.ComponentNotAccessible;
            }

            return null;
        }
    }
}
