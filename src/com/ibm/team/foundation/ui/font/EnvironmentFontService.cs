using System.Drawing;

namespace com.ibm.team.foundation.ui.font
{
    /// <summary>
    /// The font the system uses for dialogs, which WPFUtil.ApplyEnvironmentFont gives a control.
    /// </summary>
    public static class EnvironmentFontService
    {
        public static Font GetDialogFont()
        {
            return SystemFonts.MessageBoxFont;
        }
    }
}
