/*
 * TreeView whose item containers carry an attached tri-state IsItemChecked property, bound two-way
 * to a property of each data item ("IsChecked" by default). The constructor's container style also
 * turns on the attached ToggleBehaviour. That hooks mouse and key handlers on each TreeViewItem,
 * so a left click, Space or Return cycles the check state. Every change of IsItemChecked raises
 * the ToggleButton Checked, Unchecked or Indeterminate routed event on the item, so templates and
 * handlers can react.
 */
namespace com.ibm.team.foundation.ui
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Windows.Markup;

    public class CheckboxTreeView : TreeView
    {
        /// <summary>
        /// The binding used by the default container style; a later IsCheckedBindingName change
        /// builds a new binding instead of reusing this one.
        /// </summary>
        private readonly Binding isCheckedBinding;
        public string IsCheckedBindingName
        {
            get
            {
                return isCheckedBindingName;
            }

            set
            {
                isCheckedBindingName = value;
                // The new path is carried by a new style based on the current one, since Binding
                // objects cannot be changed once in use.
                Style itemContainerStyle = new Style(typeof(TreeViewItem), this.ItemContainerStyle);
                itemContainerStyle.Setters.Add(new Setter(IsItemCheckedProperty, new Binding(value)));
                this.ItemContainerStyle = itemContainerStyle;
            }
        }
        private string isCheckedBindingName = "IsChecked";


        public CheckboxTreeView()
        {
            // The field initializer has already run at this point, so this binds to "IsChecked".
            isCheckedBinding = new Binding(IsCheckedBindingName);
            Style itemContainerStyle = new Style();
            itemContainerStyle.TargetType = typeof(TreeViewItem);
            itemContainerStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, false));
            // The item keeps Return, which OnKeyDown treats as a toggle key.
            itemContainerStyle.Setters.Add(new Setter(KeyboardNavigation.AcceptsReturnProperty, true));
            itemContainerStyle.Setters.Add(new Setter(IsItemCheckedProperty, isCheckedBinding));
            // Setting this on each container fires OnToggleBehaviourChanged, which attaches the
            // toggle handlers.
            itemContainerStyle.Setters.Add(new Setter(ToggleBehaviourProperty, true));
            this.ItemContainerStyle = itemContainerStyle;
        }

        public static bool? GetItemIsChecked(DependencyObject d)
        {
            return (bool?)d.GetValue(IsItemCheckedProperty);
        }

        public static void SetItemIsChecked(DependencyObject d, bool? value)
        {
            d.SetValue(IsItemCheckedProperty, value);
        }

        /// <summary>
        /// Toggle behaviour for stand alone view 
        /// </summary>
        public static void ToggleItemCheckedState(DependencyObject d)
        {
            bool? isChecked = GetItemIsChecked(d);
            // True becomes false, false becomes true, and null (indeterminate) becomes false, so a
            // toggle never makes an item indeterminate.
            SetItemIsChecked(d, isChecked.HasValue ? !isChecked : false);
        }



        private static void OnItemIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement elementToNotify = d as UIElement;
            if (elementToNotify != null)
            {
                bool? isChecked = (bool?)e.NewValue;
                // True maps to Checked, false to Unchecked, and null to Indeterminate.
                RoutedEventArgs eventArgs = new RoutedEventArgs((isChecked == true) ? ToggleButton.CheckedEvent     // checked
                                                                : (isChecked == false) ? ToggleButton.UncheckedEvent
                                                                : ToggleButton.IndeterminateEvent);
                elementToNotify.RaiseEvent(eventArgs);
            }
        }

        public static void SetToggleBehaviour(DependencyObject d, bool value)
        {
            d.SetValue(ToggleBehaviourProperty, value);
        }

        private static void OnToggleBehaviourChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeViewItem treeViewItem = d as TreeViewItem;
            if (treeViewItem != null)
            {
                if ((bool)e.NewValue)
                {
                    // Both events go to one handler, which ignores every button except the left
                    // one.
                    treeViewItem.MouseDown += OnMouseLeftButtonDown;
                    treeViewItem.MouseLeftButtonDown += OnMouseLeftButtonDown;
                    treeViewItem.KeyDown += OnKeyDown;
                }
                else
                {
                    // Clearing the flag detaches the same handlers, so toggling stops.
                    treeViewItem.MouseDown -= OnMouseLeftButtonDown;
                    treeViewItem.MouseLeftButtonDown -= OnMouseLeftButtonDown;
                    treeViewItem.KeyDown -= OnKeyDown;
                }
            }
        }

        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {   
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            ToggleItemCheckedState(sender as DependencyObject);
            // Marked handled so the click does not bubble up to parent TreeViewItems, which would
            // toggle them too.
            e.Handled = true;
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Keys from inside the item's content or from nested TreeViewItems have a different
            // OriginalSource, so only the focused item toggles. Any modifier, such as Ctrl, also
            // suppresses the toggle.
            if ((e.OriginalSource == sender) && (Keyboard.Modifiers == ModifierKeys.None))
            {
                if (e.Key == Key.Space || e.Key == Key.Return)
                {
                    ToggleItemCheckedState(sender as DependencyObject);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Two-way by default, so a toggle on the container writes back through the binding into
        /// the data item.
        /// </summary>
        private static readonly FrameworkPropertyMetadataOptions propertyMetadata = FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal;
        /// <summary>
        /// The default is false, so containers without a bound value show unchecked.
        /// </summary>
        public static readonly DependencyProperty IsItemCheckedProperty = DependencyProperty.RegisterAttached("IsItemChecked", typeof(bool?), typeof(CheckboxTreeView), new FrameworkPropertyMetadata(false, propertyMetadata, OnItemIsCheckedChanged));
        public static readonly DependencyProperty ToggleBehaviourProperty = DependencyProperty.RegisterAttached("ToggleBehaviourProperty", typeof(bool), typeof(CheckboxTreeView), new FrameworkPropertyMetadata(false, OnToggleBehaviourChanged));
    }
}
