using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// Gives the hierarchy the item editors are opened in (their item id is the controller's
    /// document id); the package offers it as the service SUIHierarchyProvider.
    /// </summary>
    public interface IUIHierarchyProvider
    {
        IVsUIHierarchy GetUIHierarchy();
    }

    /// <summary>
    /// The service type under which the package offers its IUIHierarchyProvider.
    /// </summary>
    [Guid("5b3a8c1e-5d0a-4c3e-9a57-2f1f6b0d7c41")]
    public interface SUIHierarchyProvider
    {
    }
}
