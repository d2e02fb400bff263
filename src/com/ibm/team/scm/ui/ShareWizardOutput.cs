/*
 * Holds the choices gathered by the share wizard pages. These are the target repository,
 * component, folder and workspace, along with names and visibility for newly created items,
 * existing and new ignore rules, and the roots to share.
 */
using System.Collections.Generic;

namespace com.ibm.team.scm.ui {

    public class ShareWizardOutput {
        public string DataItem1 { get; set; }
        public string DataItem2 { get; set; }
        public string DataItem3 { get; set; }
        public com.ibm.team.repository.common.ITeamRepository Repository { get; set; }
        public com.ibm.team.scm.Component Component { get; set; }
        public com.ibm.team.scm.Folder Folder { get; set; }
        public string NewFolderPath { get; set; }
        public com.ibm.team.scm.common.SourceArtifactVisibility NewComponentVisibility { get; set; }
        public com.ibm.team.scm.Workspace Workspace { get; set; }
        public string NewWorkspace { get; set; }
        public com.ibm.team.scm.Workspace SeedWorkspace { get; set; }
        public com.ibm.team.filesystem.rest.client.ignores.IgnoreRuleDTO[] ExistingIgnoreRules { get; set; }
        public com.ibm.team.filesystem.client.rest.parameters.ParmsJazzIgnoreRule[] NewIgnoreRules { get; set; }
        public IList<string> ShareRoots { get; set; }
    }
}
