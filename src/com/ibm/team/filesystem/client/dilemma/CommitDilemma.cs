/*
 * Keeps one commit dilemma-handler parameter object whose three instructions start as "cancel".
 * That object also carries the handlers of a line-delimiter dilemma and an encoding dilemma made
 * at construction. The instruction properties read and write the same object that Instruction
 * returns, so a setting made either way is shared. Handle works apart from that object: it lists
 * the full paths of shareables whose predecessor content was deleted in a modal dialog and returns
 * the button chosen.
 */
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.client.dilemma
{
    public class CommitDilemma
    {
        /// <summary>
        /// It is created first in the constructor, because the instruction setters write into it
        /// and would fail on a null field.
        /// </summary>
        private ParmsCommitDilemmaHandler commitDH;

        public LineDelimiterDilemma LineDelimiterDilemma { get; set; }
        public EncodingDilemma EncodingDilemma { get; set; }

        public string PredecessorContentDeletedInstruction
        {
            get { return commitDH.predecessorContentDeletedInstruction; }
            set { commitDH.predecessorContentDeletedInstruction = value; }
        }

        public string NonPatchShareablesInstruction
        {
            get { return commitDH.nonPatchShareablesInstruction; }
            set { commitDH.nonPatchShareablesInstruction = value; }
        }

        public string LocalConflictsInstruction
        {
            get { return commitDH.localConflictsInstruction; }
            set { commitDH.localConflictsInstruction = value; }
        }

        public CommitDilemma()
        {
            this.commitDH = new ParmsCommitDilemmaHandler();
            this.LineDelimiterDilemma = new LineDelimiterDilemma();
            this.EncodingDilemma = new EncodingDilemma();
            this.PredecessorContentDeletedInstruction = "cancel";
            this.NonPatchShareablesInstruction = "cancel";
            this.LocalConflictsInstruction = "cancel";
            // commitDH keeps what these return now, so assigning a different LineDelimiterDilemma
            // or EncodingDilemma later does not change it.
            this.commitDH.lineDelimiterDilemmaHandler = LineDelimiterDilemma.Instruction;
            this.commitDH.encodingDilemmaHandler = EncodingDilemma.Instruction;
            this.commitDH.predecessorContentDeletedInstruction = PredecessorContentDeletedInstruction;
        }

        public ParmsCommitDilemmaHandler Instruction
        {
            get { return commitDH; }
        }

        public MessageBoxResult Handle(DependencyObject parent, string title, string[] buttonLabels, ShareableDTO[] predecessorDeletedShaeables)
        {
            List<string> conflictedFiles = new List<string>(predecessorDeletedShaeables.Length);
            foreach (ShareableDTO shareable in predecessorDeletedShaeables)
            {
                PathDTO relativePath = shareable.RelativePath;
                string fullPath = shareable.SandboxPath;
                // Each relative-path segment is appended in order to the sandbox path through
                // ResilientPath.Combine, giving one full path per shareable; an empty array yields
                // an empty list.
                foreach (string segment in relativePath.Segments) fullPath = ResilientPath.Combine(fullPath, segment);
                conflictedFiles.Add(fullPath);
            }
            // No is the dialog's default result, and buttonLabels pass straight to the dialog.
            YesNoCancleWithToggleDetailsDialog dialog = new YesNoCancleWithToggleDetailsDialog(parent, title, FilesystemClientResources.PredecessorDeletedMessage, conflictedFiles, System.Drawing.SystemIcons.Question, MessageBoxResult.No, buttonLabels, FilesystemClientResources.ShowDetailsButtonLabel, FilesystemClientResources.HideDetailsButtonLabel);
            WPFUtil.ShowModalDialog(dialog);
            return dialog.Result;
        }
    }
}
