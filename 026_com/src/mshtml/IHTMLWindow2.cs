/*
 * Imports the MSHTML window interface. It extends the frames collection with script execution, and
 * both members are called through COM dispatch IDs.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [DefaultMember("item")]
    [Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    [TypeIdentifier]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        /// <summary>
        /// Redeclares the inherited default item member with the same DispId 0, so it is reached
        /// through this interface as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0)]
        object item([In][MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);

        /// <summary>
        /// Sends the code as a BSTR. If the caller omits the language, "JScript" is passed.
        /// </summary>
        [DispId(1165)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object execScript([In][MarshalAs(UnmanagedType.BStr)] string code, [Optional][DefaultParameterValue("JScript")][In][MarshalAs(UnmanagedType.BStr)] string language);
    }
}
