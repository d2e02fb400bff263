/*
 * Tool window pane that hosts a new RTCDebugView as its content, with the caption taken from
 * resources.
 */
using System;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.debugsupport.resources;

namespace com.ibm.team.foundation.debugsupport
{
    [Guid("F76EB6DA-D5BE-4aa2-A8A9-A50E962D2127")]
    public class RTCDebugViewToolWindow : WpfToolWindowPane
    {
        public RTCDebugViewToolWindow()
            : base(null)
        {
            Caption = RTCDebugSupportResources.Title;
            BitmapResourceID = 301;
            BitmapIndex = 3;
            Content = new RTCDebugView();
        }

        /// <summary>
        /// Returns the hosted view, or null when Content has been cleared; the cast assumes Content
        /// is still the RTCDebugView set in the constructor.
        /// </summary>
        public RTCDebugView GetSearchView()
        {
            if (Content != null)
                return (RTCDebugView)Content;
            return null;
        }

        void control_LabelContentSet(object sender)
        {
            Caption = "RTC Log View";
        }
    }
}
