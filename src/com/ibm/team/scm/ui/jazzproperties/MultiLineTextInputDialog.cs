/*
 * A resizable modal editor for a multi-line text value, with OK and Cancel buttons that close it.
 * The caller sets TextValue before showing it and reads TextValue after it closes with OK.
 */
using System.Drawing;
using System.Windows.Forms;

using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    /// <summary>
    /// The property grid's editor for a multi-line text value: a text box and OK/Cancel.
    /// <see cref="TextValue"/> is the text in the box.
    /// </summary>
    public class MultiLineTextInputDialog : Form
    {
        /// <summary>
        /// The only state the dialog keeps. TextValue reads and writes this box directly.
        /// </summary>
        private readonly TextBox textBox;

        public MultiLineTextInputDialog()
        {
            Text = SCMUILibraryResources.USER_PROPERTIES_TITLE;
            FormBorderStyle = FormBorderStyle.Sizable;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 240);

            textBox = new TextBox();
            textBox.Multiline = true;
            // With AcceptsReturn, Enter adds a line break in the box and does not close the form.
            textBox.AcceptsReturn = true;
            textBox.ScrollBars = ScrollBars.Both;
            // Lines are not wrapped, so long lines scroll sideways instead.
            textBox.WordWrap = false;
            textBox.Dock = DockStyle.Fill;

            Button okButton = new Button();
            okButton.Text = SCMUILibraryResources.ButtonLabel_OK;
            okButton.DialogResult = DialogResult.OK;
            Button cancelButton = new Button();
            cancelButton.Text = SCMUILibraryResources.Cancel;
            cancelButton.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.AutoSize = true;
            // The panel lays out right to left, so Cancel, added first, sits at the far right and
            // OK sits to its left.
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);

            // The box is added before the panel on purpose. The panel, added last, is docked first
            // at the bottom, and the Fill box then takes the space that is left.
            Controls.Add(textBox);
            Controls.Add(buttons);
            // No accept button is set, so Enter never closes the dialog. Escape closes it through
            // CancelButton with DialogResult.Cancel.
            AcceptButton = null;
            CancelButton = cancelButton;
        }

        public string TextValue
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
