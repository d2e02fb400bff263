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

    /// <summary>
    /// Asks the user for change-log options, fetches the log from the filesystem client, then
    /// writes it to the clipboard or a file.
    /// </summary>
    public static class ChangeLogUtils
    {

        /// <summary>
        /// Queries user for output type, and displays result to said output
        /// </summary>
        /// <param name="progressViewer">Progress viewer for operations while waiting on result</param>
        /// <param name="inputUUID">Input ID to base change log on</param>
        public static void SaveChangeLog(IProgressViewer progressViewer, string inputUUID)
        {

            SaveChangeLogOptionsView Options = new SaveChangeLogOptionsView();

            // Query the user for output type
            WPFUtil.ShowModalDialog(Options);

            // DialogResult is nullable; closing the dialog without confirming leaves it false or
            // null, and then nothing is fetched.
            if (Options.DialogResult == true)
            {
                ChangeLogParms userSelection = Options.ChangeLogOptions.Parms;


                new OperationRunner<ChangeLogParms, string>(progressViewer).Run(
                    delegate(ChangeLogParms selection, IProgressMonitor monitor)
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.SaveChangeLog, 10);
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        try
                        {
                            // Built inside the worker delegate, so a bad option surfaces through
                            // the error path in the callback.
                            ParmsChangeLogCE parms = SetChangeLogParms(inputUUID, userSelection);
                            return client.getChangeLogString(parms, new SubProgressMonitor(monitor, 40));
                        }
                        finally
                        {
                            // Done runs even when the fetch throws, so the monitor is always
                            // closed.
                            monitor.Done();
                        }
                    },
                    userSelection,
                    delegate(ChangeLogParms selection, string result, bool isCancelled, Exception error)
                    {
                        // A cancelled run shows nothing, not even an empty-log message.
                        if (isCancelled)
                        {
                            return;
                        }

                        if (error != null)
                        {
                            com.ibm.team.foundation.ui.ExceptionHandler.HandleException(ChangeSetExplorerResources.SaveChangeLog, ChangeSetExplorerResources.ErrorFetchingChangeLog, error);
                            return;
                        }

                        string changelog = result;

                        // Null and empty results are treated alike.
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

                            // Clipboard takes precedence over a file. When neither is set, the
                            // fetched log is dropped.
                            if (userSelection.SaveToClipboard)
                            {
                                System.Windows.Clipboard.SetText(changelog);
                            }
                            else if (userSelection.AreaLocation != null)
                            {
                                // The path form of StreamWriter overwrites an existing file and
                                // writes UTF-8.
                                StreamWriter streamWriter = new StreamWriter(userSelection.AreaLocation);
                                streamWriter.Write(changelog);
                                streamWriter.Close();
                            }
                        }
                        return;
                    });
            }

        }

        /// <summary>
        /// Convert the user input to a readable format for the server
        /// </summary>
        /// <param name="inputUUID">Input Item Id</param>
        /// <param name="userSelection">Chenged log parms to specify accepted input from user</param>
        public static ParmsChangeLogCE SetChangeLogParms(string inputUUID, ChangeLogParms userSelection)
        {
            // Maps dialog choices onto server parameters. Dependent "show" flags are forced false
            // when their parent section is excluded.
            ParmsChangeLogCE parms = new ParmsChangeLogCE();
            parms.inputID = inputUUID;
            parms.includeComponents = userSelection.IncludeComponents;

            parms.includeBaselines = userSelection.IncludeBaselines;
            // Example: IncludeBaselines false with IncludeBaselinesCreator true gives
            // showBaselineCreator false.
            parms.showBaselineCreator = parms.includeBaselines ? userSelection.IncludeBaselinesCreator : false;
            parms.showBaselineCreationDate = parms.includeBaselines ? userSelection.IncludeBaselinesCreationDate : false;

            parms.includeChangeSets = userSelection.IncludeChangeSets;
            parms.showChangeSetCreator = parms.includeChangeSets ? userSelection.IncludeChangeSetsCreator : false;
            parms.showChangeSetCreationDate = parms.includeChangeSets ? userSelection.IncludeChangeSetsCreationDate : false;

            // One user option drives both work-item and OSLC-link output, here and for the
            // top-level items below.
            parms.showChangeSetWorkItems = userSelection.ShowChildWorkItems;
            parms.showChangeSetOslcLinks = userSelection.ShowChildWorkItems;

            parms.includeWorkItems = userSelection.IncludeWorkItems;
            parms.includeOslcLinks = userSelection.IncludeWorkItems;

            parms.showVersionables = userSelection.IncludeFSChanges;
            parms.includeVersionIdentifiers = userSelection.IncludeFSChanges;
            // Version ids are always shown whenever file-system changes are included.
            parms.showVersionIDs = parms.showVersionables ? true : false;
            parms.showFullVersionIDs = parms.showVersionables ? userSelection.IncludeVersionIds : false;

            parms.includePaths = userSelection.IncludeFSChanges;
            // includePaths always equals showVersionables, so this yields the same value as the
            // assignment above.
            parms.showFullVersionIDs = parms.includePaths ? userSelection.IncludeVersionIds : false;

            parms.pruneEmptyDirections = userSelection.HideEmptyDirections;
            parms.pruneUnchangedComponents = userSelection.HideUnchangedComps;
            parms.outputInCSV = userSelection.OutputInCSV;

            // A Depth value outside the listed cases leaves workitemRerootDepth at its default.
            switch (userSelection.ReRootDepth)
            {
                case Depth.Disabled:
                    parms.workitemRerootDepth = null;
                    break;
                case Depth.Root:
                    parms.workitemRerootDepth = "clentry_root";
                    break;
                case Depth.FlowDirections:
                    parms.workitemRerootDepth = "clentry_direction";
                    break;
                case Depth.Components:
                    parms.workitemRerootDepth = "clentry_component";
                    break;
                case Depth.Baselines:
                    parms.workitemRerootDepth = "clentry_baseline";
                    break;
            }

            parms.contribFormat = userSelection.ContributorName;
            parms.dateFormat = userSelection.Date;

            // Only Both sets includeDirection; the single-direction cases leave it at its default.
            switch (userSelection.ShowTargets)
            {
                case ChangeLogParms.FlowDirection.Incoming:
                    parms.flowDirection = "incoming";
                    parms.showDirectionNodes = false;
                    break;
                case ChangeLogParms.FlowDirection.Outgoing:
                    parms.flowDirection = "outgoing";
                    parms.showDirectionNodes = false;
                    break;
                case ChangeLogParms.FlowDirection.Both:
                    parms.flowDirection = "incoming_outgoing";
                    parms.showDirectionNodes = true;
                    parms.includeDirection = true;
                    break;
            }
            parms.showItemIDs = userSelection.IncludeItemIds;
            return parms;
        }
    }
}
