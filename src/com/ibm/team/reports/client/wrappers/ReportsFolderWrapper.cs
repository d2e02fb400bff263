/*
 * Describes one report folder for the UI. ReportsClient fills it with the repository URI, folder
 * name, project area and folder UUID, and each folder starts out Modifiable.
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.reports.client.wrappers
{
    public class ReportsFolderWrapper : Wrapper
    {

        private readonly string repoURL;

        public ReportsFolderWrapper(string repoURL, string name,  string projectAreaUUID, string folderUUID)
        {
            this.repoURL = repoURL;
            this.Name = name;
            this.ProjectAreaUUID = projectAreaUUID;
            this.FolderUUID = folderUUID;
            this.Modifiable = true;
        }

        public override string RepositoryURL
        {
            get
            {
                return repoURL;
            }
        }

        /// <summary>
        /// Has a public setter because root folders are created with a null project area.
        /// </summary>
        public string ProjectAreaUUID { get; set; }

        public string FolderUUID { get; private set; }

        public string Name { get; set; }

        public bool Modifiable { get; set; }
    }
}
