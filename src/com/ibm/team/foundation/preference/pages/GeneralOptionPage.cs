/*
 * Registers the General options page under a fixed COM GUID. The base class builds a
 * GeneralOptionUI for it and routes Apply through that control's OnSave.
 */
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.preference.pages
{
    using System;

    /// <summary>
    /// Preferences page General Option.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("C828774F-DA95-4603-A34D-B96D4E78F35E")]
    public class GeneralOptionPage : TeamConcertOptionPage
    {
        public GeneralOptionPage()
            : base(typeof(ui.GeneralOptionUI))
        {
        }
    }
}
