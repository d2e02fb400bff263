/*
 * Static helpers over Visual Studio shell services. Each method fetches IVsSolution or IVsUIShell
 * through Package.GetGlobalService and calls it directly. The solution info readers turn null
 * results into empty strings. The open methods show an error dialog only when the call returns
 * E_FAIL, and they report success only on S_OK. The window helpers force-create a tool window,
 * read its document view and show it.
 */
using System;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;



using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio;


namespace com.ibm.team.filesystem.client
{
    public static class ScmUtil
    {


        #region IVsSolution

        public static String GetSolutionFile()
        {
            IVsSolution solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            String pbstrSolutionDirectory;
            String pbstrSolutionFile;
            String pbstrUserOptsFile;
            solution.GetSolutionInfo(out pbstrSolutionDirectory, out pbstrSolutionFile, out pbstrUserOptsFile);
            // A null solution file is mapped to String.Empty, so callers never receive null;
            // GetSolutionDirectory below does the same for the directory.
            return (pbstrSolutionFile != null) ? pbstrSolutionFile : String.Empty;
        }

        public static String GetSolutionDirectory()
        {
            IVsSolution solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            String pbstrSolutionDirectory;
            String pbstrSolutionFile;
            String pbstrUserOptsFile;
            solution.GetSolutionInfo(out pbstrSolutionDirectory, out pbstrSolutionFile, out pbstrUserOptsFile);
            return (pbstrSolutionDirectory != null) ? pbstrSolutionDirectory : String.Empty;
        }

        /// <summary>
        /// Shows the Visual Studio dialog for opening a solution, starting in the given directory.
        /// </summary>
        /// <param name="startDirectory">the directory the dialog starts in</param>
        /// <returns>true if a solution was opened, false otherwise</returns>
        public static bool OpenSolutionAndProjectDialog(String startDirectory)
        {
            IVsSolution solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            int hr = solution.OpenSolutionViaDlg(startDirectory, -1);
            // Only E_FAIL leads to a dialog: ThrowOnFailure turns the HRESULT into an exception,
            // and its message is shown. Any other result that is not S_OK just yields false
            // without a message.
            if (hr == VSConstants.E_FAIL)
            {
                try
                {
                    ErrorHandler.ThrowOnFailure(hr);
                }
                catch (Exception e)
                {
                    MessageDetails details = new MessageDetails(e.Message);
                    MessageDialog.Error(CommonMessages.ERROR_TITLE, details);
                }
            }
            // Success means exactly S_OK, so another success code such as S_FALSE also returns
            // false.
            return (hr == VSConstants.S_OK);
        }

        public static bool OpenSolution(String startDirectory)
        {
            IVsSolution solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            // No dialog is shown here, and despite its name startDirectory is passed as the
            // solution file to open, with 0 as the flags. Error handling matches
            // OpenSolutionAndProjectDialog.
            int hr = solution.OpenSolutionFile(0, startDirectory);
            if (hr == VSConstants.E_FAIL)
            {
                try
                {
                    ErrorHandler.ThrowOnFailure(hr);
                }
                catch (Exception e)
                {
                    MessageDetails details = new MessageDetails(e.Message);
                    MessageDialog.Error(CommonMessages.ERROR_TITLE, details);
                }
            }
            return (hr == VSConstants.S_OK);
        }

        public static void CloseSolution()
        {
            IVsSolution solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            // ForceSave saves changed elements without asking, and passing null as the hierarchy
            // makes the call close the solution itself.
            solution.CloseSolutionElement((uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_ForceSave, null, 0);
        }

        #endregion IVsSolution

        public static void OpenSolutionExplorer()
        {
            IVsUIShell shell = Package.GetGlobalService(typeof(SVsUIShell)) as IVsUIShell;
            IVsWindowFrame frame = null;
            Guid id = new Guid(ToolWindowGuids.SolutionExplorer);
            // CTW_fForceCreate creates the tool window if it does not exist yet. If the shell
            // service is missing or the lookup fails, frame stays null and Show is skipped.
            if (shell != null)
                 if (shell.FindToolWindow((uint)__VSCREATETOOLWIN.CTW_fForceCreate, ref id, out frame) == VSConstants.S_OK)
                    {
                        Object o;
                        frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out o);        // activate solution explorer
                    }
            // A failing Show is rethrown as an exception, unlike the dialog helpers above, which
            // only report errors.
            if (frame != null)
                ErrorHandler.ThrowOnFailure(frame.Show());
        }

        public static void OpenVsErrorListView()
        {
            IVsUIShell shell = Package.GetGlobalService(typeof(SVsUIShell)) as IVsUIShell;
            IVsWindowFrame frame = null;
            // The tool window GUID is a literal here instead of a ToolWindowGuids constant;
            // otherwise this is the same force-create, read view and show sequence as
            // OpenSolutionExplorer.
            Guid id = new Guid("{D78612C7-9962-4B83-95D9-268046DAD23A}");
            if (shell != null)
                if (shell.FindToolWindow((uint)__VSCREATETOOLWIN.CTW_fForceCreate, ref id, out frame) == VSConstants.S_OK)
                {
                    // Activate error list
                    Object o;
                    frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out o);        
                }
            if (frame != null)
                ErrorHandler.ThrowOnFailure(frame.Show());
        }
    }
}
