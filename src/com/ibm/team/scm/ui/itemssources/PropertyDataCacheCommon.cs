using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.repository;
using com.ibm.team.repository.service;
using com.ibm.team.scm;
using com.ibm.team.scm.client;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.scm.ui.resources;

using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.foundation.common.util;

namespace com.ibm.team.scm.ui.itemssources
{
    /// <summary>
    /// Class <c>PropertyDataCacheCommon</c> is like a facade for the
    /// <c>ResourcePropertyData</c> objects.
    /// It can take a copy of the annotation or it can grab it from in place
    /// </summary>
    internal class PropertyDataCacheCommon : IPropertyDataCache
    {
        /// <summary>
        /// A name of the path for which the properties were retrieved
        /// </summary>
        protected string path = string.Empty;
        /// <summary>
        /// If set, stores the information whether some of the loaded properties have been changed
        /// and the new values need to be store in the block annotation. This means that when computeFully is set -
        /// set it is set to true nevertheless, even if nothing had been changed
        /// </summary>
        protected bool isDirty;
        /// <summary>
        /// To be set if last time there was an exception trying to retrieve the properties
        /// </summary>
        protected bool isException;
        /// <summary>
        /// To retrieve full information about the properties, like components - this is going to be modified later
        /// </summary>
        protected bool computeFully;
        /// <summary>
        /// Default data set - can remain null if the resource does not exist
        /// </summary>
        protected ResourcePropertyData resourcePropertyData;
        /// <summary>
        /// A dictionary of properties that have been changed - the key is an enumerated changeble property
        /// And the value is a flag if this property has really been changed
        /// </summary>
        protected Dictionary<ChangeableProperty, bool> changedProperties = new Dictionary<ChangeableProperty, bool>();
        /// <summary>
        /// Getter for a full path of the resource
        /// </summary>
        public string FullPath
        {
            get
            {
                return path;
            }
        }
        /// <summary>
        /// Getter for the resource properties
        /// </summary>
        /// <exception cref="Exception">If the resource properties are not determined</exception>
        public virtual ResourcePropertyData ResourceProps
        {
            get
            {
                if(resourcePropertyData == null)
                {
                    throw new Exception(SCMUILibraryResources.VALUE_UNKNOWN);
                }
                return resourcePropertyData;
            }
        }
        /// <summary>
        /// Getter for a file property
        /// </summary>
        /// <exception cref="Exception">If the file properties are not determined</exception>
        public virtual FilePropertyData FileProps
        {
            get
            {
                if(ResourceProps.FileProperties == null)
                {
                    throw new Exception(SCMUILibraryResources.VALUE_UNKNOWN);
                }
                return ResourceProps.FileProperties;
            }
        }
        /// <summary>
        /// Getter for a symlink property
        /// </summary>
        /// <exception cref="Exception">If the symlink properties are not determined</exception>
        public virtual SymlinkPropertyData SymlinkProps
        {
            get
            {
                if(ResourceProps.SymlinkProperties == null)
                {
                    throw new Exception(SCMUILibraryResources.VALUE_UNKNOWN);
                }
                return ResourceProps.SymlinkProperties;
            }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fullPath">Path for which properties are to be extracted</param>
        /// <param name="computeFully">Complete extraction</param>
        public PropertyDataCacheCommon(string fullPath, bool computeFully)
        {
            this.path = fullPath;
            // The out parameter records whether the lookup failed; a failed lookup can leave
            // resourcePropertyData null, and ResourceProps then throws.
            resourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(path, computeFully, out isException);
            // Only kept for later refreshes; the first retrieval above reads the parameter, not
            // this field.
            this.computeFully = computeFully;
        }
        /// <summary>
        /// Constructor given already extracted properties
        /// </summary>
        /// <param name="fullPath">Path for which properties are to be extracted</param>
        /// <param name="resourcePropertyData">Resource properties</param>
        /// <param name="computeFully">Flag whether to compute the properties fully</param>
        public PropertyDataCacheCommon(string fullPath, ResourcePropertyData resourcePropertyData, bool computeFully)
        {
            // No retrieval happens here, so the data can be null and stay null until a subclass
            // refreshes it.
            this.resourcePropertyData = resourcePropertyData;
            this.path = fullPath;
            this.computeFully = computeFully;
        }

        /// <summary>
        /// Setter for an "executable" property
        /// </summary>
        /// <param name="isExecutable"></param>
        public virtual void SetExecutable(bool isExecutable)
        {
            // Changes only the local copy and records it; nothing is sent until ApplyChanges runs.
            // Throws if the data or its file properties are null.
            resourcePropertyData.FileProperties.Executable = isExecutable;
            MarkDirty(ChangeableProperty.EXECUTABLE);
        }
        /// <summary>
        /// Setter for a "mime type" property
        /// </summary>
        /// <param name="mimeType">String representation of the property</param>
        public virtual void SetMimeType(string mimeType)
        {
            resourcePropertyData.FileProperties.MimeType = mimeType;
            MarkDirty(ChangeableProperty.MIMETYPE);
        }
        /// <summary>
        /// Setter for a "delimiter type" property
        /// </summary>
        /// <param name="delimType">Enum representation of the property</param>
        public virtual void SetDelimiter(LineDelimiterType delimType)
        {
            // Stored as the lower-cased enum name, the same string form the in-place subclass
            // sends to the server.
            resourcePropertyData.FileProperties.DelimType = delimType.ToString().ToLower();
            MarkDirty(ChangeableProperty.DELIMTYPE);
        }
        /// <summary>
        /// Setter for an "encoding" property
        /// </summary>
        /// <param name="encoding">String representation of the property</param>
        public virtual void SetEncoding(string encoding)
        {
            resourcePropertyData.FileProperties.Encoding = encoding;
            MarkDirty(ChangeableProperty.ENCODING);
        }
        /// <summary>
        /// Setter for a "user properties" property
        /// </summary>
        /// <param name="userProps">Property dictionary representation of the property</param>
        public virtual void SetUserProperties(PropertyDictionary userProps)
        {
            // A null dictionary is ignored and the change is not recorded, so existing user
            // properties stay as they are.
            if(userProps == null)
            {
                return;
            }
            // The array is sized from the key count, so each key fills exactly one slot in
            // enumeration order.
            Property[] newUserProperties = new Property[userProps.Keys.Count];
            int index=0;
            foreach(string key in userProps.Keys)
            {
                Property p= new Property();
                p.Key = key;
                string value;
                userProps.TryGetValue(key, out value);
                // Null and empty values both become the empty string, so no property is stored
                // with a null value.
                p.Value = !string.IsNullOrEmpty(value) ? value : string.Empty;
                newUserProperties[index] = p;
                index++;
            }
            resourcePropertyData.UserProperties = newUserProperties;
            MarkDirty(ChangeableProperty.USERPROPERTIES);
        }
        /// <summary>
        /// Setter for a "type" property
        /// </summary>
        /// <param name="type">Type to set</param>
        public virtual void SetType(string type)
        {
            // Like the other setters this records the change, so ApplyChanges sends the symlink type.
            resourcePropertyData.SymlinkProperties.Type = type;
            MarkDirty(ChangeableProperty.SYMLINKTYPE);
        }
        /// <summary>
        /// Public so callers can force the next ResourceProps read in the in-place subclass to
        /// fetch fresh data without changing a property.
        /// </summary>
        public void MarkDirty()
        {
            isDirty = true;
        }
        protected void MarkDirty(ChangeableProperty prop)
        {
            MarkDirty();
            // The flag is set true rather than added once, so setting the same property twice
            // still leads to only one call in ApplyChanges.
            changedProperties[prop] = true;
        }
        // This is the case when we are in ONAPPLY mode
        public virtual void ApplyChanges()
        {
            // Entries set back to false by ClearChanges stay in the dictionary and are skipped
            // here. Each call sends the current local value, not the value held when the property
            // was first marked.
            foreach(ChangeableProperty key in changedProperties.Keys)
            {
                if(changedProperties[key])
                {
                    switch(key)
                    {
                        case ChangeableProperty.EXECUTABLE:
                            PropertiesGetSetter.ChangeExecutablePropertyWithProgress(resourcePropertyData, resourcePropertyData.FileProperties.Executable);
                            break;
                        case ChangeableProperty.DELIMTYPE:
                            PropertiesGetSetter.ChangeLineDelimiterWithProgress(resourcePropertyData, resourcePropertyData.FileProperties.DelimType);
                            break;
                        case ChangeableProperty.MIMETYPE:
                            PropertiesGetSetter.ChangeMimeTypeWithProgress(resourcePropertyData, resourcePropertyData.FileProperties.MimeType);
                            break;
                        case ChangeableProperty.ENCODING:
                            PropertiesGetSetter.ChangeEncodingWithProgress(resourcePropertyData, resourcePropertyData.FileProperties.Encoding);
                            break;
                        case ChangeableProperty.USERPROPERTIES:
                            PropertiesGetSetter.ReplaceUserPropertiesWithProgress(resourcePropertyData, resourcePropertyData.UserProperties);
                            break;
                        case ChangeableProperty.SYMLINKTYPE:
                            PropertiesGetSetter.ChangeSymlinkTypeWithProgress(resourcePropertyData, resourcePropertyData.SymlinkProperties.Type);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Drops pending changes by reloading from the store. isDirty is left unchanged, and the
        /// reload is never fully computed whatever computeFully was.
        /// </summary>
        public void ClearChanges()
        {
            bool isException;
            foreach(ChangeableProperty key in changedProperties.Keys.ToList())
            {
                // The keys are copied first, so assigning to the dictionary while looping is
                // allowed on .NET Framework.
                changedProperties[key] = false;
            }
            // The exception flag goes to a local, so the field keeps its earlier value; a failed
            // reload can leave resourcePropertyData null.
            resourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(path, false, out isException);
        }
        /// <summary>
        /// Enum representing the properties which could be changed
        /// </summary>
        internal enum ChangeableProperty {
            EXECUTABLE,
            MIMETYPE,
            DELIMTYPE,
            USERPROPERTIES,
            SYMLINKTYPE,
            ENCODING
        }
    }
    /// <summary>
    /// Sends every change to the store at once, then refreshes its cached data the next time
    /// ResourceProps is read.
    /// </summary>
    internal class PropertyDataCacheInPlace: PropertyDataCacheCommon
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="fullPath">Path for which properties were retrieved</param>
        /// <param name="data">Retreived properties</param>
        /// <param name="computeFully">Retrieve full information</param>
        public PropertyDataCacheInPlace(string fullPath, ResourcePropertyData data, bool computeFully) : base(fullPath, data, computeFully){}

        /// <summary>
        /// Has to always return updated data
        /// </summary>
        public override ResourcePropertyData ResourceProps
        {
            get
            {
                string path= this.path;
                if(resourcePropertyData == null)
                {
                    // Doesn't need to retrieve full info in that case
                    if(!isException || isException && isDirty)
                    {
                        resourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(path, false, out isException);
                    }
                }
                if(resourcePropertyData == null)
                {
                    throw new Exception(SCMUILibraryResources.VALUE_UNKNOWN);
                }
                // Actually retrieve updated properties
                if(isDirty || !ResilientPath.Equals(path, resourcePropertyData.FullPath))
                {
                    ResourcePropertyData newResourcePropertyData;
                    // If a sandbox is known, the lookup is limited to it instead of searching by
                    // path alone.
                    if(!String.IsNullOrEmpty(resourcePropertyData.SandboxPath))
                    {
                        newResourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(
                            resourcePropertyData.SandboxPath, path, computeFully, out isException);
                    } else {
                        newResourcePropertyData = PropertiesGetSetter.GetPropertiesWithProgress(path, computeFully, out isException);
                    }
                    // A failed refresh keeps the older data rather than going null, so callers
                    // still get a value.
                    if(newResourcePropertyData != null)
                    {
                        resourcePropertyData = newResourcePropertyData;
                    }
                }
                // Both flags are cleared even if the refresh failed, so the next read does not
                // refetch until another change.
                isDirty = false;
                isException = false;
                return resourcePropertyData;
            }
        }
        /// <summary>
        /// Getter for a file property
        /// </summary>
        /// <exception cref="Exception">If the file properties are not determined</exception>
        public override FilePropertyData FileProps
        {
            get
            {
                return base.FileProps;
            }
        }
        /// <summary>
        /// Getter for a symlink property
        /// </summary>
        /// <exception cref="Exception">If the symlink properties are not determined</exception>
        public override SymlinkPropertyData SymlinkProps
        {
            get
            {
                return base.SymlinkProps;
            }
        }
        public override void SetExecutable(bool isExecutable)
        {
            // The server call happens first, then the base setter updates the local copy and marks
            // the property dirty. The dirty flag makes the next ResourceProps read refetch.
            PropertiesGetSetter.ChangeExecutablePropertyWithProgress(resourcePropertyData, isExecutable);
            base.SetExecutable(isExecutable);
        }
        public override void SetMimeType(string mimeType)
        {
            PropertiesGetSetter.ChangeMimeTypeWithProgress(resourcePropertyData, mimeType);
            base.SetMimeType(mimeType);
        }
        public override void SetDelimiter(LineDelimiterType delimType)
        {
            string delimeter = delimType.ToString().ToLower();
            PropertiesGetSetter.ChangeLineDelimiterWithProgress(resourcePropertyData, delimeter);
            base.SetDelimiter(delimType);
        }
        public override void SetEncoding(string encoding)
        {
            PropertiesGetSetter.ChangeEncodingWithProgress(resourcePropertyData, encoding);
            base.SetEncoding(encoding);
        }
        public override void SetUserProperties(PropertyDictionary userProps)
        {
            // The dictionary is passed as is; a null one still reaches this call even though the
            // base setter then ignores it.
            PropertiesGetSetter.ReplaceUserPropertiesWithProgress(resourcePropertyData, userProps);
            base.SetUserProperties(userProps);
        }
        public override void SetType(string type)
        {
            PropertiesGetSetter.ChangeSymlinkTypeWithProgress(resourcePropertyData, type);
            base.SetType(type);
        }
        /// <summary>
        /// Empty because every setter has already sent its change.
        /// </summary>
        public override void ApplyChanges()
        {
        }
    }
    /// <summary>
    /// Class <c>PropertyDataCacheFactory</c> returns an appropriate <c>IPropertyDataCache</c> object
    /// depending on the current mode
    /// </summary>
    public class PropertyDataCacheFactory
    {
        private PropertyDataCacheFactory() {}
        public static IPropertyDataCache GetPropertyDataCache(string fullPath, ResourcePropertyData propData, bool computeFully, PROPERTIES_EDIT_MODE mode)
        {
            // ON_APPLY keeps changes until ApplyChanges; every other mode writes each change at
            // once.
            if(PROPERTIES_EDIT_MODE.ON_APPLY == mode)
            {
                return new PropertyDataCacheCommon(fullPath, propData, computeFully);
            }
            return new PropertyDataCacheInPlace(fullPath, propData, computeFully);
        }
    }
}
