/*
 * Turns exceptions into trace entries and modal message dialogs. HandleException first sends team
 * repository exceptions that carry process advice to the advice mediator or the advice dialog. For
 * other exceptions it builds the shown text from the caller's message and the exception's own
 * messages, picks a severity, and passes both to DisplayErrorWarningSevereException, which chooses
 * the icon and the message code. The shorter overloads and Handle only fill in a null parent
 * window or showAdvise = true.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;

using System.Drawing;

using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core;
using com.ibm.team.repository;

using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui
{
    public class ExceptionHandler
    {
        public static void HandleException(DependencyObject parentWindow, String dialogTitle, String dialogMessage, Exception e, bool showAdvise)
        {
            // Logs at Error level before anything else, so the trace is written even when no
            // dialog follows.
            RTCTrace.Msg(TraceLevel.Error, dialogTitle + ": " + dialogMessage + ", " + e);
            if (e is TeamRepositoryException)
            {
                TeamRepositoryException tre = e as TeamRepositoryException;
                // An exception with advice never reaches the generic dialog. With showAdvise false
                // it is only logged. With showAdvise true the mediator gets the first chance, and
                // the advice dialog appears only when the mediator does not handle it.
                if (tre.ProcessAdvise != null && tre.ProcessAdvise.Length > 0)
                {
                    if (showAdvise)
                    {
                        bool handled = CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(tre.ProcessAdvise, false);
                        if( handled )
                        {
                            return;
                        }
                        
                        ErrorDialogForAdvises d = new ErrorDialogForAdvises(parentWindow, dialogTitle, tre.ProcessAdvise);
                        WPFUtil.ShowModalDialog(d);
                    }
                    return;
                }
            }
            if ((e is CoreException))
            {
                // Empty messages and messages of 1000 characters or more are ignored, and the
                // caller's text is kept as it is.
                if ((e.Message != null && e.Message.Length > 0) && (e.Message.Length < 1000))
                {
                    // The exception's own message replaces the caller's text. The status message
                    // and the inner exception's message are then appended under a reason heading,
                    // each only when it is not already part of the message. Example: "Save failed"
                    // with an unrelated status message becomes "Save failed", a new line, the
                    // REASON text, a new line, then the status message.
                    dialogMessage = e.Message;
                    CoreException se = e as CoreException;
                    if (se.Status != null && (e.Message != null && e.Message.Length > 0))
                    {
                        RTCTrace.Msg(TraceLevel.Error, se); //log the original exception
                        if (e.Message.Length < 1000)
                        {
                            if (!e.Message.Contains(se.Status.Message))
                            {
                                dialogMessage += AddReason() + se.Status.Message;
                            }
                        }
                    }
                    if (e.InnerException != null && (e.InnerException.Message != null && e.InnerException.Message.Length > 0))
                    {
                        if (e.InnerException.Message.Length < 1000)
                        {
                            if (!e.Message.Contains(e.InnerException.Message))
                            {
                                dialogMessage += AddReason() + e.InnerException.Message;
                            }
                        }
                    }
                }
            }
            else
            {
                // For other exceptions the message is appended rather than substituted, unless it
                // equals the caller's text ignoring case. A null e also lands here and leaves the
                // text as given.
                if (e != null && e.Message != null && e.Message.Length > 0)
                {
                    if (e.Message.Length < 1000 && string.Compare(dialogMessage, e.Message, true) != 0)
                    {
                        dialogMessage += AddReason() + e.Message;
                    }
                }
            }
            // Severity comes from a CoreException's status. Every other case, including a null e,
            // uses ERROR.
            Severity severity = (e is CoreException && ((CoreException)e).Status != null) ? ((CoreException)e).Status.Severity : Severity.ERROR;
            DisplayErrorWarningSevereException(parentWindow, dialogTitle, severity, dialogMessage, e);
        }

        public static void HandleException(DependencyObject parentWindow, String dialogTitle, String dialogMessage, Exception e)
        {
            HandleException(parentWindow, dialogTitle, dialogMessage, e, true);
        }

        public static void HandleException(String dialogTitle, String dialogMessage, Exception e)
        {
            HandleException(null, dialogTitle, dialogMessage, e);
        }
        
        public static void Handle(DependencyObject parentWindow, String dialogTitle, String dialogMessage, Exception e)
        {
            HandleException(parentWindow, dialogTitle, dialogMessage, e);
        }

        public static void Handle(String dialogTitle, String dialogMessage, Exception e)
        {
            Handle(null, dialogTitle, dialogMessage, e);
        }

        /// <summary>
        /// Unlike HandleException, this logs at Info level, ignores process advice and appends no
        /// reasons. A CoreException message of 1 to 999 characters simply replaces the caller's
        /// text.
        /// </summary>
        public static void DisplayExceptionInDialog(DependencyObject parentWindow, String dialogTitle, String dialogMessage, Exception e)
        {
            RTCTrace.Msg(TraceLevel.Info, dialogTitle + ": " + dialogMessage + ", " + e);
            if ((e is CoreException) && (e.Message != null && e.Message.Length > 0) && (e.Message.Length < 1000))
            {
                dialogMessage = e.Message;
            }
            Severity severity = (e is CoreException && ((CoreException)e).Status != null) ? ((CoreException)e).Status.Severity : Severity.ERROR;
            DisplayErrorWarningSevereException(parentWindow, dialogTitle, severity, dialogMessage, e);
        }

        /// <summary>
        /// Takes the same steps as DisplayExceptionInDialog: Info trace, optional message
        /// substitution, severity from the status.
        /// </summary>
        public static void DisplayException(DependencyObject parentWindow, String dialogTitle, String dialogMessage, Exception e)
        {
            RTCTrace.Msg(TraceLevel.Info, dialogTitle + ": " + dialogMessage + ", " + e);
            if ((e is CoreException) && (e.Message != null && e.Message.Length > 0) && (e.Message.Length < 1000))
            {
                dialogMessage = e.Message;
            }
            Severity severity = (e is CoreException && ((CoreException)e).Status != null) ? ((CoreException)e).Status.Severity : Severity.ERROR;
            DisplayErrorWarningSevereException(parentWindow, dialogTitle, severity, dialogMessage, e);
        }

        public static void DisplayErrorWarningSevereException(DependencyObject parentWindow, String dialogTitle, Severity severity, String dialogMessage, Exception e)
        {
            // The Status object is built only to choose the icon.
            Status status = new Status(severity, dialogMessage, e);
            MessageDetails messageDetails = GetMessageDetails(severity, dialogMessage);
            BasicMessageDialogWithDetails errorDialog = new BasicMessageDialogWithDetails(parentWindow, dialogTitle, messageDetails, GetIcon(status), e);
            WPFUtil.ShowModalDialog(errorDialog);
        }

        private static Icon GetIcon(Status status)
        {
            // WARNING and ERROR get their own system icons; every other severity, INFO included,
            // shows the information icon.
            switch (status.Severity)
            {
                case Severity.WARNING:
                    {
                        return SystemIcons.Warning;
                    }
                case Severity.ERROR:
                    {
                        return SystemIcons.Error;
                    }
            }
            return SystemIcons.Information;
        }

        private static MessageDetails GetMessageDetails(Severity severity, string dialogMessage)
        {

            String code = null;

            // A message that starts with CR, three word characters, four digits and one more word
            // character, such as CRABC1234X, is taken to carry its own id, so the code stays null.
            // A null message never matches.
            bool isMessageACode = dialogMessage != null && Regex.IsMatch(dialogMessage, @"^CR\w{3}\d{4}\w");

            // Otherwise the code is the resource id for ERROR, WARNING or INFO, and any other
            // severity leaves it null.
            if( !isMessageACode )
            {
                if (severity == Severity.ERROR)
                {
                    code = UiUtilsResources.SERVER_ERROR_MessageId;
                }
                else if (severity == Severity.WARNING)
                {
                    code = UiUtilsResources.SERVER_WARNING_MessageId;
                }
                else if (severity == Severity.INFO)
                {
                    code = UiUtilsResources.SERVER_INFORMATION_MessageId;
                }
            }

            MessageDetails messageDetails = new MessageDetails(dialogMessage, code, null, null);
            return messageDetails;
        }
        
        private static string AddReason()
        {
            // Returns a new line, the localized REASON text and another new line, used to separate
            // appended messages.
            return Environment.NewLine + UiUtilsResources.REASON + Environment.NewLine;
        }
    }
}
