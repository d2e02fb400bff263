using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.jazzproperties;
using EnvDTE;

namespace com.ibm.team.scm.ui.extender
{
    /// <summary>
    /// The extender provider JazzSccProvider.InitializeExtender registers with EnvDTE's
    /// ObjectExtenders for each category in providedCATIDs: the Properties window then shows the
    /// Jazz properties of the file or folder selected in Solution Explorer. ShowJazzProperties
    /// asks it for the extender of a path directly. The extender kind follows the resource, as
    /// BasicResourceExtenderProvider chooses it: ignored, symbolic link, file, or folder.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ResourceExtenderProvider : IExtenderProvider
    {
        /// <summary>
        /// The browse-object categories of the items of C# and Visual Basic projects (file and
        /// folder, VSLangProj.PrjBrowseObjectCATID).
        /// </summary>
        public static readonly string[] providedCATIDs = new string[]
        {
            "{8D58E6AF-ED4E-48B0-8C7B-C74EF0735451}", // prjCATIDCSharpFileBrowseObject
            "{914FE278-054A-45DB-BF9E-5F22484CC84C}", // prjCATIDCSharpFolderBrowseObject
            "{EA5BD05D-3C72-40A5-95A0-28A2773311CA}", // prjCATIDVBFileBrowseObject
            "{932DC619-2EAA-4192-B7E6-3D15AD31DF49}", // prjCATIDVBFolderBrowseObject
        };

        public static readonly string ExtenderName = "ResourceExtender";

        private readonly SccProviderService sccService;

        public ResourceExtenderProvider(SccProviderService sccService)
        {
            this.sccService = sccService;
        }

        /// <summary>
        /// Only while this provider is the active one, and only for items with a path.
        /// </summary>
        public bool CanExtend(string ExtenderCATID, string ExtenderName, object ExtendeeObject)
        {
            return sccService.Active && ResourceExtenderProvider.ExtenderName.Equals(ExtenderName) && GetFullPath(ExtenderCATID, ExtendeeObject) != null;
        }

        public object GetExtender(string ExtenderCATID, string ExtenderName, object ExtendeeObject, IExtenderSite ExtenderSite, int Cookie)
        {
            if (!CanExtend(ExtenderCATID, ExtenderName, ExtendeeObject))
            {
                return null;
            }
            ResourceExtender extender = GetExtender(GetFullPath(ExtenderCATID, ExtendeeObject), false, PROPERTIES_EDIT_MODE.IN_PLACE);
            extender.Init(ExtenderCATID, ExtendeeObject, ExtenderSite, Cookie, this);
            return extender;
        }

        /// <summary>
        /// A new extender for the resource at path, its property data read now (computeFully as
        /// for ResourcePropertyData.ShowJazzPropertiesDialog).
        /// </summary>
        public ResourceExtender GetExtender(string path, bool computeFully, PROPERTIES_EDIT_MODE mode)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "ResourceExtenderProvider.GetExtender " + path);
            bool ignored = SyncCache.Instance.GetSyncStatus(path).Ignored;
            bool isException;
            ResourcePropertyData data = PropertiesGetSetter.GetPropertiesWithProgress(path, computeFully, out isException);
            if (isException)
            {
                data = null;
            }
            IPropertyDataCache cache = PropertyDataCacheFactory.GetPropertyDataCache(path, data, computeFully, mode);
            ResourceExtender extender;
            if (File.Exists(path))
            {
                if (ignored)
                {
                    extender = new IgnoredFileResourceExtender();
                }
                else if (data != null && string.Equals(data.VersionableItemType, "symbolic_link"))
                {
                    extender = new SymlinkResourceExtender(cache);
                }
                else
                {
                    extender = new FileResourceExtender(cache);
                }
            }
            else
            {
                extender = ignored ? new IgnoredResourceExtender() : new ResourceExtender(cache);
            }
            extender.Init(path);
            return extender;
        }

        /// <summary>
        /// The "FullPath" property of the browse object (files and folders of every category in
        /// providedCATIDs have it), or null when it has none.
        /// </summary>
        public string GetFullPath(string CATID, object extendee)
        {
            if (extendee == null)
            {
                return null;
            }
            try
            {
                return extendee.GetType().InvokeMember("FullPath", BindingFlags.GetProperty, null, extendee, null) as string;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "No FullPath on the extendee of " + CATID + ": " + ex.Message);
                return null;
            }
        }
    }
}
