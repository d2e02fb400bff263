using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    /// <summary>
    /// What the connect-to-project-areas wizard collects: the repository, whether archived areas
    /// are listed, and the project areas to connect and to disconnect on Finish.
    /// </summary>
    public class ConnectToProjectAreaWizardData : INotifyPropertyChanged
    {
        /// <summary>
        /// A repository the wizard can work on (Handle), shown by its connection name.
        /// </summary>
        public class RepositoryItem
        {
            public RepositoryItem(ITeamRepository repository)
            {
                Handle = repository;
            }

            public ITeamRepository Handle { get; private set; }

            public override string ToString()
            {
                string name = Handle.ConnectionInfo.Name;
                return string.IsNullOrEmpty(name) || name.Trim().Length == 0 ? Handle.ConnectionInfo.RepositoryURI : name;
            }
        }

        private bool includeArchivedProjects;

        public event PropertyChangedEventHandler PropertyChanged;

        public RepositoryItem SelectedRepository { get; set; }

        /// <summary>
        /// True when the wizard was opened for one repository, so it starts at the project areas.
        /// </summary>
        public bool IsPreSelectedRepository { get; set; }

        public bool IncludeArchivedProjects
        {
            get { return includeArchivedProjects; }
            set
            {
                includeArchivedProjects = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IncludeArchivedProjects"));
                }
            }
        }

        public List<ProjectAreaWorkingCopy> ProjectAreasToConnect { get; private set; } = new List<ProjectAreaWorkingCopy>();

        public List<ProjectAreaWorkingCopy> ProjectAreasToDisconnect { get; private set; } = new List<ProjectAreaWorkingCopy>();

        /// <summary>
        /// Empties both lists before Finish fills them again.
        /// </summary>
        public void InitializeProjectAreas()
        {
            ProjectAreasToConnect.Clear();
            ProjectAreasToDisconnect.Clear();
        }

        public void AddProjectAreaToConnect(ProjectAreaWorkingCopy projectArea)
        {
            ProjectAreasToConnect.Add(projectArea);
        }

        public void AddProjectAreaToDisconnect(ProjectAreaWorkingCopy projectArea)
        {
            ProjectAreasToDisconnect.Add(projectArea);
        }
    }
}
