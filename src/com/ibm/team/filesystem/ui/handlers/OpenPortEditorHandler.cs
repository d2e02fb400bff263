using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Opens the port editor on its input, in the window the port editor view provider has for
    /// it (a new one when none shows it).
    /// </summary>
    public class OpenPortEditorHandler : CommandHandler
    {
        private readonly PortEditorInput input;

        public OpenPortEditorHandler(DependencyObject parent, ICommand command, PortEditorInput input)
            : base(parent, command)
        {
            this.input = input;
        }

        public override string ActionTitle
        {
            get { return SCMUILibraryResources.PortAction_OpenGapEditor; }
        }

        protected override string ErrorMessage
        {
            get { return SCMUILibraryResources.PortErrorMessage_UnableToOpenEditor; }
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = ActionTitle;
            item.Command = Command;
            item.CommandBindings.Add(Binding);
            item.MenuGroup = MenuGroup.NEW;
            return item;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return input != null && FilesystemClientUIEnvironment.PortEditorViewProvider != null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            Open(input);
        }

        /// <summary>Shows the editor of the input; the window's editor is given the input when it shows another.</summary>
        public static TabbedPortEditor Open(PortEditorInput input)
        {
            IPortEditorViewProvider provider = FilesystemClientUIEnvironment.PortEditorViewProvider;
            if (provider == null || input == null)
            {
                return null;
            }
            TabbedPortEditor editor = provider.GetPortEditorView(input);
            if (editor != null && !input.Equals(editor.Input))
            {
                editor.Input = input;
            }
            return editor;
        }
    }
}
