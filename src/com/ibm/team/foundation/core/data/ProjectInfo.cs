using System.IO;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// A project of the open solution as SolutionUtils reads it: names, project file, folder and
    /// build output. FullPath is the output folder (project folder + OutputPath), where the
    /// output file and the code tools' logs are.
    /// </summary>
    public class ProjectInfo
    {
        public ProjectInfo(string uniqueName, string name, string fullName, string outFolder, string outputFileName, string projectPath)
        {
            UniqueName = uniqueName;
            ProjectName = name;
            FullName = fullName;
            OutFolder = outFolder;
            OutFileName = outputFileName;
            ProjectPath = projectPath;
        }

        public string UniqueName { get; private set; }

        public string ProjectName { get; private set; }

        /// <summary>
        /// The project file.
        /// </summary>
        public string FullName { get; private set; }

        /// <summary>
        /// The project's OutputPath, relative to its folder.
        /// </summary>
        public string OutFolder { get; private set; }

        public string OutFileName { get; private set; }

        /// <summary>
        /// The project's folder.
        /// </summary>
        public string ProjectPath { get; private set; }

        public string FullPath
        {
            get { return Path.Combine(ProjectPath, OutFolder); }
        }

        /// <summary>
        /// UTC ticks of the latest change to the project's files; the output is rebuilt when older.
        /// </summary>
        public long LastModified { get; set; }
    }
}
