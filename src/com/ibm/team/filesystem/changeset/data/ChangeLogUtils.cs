/*
 * Asks the user how a change log should be delivered, then fetches the log in a background
 * operation and sends the text where they chose. A modal options dialog collects the choices, and
 * the code goes on only when that dialog is confirmed. The work delegate turns the input ID and
 * the choices into request parameters and asks the filesystem client for the log string. The
 * completion delegate then runs on the result. It stops quietly on cancel, reports errors, shows a
 * direction-specific notice for an empty log, and otherwise writes the text to the clipboard or to
 * a file.
 */
namespace com.ibm.team.filesystem.changeset.data
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Drawing;
    using System.Windows.Forms;
    using System.IO;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.filesystem.changeset.resources;
    using diagnostic = com.ibm.team.RTC.NET.diagnostic;

    using com.ibm.team.foundation.ui;
    using com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;
    using com.ibm.team.filesystem.changeset.ui;

    public static partial class ChangeLogUtils
    {

        /// <summary>
        /// Queries user for output type, and displays result to said output
        /// </summary>
        /// <param name="progressViewer">Progress viewer for operations while waiting on result</param>
        /// <param name="inputUUID">Input ID to base change log on</param>
        public static void SaveChangeLog(IProgressViewer progressViewer, string inputUUID)
        {

            // A new options view is built on every call, so earlier choices are not kept between
            // saves.
            SaveChangeLogOptionsView Options = new SaveChangeLogOptionsView();

            // Query the user for output type
            WPFUtil.ShowModalDialog(Options);

            // DialogResult is a bool?, so only an explicit true goes on; a cancelled or closed
            // dialog (false or null) does nothing.
            if (Options.DialogResult == true)
            {
                // This selection is passed to the runner as its input, and both delegates also
                // read it directly through the closure.
                ChangeLogParms userSelection = Options.ChangeLogOptions.Parms;


                new OperationRunner<ChangeLogParms, string>(progressViewer).Run(
                    delegate(ChangeLogParms selection, IProgressMonitor monitor)
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.SaveChangeLog, 10);
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        try
                        {
                            // Parameters are built inside the try so the finally below still ends
                            // progress reporting if building them throws.
                            ParmsChangeLogCE parms = SetChangeLogParms(inputUUID, userSelection);
                            return client.getChangeLogString(parms, new SubProgressMonitor(monitor, 40));
                        }
                        finally
                        {
                            // Runs whether the fetch returns or throws, so the progress display
                            // always finishes.
                            monitor.Done();
                        }
                    },
                    userSelection,
                    delegate(ChangeLogParms selection, string result, bool isCancelled, Exception error)
                    {
                        // On cancel nothing is shown and nothing is written, even if partial text
                        // came back.
                        if (isCancelled)
                        {
                            return;
                        }

                        // On error the failure is reported and no output is produced.
                        if (error != null)
                        {
                            com.ibm.team.foundation.ui.ExceptionHandler.HandleException(ChangeSetExplorerResources.SaveChangeLog, ChangeSetExplorerResources.ErrorFetchingChangeLog, error);
                            return;
                        }

                        string changelog = result;

                        // A null log and an empty one are handled the same way.
                        if (string.IsNullOrEmpty(changelog))
                        {
                            BasicMessageDialog messageDialog = null;
                            // Give user message when change log is empty
                            switch (userSelection.ShowTargets)
                            {
                                case ChangeLogParms.FlowDirection.Incoming:
                                    messageDialog = new BasicMessageDialog(null, ChangeSetExplorerResources.NoIncoming, ChangeSetExplorerResources.NoIncomingMessage, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                                    break;
                                case ChangeLogParms.FlowDirection.Outgoing:
                                    messageDialog = new BasicMessageDialog(null, ChangeSetExplorerResources.NoOutgoing, ChangeSetExplorerResources.NoOutgoingMessage, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                                    break;
                            }

                            if (messageDialog != null)
                            {
                                WPFUtil.ShowModalDialog(messageDialog);
                            }
                        }
                        else
                        {

                            // The clipboard takes precedence over a file. If the clipboard is not
                            // chosen and AreaLocation is null, the fetched text is dropped.
                            if (userSelection.SaveToClipboard)
                            {
                                System.Windows.Clipboard.SetText(changelog);
                            }
                            else if (userSelection.AreaLocation != null)
                            {
                                // The StreamWriter(string) constructor creates the file at
                                // AreaLocation, or overwrites it, and writes UTF-8 text.
                                StreamWriter streamWriter = new StreamWriter(userSelection.AreaLocation);
                                streamWriter.Write(changelog);
                                streamWriter.Close();
                            }
                        }
                        return;
                    });
            }

        }
    }
}
