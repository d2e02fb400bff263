/*
 * Exposes Jazz source-control details of a local path as COM-visible property objects for a
 * property grid, and creates and tracks them per path.
 * BasicResourceExtenderProvider.CreateExtender loads the resource's property data and wraps it in
 * an IPropertyDataCache. It picks an extender class from whether the path is an existing file, is
 * ignored, or is a symbolic link, and records that extender by path. Every displayed value is read
 * through the cache, and edits, Apply and Clear are forwarded to it. On sync status events the
 * provider maps each repository path to a local path and marks the matching tracked extender
 * dirty.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.ComponentModel;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.io;
using System.Collections.Generic;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.jazzproperties;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Design;

namespace com.ibm.team.scm.ui.jazzproperties {

    [Guid("8E32E37F-5EBA-4ACE-9756-7E5442AFEBD8")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BasicResourceExtender : AbstractResourceExtender {
        //used for IVsExtenderServerSite to id this site from others
        //that may be added by other extender providers. This is copy 
        //and pasted from the IVsExtenderServerSite docs.
        private string extenderCATID;

        //object being extended
        private object extendeeObject;

        //Cookie created from the extender resource manager
        private int siteCookie;
        /// <summary>
        /// Source of every value shown: the getters read cache.ResourceProps at call time, so they
        /// reflect whatever the cache holds now. The parameterless constructors leave it unset.
        /// </summary>
        protected IPropertyDataCache cache;
        private BasicResourceExtenderProvider extenderProvider;

        protected bool isDirty;

        private bool isException;

        private PropertyDictionary dictionary = new PropertyDictionary();

        /// <summary>
        /// Only traces entry and exit; the public constructor chains here first, so these trace
        /// lines come before its own.
        /// </summary>
        protected BasicResourceExtender() {
            string method = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" +
                            System.Reflection.MethodBase.GetCurrentMethod().Name;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Entering " + method);

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Leaving " + method);
        }

        /// <summary>
        /// Chains to the protected constructor for tracing, then stores the cache that every
        /// property below reads from.
        /// </summary>
        public BasicResourceExtender(IPropertyDataCache cache) : this() {
            string method = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" +
                            System.Reflection.MethodBase.GetCurrentMethod().Name;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Entering " + method);

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Leaving " + method);

            this.cache = cache;
        }

        //call by the provider right after the constructor
        public void Init(string extenderCATID, object extendeeObject, int ExtenderCookie,
            BasicResourceExtenderProvider extenderProvider) {
            string method = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" +
                            System.Reflection.MethodBase.GetCurrentMethod().Name;
            // The cookie is traced in hexadecimal, so a cookie of 255 is logged as " cookie 0xFF".
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose,
                "Entering " + method + string.Format(" cookie 0x{0:X}", ExtenderCookie));

            this.extenderCATID = extenderCATID;
            this.extendeeObject = extendeeObject;
            siteCookie = ExtenderCookie;
            this.extenderProvider = extenderProvider;

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Leaving " + method);
        }

        /// <summary>
        /// Delegates to the cache; the provider calls this when a sync status event names this
        /// extender's path.
        /// </summary>
        public override void MarkDirty() {
            cache.MarkDirty();
        }

        [GlobalCategory("Jazz")]
        [Browsable(false)]
        public override string Provider {
            // Hidden from the grid by Browsable(false) and always returns the unknown placeholder,
            // as do LocationUri and WebUrl.
            get { return SCMUILibraryResources.VALUE_UNKNOWN; }
        }

        [GlobalCategory("Jazz")]
        [Browsable(false)]
        public override string LocationUri {
            get { return SCMUILibraryResources.VALUE_UNKNOWN; }
        }

        [GlobalCategory("Jazz")]
        [Browsable(false)]
        public override string WebUrl {
            get { return SCMUILibraryResources.VALUE_UNKNOWN; }
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("LOCAL_FULL_PATH_PROPERTY")]
        public override string LocalFullPath {
            // Passed through without the unknown placeholder, so a null or empty path shows as
            // such; Sandbox behaves the same way.
            get { return cache.ResourceProps.LocalFullPath; }
        }

        [GlobalCategory("Jazz")]
        [Browsable(false)]
        public override string RemotePath {
            get {
                // Null or empty falls back to the placeholder; RepositoryUri, ShareRoot,
                // RepositoryWorkspaceName, ComponentName and ReadAccess follow the same rule.
                if (!String.IsNullOrEmpty(cache.ResourceProps.RemotePath)) {
                    return cache.ResourceProps.RemotePath;
                }
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("STATE_PROPERTY")]
        public override string State {
            get {
                // Flags are collected in the fixed order shared, local, remote and joined with ",
                // ": a resource that is shared and remote shows the STATE_SHARED and STATE_REMOTE
                // texts as "X, Y". With no flag set the placeholder is returned instead of an
                // empty string.
                IList<string> stateList = new List<string>();
                if (cache.ResourceProps.IsShared) {
                    stateList.Add(SCMUILibraryResources.STATE_SHARED);
                }
                if (cache.ResourceProps.IsLocal) {
                    stateList.Add(SCMUILibraryResources.STATE_LOCAL);
                }
                if (cache.ResourceProps.IsRemote) {
                    stateList.Add(SCMUILibraryResources.STATE_REMOTE);
                }

                if (stateList.Count == 0) {
                    return SCMUILibraryResources.VALUE_UNKNOWN;
                }

                string[] stateArray = new string[stateList.Count];
                stateList.CopyTo(stateArray, 0);

                return string.Join(", ", stateArray);
            }
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("REPOSITORY_URI_PROPERTY")]
        public override string RepositoryUri {
            get {
                if (!String.IsNullOrEmpty(cache.ResourceProps.RepositoryURI)) {
                    return cache.ResourceProps.RepositoryURI;
                }
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("SANDBOX_PROPERTY")]
        public override string Sandbox {
            get { return cache.ResourceProps.SandboxPath; }
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("SHARE_ROOT_PROPERTY")]
        public override string ShareRoot {
            get {
                if (!String.IsNullOrEmpty(cache.ResourceProps.Path)) {
                    return cache.ResourceProps.Path;
                }
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("REPOSITORY_WORKSPACE_PROPERTY")]
        public override string RepositoryWorkspaceName {
            get {
                if (!String.IsNullOrEmpty(cache.ResourceProps.WorkspaceName)) {
                    return cache.ResourceProps.WorkspaceName;
                }
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("COMPONENT_PROPERTY")]
        public override string ComponentName {
            get {
                if (!String.IsNullOrEmpty(cache.ResourceProps.ComponentName)) {
                    return cache.ResourceProps.ComponentName;
                }
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("READ_PERMISSION_PROPERTY")]
        public override string ReadAccess {
            get {
                if (!String.IsNullOrEmpty(cache.ResourceProps.ReadAccess)) {
                    return cache.ResourceProps.ReadAccess;
                }
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        //a generic property dictionary editor has to be used, it cannot generically
        //determine what editor to use based on the type in the property
        [GlobalCategory("Jazz")]
        [Editor(typeof(PropertyDictionaryEditor), typeof(UITypeEditor))]
        [GlobalDisplayName("USER_PROPERTIES_TITLE")]
        public override PropertyDictionary UserProperties {
            get {
                // Clears and refills the same dictionary instance on every read, so the returned
                // object is always this field and a reference kept from an earlier read sees the
                // newest contents. A null UserProperties array yields an empty dictionary.
                dictionary.Clear();

                Property[] preConfiguredSystemProperties = cache.ResourceProps.UserProperties;
                if (preConfiguredSystemProperties != null) {
                    foreach (Property p in preConfiguredSystemProperties) {
                        dictionary[p.Key] = p.Value;
                    }
                }
                return dictionary;
            }

            //used to set the custom properties independent of if the cache is built yet or not
            set {
                cache.SetUserProperties(value);
            }
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("SHOW_UUIDS_PROPERTY")]
        public override UUIDs ShowUUIDs {
            // A new UUIDs wrapper over the ResourceProps object the cache holds at each read.
            get { return new UUIDs(cache.ResourceProps); }
        }

        /// <summary>
        /// Apply and Clear forward to the cache's ApplyChanges and ClearChanges; the extender keeps
        /// no pending edits of its own.
        /// </summary>
        public override void Apply() {
            cache.ApplyChanges();
        }

        public override void Clear() {
            cache.ClearChanges();
        }
    }
    /// <summary>
    /// Adds the FileProperties row; the provider chooses it for existing, non-ignored files that
    /// are not symbolic links.
    /// </summary>
    [Guid("ABDA6AAC-972B-4C0B-9847-43513BB4DFA2")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class FileResourceExtender : BasicResourceExtender, IFileResourceExtender {
        public FileResourceExtender() {
            //nothing to do 
        }

        public FileResourceExtender(IPropertyDataCache cache)
            : base(cache) {
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("FILE_PROPERTIES")]
        public FileProperties FileProperties {
            // Builds a new FileProperties over the same cache on each read.
            get { return new FileProperties(cache); }
        }
    }
    /// <summary>
    /// Chosen for ignored paths that are not existing files; IgnoredDueTo is hidden and returns the
    /// placeholder.
    /// </summary>
    [Guid("493D6258-AA79-4C53-B526-FD9E951B4CB0")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class IgnoredResourceExtender : BasicResourceExtender, IIgnoredResourceExtender {
        public IgnoredResourceExtender(IPropertyDataCache cache)
            : base(cache) {
        }

        [GlobalCategory("Jazz")]
        [Browsable(false)]
        public string IgnoredDueTo {
            get { return SCMUILibraryResources.VALUE_UNKNOWN; }
        }
    }
    /// <summary>
    /// Chosen for ignored existing files; keeps the FileProperties row of its base and adds the
    /// hidden IgnoredDueTo.
    /// </summary>
    [Guid("7B975778-3576-4330-8173-B6008ACA7649")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class IgnoredFileResourceExtender : FileResourceExtender, IIgnoredResourceExtender {
        public IgnoredFileResourceExtender(IPropertyDataCache cache)
            : base(cache) {
        }

        [GlobalCategory("Jazz")]
        [Browsable(false)]
        public string IgnoredDueTo {
            get { return SCMUILibraryResources.VALUE_UNKNOWN; }
        }
    }
    /// <summary>
    /// Chosen for existing, non-ignored files whose property data reports the symbolic_link item
    /// type; exposes SymlinkProperties over the same cache.
    /// </summary>
    [Guid("F27D1F04-195E-4EF4-8B0A-CD9B7498A2C2")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SymlinkResourceExtender : BasicResourceExtender, ISymlinkResourceExtender {
        public SymlinkResourceExtender() {
            //nothing to do
        }

        public SymlinkResourceExtender(IPropertyDataCache cache)
            : base(cache) {
        }

        [GlobalCategory("Jazz")]
        [GlobalDisplayName("SYMBOLIC_LINK_PROPERTIES")]
        public SymlinkProperties SymlinkProperties {
            get { return new SymlinkProperties(cache); }
        }
    }

    /// <summary>
    /// Creates the extender for a path and keeps the latest one per path so sync events can mark it
    /// dirty. The constructor subscribes to sync status events and Dispose unsubscribes; the
    /// handler delegate references this provider, so until Dispose runs the event keeps it
    /// reachable and keeps calling it.
    /// </summary>
    public class BasicResourceExtenderProvider : IDisposable {
        private static string extenderName = "ResourceExtender";
        /// <summary>
        /// Passed on to property loading and cache creation for every extender this provider makes.
        /// </summary>
        private bool computeFully;

        //used to keep track of extenders by path
        private System.Collections.Hashtable trackedExtenders = new System.Collections.Hashtable(
            new ResilientPathComparer());

        public BasicResourceExtenderProvider(bool computeFully) {
            this.computeFully = computeFully;

            string method = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "::" +
                            System.Reflection.MethodBase.GetCurrentMethod().Name;
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Entering " + method);

            SetupSubscriptions();

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Leaving " + method);
        }

        public static string ExtenderName {
            get { return extenderName; }
        }

        //call to create a new extender instance for the object being requested
        public BasicResourceExtender CreateExtender(string strFullPath, PROPERTIES_EDIT_MODE mode) {
            BasicResourceExtender resourceImpl = null;

            // Ignore status comes from SyncCache, separately from the property data loaded next.
            SyncInfo syncInfo = SyncCache.Instance.GetSyncStatus(strFullPath);

            bool isException;

            // On failure isException is set and the data is null; the cache below is still built
            // from that null data.
            ResourcePropertyData resourcePropertyData = CreateResourcePropertyData(strFullPath, computeFully,
                out isException);

            IPropertyDataCache cache = PropertyDataCacheFactory.GetPropertyDataCache(strFullPath, resourcePropertyData,
                computeFully, mode);

            // An existing ignored file gives IgnoredFileResourceExtender; any other existing file
            // gives SymlinkResourceExtender when the data says symbolic link, else
            // FileResourceExtender. Any other path, such as a directory or a path with no file,
            // gives IgnoredResourceExtender or BasicResourceExtender. Symbolic links are therefore
            // detected only for paths File.Exists accepts.
            if (System.IO.File.Exists(strFullPath)) {
                if (syncInfo.Ignored) {
                    resourceImpl = new IgnoredFileResourceExtender(cache);
                } else {
                    bool isSymlink = IsResourceASymlink(strFullPath, computeFully, isException, resourcePropertyData);

                    if (isSymlink) {
                        resourceImpl = new SymlinkResourceExtender(cache);
                    } else {
                        resourceImpl = new FileResourceExtender(cache);
                    }
                }
            } else {
                if (syncInfo.Ignored) {
                    resourceImpl = new IgnoredResourceExtender(cache);
                } else {
                    resourceImpl = new BasicResourceExtender(cache);
                }
            }

            // Replaces any extender recorded earlier for a path that ResilientPathComparer treats
            // as equal, so only the latest one receives dirty marks.
            trackedExtenders[strFullPath] = resourceImpl;
            return resourceImpl;
        }
        private ResourcePropertyData CreateResourcePropertyData(string strFullPath, bool computeFully,
                out bool isException)
        {
            ResourcePropertyData resourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(strFullPath, computeFully, out isException);
            // Whatever was returned alongside a reported exception is discarded, so callers see
            // null data.
            if (isException) { return null; }
            return resourcePropertyData;
        }

        private bool IsResourceASymlink(string strFullPath, bool computeFully, bool isException, ResourcePropertyData resourceDTO) {
            // Failed or missing data counts as not a link; otherwise the item type must equal
            // "symbolic_link" exactly, case included.
            if (isException || resourceDTO == null) {
                return false;
            }
            return string.Equals(resourceDTO.VersionableItemType, "symbolic_link");
        }

        private void SyncCache_SyncStatusEvent(object o, SyncEventsMediator.SyncStatusEventArgs e)
        {
            // Events carry repository paths, and each is turned into an OS path under the copy
            // file area root so it can match the local paths used as keys. Without a root, with a
            // null path list or for an empty path, nothing is marked.
            string localSandboxRoot = SyncCache.Instance.GetCopyFileArea();
            if (!String.IsNullOrEmpty(localSandboxRoot))
            {
                if (e.resourcePaths != null)
                {
                    foreach (string repoPath in e.resourcePaths)
                    {
                        if (!String.IsNullOrEmpty(repoPath))
                        {
                            string key = FilesystemClient.DefaultInstance.GetOSPath(localSandboxRoot, repoPath, null);
                            // Paths with no tracked extender are skipped.
                            if (trackedExtenders.ContainsKey(key))
                            {
                                BasicResourceExtender ext = trackedExtenders[key] as BasicResourceExtender;
                                ext.MarkDirty();
                            }
                        }
                    }
                }
            }
        }

        private void SetupSubscriptions() {
            //get notified of sync status changes in the workspace
            SyncEventsMediator.DefaultInstance.SyncStatusEvent += SyncCache_SyncStatusEvent;
        }

        private void RemoveSubscriptions() {
            //unsubscribe from sync status events
            SyncEventsMediator.DefaultInstance.SyncStatusEvent -= SyncCache_SyncStatusEvent;
        }

        public void Dispose() {
            RemoveSubscriptions();
        }
    }
}
