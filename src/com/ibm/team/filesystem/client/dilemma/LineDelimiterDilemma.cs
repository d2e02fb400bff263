/*
 * Asks the user how to treat files whose line delimiters caused failures, and records the answer
 * in a ParmsLineDelimiterDilemmaHandler exposed through Instruction. The constructor presets a
 * general continue instruction and no per-file entries. Handle shows each failure as its full
 * local path plus reason in a modal Yes/No/Cancel dialog. On Yes or No it fills one per-file
 * instruction for each failure, and the two answers differ only in forceConsistentDelimiters.
 * Callers read Instruction after Handle returns false.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common.transport;
using com.ibm.team.filesystem.client.resources;

using System;

using System.Windows;
using System.IO;

namespace com.ibm.team.filesystem.client.dilemma
{
	/*
	 * Supports responding to lineDelimiterFailures
	 */
	public class LineDelimiterDilemma
	{
		private ParmsLineDelimiterDilemmaHandler lineDelimiterDH;
		/// <summary>
		/// Path, then on a new indented line the REASON label and the reason text.
		/// </summary>
		private string lineDelimiterErrorFormat = "{0}\r\n  " + FilesystemClientResources.REASON + ": {1}";

		public LineDelimiterDilemma ()
		{
			lineDelimiterDH = new ParmsLineDelimiterDilemmaHandler ();
			lineDelimiterDH.generalLineDelimiterErrorInstruction = "continue";
			// No per-file entries until Handle gets Yes or No.
			lineDelimiterDH.lineDelimiterErrorInstructions = null;
		}

		public ParmsLineDelimiterDilemmaHandler Instruction
		{ 
			get { return lineDelimiterDH; }
		}

		/*
		 * If the user clicks YES, all line delimiter failures are handled by 'continue' and
		 * returns false.
		 * If the user clicks NO, all line delimiter failures are handled by 'replace' and
		 * returns false.
		 * If the user clicks 'CANCEL', returns true.
		 */
		public bool Handle(DependencyObject parent, string title, LineDelimiterErrorDTO[] lineDelimiterFailures)
		{
			List<string> lineDelimiterErrors = new List<string> ();
			foreach(LineDelimiterErrorDTO lineDelimiterDTO in lineDelimiterFailures){
				string fullPath = GetFullPath (lineDelimiterDTO);
				// An empty or null reason shows the bare path.
				lineDelimiterErrors.Add (string.IsNullOrEmpty(lineDelimiterDTO.Reason) ? fullPath :
					string.Format (lineDelimiterErrorFormat, fullPath, lineDelimiterDTO.Reason));
			}
			var dialog = new DetailedMultipleMessageDialog (
				parent // owner of modal dialog
				, title // dialog title
				, FilesystemClientResources.LineDelimiterDilemmaMessage // Message
				, lineDelimiterErrors.ToArray() // Details
				, System.Drawing.SystemIcons.Question // message icon (question mark)
				, BasicMessageDialog.Yes_No_Cancel // OK_Cancel , "Yes_No_Cancel"
				, System.Windows.MessageBoxResult.Cancel // default
		) ;
			WPFUtil.ShowModalDialog (dialog);
			// Cancel is the dialog's default result.
			var result = dialog.Result;
			if (result == System.Windows.MessageBoxResult.Yes) {
				// One entry per failure, in the order of lineDelimiterFailures.
				Instruction.lineDelimiterErrorInstructions = new ParmsLineDelimiterErrorInstructions[lineDelimiterFailures.Length];
				int i=0;
				foreach(LineDelimiterErrorDTO lineDelimiterDTO in lineDelimiterFailures){
					ParmsLineDelimiterErrorInstructions error = new ParmsLineDelimiterErrorInstructions ();
					error.sandboxPath = lineDelimiterDTO.Share.SandboxPath;
					string fileName = String.Join (Path.AltDirectorySeparatorChar.ToString (), lineDelimiterDTO.FileName.Segments);
					// Segments src and a.txt give src/a.txt, and combining with / gives
					// /src/a.txt, a sandbox-relative path with forward slashes.
					error.filePath = Path.Combine (Path.AltDirectorySeparatorChar.ToString (), fileName);
					error.forceConsistentDelimiters = false;	
					Instruction.lineDelimiterErrorInstructions[i++] = error;
				}
			} else if (result == System.Windows.MessageBoxResult.No) {
				Instruction.lineDelimiterErrorInstructions = new ParmsLineDelimiterErrorInstructions[lineDelimiterFailures.Length];
				int i=0;
				foreach(LineDelimiterErrorDTO lineDelimiterDTO in lineDelimiterFailures){
					ParmsLineDelimiterErrorInstructions error = new ParmsLineDelimiterErrorInstructions ();
					error.sandboxPath = lineDelimiterDTO.Share.SandboxPath;
					string fileName = String.Join (Path.AltDirectorySeparatorChar.ToString (), lineDelimiterDTO.FileName.Segments);
					error.filePath = Path.Combine (Path.AltDirectorySeparatorChar.ToString (), fileName);
					// Only this flag differs from the Yes branch.
					error.forceConsistentDelimiters = true;	
					Instruction.lineDelimiterErrorInstructions[i++] = error;
				}
			} else {
				// Any other result, Cancel included, leaves Instruction as it was.
				return true;
			}

			return false;
		}

		private static string GetFullPath(LineDelimiterErrorDTO errorDTO)
		{
			string sandboxPath = errorDTO.Share.SandboxPath;
			// A sandbox path C:/sb becomes C:\sb on Windows, so with segments src and a.txt the
			// shown path is C:\sb\src\a.txt.
			sandboxPath = sandboxPath.Replace (Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
			string fileName = String.Join (Path.DirectorySeparatorChar.ToString (), errorDTO.FileName.Segments);
			return Path.Combine (sandboxPath, fileName);
		}
	}
}
