using System;
using System.Collections;
using System.Collections.Generic;

using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;

using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Implemented by the source control provider and set on SyncCache_VS, which uses it to find
    /// the controlled projects for a file.
    /// </summary>
    public interface IScmFunctions
    {
        /// <summary>
        /// loaded controllable projects.
        /// </summary>
        /// <returns>list of projects</returns>
        IList<IVsSccProject2> GetLoadedControllableProjects();


        /// <summary>
        /// 
        /// All the file name associated with the HierarchyNode
        /// 
        /// </summary>
        /// <returns>list of project files</returns>

        IList<String> GetNodeFiles(IVsHierarchy hier, uint itemid);


        /// <summary>
        /// get the filename of the solution file.
        /// </summary>
        /// <returns>filename or an empty String</returns>
        String GetSolutionFileName();

        /// <summary>
        /// get the solution directory.
        /// </summary>
        /// 
        /// <returns>directory or an empty String</returns>
        String GetSolutionDirectory();


        /// <summary>
        /// get the filename of the project file.
        /// </summary>
        /// <param name = "pscp2Project">the project</param>
        /// <param name = "checkExists">whether to check if the project file exists</param>
        /// <returns>filename or an empty String</returns>
        /// <exception cref = "ArgumentNullException">if param is <code>null</code></exception>
        String GetProjectFileName(IVsSccProject2 pscp2Project, Boolean checkExists);


        /// <summary>
        /// get the filename of the project file.
        /// Does not assume the project file exists.
        /// </summary>
        /// <param name = "pscp2Project">the project</param>
        /// <returns>filename or an empty String</returns>
        /// <exception cref = "ArgumentNullException">if param is <code>null</code></exception>
        String GetProjectFileName(IVsSccProject2 pscp2Project);


        /// <summary>
        /// get the filename of the project file.
        /// </summary>
        /// <param name = "hierProject">the project</param>
        /// <param name = "checkExists">whether to check if the project file exists</param>
        /// <returns>filename or an empty String</returns>
        /// <exception cref = "ArgumentNullException">if param is <code>null</code></exception>
        String GetProjectFileName(IVsHierarchy hierProject, Boolean checkExists);


        /// <summary>
        /// get the filename of the project file.
        /// Does not assume the project file exists.
        /// </summary>
        /// <param name = "hierProject">the project</param>
        /// <returns>filename or an empty String</returns>
        /// <exception cref = "ArgumentNullException">if param is <code>null</code></exception>
        String GetProjectFileName(IVsHierarchy hierProject);

        /// <summary>
        /// get all files of a project for source control.
        /// </summary>
        /// <param name = "pscp2Project">project</param>
        /// <returns>a list of project files</returns>
        /// <exception cref = "ArgumentNullException">if param is <code>null</code></exception>
        IList<String> GetProjectFiles(IVsSccProject2 pscp2Project);


        /// <summary>
        /// Returns selected Sub tree files.
        /// </summary>
        /// <returns>a subset of the file of a project for source control.</returns>

        IList<String> GetProjectFiles(IVsSccProject2 project, uint startItemId);


        /// <summary>
        /// whether Visual Studio is running in the command line mode.
        /// </summary>
        /// <returns>if running</returns>
        Boolean InCommandLineMode();


        /// <summary>
        /// whether the given project is a solution folder.
        /// </summary>
        /// <param name = "pHier">the project</param>
        /// <returns>if a solution folder</returns>
        /// <exception cref = "ArgumentNullException">if param is <code>null</code></exception>
        Boolean IsSolutionFolderProject(IVsHierarchy pHier);


        /// <summary>
        /// get all solution folders.
        /// </summary>
        /// <returns>hastable: hash-&gt; set of hierarchies</returns>
        Hashtable GetSolutionFoldersEnum();

        /**
		 * Get all operation specific options of Visual Studio that are related to
		 * Jazz Source Control.
		 * 
		 * @return The <code>ISccProviderOptions</code> object.
		 */
        ISccProviderOptions GetSccProviderOptions();
      
        /// <summary>
        /// get all checkin specific options.
        /// </summary>
        /// <returns>the options</returns>
        ICheckinOptions GetCheckinOptions();
        /// <summary>
        /// get all external compare specific options.
        /// </summary>
        /// <returns>the options</returns>
        IExternalCompareOptions GetExternalCompareOptions();

        /// <summary>
        /// Add projects to source control using the given hierarchy map.
        /// Do not add projects to existing repositories.
        /// </summary>
        /// <param name = "hierarchyMap">hastable: add-hash-&gt; list of hierarchies</param>
        /// <exception cref = "ArgumentNullException">if param is <code>null</code></exception>
        void AddProjectsToSourceControl(Hashtable hierarchyMap);

        /// <summary>
        /// get all controlled projects containing the given resource.
        /// </summary>
        /// <param name = "resource">the file</param>
        /// <returns>list of projects</returns>
        /// <exception cref = "ArgumentNullException">if param is <code>null</code></exception>
        IList<IVsHierarchy> GetControlledProjectsContainingFile(String resource);

        /// <summary>
        /// Returns one selection entry for each controlled project that contains the given file.
        /// SyncCache_VS reads Count on the result directly, so implementations must return an empty
        /// list, never null.
        /// </summary>
        IList<VSITEMSELECTION> GetControlledProjectsInfoContainingFile(String resource);

        /// <summary>
        /// whether an SCM opertation is invoked from an editor.
        /// </summary>
        /// <param name = "fileName">out parameter for the filename if editor, null else</param>
        /// <returns>true if an SCM opertation is invoked from an editor</returns>
        Boolean IsScmOperationInvokedFromEditor(out String fileName);
    }
}
