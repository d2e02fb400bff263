/*
 * Holds the state shared by the new-stream wizard pages and controller: target and source
 * repositories, owning project or team area, seed sources, component choices, and the stream's
 * name and description. The list properties are get-only, so callers change their contents rather
 * than replacing them. Setting IsDuplicating to true also turns DoesComponentPageExist off.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;


namespace com.ibm.team.scm.ui.wizards.newstream
{
    public class NewStreamWizardData
    {
        public ITeamRepository Repository { get; set; }
        public ITeamRepository SourceRepository { get; set; }
        public ProjectAreaWorkingCopy ProjectArea { get; set; }
        public TeamAreaWorkingCopy TeamArea { get; set; }
        private List<Component> components = new List<Component>();
        public List<Component> Components { get { return components; } }
        private List<String> seedBaselineIds = new List<String>();
        public List<String> SeedBaselineIds { get { return seedBaselineIds; } }
        private List<Component> componentsForSelection = new List<Component>();
        public List<Component> ComponentsForSelection { get { return componentsForSelection; } }
        public BaselineSet SeedBaseline { get; set; }
        public Workspace SeedWorkspace { get; set; }
        public string StreamName { get; set; }
        public string StreamDescription { get; set; }
        private bool doesComponentPageExist = false;
        /// <summary>
        /// Read by the controller's HasNextPage to decide whether Page2 leads to the component
        /// page.
        /// </summary>
        public bool DoesComponentPageExist
        {
            get { return doesComponentPageExist; }
            set { doesComponentPageExist = value; }
        }
        private bool isDuplicating = false;
        public bool IsDuplicating
        {
            get { return isDuplicating; }
            set
            {
                isDuplicating = value;
                // Setting false leaves DoesComponentPageExist as it was, so callers enabling the
                // component page must assign it after IsDuplicating.
                if (isDuplicating)
                    doesComponentPageExist = false;
            }
        }
    }
}
