using System.Runtime.InteropServices;
using com.ibm.team.foundation.core.rcp.resource.extender;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IIgnoredResourceExtender
    {
        /// <summary>
        /// The reason the resource is ignored.
        /// </summary>
        string IgnoredDueTo { get; }
    }
}
