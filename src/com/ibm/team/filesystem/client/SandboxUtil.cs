/*
 * Sandbox helpers built around FilesystemClient.DefaultInstance.CurrentSandbox. They find share
 * roots and top-level files and folders, detect sandboxes by the metadata folders .jazz3, .jazz4,
 * .jazz5 and .jazzShed, collect solution files, copy share properties onto a SandboxItemWrapper,
 * and validate a proposed sandbox location. Share-root lookups read resource properties only for
 * the current sandbox. Otherwise they fall back to plain path arithmetic based on the first
 * segment below the sandbox. Many methods catch every exception and return null or false, so
 * callers must treat those values as "not found".
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.registry;

namespace com.ibm.team.filesystem.client
{

    public class SandboxUtil
    {

        private const String VERSIONABLE_TYPE_SYMLINK_VALUE = "symbolic_link";

        private const string JAZZ_DIR_PREFIX = ".jazz";
        private const string METADATA_DIR_PREFIX = ".metadata";

        /// <summary>
        /// Begins a 2-unit task but passes only 1 unit to the unset call; Done in the finally block
        /// completes the rest, even when the unset call throws.
        /// </summary>
        public static void CloseFileAreas(IProgressMonitor monitor, String dialogTitle)
        {
            monitor = ProgressMonitorUtil.BeginWork(
                monitor,
                dialogTitle,
                2);
            try
            {
                SyncCache.Instance.UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 1));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs the same steps as CloseFileAreas: both clear the current copy file area in
        /// SyncCache.
        /// </summary>
        public static void UnsetSandbox(IProgressMonitor monitor, String dialogTitle)
        {
            monitor = ProgressMonitorUtil.BeginWork(
                monitor,
                dialogTitle,
                2);
            try
            {
                SyncCache.Instance.UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 1));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Collects every *.sln file under path, including path itself. An inaccessible
        /// subdirectory makes the traversal throw out of this method, but the monitor is still
        /// marked done.
        /// </summary>
        public static List<FileInfo> EvaluateSolutions(string path, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(
                monitor,
                FilesystemClientResources.Operation_searching_solutions,
                1);

            try
            {
                List<FileInfo> solutionsList = new List<FileInfo>();

                TraverseDirectory(new DirectoryInfo(path), monitor, solutionsList);

                return solutionsList;

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Depth-first pre-order: the solution files of a directory are added before its
        /// subdirectories are visited. Only the subtask label changes; no work units are reported.
        /// Recursion depth follows directory nesting.
        /// </summary>
        public static void TraverseDirectory(DirectoryInfo info, IProgressMonitor monitor, List<FileInfo> result)
        {
            monitor.Subtask = info.FullName;
            FileInfo[] files = info.GetFiles("*.sln");
            result.AddRange(files);

            DirectoryInfo[] subInfos = info.GetDirectories();
            foreach (DirectoryInfo subInfo in subInfos)
            {
                TraverseDirectory(subInfo, monitor, result);
            }
        }

        /// <summary>
        /// A file counts as top-level when it is itself the share root. For example, an unshared
        /// file C:\sb\a.txt in sandbox C:\sb falls back to the first segment below the sandbox,
        /// C:\sb\a.txt, which equals the path, so the result is true. Only when no share root is
        /// found does a direct-child check apply.
        /// </summary>
        public static bool IsTopLevelFile(string fullPath)
        {
            if (!ResilientPath.IsFile(fullPath))
            {
                return false;
            }
            String sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;

            string shareRoot = GetShareRoot(sandbox, fullPath);
            if (shareRoot != null)
            {
                return ResilientPath.Equals(fullPath, shareRoot);
            }

            return ResilientPath.IsDirectChildOf(fullPath, sandbox);
        }

        /// <summary>
        /// Convenience overload that discards the loadedAsAnotherName result.
        /// </summary>
        public static bool IsTopLevelFolder(string fullPath)
        {
            bool loadedAsAnotherName = false;
            return IsTopLevelFolder(fullPath, out loadedAsAnotherName);
        }

        /// <summary>
        /// Shared folders defer to the filesystem client, which also fills loadedAsAnotherName;
        /// unshared folders count as top-level only when they sit directly inside the sandbox. The
        /// out flag stays false on every early return.
        /// </summary>
        public static bool IsTopLevelFolder(string fullPath, out bool loadedAsAnotherName)
        {
            loadedAsAnotherName = false;

            if (!ResilientPath.IsDirectory(fullPath))
            {
                return false;
            }
            String sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;

            if (!ResilientPath.ValidateDirectoryPath(fullPath))
            {
                return false;
            }

            String path = ResilientPath.GetResilientPath(fullPath);
            ResourcePropertiesDTO propertiesDTO = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, new NullProgressMonitor());
            FilesystemClient.DefaultInstance.GetRootVersionableIds(sandbox, new NullProgressMonitor());

            // The DTO from GetResourceProperties must not be null here, because Shared is read
            // without a check.
            if (propertiesDTO.Shared)
            {
                return FilesystemClient.DefaultInstance.IsTopLevelFolder(sandbox, path, out loadedAsAnotherName, new NullProgressMonitor());
            }
            else
            {
                return ResilientPath.IsDirectChildOf(fullPath, sandbox);
            }


        }

        /// <summary>
        /// Forwards the FileSystemInfo's full path to the string overload.
        /// </summary>
        public static bool IsTopLevelFolder(FileSystemInfo info)
        {
            return IsTopLevelFolder(info.FullName);

        }

        public static bool IsTopLevelFolder(FileSystemInfo info, out bool loadedAsAnotherName)
        {
            return IsTopLevelFolder(info.FullName, out loadedAsAnotherName);

        }

        /// <summary>
        /// Resource properties are fetched only when sandbox is the current sandbox. Otherwise a
        /// null DTO makes the next overload fall back to the top-level folder of path. monitor must
        /// be non-null, because Done is called on it in finally; any exception gives null.
        /// </summary>
        public static string GetShareRoot(string sandbox, string path, IProgressMonitor monitor)
        {
            try
            {
                ResourcePropertiesDTO propertiesDTO = null;
                if (IsCurrentSandbox(sandbox))
                {
                    ProgressMonitorUtil.BeginWork(
                        monitor,
                        FilesystemClientResources.FilesystemClient_operation_get_share_root,
                        10);

                    propertiesDTO = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, false, new SubProgressMonitor(monitor, 5));
                }
                return GetShareRoot(propertiesDTO, sandbox, path);
            }
            catch (Exception)
            {

            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Returns the sandbox joined with the share's path when the resource is shared in the
        /// current sandbox, and otherwise the first folder below the sandbox. That fallback can
        /// itself be null, and exceptions also give null.
        /// </summary>
        public static string GetShareRoot(ResourcePropertiesDTO resourceDTO, string sandbox, string path)
        {
            try
            {
                if (IsCurrentSandbox(sandbox) && resourceDTO != null && resourceDTO.Shared)
                {
                    return ResilientPath.Combine(sandbox, ResilientPath.GetResilientPath(PathUtil.GetResourcePath(resourceDTO.Share.Path)));
                }
                return GetTopLevelShareFolder(sandbox, path);
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Unlike GetShareRoot, this has no path-based fallback: it returns null unless sandbox is
        /// current and the resource is shared.
        /// </summary>
        public static string GetShareRoot2(string sandbox, string path, IProgressMonitor monitor)
        {
            try
            {

                if (IsCurrentSandbox(sandbox))
                {
                    ProgressMonitorUtil.BeginWork(
                        monitor,
                        FilesystemClientResources.FilesystemClient_operation_get_share_root,
                        10);

                    ResourcePropertiesDTO propertiesDTO = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, false, new SubProgressMonitor(monitor, 5));

                    if (propertiesDTO.Shared)
                    {
                        return ResilientPath.Combine(sandbox, ResilientPath.GetResilientPath(PathUtil.GetResourcePath(propertiesDTO.Share.Path)));
                    }
                }
                return null;
            }
            catch (Exception)
            {

            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Runs the lookup without progress reporting, using a NullProgressMonitor.
        /// </summary>
        public static string GetShareRoot(string sandbox, string path)
        {
            return GetShareRoot(sandbox, path, new NullProgressMonitor());
        }

        /// <summary>
        /// Resolves against the current sandbox and returns null when none is set or when
        /// resourcePath is not a child of it.
        /// </summary>
        public static string GetShareRoot(string resourcePath)
        {
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            if (sandbox == null)
            {
                return null;
            }
            if (!ResilientPath.IsChildOf(resourcePath, sandbox))
            {
                return null;
            }
            return GetShareRoot(sandbox, resourcePath);
        }

        /// <summary>
        /// Compares with ResilientPath.Equals rather than string equality, and gives false when no
        /// sandbox is set.
        /// </summary>
        public static bool IsCurrentSandbox(string fullPath)
        {
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            if (sandbox == null)
            {
                return false;
            }
            return ResilientPath.Equals(fullPath, sandbox);
        }

        /// <summary>
        /// Walks upward from the parent of path and returns the first ancestor that directly
        /// contains a recognised .jazz folder; path itself is never checked. A missing ancestor
        /// makes GetDirectories throw, so the search ends with a traced warning and null.
        /// </summary>
        public static string FindExistingSandboxInParentHieracrchy(string path)
        {
            try
            {
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(path);
                    DirectoryInfo parentDirInfo = null;
                    while (directoryInfo != null)
                    {
                        parentDirInfo = directoryInfo.Parent;
                        if (parentDirInfo == null)
                        {
                            break;
                        }
                        else
                        {
                            // The .jazz* pattern only narrows the listing; IsDotJazzFolder then
                            // keeps exact known names, so a folder such as .jazzOld is not treated
                            // as a sandbox.
                            var children = parentDirInfo.GetDirectories(".jazz*", SearchOption.TopDirectoryOnly);
                            if (children != null)
                            {
                                foreach (DirectoryInfo child in children)
                                {
                                    if (IsDotJazzFolder(child.FullName))
                                    {
                                        return parentDirInfo.FullName;
                                    }
                                }
                            }
                        }
                        directoryInfo = parentDirInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FindExistingSandboxInParentHieracrchy: Exception looking for sandboxes in parent " + ex);
                return null;
            }
            return null;

        }

        /// <summary>
        /// Uses the same upward walk but skips ancestors that do not exist yet, so a path under
        /// folders still to be created can be checked. Example: for C:\sb\sub\new where C:\sb holds
        /// .jazz5, it returns false with existingSandbox C:\sb. On an exception it also returns
        /// false, but existingSandbox stays null.
        /// </summary>
        public static Boolean CanCreateAValidSandbox(string newSandboxPath, out string existingSandbox)
        {
            existingSandbox = null;
            try
            {
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(newSandboxPath);
                    DirectoryInfo parentDirInfo = null;
                    while (directoryInfo != null)
                    {
                        parentDirInfo = directoryInfo.Parent;
                        if (parentDirInfo == null)
                        {
                            break;
                        }

                        if (parentDirInfo.Exists)
                        {
                            var children = parentDirInfo.GetDirectories(".jazz*", SearchOption.TopDirectoryOnly);
                            if (children != null)
                            {
                                foreach (DirectoryInfo child in children)
                                {
                                    if (IsDotJazzFolder(child.Name))
                                    {
                                        existingSandbox = parentDirInfo.FullName;
                                        return false;
                                    }
                                }
                            }
                        }
                        directoryInfo = parentDirInfo;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Cannot create sandbox at " + newSandboxPath + " " + ex);
                return false;
            }
        }

        /// <summary>
        /// Compares the last path component exactly and case-sensitively against four names, so it
        /// accepts either a full path or a bare folder name.
        /// </summary>
        public static Boolean IsDotJazzFolder(string path)
        {
            string fileName = System.IO.Path.GetFileName(path);
            if (fileName.Equals(".jazz5") || fileName.Equals(".jazz4") || fileName.Equals(".jazz3") || fileName.Equals(".jazzShed"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks only at direct children of path, unlike the ancestor walks above; a missing
        /// directory or any exception gives false.
        /// </summary>
        public static Boolean IsAnExistingSandbox(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    return false;
                }

                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                var children = directoryInfo.GetDirectories(".jazz*", SearchOption.TopDirectoryOnly);
                if (children != null && children.Length > 0)
                {
                    foreach (DirectoryInfo child in children)
                    {
                        if (IsDotJazzFolder(child.Name))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "HasADotJazzFolderAsADirectChild: Exception checking for .jazz folders " + ex);
                return false;
            }

        }

        /// <summary>
        /// wrapper.Handle must be non-null; its full path is compared with the current sandbox.
        /// </summary>
        public static bool IsCurrentSandbox(SandboxItemWrapper wrapper)
        {
            return IsCurrentSandbox(wrapper.Handle.FullName);
        }

        /// <summary>
        /// Shared, ignored, item id and state id are always copied. Share-specific fields are
        /// written only for shared resources, so an unshared resource leaves whatever values the
        /// wrapper already held. Repository changes only when the id resolves to a known
        /// repository.
        /// </summary>
        public static void FillInShareDetails(SandboxItemWrapper handle, ResourcePropertiesDTO resourceDTO)
        {
            handle.IsShared = resourceDTO.Shared;
            handle.IsIgnored = resourceDTO.Ignored;

            if (resourceDTO.Shared)
            {
                String repositoryId = resourceDTO.Share.RepositoryId;
                if (repositoryId != null)
                {
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositoryById(repositoryId);
                    if (repository != null)
                    {
                        handle.Repository = repository;
                    }
                }
                handle.ComponentItemId = resourceDTO.Share.ComponentItemId;
                handle.ContextItemId = resourceDTO.Share.ContextItemId;
                handle.IsWorkspaceContext = resourceDTO.Share.IsWorkspaceContext;
                handle.ContextName = resourceDTO.Share.ContextName;
                handle.ComponentName = resourceDTO.Share.ComponentName;
                // Lock state comes from the local LockedResourcesCache, not from the DTO.
                handle.IsLocked = SandboxUtil.IsLocked(handle.Handle.FullName);
                handle.ShareRoot = resourceDTO.Share.Path.ToString();
            }

            handle.FileId = resourceDTO.ItemId;
            handle.StateId = resourceDTO.StateId;

            // IsSymLink is only ever set to true here and is never reset to false.
            if (resourceDTO.VersionableItemType != null && resourceDTO.VersionableItemType.Equals(VERSIONABLE_TYPE_SYMLINK_VALUE))
            {
                handle.IsSymLink = true;
            }
        }

        /// <summary>
        /// Any non-empty lock decoration counts as locked; null or an empty string counts as
        /// unlocked.
        /// </summary>
        public static Boolean IsLocked(string resourceFullPath)
        {
            if (!string.IsNullOrEmpty(LockedResourcesCache.Instance.GetLockDecoration(resourceFullPath)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Joins the sandbox with the first path segment below it. Example: sandbox C:\sb and
        /// resource C:\sb\proj\src\a.cs give C:\sb\proj. Returns null for paths outside the sandbox
        /// or equal to it, where no segment remains.
        /// </summary>
        public static string GetTopLevelShareFolder(string sandbox, string resourcePath)
        {
            if (!ResilientPath.IsSameOrChildOf(resourcePath, sandbox))
            {
                return null;
            }

            String topLevelPath = sandbox;

            // A case-insensitive search locates the sandbox prefix even when letter case differs;
            // only backslashes separate segments, and RemoveEmptyEntries drops the leading
            // separator.
            int nSandboxIndex = resourcePath.IndexOf(sandbox, StringComparison.OrdinalIgnoreCase);
            String[] subSegments = resourcePath.Substring(nSandboxIndex + sandbox.Length).Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            if (subSegments.Length > 0)
            {
                topLevelPath = ResilientPath.Combine(topLevelPath, subSegments[0]);
            }
            else
            {
                return null;
            }

            return topLevelPath;
        }

        /// <summary>
        /// Uses the current sandbox, which may be null.
        /// </summary>
        public static string GetTopLevelShareFolder(string resourcePath)
        {
            return GetTopLevelShareFolder(FilesystemClient.DefaultInstance.CurrentSandbox, resourcePath);
        }

        /// <summary>
        /// Returns the first directory, in GetDirectories order, whose name neither starts with
        /// .jazz nor equals .metadata. Returns null when the sandbox does not exist or has no such
        /// folder.
        /// </summary>
        public static string GetATopLevelFolderInTheSandbox(string sandbox)
        {
            sandbox = ResilientPath.GetResilientPath(sandbox);

            if (Directory.Exists(sandbox))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(sandbox);
                DirectoryInfo[] directories = dirInfo.GetDirectories();

                if (directories != null && directories.Length > 0)
                {
                    foreach (DirectoryInfo dir in directories)
                    {
                        if ((!dir.Name.StartsWith(JAZZ_DIR_PREFIX) && !dir.Name.Equals(METADATA_DIR_PREFIX)))
                        {
                            return ResilientPath.GetResilientPath(dir.FullName);                            
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the same filter as GetATopLevelFolderInTheSandbox but collects every match,
        /// joined with ResilientPath.Combine. The result is an empty list, never null, when nothing
        /// qualifies.
        /// </summary>
        public static IList<string> GetTopLevelFoldersInTheSandbox(string sandbox)
        {
            IList<string> topLevelFolders = new List<string>();

            sandbox = ResilientPath.GetResilientPath(sandbox);

            if (Directory.Exists(sandbox))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(sandbox);
                DirectoryInfo[] directories = dirInfo.GetDirectories();

                if (directories != null && directories.Length > 0)
                {
                    foreach (DirectoryInfo dir in directories)
                    {
                        if ((!dir.Name.StartsWith(JAZZ_DIR_PREFIX) && !dir.Name.Equals(METADATA_DIR_PREFIX)))
                        {
                            string topLevelFolder = ResilientPath.Combine(sandbox, dir.Name);
                            topLevelFolders.Add(topLevelFolder);
                        }
                    }
                }
            }

            return topLevelFolders;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure decides the result: empty path, not
        /// absolute, an existing file, a missing drive root, an existing target folder (warning),
        /// nesting inside another sandbox (error), and a location that is not a sandbox yet
        /// (warning). Status.OK therefore means the location is already a sandbox and the target
        /// folder is absent. Any exception maps to the invalid-path error.
        /// </summary>
        public static Status ValidateAreaLocation(string locationpath, string targetPath)
        {
            try
            {
                string path = ResilientPath.GetResilientPath(locationpath);

                if (path.Length == 0)
                    return new Status(Severity.ERROR, FilesystemClientResources.Error_enter_sandbox_location);

                if (!PathUtil.IsValidAbsolutePath(path))
                    return new Status(Severity.ERROR, FilesystemClientResources.Error_not_absolute_path_in_sandbox_location);

                if (File.Exists(path))
                    return new Status(Severity.ERROR, FilesystemClientResources.Error_invalid_path_in_sandbox_location);

                DirectoryInfo diRoot = new DirectoryInfo(path).Root;
                if (!diRoot.Exists)
                    return new Status(Severity.ERROR, String.Format(FilesystemClientResources.Error_invalid_drive_in_sandbox_location, diRoot));

                //The target folder for the checkout exists
                if (targetPath != null && Directory.Exists(targetPath))
                {
                    // Because this warning comes before the nesting check, a nested location whose
                    // target folder exists reports only this warning.
                    return new Status(Severity.WARNING,
                        String.Format(FilesystemClientResources.FOLDER_EXISTS_OVERWRITTEN, targetPath));
                }

                string existingSandbox;
                if (!CanCreateAValidSandbox(path, out existingSandbox))
                {
                    return new Status(Severity.ERROR, string.Format(FilesystemClientResources.NestedSandboxError, path, existingSandbox));
                }

                // Reached only when no ancestor holds a sandbox.
                if (!IsAnExistingSandbox(path))
                {
                    return new Status(Severity.WARNING, string.Format(FilesystemClientResources.NewSandboxCreationMessage, path));
                }

                return Status.OK;
            }
            catch (Exception)
            {
                return new Status(Severity.ERROR, FilesystemClientResources.Error_invalid_path_in_sandbox_location);
            }
        }

    }
}
