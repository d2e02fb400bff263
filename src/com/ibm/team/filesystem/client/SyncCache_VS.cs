/*
 * Visual Studio version of the shared sync cache. It maps each project directory to the set of
 * registered source control projects. When status is queried, it adds solution and project
 * membership details to the cached SyncInfo entries. RegisterSccProject and UnregisterSccProject
 * update path2Projects while holding a lock on the instance, and then raise a sync status event
 * through SyncEventsMediator. GetSyncStatus can resolve project membership only after ScmFunctions
 * has been set; until then, only the solution file gets attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;

using Microsoft.VisualStudio.Shell.Interop;



namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// A <code>SyncCache_VS</code> provides a cache for the synchronization status of all
    /// projects/folders/files in a workspace/stream sandbox in the Visual Studio client.
    /// Registered and unregistered projects are announced via the sync status event.
    /// <p>
    /// The cache checks whether a project/folder/file is already contained in the current sandbox 
    /// and whether it is a valid member of the loaded solution.
    /// </summary>
    public class SyncCache_VS : SyncCache_Common
    {
        /// <summary>
        /// Assigned only through the ScmFunctions setter. While it is null, GetSyncStatus skips the
        /// per-file project lookup.
        /// </summary>
        protected IScmFunctions jazzSccProvider;
        public IScmFunctions ScmFunctions
        {
            set { jazzSccProvider = value; }
            private get { return jazzSccProvider; }
        }


        public void RegisterSccProject(IVsSccProject2 pscp2Project, String projectFilename, String projectFilepath,
            String pszSccProjectName, String pszSccAuxPath, String pszSccLocalPath, String pszProvider)
        {
            // Separators are changed to '/' and the project directory is taken up to the last
            // slash; for example, C:\src\App\App.csproj becomes C:/src/App. The filename must
            // contain a separator, otherwise LastIndexOf returns -1 and Remove throws.
            projectFilename = projectFilename.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            String projectDir = projectFilename.Remove(projectFilename.LastIndexOf(Path.AltDirectorySeparatorChar));
            // projectFilepath is used the same way only when the directory taken from the filename
            // does not exist on disk.
            if (!Directory.Exists(projectDir) && !String.IsNullOrEmpty(projectFilepath))
            {
                projectFilepath = projectFilepath.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                projectDir = projectFilepath.Remove(projectFilepath.LastIndexOf(Path.AltDirectorySeparatorChar));
            }
            SyncCache_Common.LOG("SyncCache_VS.RegisterSccProject " + projectFilename  + ", "+ pszSccProjectName
                + ", " + pszSccAuxPath + ", " + pszSccLocalPath + ", " + pszProvider, TRACING.events);

            lock (this)
            {
                HashSet<Object> projects;
                if (!path2Projects.TryGetValue(projectDir, out projects))
                {
                    projects = new HashSet<Object>();
                    path2Projects[projectDir] = projects;
                }
                // The set ignores duplicates, and a null project is still stored under the
                // directory key.
                projects.Add(pscp2Project);
            }

            // The event is raised outside the lock and only for a non-null project; true marks it
            // as a registration.
            if (pscp2Project != null)
            {
                List<Object> projects = new List<Object>();
                projects.Add(pscp2Project);
                SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, null, projects, true);
            }
        }


        // Unregisters a project, or the solution if pscp2Project is null
        public void UnregisterSccProject(IVsSccProject2 pscp2Project)
        {
            SyncCache_Common.LOG("SyncCache_VS.UnregisterSccProject " + pscp2Project, TRACING.events);

            bool changed = false;
            lock (this)
            {
                // search project to remove
                String unregistered = null;
                HashSet<Object> projects = null;
                // Linear scan that stops at the first directory whose set contains the project.
                // The key is removed once its set becomes empty, so no empty sets stay in the map.
                foreach (KeyValuePair<String, HashSet<Object>> kv in path2Projects)
                {
                    if (kv.Value.Contains(pscp2Project))
                    {
                        unregistered = kv.Key;
                        projects = kv.Value;
                        break;
                    }
                }
                if (unregistered != null)
                {
                    projects.Remove(pscp2Project);
                    if (projects.Count == 0)
                    {
                        path2Projects.Remove(unregistered);
                    }
                    changed = true;
                }
                else
                {
                    SyncCache_Common.LOG("SyncCache_VS.UnregisterSccProject - project to unregister is unknown " + pscp2Project, TRACING.events);
                }
            }

            // A null argument stands for the solution: it clears isSolutionShared and always
            // raises an event, even if null was never registered.
            if (pscp2Project == null)
            {
                isSolutionShared = false;
                changed = true;
            }

            if (changed)
            {
                List<Object> projects = new List<Object>();
                List<String> solution = null;
                if (pscp2Project != null)
                {
                    projects.Add(pscp2Project);
                }
                else
                {
                    // For the solution case, the event carries the relative solution path and an
                    // empty project list; false marks it as an unregistration.
                    solution = new List<String>();
                    solution.Add(relativeSolutionPathName);
                }
                SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, solution, projects, false);
            }
        }


        #region SyncCache

        public override SyncInfo CreateSyncInfo()
        {
            // Factory override, so entries created by the common cache are SyncInfo_VS instances
            // that can hold vsProjectInfo.
            return new SyncInfo_VS();
        }

        /**
		 * Returns the synchronization status of a resource.
		 * 
		 * @param resource absolute or sandbox-relative path of the resource
		 */
        public override SyncInfo GetSyncStatus(String resourcePath)
        {
            // Without a sandbox, a fresh default SyncInfo_VS is returned, and nothing is looked up
            // or cached.
            if (Sandbox == null)
            {
                LOG("SyncCache_VS.GetSyncStatus " + resourcePath + ": no cfa/daemon running yet ", TRACING.events);
                return new SyncInfo_VS(); // no sharing clients until sandbox is set to a valid value
            }
            // transform path into sandbox-relative path
            String relativePath;
            SyncInfo_VS syncInfo;
            // path2SyncData is keyed by sandbox-relative path, so rooted paths are converted
            // first; relative input is used as it is.
            if (ResilientPath.IsPathRooted(resourcePath) == true)
            {
                relativePath = FilesystemClient.DefaultInstance.GetRelativePath(resourcePath, Sandbox);
            }
            else
            {
                relativePath = resourcePath;
            }
            SyncInfo cachedValue;
            // On a cache miss, a new SyncInfo_VS that is never cached is filled and returned. On a
            // hit, the cached object itself is updated by the steps below.
            if (!path2SyncData.TryGetValue(relativePath, out cachedValue)) 
            {
                syncInfo = new SyncInfo_VS();
            } 
            else 
            {
                syncInfo = cachedValue as SyncInfo_VS;
                // A cached entry of another SyncInfo type gives a blank result, with no solution
                // or project attributes.
                if (syncInfo == null)
                { 
                    return new SyncInfo_VS(); // cached value is not a Visual Studio sync info
                }
            }
            try {
                /* Add the attributes if the resource is the solution or part of a controlled project */
                {
                    // The provider lookup and the IsShared and IsLocked checks need an OS path, so
                    // relative input is resolved against the sandbox.
                    if (ResilientPath.IsPathRooted(resourcePath) != true)
                    {
                        resourcePath = FilesystemClient.DefaultInstance.GetOSPath(Sandbox, resourcePath, null);
                    }
                    String normalizedSolutionPath = relativeSolutionPathName;
                    // The solution is recognized by an exact, case-sensitive match of relative
                    // paths, and only when a solution path is known.
                    if (!String.IsNullOrEmpty(normalizedSolutionPath) && normalizedSolutionPath.Equals(relativePath))
                    {
                        syncInfo.Solution = true;
                        syncInfo.vsProjectInfo = new List<VSITEMSELECTION>(0); // empty list, to indicate solution file is available
                        // Shared for the solution comes from the flag that
                        // UnregisterSccProject(null) clears, not from IsShared.
                        syncInfo.Shared = isSolutionShared;
                        syncInfo.Ignored = IsIgnored(normalizedSolutionPath);
                        syncInfo.Locked = IsLocked(syncInfo, resourcePath);
                    }
                    else if (jazzSccProvider != null)
                    {
                        syncInfo.vsProjectInfo = jazzSccProvider.GetControlledProjectsInfoContainingFile(resourcePath);
                        // Only a file inside at least one controlled project gets Shared, Ignored
                        // and Locked set; other files keep their default flags.
                        if (syncInfo.vsProjectInfo.Count > 0)
                        {
                            syncInfo.Shared = IsShared(resourcePath);
                            syncInfo.Ignored = IsIgnored(relativePath);
                            syncInfo.Locked = IsLocked(syncInfo, resourcePath);
                        }
                    }
                    LOG("SyncCache_VS.GetSyncStatus " + resourcePath + ": " + syncInfo, TRACING.events);
                }
            } catch (Exception ex) {
                // Exceptions are only logged, and the partly filled syncInfo is still returned.
                LOG("SyncCache_VS.GetSyncStatus Exception " + ex, TRACING.events);
            }
            return syncInfo;
        }

        #endregion SyncCache
    }
}
