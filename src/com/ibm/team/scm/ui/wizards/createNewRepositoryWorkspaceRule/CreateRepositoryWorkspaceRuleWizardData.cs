using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;

namespace com.ibm.team.scm.ui.wizards.createNewRepositoryWorkspaceRule
{
    /// <summary>
    /// Wizard data of the workspace-rule variant of the new-workspace wizard; its first page
    /// enables Next only once the seed stream is set.
    /// </summary>
    public class CreateRepositoryWorkspaceRuleWizardData : NewWorkspaceWizardData
    {
    }
}
