/*
 * Carries the parameters for browsing files in a repository: the repository, a context id with its
 * context type, a component id, the item type and a progress monitor. The constructor also builds
 * a LockedRepositoryItemsCache for the same repository and context. WorkspaceId and BaselineId are
 * derived from the context type. For the "BaselineSet" and "Baseline" types, callers must set the
 * Snapshot or Baseline wrapper before reading WorkspaceId. IsEqual decides whether two parameter
 * sets address the same browse target.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System;
namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
    public class ParmsRepositoryFileBrowser
    {
        #region Class Variables and Initialization
        public ITeamRepository repository;
        public RepositoryItemType sourceItemType;
        public string contextId;
        public string componentId;
        public bool includeVersionIdentifiers;
        public object describingDTO;
        public IProgressMonitor monitor;
        public WrapperViewContext? ContextHint;
        public string contextTypeId;
        public bool showLocks;
        public bool moveInRepositoryContext;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// This shorthand treats the context as a workspace, with includeVersionIdentifiers false
        /// and contextTypeId "Workspace".
        /// </summary>
        public ParmsRepositoryFileBrowser(ITeamRepository repository,  String workspaceId, String componentId, 
            RepositoryItemType sourceItemType, IProgressMonitor monitor) :  
            this(repository, workspaceId, componentId, sourceItemType, false, monitor, "Workspace")
        {
        }

        public ParmsRepositoryFileBrowser(ITeamRepository repository,  String contextId, String componentId, 
            RepositoryItemType sourceItemType, bool includeVersionIdentifiers, IProgressMonitor monitor, String contextTypeId) 
        {
            this.repository = repository;
            this.contextTypeId = contextTypeId;
            this.contextId = contextId;
            this.componentId = componentId;
            this.sourceItemType = sourceItemType;
            this.includeVersionIdentifiers = includeVersionIdentifiers;
            // The cache is built once, from the constructor's repository and contextId. Its setter
            // is private, so later changes to the public fields do not rebuild it.
            this.LockedItemsCache = new LockedRepositoryItemsCache(repository, contextId);
            this.monitor = monitor;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The context type is mapped first and then switched on. "BaselineSet" reads Snapshot and
        /// "Baseline" reads the Baseline wrapper, so either one throws if its wrapper is still
        /// null. "Workspace" returns contextId directly, and any other type yields null.
        /// </summary>
        public String WorkspaceId
        {
            get
            {
                switch (ScmCommonConstants.MapContextTypeId(contextTypeId))
                {
                    case "BaselineSet":
                        return Snapshot.WorkspaceWrapper.ItemId;
                    case "Baseline":
                        return this.Baseline.WorkspaceId;
                    case "Workspace":
                        return contextId;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Only a "Baseline" context makes contextId a baseline id; every other context type gives
        /// null.
        /// </summary>
        public String BaselineId
        {
            get
            {
                switch (ScmCommonConstants.MapContextTypeId(contextTypeId))
                {
                    case "Baseline":
                        return contextId;
                    default:
                        return null;
                }
            }
        }

        public LockedRepositoryItemsCache LockedItemsCache { get; private set; }

        public WorkspaceWrapper Workspace { get; set; }
        public SnapshotWrapper Snapshot { get; set; }
        public BaselineWrapper Baseline { get; set; }
        public ComponentWrapper Component { get; set; }

        /// <summary>
        /// A null repository gives a null URI, which AreEqual treats as equal to another null.
        /// </summary>
        public string RepositoryUri
        {
            get
            {
                return (repository == null) ? null : repository.ConnectionInfo.RepositoryURI;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the repository URI, contextId, componentId and sourceItemType are compared. For
        /// example, two parameter sets for the same workspace and component that differ only in
        /// showLocks or the monitor compare equal.
        /// </summary>
        public bool IsEqual(ParmsRepositoryFileBrowser parms)
        {
            if (parms == null)
            {
                return false;
            }

            return (AreEqual(this.RepositoryUri, parms.RepositoryUri) &&
                AreEqual(this.contextId, parms.contextId) &&
                AreEqual(this.componentId, parms.componentId) &&
                this.sourceItemType == parms.sourceItemType);
        }

        /// <summary>
        /// Two nulls are equal and a single null is unequal. Otherwise string.Equals does an
        /// ordinal, case-sensitive comparison.
        /// </summary>
        private static bool AreEqual(string str1, string str2)
        {
            if (str1 == null && str2 == null)
                return true;

            return (str1 != null && str1.Equals(str2));
        }
        #endregion
    }
}
