using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.util
{
    public class SymbolicLinkUtil
    {
        private const UInt32 FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000;
        private const UInt32 FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        private const UInt32 FSCTL_GET_REPARSE_POINT = 0x900a8;
        private const UInt32 IO_REPARSE_TAG_SYMLINK = 0xA000000C;
        private const int MAXIMUM_REPARSE_DATA_BUFFER_SIZE = 1024 * 16;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// Returns the print name of a symlink's reparse data, or null if the path is empty, cannot
        /// be opened, is not a symlink, or the control call fails.
        /// </summary>
        public static String FindTargetForSymlink(String path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                // Backup semantics allow a directory handle to be opened. The open-reparse-point
                // flag reads the link itself instead of following it.
                IntPtr h = Win32.CreateFile(path, FileAccess.Read, FileShare.ReadWrite,
                    0, FileMode.Open, FILE_FLAG_BACKUP_SEMANTICS | FILE_FLAG_OPEN_REPARSE_POINT, IntPtr.Zero);

                // Failure is judged from the returned handle; the last Win32 error only says why.
                int lastError = Marshal.GetLastWin32Error();
                if (h == INVALID_HANDLE_VALUE)
                {
                    RTCTrace.Msg(TraceLevel.Info, "FindTargetForSymlink:: Failed to open file " + path + " : errorcode " + lastError);
                    Win32.CloseHandle(h);
                    return null;
                }

                UInt32 outBufferSize;
                REPARSE_DATA_BUFFER outBuffer = new REPARSE_DATA_BUFFER();
                bool ret = Win32.DeviceIoControl(h, FSCTL_GET_REPARSE_POINT, IntPtr.Zero, 0,
                    out outBuffer, MAXIMUM_REPARSE_DATA_BUFFER_SIZE, out outBufferSize, IntPtr.Zero);

                // Failure is judged from the call's result; its error is read before CloseHandle.
                lastError = Marshal.GetLastWin32Error();
                Win32.CloseHandle(h);

                if (!ret)
                {
                    RTCTrace.Msg(TraceLevel.Info, "FindTargetForSymlink:: Failed to get Reparse Data Buffer for file " + path + " : errorcode " + lastError);
                    return null;
                }

                if (ret && outBuffer.ReparseTag == IO_REPARSE_TAG_SYMLINK)
                {
                    // Offset and length are in bytes, while the buffer holds UTF-16 chars, hence
                    // the halving. The extra 2 chars skip past the fields that sit ahead of the
                    // path buffer in the symlink layout.
                    return new String(outBuffer.ReparseTarget, outBuffer.PrintNameOffset/2 + 2,
                        outBuffer.PrintNameLength/2);
                }
            }
            return null;
        }

        /// <summary>
        /// Check to see if the path given is a symlink or not.
        /// </summary>
        /// <param name="path">the path represents the file / folder path</param>
        /// <returns>true if it is a symlink, false otherwise.</returns>
        public static Boolean IsPathSymlink(String path)
        {
            if (Directory.Exists(path))
            {
                try
                {
                    // For an existing directory, CreateDirectory creates nothing and just returns
                    // its DirectoryInfo.
                    DirectoryInfo directory = Directory.CreateDirectory(path);
                    FileAttributes attributes = directory.Attributes;
                    return (attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Failed to open/create directory to check if it is a symlink: " + e);
                    // Rethrowing with "throw e" resets the exception's stack trace.
                    throw e;
                }
            }
            else if (File.Exists(path))
            {
                try
                {
                    FileAttributes attributes = File.GetAttributes(path);
                    return (attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Failed to open/create file to check if it is a symlink: " + e);
                    throw e;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Walk the pathway, looking at each component of the path to find a parent folder that is a symbolic link.
        /// </summary>
        /// <param name="path">The path to check for a symlink parent</param>
        /// <param name="sandbox">the sandbox location</param>
        /// <param name="symlinkParent">returns the symbolic link parent of the path if found</param>
        /// <returns>true if a symbolic link was found in the path, false otherwise.</returns>
        public static Boolean GetSymlinkParent(String path, String sandbox, out String symlinkParent)
        {
            symlinkParent = null;
            // A missing path, or one that is a file, is checked from its parent folder upward.
            if (!Directory.Exists(path))
            {
                // start one level up, in case we are passing a path that is an empty folder, but not a symlink
                path = ResilientPath.GetDirectoryName(path);
            }
            // The walk stops at the sandbox boundary, so links above the sandbox are never
            // reported. It returns the innermost symlink folder found.
            while (!String.IsNullOrEmpty(path) && ResilientPath.IsSameOrChildOf(path, sandbox))
            {
                if (IsPathSymlink(path))
                {
                    symlinkParent = path;
                    return true;
                }
                path = ResilientPath.GetDirectoryName(path);
            }
            return false;
        }

        /// <summary>
        /// find the target for the given symlink path and determine whether or not it is within the sandbox
        /// BEWARE: find the target can return a different result depending on whether or not
        /// the path has a trailing back-slash
        /// </summary>
        /// <param name="path">The file system item (file, folder) that we want to test to see if its target is within the sandbox</param>
        /// <param name="sandbox">the sandbox being checked</param>
        /// <param name="targetPath">OUTPUT: the target path that we found, if there is one</param>
        /// <returns>true if the path is a symlink and the target found is within the sandbox</returns>
        public static Boolean HasSymlinkTargetWithinSandbox(String path, String sandbox, out String targetPath)
        {
            String target = FindTargetForSymlink(path);
            // path could be the drive letter, in which case we don't need to worry, it can't
            // be a symlink
            targetPath = null;
            if (target != null)
            {
                Boolean? pathRooted = ResilientPath.IsPathRooted(target); 
                // IsPathRooted can return null; in that case the target is reported as not within
                // the sandbox and targetPath stays null.
                if (pathRooted==true)
                {
                    targetPath = target;
                    return ResilientPath.IsSameOrChildOf(targetPath, sandbox);
                } 
                if (pathRooted==false)
                {
                    // A relative link target is resolved against the folder that holds the link,
                    // not against the current directory.
                    String dirName = ResilientPath.GetDirectoryName(path);
                    targetPath = ResilientPath.GetFullPath(ResilientPath.Combine(dirName, target));
                    return ResilientPath.IsSameOrChildOf(targetPath, sandbox);
                }
            }
            return false;
        }

        public static String GetRealPathForFileInSymlinkFolder(String path, String symlinkFolder, String targetFolder)
        {
            if (symlinkFolder != null && targetFolder != null)
            {
                // the things that are descendants of the symlink do not actually exist in the location that they are being
                // referenced, which means the hierarchy that references them has a different location.  the real location
                // for a file descendant of a symlink is in the symlinks path in relation to the symlink target.
                // e.g., symlink is d:\sandbox\design that points to c:\RTCFiles\d\design
                // d:\sandbox\design\CorporateHomePage\index.html 
                // the real file is at:
                // c:\RTCFiles\d\design\CorporateHomePage\index.html
                String relPath = ResilientPath.GetRelativePath(path, symlinkFolder);
                return ResilientPath.Combine(targetFolder, relPath);
            }

            return path;
        }

        public static String GetCanonicalPath(String path, String sandbox)
        {
            String targetPath;
            String symlinkParentPath;
            // check for a symlink parent means we are getting real paths for each item in the symlink
            // e.g. for d:\mysandbox\design which is a symlink to d:\shared\design
            // we are getting the canonical path for d:\mysandbox\design\CorporateHomePage\index.html
            Boolean hasSymlinkParent = GetSymlinkParent(path, sandbox, out symlinkParentPath);
            // The path is rewritten only when the symlink's own target lies inside the sandbox.
            // Otherwise the original path is returned unchanged.
            if (hasSymlinkParent && HasSymlinkTargetWithinSandbox(symlinkParentPath, sandbox, out targetPath))
            {
                return GetRealPathForFileInSymlinkFolder(path, symlinkParentPath, targetPath);
            }
            return path;
        }

        public static List<String> GetCanonicalPath(IList<String> paths, String sandbox)
        {
            List<String> o = new List<String>(paths.Count);
            foreach (String path in paths)
            {
                o.Add(GetCanonicalPath(path, sandbox));
            }
            return o;
        }

        public static String GetCanonicalPath(String path, String sandbox, out Boolean targetWithinSandbox)
        {
            String newPath = GetCanonicalPath(path, sandbox);
            // True exactly when the path was rewritten. A target that already equals the path
            // therefore reports false.
            targetWithinSandbox = !ResilientPath.Equals(path, newPath);
            return newPath;
        }

        /// <summary>
        /// Work is refused only when a symlink parent exists and the path's real location cannot be
        /// resolved to somewhere inside the sandbox.
        /// </summary>
        public static Boolean CanWorkInspiteOfSymlinkParent(String sandbox, String path, Boolean hasSymlinkParent)
        {
            if (hasSymlinkParent)
            {
                Boolean targetWithinSandbox;
                String targetPath = GetCanonicalPath(path, sandbox, out targetWithinSandbox);
                if (!targetWithinSandbox || !ResilientPath.IsSameOrChildOf(targetPath, sandbox))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
