using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.scm.ui.viewmodelproperties
{
    /// <summary>
    /// Resource keys the option controls look up in the host's resources.
    /// </summary>
    public static class ScmHelper
    {
        /// <summary>
        /// The themed dialog radio button style of the IDE.
        /// </summary>
        public static object RadioButtonStyle
        {
            get { return VsResourceKeys.ThemedDialogRadioButtonStyleKey; }
        }
    }
}
