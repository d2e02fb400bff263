/*
 * COM interop declaration of an interface exposing one read-only Mode value, which WebUIToolWindow
 * implements as a constant.
 */
namespace Microsoft.VisualStudio.Shell.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("2283D00F-C00F-405E-8C23-8D31CC714FDD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IVsDpiAware
    {
        [DispId(0x60010000)]
        uint Mode { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
}
