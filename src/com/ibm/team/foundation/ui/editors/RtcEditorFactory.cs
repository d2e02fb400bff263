/*
 * Lets the IDE open an item editor as a document: CreateEditorInstance looks up the controller
 * registered under the document's moniker in RtcEditorManager and returns that controller's pane
 * as both view and document data. SetSite keeps the service provider and Close drops it.
 * MapLogicalView accepts the primary view and one other logical view, and maps both to the default
 * physical view (null).
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// The IDE's editor factory for the item editors: the document being opened is named by the
    /// file name of a controller that RtcEditorManager holds, whose pane becomes the document's
    /// view and data. The package registers it.
    /// </summary>
    [Guid(FactoryGuidString)]
    public sealed class RtcEditorFactory : IVsEditorFactory
    {
        /// <summary>
        /// Kept as a const so the Guid attribute can use it, since attribute arguments must be
        /// compile-time constants; FactoryGuid is the parsed form.
        /// </summary>
        public const string FactoryGuidString = "017fc19a-2606-4c8f-8f51-1340396be746";

        public static readonly Guid FactoryGuid = new Guid(FactoryGuidString);

        private static readonly Guid LogicalViewDesigner = new Guid("7651a703-06e5-11d1-8ebd-00a0c90f26ea");

        private IOleServiceProvider site;

        public int SetSite(IOleServiceProvider psp)
        {
            site = psp;
            return VSConstants.S_OK;
        }

        public int Close()
        {
            site = null;
            return VSConstants.S_OK;
        }

        public int MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
        {
            pbstrPhysicalView = null;
            // Both accepted views map to the null physical view; any other view is refused with
            // E_NOTIMPL.
            if (rguidLogicalView == VSConstants.LOGVIEWID_Primary || rguidLogicalView == LogicalViewDesigner)
            {
                return VSConstants.S_OK;
            }
            return VSConstants.E_NOTIMPL;
        }

        public int CreateEditorInstance(uint grfCreateDoc, string pszMkDocument, string pszPhysicalView, IVsHierarchy pvHier, uint itemid,
                                        IntPtr punkDocDataExisting, out IntPtr ppunkDocView, out IntPtr ppunkDocData,
                                        out string pbstrEditorCaption, out Guid pguidCmdUI, out int pgrfCDW)
        {
            // Every out parameter is assigned first, because each return path, including the
            // failures, must leave them set; the command UI guid is the factory's own.
            ppunkDocView = IntPtr.Zero;
            ppunkDocData = IntPtr.Zero;
            pbstrEditorCaption = string.Empty;
            pguidCmdUI = FactoryGuid;
            pgrfCDW = 0;
            RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(pszMkDocument);
            // A document can be opened only when its controller is registered (its editor window
            // open) and has a pane; otherwise the open fails.
            if (controller == null || controller.Pane == null)
            {
                return VSConstants.E_FAIL;
            }
            // Existing document data for the moniker is refused, because the pane acts as its own
            // document data and cannot share another's.
            if (punkDocDataExisting != IntPtr.Zero)
            {
                return VSConstants.VS_E_INCOMPATIBLEDOCDATA;
            }
            // The same pane object is returned twice, as view and as data; each call yields its
            // own IUnknown reference for the IDE to hold.
            ppunkDocView = Marshal.GetIUnknownForObject(controller.Pane);
            ppunkDocData = Marshal.GetIUnknownForObject(controller.Pane);
            return VSConstants.S_OK;
        }
    }
}
