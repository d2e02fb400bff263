/*
 * Enumerates the projects of the solution open in Visual Studio through DTE2, flattening solution
 * folders recursively, and reads build output details for them. GetAllProjectInSolution first
 * collects each project's full path with GetProjectSolutionInfo and then passes that list to
 * GetProjectInfo. GetProjectInfo walks the projects again and builds a ProjectInfo only for those
 * whose FullName is in the list. A project whose properties throw when read is skipped without
 * failing the whole call.
 */
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using System;
using System.Collections.Generic;
using System.IO;

namespace com.ibm.team.foundation.core.utils
{
    public class SolutionUtils
    {
        /// <summary>
        /// The project tree is walked twice, once to collect paths and once to match them, so a
        /// project is included only if both walks succeed for it.
        /// </summary>
        public static com.ibm.team.foundation.core.data.ProjectInfo[] GetAllProjectInSolution()
        {
            return GetProjectInfo(new List<string>(GetProjectSolutionInfo()));
        }
        /// <summary>
        /// Gets the path of the currently open solution.
        /// </summary>
        /// <returns></returns>
        public static string GetSolutionPath()
        {
            DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            DTE2 _dte2 = dte != null ? dte.Application as DTE2 : null;

            // Returns the folder containing the solution file, e.g. C:\src\MySln.sln gives C:\src,
            // or null when the open solution has no full name.
            if (_dte2.Solution != null && !String.IsNullOrEmpty(_dte2.Solution.FullName))
            {
                return Path.GetDirectoryName(_dte2.Solution.FullName);
            }
            return null;
        }


        public static string[] GetProjectSolutionInfo()
        {
            DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            DTE2 _dte2 = dte != null ? dte.Application as DTE2 : null;

            List<string> _projectFilePaths = new List<string>();

            if (_dte2 != null)
            {
                Projects projs = _dte2.Solution.Projects;
                if(projs != null) 
                {
                    // Each project is read inside its own try, so one project whose FileName or
                    // FullName throws does not stop the rest.
                    foreach (Project p in GetAllProjects(projs))
                    {
                        try
                        {
                            // The check uses FileName, but the path stored is FullName.
                            if (!string.IsNullOrEmpty(p.FileName))
                            {
                                _projectFilePaths.Add(p.FullName);
                            }
                        }
                        catch (Exception)
                        { //Ignore this project... there was a proble resolve the path.simple file
                        }
                    }
                }
            }
            return _projectFilePaths.ToArray();
        }


        /// <summary>
        /// Flattens the top-level Projects collection into real projects, descending through
        /// solution folders.
        /// </summary>
        private static List<Project> GetAllProjects(Projects projs)
        {
            List<Project> result = new List<Project>();
            foreach (Project p in projs)
            {
                AddProject(p, result);
            }
            return result;
        }

        private static void AddProject(Project p, List<Project> result)
        {
            if (p == null)
            {
                return;
            }
            // Solution folders are containers: the SubProject of each of their items is visited
            // recursively, and items with no SubProject are dropped by the null check above.
            // Nested folders at any depth are flattened this way.
            if (p.Kind == ProjectKinds.vsProjectKindSolutionFolder)
            {
                if (p.ProjectItems != null)
                {
                    foreach (ProjectItem item in p.ProjectItems)
                    {
                        AddProject(item.SubProject, result);
                    }
                }
            }
            else
            {
                result.Add(p);
            }
        }

        public static com.ibm.team.foundation.core.data.ProjectInfo[] GetProjectInfo(List<string> projectNames)
        {
            DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            DTE2 _dte2 = dte != null ? dte.Application as DTE2 : null;

            List<com.ibm.team.foundation.core.data.ProjectInfo> _projectInfos = new List<com.ibm.team.foundation.core.data.ProjectInfo>();

            if (projectNames != null && _dte2 != null)
            {
                Projects projs = _dte2.Solution.Projects;
                if (projs != null)
                {
                    foreach (Project p in GetAllProjects(projs))
                    {
                        try
                        {
                            // Matching is an exact, case-sensitive comparison of FullName against
                            // the supplied list.
                            if (projectNames.Contains(p.FullName))
                            {
                                // FullPath and OutputFileName come from the project's properties,
                                // and OutputPath from the active configuration, so results follow
                                // the selected build configuration. A missing property throws, and
                                // the project is skipped.
                                string _projectPath = p.Properties.Item("FullPath").Value.ToString();
                                string _outFolder = p.ConfigurationManager.ActiveConfiguration.Properties.Item("OutputPath").Value.ToString();
                                string _outputPath = Path.Combine(_projectPath, _outFolder);
                                string _outputfile = p.Properties.Item("OutputFileName").Value.ToString();
                                _projectInfos.Add(new com.ibm.team.foundation.core.data.ProjectInfo(p.UniqueName, p.Name, p.FullName, _outFolder, _outputfile, _projectPath));
                            }
                        }
                        catch (Exception)
                        { //Ignore this project... there was a proble resolve the path.simple file
                        }
                    }
                }
            }
            return _projectInfos.ToArray();
        }

        /// <summary>
        /// Returns true once Solution.Open has been called and false only when DTE is unavailable;
        /// exceptions from Open reach the caller.
        /// </summary>
        public static bool OpenSolution(string path)
        {
            DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte != null)
            {
                dte.Solution.Open(path);
                return true;
            }
            return false;
        }
    }
}
