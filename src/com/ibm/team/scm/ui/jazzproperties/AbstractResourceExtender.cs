/*
 * Supplies a COM-visible abstract base for the IResourceExtender contract. Subclasses must supply
 * every read-only description of a resource (provider, location and web URLs, local and remote
 * paths, state, repository, sandbox, share root, workspace, component, read access), the user
 * property dictionary, the UUID display setting and a MarkDirty hook. Apply and Clear default to
 * doing nothing. ClassInterfaceType.None means COM clients reach members only through the
 * implemented interface, not through a generated class interface.
 */
using com.ibm.team.filesystem.client;
using System;
using System.Runtime.InteropServices;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui;
using System.Windows.Threading;
using com.ibm.team.scm;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.rest.client.resource;

namespace com.ibm.team.scm.ui.jazzproperties
{
    [Guid("ED3678C1-1704-4E59-B91A-24CD4E3C4BA3")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class AbstractResourceExtender : IResourceExtender
    {
        /// <summary>
        /// Empty default, so subclasses with nothing to apply need not override it.
        /// </summary>
        public virtual void Apply()
        {
        }

        /// <summary>
        /// Empty default like Apply, so overriding it is optional.
        /// </summary>
        public virtual void Clear()
        {
        }

        public abstract string Provider { get; }

        public abstract string LocationUri { get; }

        public abstract string WebUrl { get; }

        public abstract string LocalFullPath { get; }

        public abstract string RemotePath { get; }

        public abstract string State { get; }

        public abstract string RepositoryUri { get; }

        public abstract string Sandbox { get; }

        public abstract string ShareRoot { get; }

        public abstract string RepositoryWorkspaceName { get; }

        public abstract string ComponentName { get; }

        public abstract string ReadAccess { get; }

        /// <summary>
        /// The only settable member, so a caller can replace the whole user property set at once.
        /// </summary>
        public abstract PropertyDictionary UserProperties { get; set; }

        public abstract UUIDs ShowUUIDs { get; }

        public abstract void MarkDirty();
    }
}
