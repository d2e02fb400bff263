/*
 * Dual COM interface, callable through both its vtable and IDispatch, that exposes a single
 * read-only FileProperties value.
 */
using System.Runtime.InteropServices;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.itemssources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IFileResourceExtender
    {
        FileProperties FileProperties { get; }
    }
}
