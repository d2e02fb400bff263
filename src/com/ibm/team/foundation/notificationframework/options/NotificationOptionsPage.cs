/*
 * The page builds its controls once, on first need, and pulls its data from NotificationManager
 * each time it is activated. All edits go through one TriggerFilterViewModel. The list's selection
 * handler and OnApply hand that model the save requests. The editor controls only bind to its
 * properties and never touch a trigger directly.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using com.ibm.team.foundation.core.resources;
using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.foundation.notificationframework.model;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.notificationframework.options
{
    /// <summary>
    /// Tools > Options page of the notification triggers (registered by the team artifacts
    /// package): the registered triggers in a list, and for the selected one its minimum priority,
    /// text filter and shown severities, edited through TriggerFilterViewModel. A trigger's
    /// changes are saved when another is selected and when the page is applied.
    /// </summary>
    public class NotificationOptionsPage : UIElementDialogPage
    {
        /// <summary>
        /// One model serves every selection: the list handler tells it which trigger is current,
        /// and every editor binding reads and writes it.
        /// </summary>
        private readonly TriggerFilterViewModel model = new TriggerFilterViewModel();
        private ListBox triggerList;
        private UIElement child;

        protected override UIElement Child
        {
            // Built lazily and only once; OnActivate also builds it, so triggerList exists before
            // its ItemsSource is set.
            get { return child ?? (child = CreateChild()); }
        }

        private UIElement CreateChild()
        {
            triggerList = new ListBox { Height = 120, Margin = new Thickness(0, 0, 0, 6) };
            triggerList.SelectionChanged += (s, e) =>
            {
                // Saving is asked before the model hears of the new selection, so the pending
                // edits go with the trigger being left; SelectedItem cast with as gives null when
                // nothing is selected.
                model.SaveTriggerChanges();
                model.SelectionChanged(triggerList.SelectedItem as NotificationTrigger);
            };

            StackPanel editor = new StackPanel { DataContext = model };
            // The whole editor is greyed out while the model's IsConfigurationEnabled is false.
            editor.SetBinding(UIElement.IsEnabledProperty, new Binding("IsConfigurationEnabled"));
            ComboBox priorities = new ComboBox { ItemsSource = model.Priorities, Margin = new Thickness(0, 0, 0, 4) };
            // The selected index, not the item, is written to MinPriority, so the order of
            // model.Priorities decides which value each entry sets.
            priorities.SetBinding(Selector.SelectedIndexProperty, new Binding("MinPriority") { Mode = BindingMode.TwoWay });
            editor.Children.Add(priorities);
            TextBox textFilter = new TextBox { Margin = new Thickness(0, 0, 0, 4) };
            // PropertyChanged pushes every keystroke to TextFilter instead of waiting for the box
            // to lose focus.
            textFilter.SetBinding(TextBox.TextProperty, new Binding("TextFilter") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            editor.Children.Add(textFilter);
            editor.Children.Add(SeverityBox(CoreResources.NotificationTrigger_TRIGGER_ERRORS, "ShowError"));
            editor.Children.Add(SeverityBox(CoreResources.NotificationTrigger_TRIGGER_WARNINGS, "ShowWarning"));
            editor.Children.Add(SeverityBox(CoreResources.NotificationTrigger_TRIGGER_INFOS, "ShowInfo"));

            StackPanel root = new StackPanel { Margin = new Thickness(6) };
            root.Children.Add(triggerList);
            root.Children.Add(editor);
            return root;
        }

        private static CheckBox SeverityBox(string text, string property)
        {
            CheckBox box = new CheckBox { Content = text, Margin = new Thickness(0, 2, 0, 2) };
            // Two-way, so ticking the box sets the named bool on the model and a model change
            // ticks it back.
            box.SetBinding(ToggleButton.IsCheckedProperty, new Binding(property) { Mode = BindingMode.TwoWay });
            return box;
        }

        protected override void OnActivate(System.ComponentModel.CancelEventArgs e)
        {
            base.OnActivate(e);
            if (child == null)
                child = CreateChild();
            // Refilled on every activation, so triggers registered since the page was last shown
            // appear; replacing the items can change the selection and run the handler above.
            triggerList.ItemsSource = RegisteredTriggers();
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            // Saves the trigger still being edited, which no selection change has saved yet.
            model.SaveTriggerChanges();
            base.OnApply(e);
        }

        /// <summary>
        /// Every trigger of every registered category: those on the whole category, then those on
        /// each of its types.
        /// </summary>
        private static List<NotificationTrigger> RegisteredTriggers()
        {
            List<NotificationTrigger> triggers = new List<NotificationTrigger>();
            foreach (EventCategory category in NotificationManager.Instance.GetCategories())
            {
                triggers.AddRange(NotificationManager.Instance.GetTriggerForCategory(category));
                foreach (EventType type in category.getEventTypes())
                    triggers.AddRange(NotificationManager.Instance.GetTriggerForType(type));
            }
            return triggers;
        }
    }
}
