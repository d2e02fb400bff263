using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Outlining;

using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Globalization;


namespace com.ibm.team.foundation.ui.annotation.marker
{
    //*****************************************************************
    // This margin is based on Visual Studio 2010 SDK. It will not work with older releases
    //*****************************************************************

    [Export(typeof(IWpfTextViewMarginProvider))]
    [Name(TextMarker.MarginName)]// Unique name for this margin
    [Order(After = "Wpf Line Number Margin")]// Ensure that this margin is to the left of the line number margin
    [MarginContainer(PredefinedMarginNames.LeftSelection)]
    [ContentType("text")]// Show this margin for all text-based types
    [TextViewRole(PredefinedTextViewRoles.Interactive)]// Show this margin for all editor instances
    internal sealed class MarginFactory : OutliningMarginControl, IWpfTextViewMarginProvider
    {
        /// <summary>
        /// Supplied by MEF composition, so it is unset while the constructor runs.
        /// </summary>
        [Import]
        internal IOutliningManagerService OutliningManagerService { get; private set; }

        public MarginFactory()
        {
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "{0}", "***** VS2010: Margin factory constructor invoked"));
        }
        /// <summary>
        /// Requires a host and a containing margin; without either, the view gets no margin, and
        /// TextMarker.Create checks the same condition.
        /// </summary>
        public IWpfTextViewMargin CreateMargin(IWpfTextViewHost
          textViewHost, IWpfTextViewMargin containerMargin)
        {
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "{0}", "***** VS2010: Entered method to create custom margin"));

            if (textViewHost != null && containerMargin != null)
            {
                RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "{0}", "***** VS2010: Going to create custom margin"));

                // The factory passes itself in, so each margin can reach shared services such as
                // OutliningManagerService.
                return TextMarker.Create(textViewHost, containerMargin, this);

            }
            return null;
        }
    }
}
