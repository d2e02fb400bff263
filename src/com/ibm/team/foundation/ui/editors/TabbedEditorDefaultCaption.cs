using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// The name field at the top of an item editor: a label and the editable name. Editing the
    /// name raises CaptionChangedEvent; a name set while JustLoaded is true (the loaded value)
    /// does not, and clears JustLoaded.
    /// </summary>
    public class TabbedEditorDefaultCaption : UserControl
    {
        private readonly TextBox nameBox;

        public event EventHandler<EventArgs> CaptionChangedEvent;

        public TabbedEditorDefaultCaption(string label, string name)
        {
            DockPanel panel = new DockPanel();
            TextBlock labelBlock = new TextBlock { Text = label, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 5, 0) };
            DockPanel.SetDock(labelBlock, Dock.Left);
            panel.Children.Add(labelBlock);
            nameBox = new TextBox { Text = name, MinWidth = 200 };
            nameBox.TextChanged += OnTextChanged;
            panel.Children.Add(nameBox);
            Content = panel;
        }

        public bool JustLoaded { get; set; }

        public string ItemName
        {
            get { return nameBox.Text; }
            set { nameBox.Text = value; }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (JustLoaded)
            {
                JustLoaded = false;
                return;
            }
            if (CaptionChangedEvent != null)
            {
                CaptionChangedEvent(this, EventArgs.Empty);
            }
        }
    }
}
