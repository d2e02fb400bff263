/*
 * Hosts an item editor's view in a document window and also serves as that window's document data,
 * so the IDE's dirty checks and saves reach the item editor. Dirtiness is read from the view's
 * Dirty flag. SaveDocData checks the controller's mandatory fields before calling its Save, and
 * OnClose informs the controller before the window closes. Loading, renaming and reloading succeed
 * without doing anything, and the data reports itself as not reloadable.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// The document window content of an item editor, and its document data: the IDE asks it
    /// whether the item has unsaved changes (Dirty of the view) and tells it to save (the
    /// controller's Save). Closing the window tells the controller.
    /// </summary>
    public class RtcEditorPane : WindowPane, IVsPersistDocData
    {
        private readonly RtcEditViewController controller;
        private readonly RtcTabbedEditor view;

        public RtcEditorPane(RtcEditViewController controller, RtcTabbedEditor view)
        {
            this.controller = controller;
            this.view = view;
            // The view becomes the window content, so the pane shows exactly the tabbed editor it
            // was built with.
            Content = view;
        }

        protected override void OnClose()
        {
            // The controller is told first, while the pane is still intact; the base class then
            // finishes closing.
            controller.OnEditorClosed();
            base.OnClose();
        }

        public int GetGuidEditorType(out Guid pClassID)
        {
            // Reports this editor's factory, which links the document back to RtcEditorFactory.
            pClassID = RtcEditorFactory.FactoryGuid;
            return VSConstants.S_OK;
        }

        public int IsDocDataDirty(out int pfDirty)
        {
            pfDirty = view.Dirty ? 1 : 0;
            return VSConstants.S_OK;
        }

        public int SetUntitledDocPath(string pszDocDataPath)
        {
            return VSConstants.S_OK;
        }

        public int LoadDocData(string pszMkDocument)
        {
            return VSConstants.S_OK;
        }

        public int SaveDocData(VSSAVEFLAGS dwSave, out string pbstrMkDocumentNew, out int pfSaveCanceled)
        {
            pbstrMkDocumentNew = null;
            pfSaveCanceled = 0;
            // A save with mandatory fields missing is reported as cancelled rather than as an
            // error, so the document stays unsaved and open. The moniker is never changed, because
            // pbstrMkDocumentNew stays null.
            if (!controller.CheckMandatoryFields())
            {
                pfSaveCanceled = 1;
                return VSConstants.S_OK;
            }
            controller.Save();
            return VSConstants.S_OK;
        }

        public int Close()
        {
            return VSConstants.S_OK;
        }

        public int OnRegisterDocData(uint docCookie, IVsHierarchy pHierNew, uint itemidNew)
        {
            return VSConstants.S_OK;
        }

        public int RenameDocData(uint grfAttribs, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
        {
            return VSConstants.S_OK;
        }

        public int IsDocDataReloadable(out int pfReloadable)
        {
            // Zero tells the IDE the data cannot be reloaded, and ReloadDocData just returns
            // success.
            pfReloadable = 0;
            return VSConstants.S_OK;
        }

        public int ReloadDocData(uint grfFlags)
        {
            return VSConstants.S_OK;
        }
    }
}
