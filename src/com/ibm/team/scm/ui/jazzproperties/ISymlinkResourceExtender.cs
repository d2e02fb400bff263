using System.Runtime.InteropServices;
namespace com.ibm.team.scm.ui.jazzproperties
{
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISymlinkResourceExtender
    {
        /// <summary>
        /// The properties of the symlink.
        /// </summary>
        SymlinkProperties SymlinkProperties { get; }
    }
}
