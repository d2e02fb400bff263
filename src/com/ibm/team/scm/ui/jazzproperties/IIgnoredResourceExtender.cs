/*
 * Dual COM interface exposing one read-only string, IgnoredDueTo.
 */
using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IIgnoredResourceExtender
    {
        string IgnoredDueTo { get; }
    }
}
