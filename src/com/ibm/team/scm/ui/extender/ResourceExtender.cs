/*
 * Supplies the property values shown for one resource, reading each one through a property data
 * cache for that resource's path. The cache may be passed in at construction; otherwise
 * Init(string) or the Cache getter builds it on first use, and the getter also rebuilds it when
 * the resolved path no longer matches the cache's path. The other Init stores the extendee, its
 * category ID, the site and its cookie, and the provider that maps the extendee to a path. The
 * finalizer later uses the site and cookie to ask the site to drop this extender. Apply, Clear and
 * MarkDirty forward to the cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using Cache = com.ibm.team.scm.ui.itemssources.IPropertyDataCache;
using EnvDTE;

namespace com.ibm.team.scm.ui.extender
{
    /// <summary>
    /// A Jazz Extender Property provider. The <code>ResourceExtenderProvider</code> object serves as the extender provider for all Jazz resources.  When the 
    /// resource's object needs to be extended, the <code>ExtenderProvider.Extend()</code> method will be called to determine which object is to be 
    /// "extended" for the requested property (this object then becomes the "extender").  The extender stays active until it is either deleted by an explicit
    /// <code>IExtenderSite.NotifyDelete()</code> call on the extender's site object, or the extender provider and site are destroyed and are no longer referenced by the
    /// shell.
    /// </summary>
    [System.Runtime.InteropServices.Guid("AAA2E731-D7E5-4f91-A7BF-2329A7DF4057")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class ResourceExtender : jazzproperties.AbstractResourceExtender
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ResourceExtender()
            : base()
        {
            // The trace name is the declaring type's full name plus the method name, both taken by
            // reflection; this constructor only logs its entry and exit.
            string traceName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName
			                       + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name;
            RTCTrace.Msg(TraceLevel.Verbose, "Entering " + traceName);
            RTCTrace.Msg(TraceLevel.Verbose, "Leaving " + traceName);
        }

        public ResourceExtender(Cache cache)
            : this() 
        {
            // This runs after the parameterless constructor; a non-null cache here makes
            // Init(string) skip its fetch.
            this.cache = cache;
        }

        public void Init(string extenderCATID, object extendeeObject, IExtenderSite ExtenderSite, int ExtenderCookie, 
                         ResourceExtenderProvider extenderProvider)
        {
            string traceName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName
                + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name;
            // The cookie is logged in hexadecimal, so a cookie of 26 appears as "cookie 0x1A".
            RTCTrace.Msg(TraceLevel.Verbose, "Entering " + traceName + String.Format(" cookie 0x{0:X}", ExtenderCookie));

            this.extenderCATID = extenderCATID;
            this.extendeeObject = extendeeObject;
            // The finalizer needs both the site and a non-zero cookie to call NotifyDelete; until
            // this runs, both keep their defaults and nothing is deleted.
            extenderSite = ExtenderSite;
            siteCookie = ExtenderCookie;
            // Only the Cache getter uses the provider, and only when both the extendee and its
            // category ID are set.
            this.extenderProvider = extenderProvider;

            RTCTrace.Msg(TraceLevel.Verbose, "Leaving " + traceName);
        }

        public void Init(string strFullPath)
        {
            // A path set here takes precedence over the extendee's path in the Cache getter.
            this.strFullPath = strFullPath;

            // No fetch happens when a cache was supplied through the constructor.
            if (cache == null)
            {
                var data = jazzproperties.PropertiesGetSetter.GetPropertiesWithProgress(strFullPath,
                                                                                        false, out isException);
                cache = itemssources.PropertyDataCacheFactory.GetPropertyDataCache(strFullPath, data, false,
                        jazzproperties.PROPERTIES_EDIT_MODE.IN_PLACE);
            }
        }

        /// <summary>
        /// Returns the property data cache for the current resource.
        /// </summary>
        protected Cache Cache
        {
            get
            {
                // The extendee path comes from the provider only when both the extendee and its
                // category ID are set; a non-null strFullPath overrides it below.
                string extendeeFullPath = null;
                if (extendeeObject != null && extenderCATID != null)
                {
                    extendeeFullPath = extenderProvider.GetFullPath(extenderCATID, extendeeObject);
                }

                // Account for the scenario where we have not yet fully initialized the extender
                // itself, or the extender is shared among resources in a collection.
                var fileFullPath = (strFullPath == null ? extendeeFullPath : strFullPath);
                // On first use without a cache, one is built for the resolved path, which is null
                // if neither path source is set.
                if (cache == null)
                {
                    UpdateCache(fileFullPath);
                }
                // The cache is rebuilt when the extender now resolves to a different path than the
                // cache holds, for example a shared extender whose extendee changed from a.cs to
                // b.cs. A null or empty path never triggers a rebuild, and the comparison uses
                // ResilientPath.Equals rather than plain string equality.
                if (((cache != null) && (!string.IsNullOrEmpty(fileFullPath) && !com.ibm.team.foundation.core.io.ResilientPath.Equals(fileFullPath, cache.FullPath))))
                {
                    UpdateCache(fileFullPath);
                }
                // Every property getter passes through here, so a missing cache shows up as an
                // exception carrying the unknown-value text rather than as a null dereference.
                if (cache == null)
                    throw new Exception(ScmUIResources.VALUE_UNKNOWN);
                return cache;
            }
        }

        public override void MarkDirty()
        {
            // This goes through the Cache getter, so it may first rebuild the cache for the
            // current path.
            Cache.MarkDirty();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ResourceExtender()
        {
            string traceName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName
                + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name;
            // Each step has its own empty catch because an exception escaping a finalizer ends the
            // process, and a tracing failure must not stop NotifyDelete from running.
            try
            {
                RTCTrace.Msg(TraceLevel.Verbose, "Entering " + traceName);
            }
            catch
            {
            }

            try
            {
                // We (the extender) have to tell the extender site that we want to go away - there is no way to receives
                // notificaiton when the extender site releases its pointer to us (the extender).
                if (extenderSite != null && siteCookie != 0)
                {
                    extenderSite.NotifyDelete(siteCookie);
                    RTCTrace.Msg(TraceLevel.Verbose, String.Format("Extender cookie deleted 0x{0:X}", siteCookie));
                }
            }
            catch
            {
            }

            try
            {
                RTCTrace.Msg(TraceLevel.Verbose, "Leaving " + traceName);
            }
            catch
            {
            }
        }

        private void UpdateCache(string fullPath)
        {
            // The fetch reports failure through the isException out parameter, which is checked
            // right after.
            itemssources.ResourcePropertyData data = jazzproperties.PropertiesGetSetter.GetPropertiesWithProgress(fullPath, false, out isException);
            // A null result and a reported exception both abort with the unknown-value text, and
            // the previous cache stays in place because it is only replaced below.
            if ((data == null) || (isException))
            {
                // User will see an exception dialog. Show a property that is not a hyperlink for the name
                throw new Exception(ScmUIResources.VALUE_UNKNOWN);
            }
            // The new cache replaces the old one for every later property read.
            cache = itemssources.PropertyDataCacheFactory.GetPropertyDataCache(fullPath, data, false,
                          com.ibm.team.scm.ui.jazzproperties.PROPERTIES_EDIT_MODE.IN_PLACE);
        }

#region properties
        [jazzproperties.GlobalCategory("Jazz"), Browsable(false)]
        public override string Provider
        {
            get
            {
                // Provider, LocationUri and WebUrl are fixed at the unknown value, hidden from
                // browsing, and never read the cache.
                return ScmUIResources.VALUE_UNKNOWN;
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), Browsable(false)]
        public override string LocationUri
        {
            get
            {
                return ScmUIResources.VALUE_UNKNOWN;
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), Browsable(false)]
        public override string WebUrl
        {
            get
            {
                return ScmUIResources.VALUE_UNKNOWN;
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), jazzproperties.GlobalDisplayName("LOCAL_FULL_PATH_PROPERTY")]
        public override string LocalFullPath
        {
            get
            {
                // The value is returned as the cache holds it, with no unknown fallback; Sandbox
                // behaves the same way.
                return Cache.ResourceProps.LocalFullPath;
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), Browsable(false)]
        public override string RemotePath
        {
            get
            {
                // A null or empty value falls back to the unknown value; RepositoryUri, ShareRoot,
                // RepositoryWorkspaceName, ComponentName and ReadAccess follow the same rule.
                return string.IsNullOrEmpty(Cache.ResourceProps.RemotePath) ? ScmUIResources.VALUE_UNKNOWN : Cache.ResourceProps.RemotePath;
            }
        }
        
        [jazzproperties.GlobalCategory("Jazz"), jazzproperties.GlobalDisplayName("STATE_PROPERTY")]
        public override string State
        {
            get
            {
                // Flags are added in the fixed order shared, local, remote and joined with ", ".
                // For example, IsShared and IsRemote true gives STATE_SHARED + ", " +
                // STATE_REMOTE, and no flag set gives the unknown value.
                IList<string> stateList = new List<string>() {};
                if (Cache.ResourceProps.IsShared)
                {
                    stateList.Add(ScmUIResources.STATE_SHARED);
                }
                if (Cache.ResourceProps.IsLocal)
                {
                    stateList.Add(ScmUIResources.STATE_LOCAL);
                }
                if (Cache.ResourceProps.IsRemote)
                {
                    stateList.Add((ScmUIResources.STATE_REMOTE));
                }
                if (stateList.Count == 0)
                    return ScmUIResources.VALUE_UNKNOWN;

                string[] stateArray = new string[stateList.Count];
                stateList.CopyTo(stateArray, 0);
                return String.Join(", ", stateArray);
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), jazzproperties.GlobalDisplayName("REPOSITORY_URI_PROPERTY")]
        public override string RepositoryUri
        {
            get
            {
                return string.IsNullOrEmpty(Cache.ResourceProps.RepositoryURI) ? ScmUIResources.VALUE_UNKNOWN : Cache.ResourceProps.RepositoryURI;
            }
        }
        
        [jazzproperties.GlobalCategory("Jazz"), jazzproperties.GlobalDisplayName("SANDBOX_PROPERTY")]
        public override string Sandbox
        {
            get
            {
                return Cache.ResourceProps.SandboxPath;
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), jazzproperties.GlobalDisplayName("SHARE_ROOT_PROPERTY")]
        public override string ShareRoot
        {
            get
            {
                return string.IsNullOrEmpty(Cache.ResourceProps.Path) ? ScmUIResources.VALUE_UNKNOWN : Cache.ResourceProps.Path;
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), jazzproperties.GlobalDisplayName("REPOSITORY_WORKSPACE_PROPERTY")]
        public override string RepositoryWorkspaceName
        {
            get
            {
                return string.IsNullOrEmpty(Cache.ResourceProps.WorkspaceName) ? ScmUIResources.VALUE_UNKNOWN : Cache.ResourceProps.WorkspaceName;
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), jazzproperties.GlobalDisplayName("COMPONENT_PROPERTY")]
        public override string ComponentName
        {
            get
            {
                return string.IsNullOrEmpty(Cache.ResourceProps.ComponentName) ? ScmUIResources.VALUE_UNKNOWN : Cache.ResourceProps.ComponentName;
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), jazzproperties.GlobalDisplayName("READ_PERMISSION_PROPERTY")]
        public override string ReadAccess
        {
            get
            {
            	return string.IsNullOrEmpty(Cache.ResourceProps.ReadAccess) ? ScmUIResources.VALUE_UNKNOWN : Cache.ResourceProps.ReadAccess;
            }
        }

        [jazzproperties.GlobalCategory("Jazz"),
         Editor(typeof(jazzproperties.PropertyDictionaryEditor), typeof(UITypeEditor)),
         jazzproperties.GlobalDisplayName("USER_PROPERTIES_TITLE")]
        public override jazzproperties.PropertyDictionary UserProperties
        {
            get
            {
                // One dictionary instance is cleared and refilled on every read, so a reference
                // kept from an earlier read changes too. A null user property set leaves it empty,
                // and assigning by key overwrites a repeated key instead of throwing.
                dictionary.Clear();
                var resourceProperties = Cache.ResourceProps.UserProperties;
                if (resourceProperties != null)
                {
                    foreach (var p in resourceProperties)
                    {
                        dictionary[p.Key] = p.Value;
                    }
                }
                return dictionary;
            }
            set
            {
                // The edited value goes to the cache; the shared dictionary is only refreshed on
                // the next read.
                Cache.SetUserProperties(value);
            }
        }

        [jazzproperties.GlobalCategory("Jazz"), jazzproperties.GlobalDisplayName("SHOW_UUIDS_PROPERTY")]
        public override jazzproperties.UUIDs ShowUUIDs
        {
            get
            {
                // A new UUID view over the current resource properties is built on each read.
                return new jazzproperties.UUIDs(Cache.ResourceProps);
            }
        }
#endregion properties

        /// <summary>
        /// Apply the changes
        /// </summary>
        public override void Apply()
        {
            // Apply and Clear only forward through the Cache getter, so they act on the cache for
            // the currently resolved path.
            Cache.ApplyChanges();
        }

        /// <summary>
        /// Clear changes
        /// </summary>
        public override void Clear()
        {
            Cache.ClearChanges();
        }

        /// <summary>
        /// Shared with subclasses; it stays null until supplied to the constructor, built by
        /// Init(string), or built on first use by the Cache getter.
        /// </summary>
        protected Cache cache;
        protected bool isDirty;
        private ResourceExtenderProvider extenderProvider;
        private string extenderCATID;
        private object extendeeObject;
        private IExtenderSite extenderSite;
        private int siteCookie;

        /// <summary>
        /// Both fetch calls write their result flag here, but only UpdateCache inspects it.
        /// </summary>
        private bool isException;
        private string strFullPath;
        private jazzproperties.PropertyDictionary dictionary = new jazzproperties.PropertyDictionary();
    }
}
