/*
 * Declares a Visual Studio options page whose content type, SandboxOptionUI, is passed to the
 * shared base page.
 */
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.preference.pages;
using com.ibm.team.scm.ui.preferences.ui;


namespace com.ibm.team.scm.ui.preferences.pages {
    [Guid("B1D5E1D0-3C34-4105-A06D-D7C4CF296333")]
    class SandboxOptionsPage:TeamConcertOptionPage {
        public SandboxOptionsPage():base(typeof(SandboxOptionUI)) {

        }

    }
}
