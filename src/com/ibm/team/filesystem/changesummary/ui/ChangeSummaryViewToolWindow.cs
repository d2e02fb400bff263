/*
 * Hosts a ChangeSummaryView WPF control as the content of a tool window pane. The constructor sets
 * the caption and title-bar bitmap, creates the control, turns off its save-change-log menu and
 * subscribes to its CaptionSet event so the window caption follows the control. Once the window is
 * created, the owning package is published through the static Provider property.
 */
using System;
using System.Diagnostics;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.changesummary.resources;
using System.Runtime.InteropServices;

namespace com.ibm.team.filesystem.changesummary.ui
{
    [Guid("B2579A5B-B3A9-43C1-9C0C-D3A588094C06")]
    public class ChangeSummaryViewToolWindow : WpfToolWindowPane
    {
        #region Data Members

        private ChangeSummaryView m_changeSummaryViewControl;
        /// <summary>
        /// Static, so it is shared by every instance; it stays null until the first
        /// OnToolWindowCreated call, and each later created window overwrites it.
        /// </summary>
        public static IServiceProvider Provider { get;  private set; }
        #endregion Data Members

        #region Constructors

        public ChangeSummaryViewToolWindow() : base(null)
        {
            Caption = ChangeSummaryViewResources.Caption;

            // This image is displayed in the title bar of the tool window.
            BitmapResourceID = 505;
            BitmapIndex = 1;

            m_changeSummaryViewControl = new ChangeSummaryView();
            m_changeSummaryViewControl.DisableSaveChangeLogMenu();

            // No caption update is required; change summary view will fire an event and will update its caption
            m_changeSummaryViewControl.CaptionSet += changeSummaryViewControl_CaptionSet;

            this.Content = m_changeSummaryViewControl;
        }
        #endregion Constructors

        #region Properties

        public ChangeSummaryView UserControl
        {
            get
            {
                return m_changeSummaryViewControl;
            }
        }
        #endregion Properties

        #region Event Handlers

        private void changeSummaryViewControl_CaptionSet(object sender, CaptionArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, $"Setting Change Summary View's caption to {e.Input}");
            Caption = e.Input;
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();
            // The `as` cast leaves Provider null when the package does not implement
            // IServiceProvider.
            Provider = Package as IServiceProvider;
        }
        #endregion Event Handlers
    }
}
