using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.util
{
    /// <summary>
    /// Resolves paths of sandbox items through symbolic links in their parent folders.
    /// </summary>
    public class SandboxItemUtil
    {
        // Returns a canonical path for the folder/file corresponding to the SandboxItemWrapper
        // The path of a SandboxItemWrapper is formed by concatenating path parent of the folder/file
        // with the Name of the SandboxItemWrapper; but the path of the parent may represent a symbolic 
        // link, and cannot be used directly because its resolution depends on the target of the symbol link.
        // This method will resolve the path of the parent, if it is a symbolic link, to compute the canonical 
        // path of the folder/file.
        // Parameter targetWithinSandbox if true, indicates wrapper belongs to operand target sandbox, otherwise it belongs
        // to operand source sandbox
        public static string GetCanonicalPath(SandboxItemWrapper wrapper, out bool targetWithinSandbox)
        {
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            return GetCanonicalPath(wrapper, sandbox, out targetWithinSandbox);
        }

        // Parameter targetWithinSandbox if true, indicates wrapper belongs to operand target sandbox, otherwise it belongs
        // to operand source sandbox
        public static string GetCanonicalPath(SandboxItemWrapper wrapper, string sandbox, out bool targetWithinSandbox)
        {
            // Items without a symlink parent keep their full name as is and report true.
            targetWithinSandbox = true;
            if (wrapper.HasSymlinkParent)
            {
                return GetCanonicalPath(wrapper.Handle.FullName, sandbox, out targetWithinSandbox);
            }
            return wrapper.Handle.FullName;
        }
        // Parameter targetWithinSandbox if true, indicates wrapper belongs to operand target sandbox, otherwise it belongs
        // to operand source sandbox
        public static string GetCanonicalPath(string path, out bool targetWithinSandbox)
        {
             string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            return GetCanonicalPath(path, sandbox, out targetWithinSandbox);
        }
        public static string GetCanonicalPath(SandboxItemWrapper wrapper, string sandbox)
        {
            bool targetWithinSandbox;
            return GetCanonicalPath(wrapper, sandbox, out targetWithinSandbox);
            
        }
        public static string GetCanonicalPath(string path, string sandbox)
        {
            bool targetWithinSandbox;
            return GetCanonicalPath(path, sandbox, out targetWithinSandbox);
        }
        public static string GetCanonicalPath(string path, string sandbox, out bool targetWithinSandbox)
        {
            // targetWithinSandbox is false only when resolution leaves the path unchanged under
            // ResilientPath comparison, so an unresolved path counts as the source side.
            string canonicalPath = SymbolicLinkUtil.GetCanonicalPath(path, sandbox);
            targetWithinSandbox = !ResilientPath.Equals(path, canonicalPath);

            return canonicalPath;
        }

    }
}
