using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.operations;
using System.Windows;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// The delegates carry lists of project file paths for filtering, sharing, unloading and
    /// reloading.
    /// </summary>
    public delegate IList<string> FilterProjectsDelegate(IList<string> fileList);
    public delegate void ShareProjectsDelegate(IList<string> fileList);
    public delegate void UnloadProjectsDelegate(IList<string> projectFileList);
    public delegate void ReloadProjectsDelegate(IList<string> projectFileList);

    /*
     * Dilemma handler to process incoming changes under non-shared project.
     */
    public class ProjectsReloadDilemma
    {
        // Null if unknown.
        public bool? UserChoice { get; set; }

        // Projects for yes or no.
        public IList<string> ProjectFiles { get; set; }
    }
}
