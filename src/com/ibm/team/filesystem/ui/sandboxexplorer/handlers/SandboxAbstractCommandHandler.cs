/*
 * Base class for the sandbox explorer handlers. It adds two path helpers for items reached through
 * a symbolic-link parent. GetSandboxItemPath returns the wrapper's own full name unless
 * HasSymlinkParent is set; in that case SandboxItemUtil supplies the canonical path within the
 * sandbox. GetFileSystemInfoWrapperForRealPath builds on it and returns a FileInfo or
 * DirectoryInfo for the resolved path when that path differs.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    public abstract class SandboxAbstractCommandHandler : com.ibm.team.foundation.ui.handlers.CommandHandler
    {
        protected SandboxAbstractCommandHandler(DependencyObject parentControl, ICommand command)
            : base(parentControl, command)
        {
        }

        protected String GetSandboxItemPath(SandboxItemWrapper wrapper, String sandbox)
        {
            if (!wrapper.HasSymlinkParent)
            {
                return wrapper.Handle.FullName;            
            }
            // Only items under a symlinked parent go through the canonical-path lookup, which also
            // receives the sandbox root.
            return SandboxItemUtil.GetCanonicalPath(wrapper, sandbox);
        }

        protected FileSystemInfo GetFileSystemInfoWrapperForRealPath(SandboxItemWrapper wrapper, String sandbox)
        {
            if (wrapper.HasSymlinkParent)
            {
                try
                {
                    string realPath = GetSandboxItemPath(wrapper, sandbox);
                    // A new info is built only when the resolved path differs from the wrapper
                    // path. Whether it is a directory or a file is decided by checking the wrapper
                    // path on disk, not the resolved one.
                    if (!ResilientPath.Equals(wrapper.Handle.FullName, realPath))
                    {
                        if (Directory.Exists(wrapper.Handle.FullName))
                        {
                            return new DirectoryInfo(realPath);
                        }
                        else if (File.Exists(wrapper.Handle.FullName))
                        {
                            return new FileInfo(realPath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is traced at Info level and swallowed, falling through to the
                    // original handle.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "GetFileSystemInfoForSandboxItemRealPath: Failed to get File system Info. " + ex);
                }
            }
            // Fallback for items with no symlink parent, unchanged paths, wrapper paths that exist
            // neither as a directory nor as a file, and failures.
            return wrapper.Handle;
        }
    }
}
