/*
 * Works out which Visual Studio projects are affected by the outgoing changes in the given change
 * sets, along with the newest last-write time of a changed file in each project. For each change
 * set it gathers the outgoing file list and maps each file to its OS path in the copy file area.
 * It then asks the SCM provider which controlled projects contain that file, recording each
 * project file name once together with the largest tick count seen. Finally it resolves the names
 * to ProjectInfo, drops projects whose name is excluded, and copies the recorded times into
 * LastModified.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.dragdrop;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.filesystem.ui.util
{
    internal class VisualStudioFlowTargetAnalyzerHelper
    {
        public static ProjectInfo[] GetAffectedProjects(IScmFunctions scmProvider, IEnumerable<PCTreeItem> changeSets, ICollection<string> excludedProjects)
        {
            // Keeps first-seen order and holds each project file name at most once.
            List<string> projectFileNames = new List<string>(1);
            IDictionary<string, long> projectsLastModified = new Dictionary<string, long>(1);
            foreach (PCTreeItem changeSet in changeSets)
            {
                PartialDeliverDilemma dilemma = new PartialDeliverDilemma();
                TreeItemsUtil.GetOutgoingChanges(dilemma, changeSet);
                string fileArea = SyncCache.Instance.GetCopyFileArea();
                if (dilemma.FileList != null)
                {
                    foreach (string path in dilemma.FileList)
                    {
                        // get OS path from copy file area as it contains the last modified versions of the file
                        // pass null for monitor (the following functions don't use it so if they later change we have a problem here)
                        string osPath = FilesystemClient.DefaultInstance.GetOSPath(fileArea, path, null);
                        IList<IVsHierarchy> hierarchies = scmProvider.GetControlledProjectsContainingFile(osPath);
                        if (hierarchies != null)
                        {
                            // A missing file keeps -1. TryGetValue gives 0 for an absent key and
                            // -1 is not greater than 0, so the project is still listed but gets no
                            // time from that file.
                            long lastModifiedTicks = -1L;
                            if (File.Exists(osPath))
                            {
                                lastModifiedTicks = File.GetLastWriteTimeUtc(osPath).Ticks;
                            }
                            foreach (IVsHierarchy hierarchy in hierarchies)
                            {
                                string projectFileName = scmProvider.GetProjectFileName(hierarchy);
                                if (!projectFileNames.Contains(projectFileName))
                                {
                                    projectFileNames.Add(projectFileName);
                                }
                                long storedLastModifiedTicks;
                                bool hasModifiedTicksStored = projectsLastModified.TryGetValue(projectFileName, out storedLastModifiedTicks);
                                // Keeps the maximum per project. For example, stored 100 and then
                                // a file at 200 replaces it, while a later file at 50 leaves 200.
                                if (lastModifiedTicks > storedLastModifiedTicks)
                                {
                                    if (hasModifiedTicksStored)
                                    {
                                        projectsLastModified.Remove(projectFileName);
                                    }
                                    projectsLastModified.Add(projectFileName, lastModifiedTicks);
                                }
                            }
                        }
                    }
                }
            }
            // A null result is returned as is. Otherwise the array is filtered below.
            ProjectInfo[] projects = SolutionUtils.GetProjectInfo(projectFileNames);
            if (projects != null)
            {
                List<ProjectInfo> infos = new List<ProjectInfo>(projects.Length);
                foreach (ProjectInfo projInfo in projects)
                {
                    // Exclusion compares ProjectName. The time lookup below uses FullName, so
                    // LastModified is set only when FullName equals a recorded project file name,
                    // and other projects keep the value GetProjectInfo gave them.
                    if (excludedProjects == null || !excludedProjects.Contains(projInfo.ProjectName))
                    {
                        long lastModifiedTicks;
                        if (projectsLastModified.TryGetValue(projInfo.FullName, out lastModifiedTicks))
                        {
                            projInfo.LastModified = lastModifiedTicks;
                        }
                        infos.Add(projInfo);
                    }
                }
                projects = infos.ToArray();
            }
            return projects;
        }
    }
}
