/*
 * Backs the Visual Studio options page for external compare, merge and auto-merge tools.
 * DialogPage persists the public properties marked Visible, and the Window getter hosts a WPF
 * control whose DataContext is this page, so the control binds straight to these properties. The
 * radio-button helper properties map each group of four exclusive choices onto a use flag plus a
 * filter instruction, then ask the hosted control to refresh its enablement. OnActivate makes the
 * control reload its values; OnApply lets it push them back and vetoes the apply if that fails.
 * The page also passes itself to ExternalCompareTools as a tool entry.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.preferences;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.options
{
    [Guid("BABF0956-EC76-4c35-BE1B-27B1DA9B8FAD")]
    public class ExternalCompareOptionsPage : DialogPage, IExternalCompareOptions, IExternalCompareTool, IExternalCompareConfiguration
    {
        /// <summary>
        /// Holds the host created by the last Window read; it stays null until the window is first
        /// requested, and every method that reaches the control checks for that.
        /// </summary>
        private ElementHost host;
        /// <summary>
        /// Compare support starts on; the other flags start false.
        /// </summary>
        private bool supportsCompare = true;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseExternal
        { get; set; }

        /// <summary>
        /// Alias of UseExternal under the interface's name; reads and writes go to the same value.
        /// </summary>
        public bool UseExternalEditor
        {
            get
            {
                return UseExternal;
            }
            set
            {
                UseExternal = value;
            }
        }

        /// <summary>
        /// Computed by ExternalCompareTools from this page on each read; nothing is cached here.
        /// </summary>
        public IList<IExternalCompareTool> Tools
        {
            get
            {
                return ExternalCompareTools.GetList(this);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string CompareProperties
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Name
        { get; set; }

        /// <summary>
        /// Hidden keeps this out of stored settings, and the setter discards its value, so the name
        /// always comes from ExternalCompareTools.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DisplayName
        {
            get
            {
                return ExternalCompareTools.GetDisplayName(this);
            }
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SupportsCompare
        {
            get
            {
                return supportsCompare;
            }
            set
            {
                supportsCompare = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TwoWayExecutable
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TwoWayLocalArguments
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TwoWayRemoteArguments
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SupportsMerge
        { get; set; }

        /// <summary>
        /// Three-way compare and merge share one flag: this is another name for SupportsMerge.
        /// </summary>
        public bool SupportsThreeWayCompare
        {
            get
            {
                return SupportsMerge;
            }
            set
            {
                SupportsMerge = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ThreeWayExecutable
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ThreeWayArguments
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseExternalAuto
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SupportsAuto
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string AutoExecutable
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string AutoArguments
        { get; set; }

        /// <summary>
        /// Holds one of the ExternalCompareToolPreferences instructions ALWAYS, WHEN_MATCHES_FILTER
        /// or WHEN_DOES_NOT_MATCH_FILTER, as set by the helpers below.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ExternalEditorFilterInstruction
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ExternalEditorFilter
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ExternalAutoFilterInstruction
        { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ExternalAutoFilter
        { get; set; }

        #region property helper functions for radio buttons

        /// <summary>
        /// Setters in this region act only on true; false writes are ignored, so unchecking one
        /// button cannot undo the choice made by the button just checked. Never clears UseExternal
        /// and resets the instruction to ALWAYS, so the filter reads as disabled while the tool is
        /// off.
        /// </summary>
        public bool UseExternalEditorNever
        {
            get
            {
                return !UseExternal;
            }
            set
            {
                if (value == true)
                {
                    UseExternal = false;
                    ExternalEditorFilterInstruction = ExternalCompareToolPreferences.ALWAYS;
                    RefreshEnableCompare();
                }
            }
        }

        public bool UseExternalEditorAlways
        {
            get
            {
                return UseExternal && ExternalEditorFilterInstruction == ExternalCompareToolPreferences.ALWAYS;
            }
            set
            {
                if (value == true)
                {
                    UseExternal = true;
                    ExternalEditorFilterInstruction = ExternalCompareToolPreferences.ALWAYS;
                    RefreshEnableCompare();
                }
            }
        }

        /// <summary>
        /// Example: checking this sets UseExternal true and the instruction to WHEN_MATCHES_FILTER.
        /// Afterwards UseExternalEditorAlways and UseExternalEditorNever read false and
        /// ExternalEditorFilterEnabled reads true.
        /// </summary>
        public bool UseExternalEditorForFilter
        {
            get
            {
                return UseExternal && ExternalEditorFilterInstruction == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER;
            }
            set
            {
                if (value == true)
                {
                    UseExternal = true;
                    ExternalEditorFilterInstruction = ExternalCompareToolPreferences.WHEN_MATCHES_FILTER;
                    RefreshEnableCompare();
                }
            }
        }

        public bool UseExternalEditorForAllButFilter
        {
            get
            {
                return UseExternal && ExternalEditorFilterInstruction == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER;
            }
            set
            {
                if (value == true)
                {
                    UseExternal = true;
                    ExternalEditorFilterInstruction = ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER;
                    RefreshEnableCompare();
                }
            }
        }

        /// <summary>
        /// Looks only at the instruction, not at UseExternal. It still reads false after Never
        /// because that choice resets the instruction to ALWAYS.
        /// </summary>
        public bool ExternalEditorFilterEnabled
        {
            get
            {
                return ExternalEditorFilterInstruction == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER || ExternalEditorFilterInstruction == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER;
            }
        }

        /// <summary>
        /// Same scheme as the editor group, driven by UseExternalAuto and
        /// ExternalAutoFilterInstruction, and refreshing the auto section instead.
        /// </summary>
        public bool UseExternalAutoNever
        {
            get
            {
                return !UseExternalAuto;
            }
            set
            {
                if (value == true)
                {
                    UseExternalAuto = false;
                    ExternalAutoFilterInstruction = ExternalCompareToolPreferences.ALWAYS;
                    RefreshEnableAuto();
                }
            }
        }

        public bool UseExternalAutoAlways
        {
            get
            {
                return UseExternalAuto && ExternalAutoFilterInstruction == ExternalCompareToolPreferences.ALWAYS;
            }
            set
            {
                if (value == true)
                {
                    UseExternalAuto = true;
                    ExternalAutoFilterInstruction = ExternalCompareToolPreferences.ALWAYS;
                    RefreshEnableAuto();
                }
            }
        }

        public bool UseExternalAutoForFilter
        {
            get
            {
                return UseExternalAuto && ExternalAutoFilterInstruction == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER;
            }
            set
            {
                if (value == true)
                {
                    UseExternalAuto = true;
                    ExternalAutoFilterInstruction = ExternalCompareToolPreferences.WHEN_MATCHES_FILTER;
                    RefreshEnableAuto();
                }
            }
        }

        public bool UseExternalAutoForAllButFilter
        {
            get
            {
                return UseExternalAuto && ExternalAutoFilterInstruction == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER;
            }
            set
            {
                if (value == true)
                {
                    UseExternalAuto = true;
                    ExternalAutoFilterInstruction = ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER;
                    RefreshEnableAuto();
                }
            }
        }

        public bool ExternalAutoFilterEnabled
        {
            get
            {
                return ExternalAutoFilterInstruction == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER || ExternalAutoFilterInstruction == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER;
            }
        }
        #endregion

        /// <summary>
        /// Asks the hosted control to recompute which auto-merge fields are enabled. It does
        /// nothing before the window exists or when the host holds some other control.
        /// </summary>
        private void RefreshEnableAuto()
        {
            if (host != null)
            {
                ExternalCompareOptionsControl control = host.Child as ExternalCompareOptionsControl;
                if (control != null)
                {
                   control.RefreshExternalAutoEnablement();
                }
            }
        }

        /// <summary>
        /// Same as RefreshEnableAuto, for the external editor fields.
        /// </summary>
        private void RefreshEnableCompare()
        {
            if (host != null)
            {
                ExternalCompareOptionsControl control = host.Child as ExternalCompareOptionsControl;
                if (control != null)
                    control.RefreshExternalEditorEnablement();
            }
        }

        /// <summary>
        /// Each read builds a new host and control and replaces the stored host, so later refreshes
        /// and applies reach the most recently created control. Because of the DataContext binding,
        /// edits in the control land on this page's properties.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                host = new ElementHost();
                ExternalCompareOptionsControl page = new ExternalCompareOptionsControl();
                page.DataContext = this;
                host.Child = page;
                return host;
            }
        }

        /// <summary>
        /// Base runs first; then the control rereads its options, so each time the page is shown it
        /// starts from the page's current values.
        /// </summary>
        protected override void OnActivate(CancelEventArgs e)
        {
             RTCTrace.Msg(TraceLevel.Info, string.Format("In OnActivate of ExternalCompareOptionsPage", new object[0]));
            base.OnActivate(e);
            if (host != null)
            {
                ExternalCompareOptionsControl control = host.Child as ExternalCompareOptionsControl;
                if (control != null)
                {
                    control.InitializeOptions();
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnClosed of ExternalCompareOptionsPage", new object[0]));
            base.OnClosed(e);
        }

        protected override void OnDeactivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnDeactivate of ExternalCompareOptionsPage", new object[0]));
            base.OnDeactivate(e);
        }

        /// <summary>
        /// If the control can't write its values back, the apply is cancelled with
        /// CancelNoNavigate, which keeps the user on the page. base.OnApply is skipped in that
        /// case, so nothing is stored. When there is no host yet, base applies the current property
        /// values directly.
        /// </summary>
        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnApply of ExternalCompareOptionsPage", new object[0]));
            if (host != null)
            {
                ExternalCompareOptionsControl control = host.Child as ExternalCompareOptionsControl;
                if (control != null)
                {
                    if (!control.UpdateSource())
                    {
                        e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                        return;
                    }
                }
            }
            base.OnApply(e);
        }

        /// <summary>
        /// Stores the current property values without going through the dialog's apply path.
        /// </summary>
        public void Save()
        {
            SaveSettingsToStorage();
        }

        public void PreOpen()
        {
        }
    }
}
