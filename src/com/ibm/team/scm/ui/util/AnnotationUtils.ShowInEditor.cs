/*
 * Ends an annotation run. A cancelled run returns without a message. Failures and a missing file
 * are reported through the exception handler, with text chosen by the error type. A result is
 * shown by opening the file in the editor and handing the annotation lines to the annotation
 * service. The opened frame and the service are kept in fields shared with the rest of this
 * partial class, and each marker gets a click handler bound to the run's history command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.annotation;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// The half of AnnotationUtils that shows a finished annotation run: the file is opened in the
    /// editor and its lines are marked through the annotation service (8 entries per line, see
    /// PrepareAnnotationData); a click on a marker runs the history handler the run was given.
    /// </summary>
    public partial class AnnotationUtils
    {
        private void OnRunCompleted(ParmsAnnotation parms, IList<String> result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                return;
            }
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, "Annotation failed: " + error);
                string message = ScmUIResources.AnnotateCmd_FailedToAnnotate;
                // The error type picks the message: an invalid path names that path, an invalid
                // context uses its own Name as the whole message, and any other error gets the
                // generic failure text.
                if (error is InvalidPathException)
                {
                    message = string.Format(ScmUIResources.AnnotateCmd_PathDoesNotExist, ((InvalidPathException)error).Name);
                }
                else if (error is InvalidContextException)
                {
                    message = ((InvalidContextException)error).Name;
                }
                ExceptionHandler.HandleException(parms.Parent, ScmUIResources.Annotate_Title, message, error);
                return;
            }
            // PrepareAnnotationData gives null when the file is not there.
            if (result == null)
            {
                ExceptionHandler.HandleException(parms.Parent, ScmUIResources.Annotate_Title,
                    string.Format(ScmUIResources.AnnotateCmd_PathDoesNotExist, parms.FilePath), null);
                return;
            }
            try
            {
                IVsUIHierarchy hierarchy;
                uint itemId;
                IVsWindowFrame frame;
                IVsTextView view;
                // Opens the file, or brings forward an editor already showing it, and returns the
                // frame and text view the annotation service needs.
                VsShellUtilities.OpenDocument(ServiceProvider.GlobalProvider, parms.FilePath, Guid.Empty,
                    out hierarchy, out itemId, out frame, out view);
                IAnnotationServiceProvider service = ServiceProvider.GlobalProvider.GetService(typeof(IAnnotationServiceProvider)) as IAnnotationServiceProvider;
                // Without the service or a text view there is nothing to mark, so the user gets
                // the service error and the stored frame and service stay unchanged.
                if (service == null || view == null)
                {
                    ExceptionHandler.HandleException(parms.Parent, ScmUIResources.Annotate_Title, ScmUIResources.AnnotateCmd_ServiceError, null);
                    return;
                }
                service.AnnotateFile(view, frame, result, new MarkerClickHandler(parms.Command));
                // Stored only after AnnotateFile returns, so a throwing call leaves the earlier
                // frame and service in place.
                previousFrame = frame;
                previousService = service;
            }
            catch (Exception e)
            {
                // Any failure while opening or annotating is traced and shown with the same
                // service error text.
                RTCTrace.Msg(TraceLevel.Error, "Annotation could not be shown: " + e);
                ExceptionHandler.HandleException(parms.Parent, ScmUIResources.Annotate_Title, ScmUIResources.AnnotateCmd_ServiceError, e);
            }
        }

        /// <summary>A click on a line's marker runs the history handler with that line's change set id.</summary>
        private class MarkerClickHandler : IMarkerClickCallbackHandler
        {
            private readonly CommandHandler historyHandler;

            public MarkerClickHandler(CommandHandler historyHandler)
            {
                this.historyHandler = historyHandler;
            }

            public void HandleCallBack(IMarkerElement marker)
            {
                // A click with no history handler or no marker does nothing.
                if (historyHandler != null && marker != null)
                {
                    historyHandler.ExecuteCommandExplicitly(marker.GetElementId());
                }
            }
        }
    }
}
