/*
 * Shows the product version and build bundle id in a dialog and lets the user copy the same text
 * to the clipboard. The constructor's fill step and the copy handler each call ProductHelpUtil and
 * format UiUtilsResources.ProductDetails on their own, so the shown text and the copied text match
 * only while that data stays the same.
 */
namespace com.ibm.team.foundation.ui.dialogs
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using com.ibm.team.foundation.ui.resources;
    using com.ibm.team.RTC.NET.diagnostic;
    using util;
    using wpf;

    /// <summary>
    /// display the product title and version in an about RTC window
    /// </summary>
    public partial class AboutRTC : RTCDialog
    {
        public AboutRTC(DependencyObject parent) : base()
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);
            // Must come after InitializeComponent, which creates the rtcInfo element that FillInfo
            // writes to.
            FillInfo();
        }

        private void FillInfo()
        {
            try
            {
                string productVersion;
                string buildBundleId;
                ProductHelpUtil.GetProductBuildID(out productVersion, out buildBundleId);
                string details = String.Format(UiUtilsResources.ProductDetails, productVersion, buildBundleId);
                FlowDocument resultDoc = new FlowDocument();
                Paragraph resultPara = new Paragraph();
                resultPara.Inlines.Add(new Run(details));
                resultPara.Inlines.Add(new LineBreak());
                resultDoc.Blocks.Add(resultPara);
                // The document is assigned only once it is fully built, so a failure above leaves
                // nothing half-filled.
                this.rtcInfo.Document = resultDoc;
            }
            catch (Exception exception)
            {
                // On any failure the text area is cleared and the exception is traced, and the
                // dialog still opens.
                this.rtcInfo.Document = new FlowDocument();
                RTCTrace.Exception(exception);
            }
        }

        private void CopyInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string productVersion;
                string buildBundleId;
                ProductHelpUtil.GetProductBuildID(out productVersion, out buildBundleId);
                string details = String.Format(UiUtilsResources.ProductDetails, productVersion, buildBundleId);
                ClipboardUtils.CopyToClipboardAsText(details);
            }
            catch (Exception exception)
            {
                // Copy failures are only logged as a warning, and the user sees no message.
                RTCTrace.Msg(TraceLevel.Warning, exception);
            }
        }
    }
}
