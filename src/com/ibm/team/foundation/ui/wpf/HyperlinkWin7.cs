/*
 * A Hyperlink that has no underline at rest and shows one only while the mouse is over it. Both
 * constructors clear TextDecorations, and MouseEnter and MouseLeave handlers toggle it.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.wpf
{
    public class HyperlinkWin7 : Hyperlink
    {
        public HyperlinkWin7() : base()
        {
            //wpf normally displays a line at the bottom of the hyperlink when the mouse hovers over it
            //this supresses the bottom bar
            this.TextDecorations = null;
            this.MouseEnter += new MouseEventHandler(Hyperlink_MouseEnter);
            this.MouseLeave += new MouseEventHandler(Hyperlink_MouseLeave);
        }

        /// <summary>
        /// Same setup as the parameterless constructor, with run as the link's initial content.
        /// </summary>
        public HyperlinkWin7(Run run) : base(run)
        {
            this.TextDecorations = null;
            this.MouseEnter += new MouseEventHandler(Hyperlink_MouseEnter);
            this.MouseLeave += new MouseEventHandler(Hyperlink_MouseLeave);
        }

        protected void Hyperlink_MouseEnter(object sender, RoutedEventArgs e)
        {
            // e.Source is cast with as. If it is not a Hyperlink, the null access throws and the
            // empty catch ignores it, so the decoration stays as it was.
            try
            {
                (e.Source as Hyperlink).TextDecorations = System.Windows.TextDecorations.Underline;
            }
            catch (Exception)
            {
            }
        }

        protected void Hyperlink_MouseLeave(object sender, RoutedEventArgs e)
        {
            // Clears the underline again, with the same silent handling when the source is not a
            // Hyperlink.
            try
            {
                (e.Source as Hyperlink).TextDecorations = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
