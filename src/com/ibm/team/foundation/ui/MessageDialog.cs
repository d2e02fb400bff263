/*
 * Static helpers that build a BasicMessageDialog, BasicMessageDialogWithDetails or
 * DetailedMessageDialog with a system icon and a button set, and pass it to
 * WPFUtil.ShowModalDialog. For the question forms, they return the dialog's Result once that call
 * has returned. Overloads without a parent pass null for it and forward their other arguments
 * unchanged. Apart from SimpleErrorMessage, every entry point ends in a try/catch that writes any
 * exception from building or showing the dialog to RTCTrace at Warning level. Where a result is
 * expected, that catch returns the caller's defaultResult, so a failure returns the same value as
 * the user choosing that default.
 */
using System;
using System.Windows;
using System.Drawing;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui
{
    public class MessageDialog
    {
        /// <summary>
        /// Forwards with a null parent; any exception is caught and traced by the overload it
        /// calls.
        /// </summary>
        public static void Info(String title, String message)
        {
            Info(null, title, message);
        }

        public static void Info(DependencyObject parent, String title, String message)
        {
            try
            {
                // Information icon with the OK button only, and MessageBoxResult.OK as the default
                // result. Result is never read, so the caller learns nothing about how the dialog
                // was closed.
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                WPFUtil.ShowModalDialog(dialog);
            }
            catch (Exception e)
            {
                // Traced and swallowed, so the caller carries on as if the message had been shown.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating Info dialog " + e);
            }
        }

        /// <summary>
        /// Unlike Info, Warn and Error, there is no try/catch here. An exception from constructing
        /// or showing the dialog reaches the caller instead of being traced.
        /// </summary>
        public static void SimpleErrorMessage(DependencyObject parent, String title, String message)
        {
            BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Error, BasicMessageDialog.OK, MessageBoxResult.OK);
            WPFUtil.ShowModalDialog(dialog);
        }

        /// <summary>
        /// Forwards with a null parent to the overload below, which does the catching.
        /// </summary>
        public static void Error(string title, MessageDetails messageDetails)
        {
            Error(null, title, messageDetails);
        }

        public static void Error(DependencyObject parent, string title, MessageDetails messageDetails)
        {
            try
            {
                // BasicMessageDialogWithDetails must be assignable to BasicMessageDialog. It takes
                // a MessageDetails object where the other helpers pass a plain message string. The
                // icon and OK-only buttons match SimpleErrorMessage.
                BasicMessageDialog dialog = new BasicMessageDialogWithDetails(parent, title, messageDetails, SystemIcons.Error, BasicMessageDialog.OK, MessageBoxResult.OK);
                WPFUtil.ShowModalDialog(dialog);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating Error dialog " + e);
            }
        }

        public static void Warn(String title, String message)
        {
            Warn(null, title, message);
        }

        /// <summary>
        /// Warning icon with OK only; returns nothing, like Info.
        /// </summary>
        public static void Warn(DependencyObject parent, String title, String message)
        {
            try
            {
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK);
                WPFUtil.ShowModalDialog(dialog);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating Warn dialog " + e);
            }
        }

        /// <summary>
        /// Forwards with a null parent; unlike the void Warn, this one reports the user's choice.
        /// </summary>
        public static MessageBoxResult Warn(string title, string message, MessageBoxResult defaultResult)
        {
            return Warn(null, title, message, defaultResult);

        }

        public static MessageBoxResult Warn(DependencyObject parent, String title, String message, MessageBoxResult defaultResult)
        {
            try
            {
                // Same OK/Cancel button set as OkCancel, but with the warning icon instead of the
                // question icon. defaultResult is handed to the dialog and is also the fallback in
                // the catch below.
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Warning, BasicMessageDialog.OK_Cancel, defaultResult);
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating Warn dialog " + e);
                // Returning the caller's default here means, for example, that a defaultResult of
                // Cancel makes a dialog that failed to open behave like a cancelled one.
                return defaultResult;
            }
        }

        /// <summary>
        /// Forwards with a null parent to the overload below.
        /// </summary>
        public static MessageBoxResult OkCancel(string title, string message, MessageBoxResult defaultResult)
        {
            return OkCancel(null, title, message, defaultResult);
        }


        public static MessageBoxResult OkCancel(DependencyObject parent, String title, String message, MessageBoxResult defaultResult)
        {
            try
            {
                // Question icon with OK/Cancel. Result is read only after ShowModalDialog has
                // returned.
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Question, BasicMessageDialog.OK_Cancel, defaultResult);
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating OkCancel dialog " + e);
                return defaultResult;
            }
        }

        /// <summary>
        /// Same as the overload above, except that the caller supplies the icon instead of
        /// SystemIcons.Question.
        /// </summary>
        public static MessageBoxResult OkCancel(DependencyObject parent, String title, String message, Icon icon, MessageBoxResult defaultResult)
        {
            try
            {
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, icon, BasicMessageDialog.OK_Cancel, defaultResult);
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating OkCancel dialog " + e);
                return defaultResult;
            }
        }

        public static MessageBoxResult OkCancel(DependencyObject parent, String title, String message, Icon icon, MessageBoxResult defaultResult, string[] buttonLabels)
        {
            try
            {
                // buttonLabels is passed to the dialog constructor exactly as given, next to the
                // OK_Cancel button set and the caller's icon.
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, icon, BasicMessageDialog.OK_Cancel, defaultResult, buttonLabels);
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating OkCancel dialog " + e);
                return defaultResult;
            }
        }

        /// <summary>
        /// This catch wraps a call that already catches its own exceptions. defaultResult is also
        /// passed as closeResult, so both values are the same.
        /// </summary>
        public static MessageBoxResult YesNo(string title, string message, MessageBoxResult defaultResult)
        {
            try
            {
                return YesNo(null, title, message, defaultResult, defaultResult);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating YesNo dialog " + e);
                return defaultResult;
            }
        }

        /// <summary>
        /// Lets the caller give closeResult separately from defaultResult; the parent is null.
        /// </summary>
        public static MessageBoxResult YesNo(string title, string message, MessageBoxResult defaultResult, MessageBoxResult closeResult)
        {
            return YesNo(null, title, message, defaultResult, closeResult);
        }

        /// <summary>
        /// Passes defaultResult for closeResult as well, as the parentless overload above does.
        /// </summary>
        public static MessageBoxResult YesNo(DependencyObject parent, String title, String message, MessageBoxResult defaultResult)
        {
            return YesNo(parent, title, message, defaultResult, defaultResult);
        }

        public static MessageBoxResult YesNo(DependencyObject parent, String title, String message, MessageBoxResult defaultResult, MessageBoxResult closeResult)
        {
            try
            {
                // Both defaultResult and closeResult go to the dialog with the Yes_No button set;
                // the catch below falls back to defaultResult alone.
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Question, BasicMessageDialog.Yes_No, defaultResult, closeResult);
                // All YesNo overloads end here, and only this method sets Topmost, so the prompt
                // stays above non-topmost windows. DetailedYesNo does not set it.
                dialog.Topmost = true;
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating YesNo dialog " + e);
                return defaultResult;
            }
        }

        /// <summary>
        /// Forwards with a null parent. The inner overload already catches, so this catch is a
        /// second layer.
        /// </summary>
        public static MessageBoxResult YesNoCancel(string title, string message, MessageBoxResult defaultResult)
        {
            try
            {
                return YesNoCancel(null, title, message, defaultResult);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating YesNoCancel dialog " + e);
                return defaultResult;
            }
        }

        public static MessageBoxResult YesNoCancel(DependencyObject parent, String title, String message, MessageBoxResult defaultResult)
        {
            try
            {
                // Question icon with three buttons. Result is returned as recorded, with
                // defaultResult used only if something throws.
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Question, BasicMessageDialog.Yes_No_Cancel, defaultResult);
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating YesNoCancel dialog " + e);
                return defaultResult;
            }
        }

        /// <summary>
        /// Parentless form of the labelled overload below, wrapped in its own catch as well.
        /// </summary>
        public static MessageBoxResult YesNoCancel(string title, string message, MessageBoxResult defaultResult, string[] buttonLabels)
        {
            try
            {
                return YesNoCancel(null, title, message, defaultResult, buttonLabels);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating YesNoCancel dialog " + e);
                return defaultResult;
            }
        }

        public static MessageBoxResult YesNoCancel(DependencyObject parent, String title, String message, MessageBoxResult defaultResult, string[] buttonLabels)
        {
            try
            {
                // Same as the overload above, but with buttonLabels passed through to the dialog
                // unchanged.
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, SystemIcons.Question, BasicMessageDialog.Yes_No_Cancel, defaultResult, buttonLabels);
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating YesNoCancel dialog " + e);
                return defaultResult;
            }
        }

        /// <summary>
        /// Shows a message together with a separate details string.
        /// </summary>
        public static void DetailedInfo(DependencyObject parent, String title, String message, String details)
        {
            try
            {
                // DetailedMessageDialog takes the details string right after the message. The icon
                // and OK-only buttons match Info.
                DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                WPFUtil.ShowModalDialog(dialog);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating DetailedInfo dialog " + e);
            }
        }

        public static void DetailedWarning(DependencyObject parent, String title, String message, String details)
        {
            try
            {
                // Same layout as DetailedInfo, with the warning icon.
                DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK);
                WPFUtil.ShowModalDialog(dialog);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating DetailedInfo dialog " + e);
            }
        }

        public static void DetailedError(DependencyObject parent, String title, String message, String details)
        {
            try
            {
                // Same layout as DetailedInfo, with the error icon.
                DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Error, BasicMessageDialog.OK, MessageBoxResult.OK);
                WPFUtil.ShowModalDialog(dialog);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating DetailedError dialog " + e);
            }
        }

        public static MessageBoxResult DetailedOkCancel(DependencyObject parent, String title, String message, String details, MessageBoxResult defaultResult)
        {
            try
            {
                // Detailed form of OkCancel: question icon and OK/Cancel buttons, returning Result
                // or, on failure, defaultResult.
                DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Question, BasicMessageDialog.OK_Cancel, defaultResult);
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating DetailedOkCancel dialog " + e);
                return defaultResult;
            }
        }

        public static MessageBoxResult DetailedYesNo(DependencyObject parent, String title, String message, String details, MessageBoxResult defaultResult)
        {
            try
            {
                // Detailed form of YesNo. Unlike YesNo, it takes no closeResult and does not set
                // Topmost.
                DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Question, BasicMessageDialog.Yes_No, defaultResult);
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating DetailedYesNo dialog " + e);
                return defaultResult;
            }
        }

        public static MessageBoxResult DetailedYesNoCancel(DependencyObject parent, String title, String message, String details, MessageBoxResult defaultResult)
        {
            try
            {
                // Detailed form of YesNoCancel, with no custom button labels.
                DetailedMessageDialog dialog = new DetailedMessageDialog(parent, title, message, details, SystemIcons.Question, BasicMessageDialog.Yes_No_Cancel, defaultResult);
                WPFUtil.ShowModalDialog(dialog);
                return dialog.Result;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception creating DetailedYesNoCancel dialog " + e);
                return defaultResult;
            }
        }
    }
}
