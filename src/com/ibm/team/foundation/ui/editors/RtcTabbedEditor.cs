/*
 * Builds an item editor's view in code: a docked header row, a stack of extra panels below it, and
 * either a tab control or a single main control filling the rest. The controller fills it through
 * AddTab, AddDefaultInfoPanel, the custom panel methods and SetMainControl. It reads back Dirty
 * and EnableSave, which raise PropertyChanged for binding. Setting Dirty recomputes EnableSave
 * from the controller's mandatory-field check. Tabs are found by caption through a dictionary kept
 * beside the tab control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// The view of an item editor: a header (icon, kind of item, name field, validation message,
    /// the controller's buttons), an optional panel below it, and the tabs (or, for a simple
    /// editor, one control). Dirty tells unsaved changes; EnableSave is Dirty with the mandatory
    /// fields filled.
    /// </summary>
    public class RtcTabbedEditor : UserControl, INotifyPropertyChanged
    {
        private readonly RtcEditViewController controller;
        private readonly DockPanel root;
        private readonly DockPanel header;
        private readonly StackPanel customPanels;
        private readonly TextBlock validationMessage;
        private readonly ContentControl captionSlot;
        private readonly StackPanel buttonSlot;
        private readonly TabControl tabs;
        /// <summary>
        /// Caption to tab. Adding a second tab with the same caption replaces the first in this
        /// map, while both stay in the tab control.
        /// </summary>
        private readonly Dictionary<string, TabItem> tabItems = new Dictionary<string, TabItem>();
        /// <summary>
        /// Null until AddDefaultInfoPanel runs, so UpdateDefaultInfoPanel does nothing before then.
        /// </summary>
        private TabbedEditorDefaultCaption defaultCaption;
        private bool dirty;
        private bool enableSave;

        public event PropertyChangedEventHandler PropertyChanged;

        public RtcTabbedEditor(RtcEditViewController controller, string kindCaption, Uri iconUri, bool tabbed)
        {
            this.controller = controller;
            // LastChildFill makes the last child added take the remaining space, which is why the
            // tabs or the main control are added after the header and the custom panels.
            root = new DockPanel { LastChildFill = true };
            header = new DockPanel { Margin = new Thickness(5) };
            if (iconUri != null)
            {
                Image icon = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 5, 0) };
                try
                {
                    icon.Source = new BitmapImage(iconUri);
                }
                catch (Exception)
                {
                    // An icon that cannot be loaded leaves the header without one.
                }
                DockPanel.SetDock(icon, Dock.Left);
                header.Children.Add(icon);
            }
            TextBlock kind = new TextBlock { Text = kindCaption, FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 10, 0) };
            DockPanel.SetDock(kind, Dock.Left);
            header.Children.Add(kind);
            // Items docked Right are placed right to left in the order added, so the buttons sit
            // at the far right with the validation message to their left. The caption slot is
            // added last and not docked, so it fills the middle.
            buttonSlot = new StackPanel { Orientation = Orientation.Horizontal };
            DockPanel.SetDock(buttonSlot, Dock.Right);
            header.Children.Add(buttonSlot);
            // Starts collapsed; SetValidationError shows it only for a non-empty message.
            validationMessage = new TextBlock { Foreground = Brushes.Red, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 0, 10, 0), Visibility = Visibility.Collapsed };
            DockPanel.SetDock(validationMessage, Dock.Right);
            header.Children.Add(validationMessage);
            captionSlot = new ContentControl();
            header.Children.Add(captionSlot);
            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);
            customPanels = new StackPanel();
            DockPanel.SetDock(customPanels, Dock.Top);
            root.Children.Add(customPanels);
            // Without tabs, tabs stays null, so AddTab is for tabbed editors only; a simple editor
            // takes its content through SetMainControl.
            if (tabbed)
            {
                tabs = new TabControl();
                root.Children.Add(tabs);
            }
            Content = root;
        }

        public bool Dirty
        {
            get { return dirty; }
            set
            {
                dirty = value;
                Notify("Dirty");
                // EnableSave follows every Dirty assignment. For example, Dirty = true with a
                // mandatory field empty gives EnableSave false. Dirty = false gives false without
                // calling the check, because && short-circuits.
                EnableSave = dirty && controller.CheckMandatoryFields();
            }
        }

        public bool EnableSave
        {
            get { return enableSave; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set { enableSave = value; Notify("EnableSave"); }
        }

        public void AddTab(string caption, UserControl content)
        {
            TabItem item = new TabItem { Header = caption, Content = content };
            tabItems[caption] = item;
            tabs.Items.Add(item);
            // The first tab added is selected, so the editor opens on it; later tabs leave the
            // selection as it is.
            if (tabs.Items.Count == 1)
            {
                tabs.SelectedIndex = 0;
            }
        }

        public TabItem GetTabItem(string caption)
        {
            TabItem item;
            return tabItems.TryGetValue(caption, out item) ? item : null;
        }

        public void ChangeTabVisibility(string caption, Visibility visibility)
        {
            // An unknown caption is ignored.
            TabItem item = GetTabItem(caption);
            if (item != null)
            {
                item.Visibility = visibility;
            }
        }

        public TabbedEditorDefaultCaption AddDefaultInfoPanel(string label, string name)
        {
            // Each call replaces both the control in the caption slot and the one
            // UpdateDefaultInfoPanel writes to.
            defaultCaption = new TabbedEditorDefaultCaption(label, name);
            captionSlot.Content = defaultCaption;
            return defaultCaption;
        }

        /// <summary>
        /// Shows the name in the name field (e.g. after loading or saving).
        /// </summary>
        public void UpdateDefaultInfoPanel(string name)
        {
            if (defaultCaption != null)
            {
                defaultCaption.ItemName = name;
            }
        }

        public void AddCustomButtonPanel(UIElement panel)
        {
            buttonSlot.Children.Add(panel);
        }

        public void AddCustomControlPanel(UIElement panel)
        {
            customPanels.Children.Add(panel);
        }

        /// <summary>
        /// The single control of a simple editor, filling the space below the header.
        /// </summary>
        public void SetMainControl(UIElement control)
        {
            // As the root's last child, the control fills the space left below the header and
            // custom panels.
            root.Children.Add(control);
        }

        public void SetValidationError(string message)
        {
            validationMessage.Text = message;
            validationMessage.Visibility = string.IsNullOrEmpty(message) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Notify(string propertyName)
        {
            // Only raised when something is subscribed; with no listeners the change goes
            // unannounced.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
