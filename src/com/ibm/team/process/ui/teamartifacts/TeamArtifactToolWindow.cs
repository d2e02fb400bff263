using System;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Package = Microsoft.VisualStudio.Shell.Package;

namespace com.ibm.team.process.ui.teamartifacts
{
    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    ///
    /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
    /// usually implemented by the package implementer.
    ///
    /// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
    /// implementation of the IVsWindowPane interface.
    /// </summary>
    [Guid("083f051d-4b7f-49be-9539-e1d7c838b257")]
    public class TeamArtifactToolWindow : WpfToolWindowPane, IVsHierarchy, IVsPersistHierarchyItem, IVsUIHierarchy
    {
        /// <summary>
        /// The WPF control is the pane content, assigned in the constructor. This host field is
        /// never assigned here.
        /// </summary>
        private TeamArtifactTWUserControl m_control;
        private System.Windows.Forms.Integration.ElementHost m_host;
        /// <summary>
        /// Standard constructor for the tool window.
        /// </summary>
        public TeamArtifactToolWindow() :
                base(null)
        {
            // Set the window title reading it from the resources.
            this.Caption = TeamArtifactsResources.ToolWindowTitle;
            // Set the image that will appear on the tab of the window frame
            // when docked with an other window
            // The resource ID correspond to the one defined in the resx file
            // while the Index is the offset in the bitmap strip. Each image in
            // the strip being 16x16.
            this.BitmapResourceID = 301;
            // Index 1 selects the second 16x16 image in the bitmap strip named by resource 301.
            this.BitmapIndex = 1;

            m_control = new TeamArtifactTWUserControl();
            // Lets the control reach back to its pane, for example to reach services or the frame.
            m_control.ParentToolWindowPane = this;
            Content = m_control;
        }

        public System.Windows.DependencyObject GetTeamArtifactUserControl()
        {
            return (this.m_control != null ? this.m_control : null);
        }

         /// <summary>
        /// Notifies clients interested in being informed abouut
        /// node events defined for the hierarchy object.
        /// </summary>
        /// <param name="pEventSink">Pointer to the IVsHierarchyEvents interface of the event sink object interested in being notified about the hierarchy events. </param>
        /// <param name="pdwCookie">Value of the cookie associated with this event sink which is required when unadvising events. </param>
        public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie)
        {
            // Hierarchy events are never raised, so a zero cookie is returned and
            // UnadviseHierarchyEvents accepts any cookie.
            pdwCookie = 0;
            return NativeMethods.S_OK;
        }

        public int Close()
        {
            return NativeMethods.S_OK;
        }

        /// <summary>
        /// Most IVsHierarchy and IVsUIHierarchy members below are stubs that report success without
        /// doing anything. The hierarchy exists mainly to supply captions, icon, command GUID and
        /// save handling for items opened from this window.
        /// </summary>
        public int ExecCommand(uint itemid, ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            return NativeMethods.S_OK;
        }

        public int GetCanonicalName(uint itemid, out string pbstrName)
        {
            pbstrName = string.Empty;
            return NativeMethods.S_OK;
        }

        public int GetGuidProperty(uint itemid, int propid, out Guid pguid)
        {
            pguid = Guid.Empty;
            return NativeMethods.S_OK;
        }

        public int GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested)
        {
            ppHierarchyNested = IntPtr.Zero;
            pitemidNested = NativeMethods.VSITEMID_NIL;
            return NativeMethods.S_OK;
        }

        public int GetProperty(uint itemid, int propid, out object pvar)
        {
            try
            {
                pvar = null;
                switch (propid)
                {
                    case (int)__VSHPROPID.VSHPROPID_ShowOnlyItemCaption:
                    case (int)__VSHPROPID.VSHPROPID_AllowEditInRunMode:
                    case (int)__VSHPROPID.VSHPROPID_CanBuildFromMemory:
                        // These three properties are answered true for every item.
                        pvar = true;
                        break;
                    case (int)__VSHPROPID.VSHPROPID_ParentHierarchy:
                        //The root node has no parent hierarchy.
                        if (itemid == VSConstants.VSITEMID_ROOT)
                            return NativeMethods.DISP_E_MEMBERNOTFOUND;
                        // Non-root items report this window as their parent hierarchy.
                        pvar = this; 
                        break;
                    case (int)__VSHPROPID.VSHPROPID_SaveName:
                    case (int)__VSHPROPID.VSHPROPID_Caption:
                        //To specify the displayed name of the node in the UIHierarchy Window.
                        pvar = itemid == VSConstants.VSITEMID_ROOT ? TeamArtifactsResources.RATIONAL_TEAM_CONCERT_CAPTION : RtcEditorManager.DefaultInstance.GetControllerById(itemid).GetCaption();
                        break;
                    case (int)__VSHPROPID.VSHPROPID_CmdUIGuid:
                        // Commands for items route through the command UI GUID, which is this
                        // pane's class GUID.
                        pvar = typeof(TeamArtifactToolWindow).GUID; 
                        break;
                    case (int)__VSHPROPID.VSHPROPID_IconHandle:
                        pvar = TeamArtifactsResources.RTCPackage.Handle;
                        break;
               
                }
                // Properties not handled above report DISP_E_MEMBERNOTFOUND, so the shell falls
                // back to its default.
                if (pvar == null)
                    return NativeMethods.DISP_E_MEMBERNOTFOUND;
                return NativeMethods.S_OK;
            }
            catch (Exception)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("TeamArtifactToolWindow: Error getting property for item {0} property {1}",
                                              itemid, propid));
                pvar = null;

                // Failures are logged and returned as S_FALSE instead of propagating, so an
                // exception never crosses into the native shell.
                return VSConstants.S_FALSE;
            }
        }
        public int GetSite(out Microsoft.VisualStudio.OLE.Interop.IServiceProvider ppSP)
        {
            // Returns null when the owning package is not a managed Package.
            Microsoft.VisualStudio.Shell.Package package = this.Package as Microsoft.VisualStudio.Shell.Package;
            ppSP = package;
            return NativeMethods.S_OK;
        }

        public int ParseCanonicalName(string pszName, out uint pitemid)
        {
            pitemid = NativeMethods.VSITEMID_NIL;
            return NativeMethods.S_OK;
        }

        public int QueryClose(out int pfCanClose)
        {
            // The window never refuses to close.
            pfCanClose = 1;
            return NativeMethods.S_OK;

        }

        public int QueryStatusCommand(uint itemid, ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            return NativeMethods.S_OK;
        }

        public int SetGuidProperty(uint itemid, int propid, ref Guid rguid)
        {
            return NativeMethods.S_OK;
        }

        public int SetProperty(uint itemid, int propid, object var)
        {
            return NativeMethods.S_OK;
        }

        public int SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
        {
            return NativeMethods.S_OK;
        }

        public int UnadviseHierarchyEvents(uint dwCookie)
        {
            return NativeMethods.S_OK;
        }


        public int Unused0()
        {
            return NativeMethods.S_OK;
        }
        public int Unused1()
        {
            return NativeMethods.S_OK;
        }
        public int Unused2()
        {
            return NativeMethods.S_OK;
        }
        public int Unused3()
        {
            return NativeMethods.S_OK;
        }
        public int Unused4()
        {
            return NativeMethods.S_OK;
        }

        #region IVsPersistHierarchyItem functions

        public int IsItemDirty(uint itemid, System.IntPtr punkDocData, out int pfDirty)
        {
            // The document data behind the punk is expected to implement IVsPersistDocData.
            // Otherwise the cast throws InvalidCastException.
            IVsPersistDocData dd = (IVsPersistDocData)Marshal.GetObjectForIUnknown(punkDocData);
            int hr = dd.IsDocDataDirty(out pfDirty);
            // A failing HRESULT is logged and still passed back, so the shell sees the real
            // result.
            if (hr != NativeMethods.S_OK)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "TeamArtifactToolWindow: is item dirty returned an error " + hr);
            }
            return hr;
        }
        public int SaveItem(VSSAVEFLAGS dwSave, string pszSilentSaveAsName, uint itemid, System.IntPtr punkDocData, out int pfCanceled)
        {
            IVsPersistDocData dd = (IVsPersistDocData)Marshal.GetObjectForIUnknown(punkDocData);

            // The new file name from SaveDocData is discarded, because the hierarchy keeps no item
            // names.
            string dummy = "";
            return dd.SaveDocData(dwSave, out dummy, out pfCanceled);
        }
        #endregion
    }
}
