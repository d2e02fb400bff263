/*
 * Holds encoding dilemma parameters that start with "continue", default handling on and no
 * per-file instructions. Handle takes the encoding failures that arrived without a direction and
 * lists their local paths in an OK/Cancel dialog. On OK it fills Instruction with one
 * ignore-encoding entry per failure and returns true. On Cancel it returns false and leaves
 * Instruction unchanged.
 */
using System;
using System.Windows;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.ui;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.client.dilemma
{
    public class EncodingDilemma
    {
        private ParmsEncodingDilemmaHandler encodingDH;

        public EncodingDilemma()
        {
            this.encodingDH = new ParmsEncodingDilemmaHandler();
            this.encodingDH.generalEncodingErrorInstruction = "continue";
            this.encodingDH.performDefaultHandling = true;
            this.encodingDH.encodingErrorInstructions = null;
        }

        public ParmsEncodingDilemmaHandler Instruction
        {
            get { return encodingDH; }
        }

        public bool Handle(DependencyObject parent, string title, EncodingErrorDTO[] encodingFailures)
        {
            List<EncodingErrorDTO> allErrors = new List<EncodingErrorDTO>();
            List<string> fileDetails = new List<string>();
            foreach (EncodingErrorDTO encodingError in encodingFailures)
            {
                // Failures that already carry a direction are neither shown nor given an
                // instruction.
                if (!encodingError.DirectionProvided)
                {
                    allErrors.Add(encodingError);
                    fileDetails.Add(GetFullPath(encodingError.Shareable));
                }
            }
            string details = String.Join("\n", fileDetails.ToArray());
            // Cancel is the dialog's default. If no failure lacks a direction, the dialog still
            // appears with empty details, and OK then stores an empty array.
            if (MessageDialog.DetailedOkCancel(parent, title, FilesystemClientResources.EncodingDilemmaMessage1, details, MessageBoxResult.Cancel) == MessageBoxResult.OK)
            {
                // This replaces any instructions from an earlier call rather than adding to them.
                this.Instruction.encodingErrorInstructions = new ParmsEncodingErrorInstructions[allErrors.Count];
                int i = 0;
                foreach (EncodingErrorDTO encodingError in allErrors)
                {
                    ParmsEncodingErrorInstructions instruction = new ParmsEncodingErrorInstructions();
                    instruction.sandboxPath = encodingError.Shareable.SandboxPath;
                    String relativePathString = String.Join("" + System.IO.Path.AltDirectorySeparatorChar, encodingError.Shareable.RelativePath.Segments);
                    // For example, segments proj and a.txt join to "proj/a.txt", and combining
                    // that with "/" yields "/proj/a.txt"; the sandbox path is kept as received.
                    instruction.filePath = System.IO.Path.Combine("" + System.IO.Path.AltDirectorySeparatorChar, relativePathString);
                    instruction.ignoreEncoding = true;
                    this.Instruction.encodingErrorInstructions[i++] = instruction;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites forward slashes in the sandbox path to the platform separator, then appends the
        /// joined segments. On Windows, "C:/sb" with proj and a.txt gives "C:\sb\proj\a.txt".
        /// </summary>
        private static string GetFullPath(com.ibm.team.filesystem.rest.client.core.ShareableDTO shareableDTO)
        {
            string sbPath = shareableDTO.SandboxPath;
            sbPath = sbPath.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);
            string relativePathString = String.Join("" + System.IO.Path.DirectorySeparatorChar, shareableDTO.RelativePath.Segments);
            return System.IO.Path.Combine(sbPath, relativePathString);
        }
    }
}
