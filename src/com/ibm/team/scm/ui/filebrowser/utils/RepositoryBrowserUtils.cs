/*
 * Declares RepositoryBrowserUtils with one static method, PickRepositoryFile, which takes a
 * Workspace. Its body is empty, so a call returns at once and changes neither the workspace nor
 * the UI.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using System.ComponentModel.Design;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.usercontrols.filebrowser;
using com.ibm.team.scm.ui.filebrowser.resources;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.filebrowser.utils
{
    class RepositoryBrowserUtils
    {

        public static void PickRepositoryFile(Workspace workspcae)
        {
        }
    }
}
