using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.handlers
{
    /// <summary>
    /// Base of the command handlers: binds one routed command for a parent control. Binding is
    /// added to a control's or a menu item's CommandBindings; executing it calls PerformExecute,
    /// querying it calls EvaluateCanExecute. A failure in PerformExecute is shown under
    /// ActionTitle with ErrorMessage.
    /// </summary>
    public abstract class CommandHandler
    {
        protected CommandHandler(DependencyObject parentControl, ICommand command)
        {
            ParentControl = parentControl;
            Command = command;
            Binding = new CommandBinding(command, OnExecuted, OnCanExecute);
        }

        public DependencyObject ParentControl { get; protected set; }

        public ICommand Command { get; private set; }

        public CommandBinding Binding { get; private set; }

        public virtual string ActionTitle
        {
            get { return null; }
        }

        protected virtual string ErrorMessage
        {
            get { return null; }
        }

        /// <summary>
        /// Runs the command with the parameter on the parent control (e.g. from a link rather
        /// than a menu), when it can execute there; the binding is added to the control first.
        /// A handler without a parent control runs it on an element of its own.
        /// </summary>
        public void ExecuteCommandExplicitly(object parameter)
        {
            UIElement target = ParentControl as UIElement ?? new UIElement();
            RoutedCommand routed = Command as RoutedCommand;
            if (routed == null)
            {
                return;
            }
            if (!target.CommandBindings.Contains(Binding))
            {
                target.CommandBindings.Add(Binding);
            }
            if (routed.CanExecute(parameter, target))
            {
                routed.Execute(parameter, target);
            }
        }

        protected virtual void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
        }

        protected virtual bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return true;
        }

        private void OnExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            args.Handled = true;
            try
            {
                PerformExecute(sender, args);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, e);
            }
        }

        private void OnCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            args.Handled = true;
            try
            {
                args.CanExecute = EvaluateCanExecute(sender, args);
            }
            catch (Exception e)
            {
                // A failing query disables the command instead of breaking the menu.
                RTCTrace.Msg(TraceLevel.Warning, "Evaluating " + ActionTitle + " failed: " + e);
                args.CanExecute = false;
            }
        }
    }
}
