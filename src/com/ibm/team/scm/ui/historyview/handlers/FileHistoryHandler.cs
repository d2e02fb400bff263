/*
 * Opens the history view for one file from outside the view. PerformExecute builds a file-type
 * ChangeSetsFromFile input through the overridable CreateInput. It passes that input to the
 * history view package, together with the native window handle of the parent control when one can
 * be found. The command is enabled only when a file wrapper with a context id was supplied.
 */
namespace com.ibm.team.scm.ui.historyview.handlers {
	using System;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Interop;
	using com.ibm.team.filesystem.common.wrappers;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.scm.ui.historyview.commands;
	using com.ibm.team.scm.ui.historyview.view.inputs;

public class FileHistoryHandler : CommandHandler {
		private readonly IHistoryViewPackage historyViewPackage;
		private readonly FileItemWrapper fileWrapper;

		public FileHistoryHandler(IHistoryViewPackage historyViewPackage, FileItemWrapper fileWrapper) : this(historyViewPackage, fileWrapper, false) {
		}
		
		/// <summary>
		/// This overload and the two-argument one pass a null parent to the base handler.
		/// </summary>
		public FileHistoryHandler(IHistoryViewPackage historyViewPackage, FileItemWrapper fileWrapper, bool showEmbeddedProgress) : this(null, historyViewPackage, fileWrapper, showEmbeddedProgress) {
		}
		
		public FileHistoryHandler(DependencyObject parent, IHistoryViewPackage historyViewPackage, FileItemWrapper fileWrapper, bool showEmbeddedProgress) : base(parent, HistoryCommands.ShowHistoryView) {
			this.historyViewPackage = historyViewPackage;
			this.fileWrapper = fileWrapper;
		}

		public override String ActionTitle {
			get { return ScmUIHistoryViewResources.FileHistoryBinding_error_title; }
		}

		protected override String ErrorMessage {
			get { return ScmUIHistoryViewResources.FileHistoryBinding_error_message; }
		}

		protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args) {
			ChangeSetsFromFile input = CreateInput(fileWrapper);
			IntPtr parentHandle = IntPtr.Zero;
			// The handle is resolved only when the parent sits in a Win32 HwndSource; otherwise
			// ShowHistory receives IntPtr.Zero.
			if (ParentControl != null) {
				HwndSource hwndSource = PresentationSource.FromDependencyObject(ParentControl) as HwndSource;
				if (hwndSource != null) {
					parentHandle = hwndSource.Handle;
				}
			}
			historyViewPackage.ShowHistory(input, parentHandle);
		}
		
		protected override Boolean EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args) {
			if ((fileWrapper == null) || (fileWrapper.ContextId == null)) {
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Subclasses can override this to supply a different input for the same wrapper.
		/// </summary>
		protected virtual ChangeSetsFromFile CreateInput(FileItemWrapper fileWrapper) {
			return new ChangeSetsFromFile(fileWrapper, ChangeSetsFromFile.FILE);
		}
	}
}
