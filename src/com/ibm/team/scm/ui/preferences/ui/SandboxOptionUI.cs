using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.preference.ui;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.preferences.ui
{
    /// <summary>
    /// The "Sandbox" options page (Source Control\Jazz Source Control): one group holding the
    /// sandbox preference store's setting, whether to prompt to open a solution found in a sandbox
    /// (ScmPreferences.PromptUserForSolutionOpen, read when a sandbox is loaded or set current).
    /// </summary>
    public class SandboxOptionUI : OptionPageUserControl
    {
        private readonly CheckBox promptSolutionOpen;

        public SandboxOptionUI()
        {
            promptSolutionOpen = new CheckBox { Content = ScmUIResources.PromptSolutionOpenPrefence, Margin = new Thickness(5) };
            GroupBox group = new GroupBox { Header = ScmUIResources.SANDBOX_GROUP_BOX, Content = promptSolutionOpen, Margin = new Thickness(5) };
            StackPanel panel = new StackPanel();
            panel.Children.Add(group);
            Content = panel;
        }

        public override void InitializeUIOnOpen()
        {
            promptSolutionOpen.IsChecked = ScmPreferences.Instance.PromptUserForSolutionOpen;
        }

        public override bool OnSave()
        {
            bool prompt = promptSolutionOpen.IsChecked == true;
            // Only a change is written to the preference store.
            if (prompt != ScmPreferences.Instance.PromptUserForSolutionOpen)
            {
                ScmPreferences.Instance.PromptUserForSolutionOpen = prompt;
            }
            return true;
        }
    }
}
