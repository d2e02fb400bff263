/*
 * Dual COM interface describing a resource. It exposes read-only strings for provider, location
 * and web URLs, local and remote paths, state, repository, sandbox, share root, workspace and
 * component names, and read access, plus a UUIDs value. UserProperties is the only settable
 * member.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
namespace com.ibm.team.scm.ui.jazzproperties
{
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [SuppressMessage( "Style", "SA1301:Add Net Api Flag", Justification = "Interface is WCF" )]
    public interface IResourceExtender
    {
        string Provider { get; }
        string LocationUri { get; }
        string WebUrl { get; }
        string LocalFullPath { get; }
        string RemotePath { get; }
        string State { get; }
        string RepositoryUri { get; }
        string Sandbox { get; }
        string ShareRoot { get; }
        string RepositoryWorkspaceName { get; }
        string ComponentName { get; }
        string ReadAccess {get;}
        PropertyDictionary UserProperties { get; set; }
        UUIDs ShowUUIDs { get; }
    }
}
