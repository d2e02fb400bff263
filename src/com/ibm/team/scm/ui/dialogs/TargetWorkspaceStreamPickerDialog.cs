using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Picks the workspace or stream that takes the snapshots of a workspace about to be deleted.
    /// Beside the picker it names that workspace and offers a check box to use the same target for
    /// every other deleted workspace with snapshots (selectForAll, read after OK).
    /// </summary>
    public class TargetWorkspaceStreamPickerDialog : WorkspaceStreamPickerDialog
    {
        private readonly CheckBox useForAllBox;

        public TargetWorkspaceStreamPickerDialog(DependencyObject parent, string workspaceName, WorkspaceStreamPickerDataContext context)
            : base(parent, context)
        {
            WorkspaceName = workspaceName;
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(4) };
            panel.Children.Add(new TextBlock { Text = workspaceName, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center });
            useForAllBox = new CheckBox { Content = SCMUILibraryResources.ORPHANED_SNAPSHOTS_USE_FOR_ALL, VerticalAlignment = VerticalAlignment.Center };
            useForAllBox.Checked += delegate { selectForAll = true; };
            useForAllBox.Unchecked += delegate { selectForAll = false; };
            panel.Children.Add(useForAllBox);
            Grid.SetRow(panel, 1);
            LayoutRoot.Children.Add(panel);
        }

        /// <summary>The workspace being deleted.</summary>
        public string WorkspaceName { get; private set; }

        /// <summary>Whether the chosen target is to be used for every deleted workspace.</summary>
        public bool selectForAll;
    }
}
