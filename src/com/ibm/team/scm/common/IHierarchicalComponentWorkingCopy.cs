
namespace com.ibm.team.scm.common
{
    /// <summary>
    /// A component node in the hierarchy tree, adding its workspace context to the generic item.
    /// </summary>
    public interface IHierarchicalComponentWorkingCopy : IHierarchicalWorkingCopy
    {
        /// <summary>The components display name, suitable for presentation in a UI.</summary>
        string DisplayName
        {
            get;
        }

        /// <summary>The Workspace in which this component is compatible.</summary>
        Workspace Parent
        {
            get;
        }

        /// <summary>Whether this component is part of the currently selected workspace.</summary>
        bool InWorkspace
        {
            get;
        }
    }
}
