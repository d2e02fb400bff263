/*
 * Describes one component in a repository, together with the context it is viewed in: a workspace
 * or stream, a baseline, or a change history. The constructors form chains that end in one of two
 * base constructors. One base takes a WorkspaceWrapper and copies its workspace id and repository
 * URL. The other takes a repository URL and an optional workspace id directly. The remaining
 * overloads add flags, a context type, a context item id or a component DTO on top of these. All
 * state is readonly and set only during construction, so GetContextId and GetContextTypeId report
 * whatever the chosen constructor stored.
 */
using System;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.common.wrappers
{
    public class ComponentWrapper : Wrapper
    {
        private readonly string repositoryURL;
        private readonly WorkspaceWrapper workspaceWrapper;
        private readonly string componentId;
        private readonly string componentName;
        private readonly Value describingDTO;
        private readonly string workspaceId;
        private readonly string baselineId;
        private readonly string changeHistoryId;
        private readonly ScmComponent2 scmComp;
        private readonly bool isInaccessible;
        private readonly bool isSubComponentChange;
        private readonly bool skipContextSpecificMenuActions;
        /// <summary>
        /// Defaults to Workspace. Only the two constructors that take a contextTypeId replace it,
        /// and they store the value as given, which may be null.
        /// </summary>
        private readonly string contextTypeId = "Workspace";

        /// <summary>
        /// Takes the workspace id and repository URL from workspaceWrapper, so WorkspaceId is that
        /// wrapper's ItemId. This constructor and the overloads chained on it are the only ones
        /// that set WorkspaceWrapper.
        /// </summary>
        public ComponentWrapper(WorkspaceWrapper workspaceWrapper,
            string componentId,
            string componentName, Value describingDTO)
        {
            AssertNotNull("workspaceWrapper", workspaceWrapper);
            AssertNotNullOrEmpty("componentId", componentId);
            AssertNotNullOrEmpty("componentName", componentName);

            this.workspaceId = workspaceWrapper.ItemId;
            this.repositoryURL = workspaceWrapper.RepositoryURL;
            this.workspaceWrapper = workspaceWrapper;
            this.componentId = componentId;
            this.componentName = componentName;
            this.describingDTO = describingDTO;

        }

        public ComponentWrapper(WorkspaceWrapper workspaceWrapper,
            string componentId,
           string componentName, Value describingDTO, string contextTypeId) : this(workspaceWrapper, componentId, componentName, describingDTO)
        {

            this.contextTypeId = contextTypeId;
        }

        public ComponentWrapper(WorkspaceWrapper workspaceWrapper,
            string componentId,
            string componentName, Value describingDTO, bool isInaccessible, bool isSubComponentChange, bool skipContextSpecificMenuActions) : this(workspaceWrapper, componentId, componentName, describingDTO)
        {
            this.isInaccessible = isInaccessible;
            this.isSubComponentChange = isSubComponentChange;
            this.skipContextSpecificMenuActions = skipContextSpecificMenuActions;
        }

        /// <summary>
        /// Chains to the repository-URL base constructor with a null workspace id, so WorkspaceId,
        /// WorkspaceWrapper and GetContextId are all null for wrappers built only through this
        /// overload.
        /// </summary>
        public ComponentWrapper(string repositoryURL,
            string componentId, string componentName, Value describingDTO)
            : this(repositoryURL, componentId, componentName, null, describingDTO)
        {

        }

        public ComponentWrapper(string repositoryURL,
            string componentId, string componentName, Value describingDTO,
            Boolean isInaccessible)

        : this(repositoryURL, componentId, componentName, describingDTO)
        {
            this.isInaccessible = isInaccessible;
        }

        /// <summary>
        /// Sets the workspace id after the chained constructors have left it null.
        /// </summary>
        public ComponentWrapper(string repositoryURL, string componentId,
            string componentName, Value describingDTO,
            Boolean isInaccessible, string workspaceId)

            : this(repositoryURL, componentId, componentName, describingDTO, isInaccessible)
        {
            this.workspaceId = workspaceId;
        }

        /// <summary>
        /// Maps contextTypeId through ScmCommonConstants.MapContextTypeId to decide where
        /// contextItemId goes. A mapped value of Baseline stores it as BaselineId, ChangeHistory
        /// stores it as ChangeHistoryId, and any other value discards it. GetContextTypeId later
        /// returns the unmapped contextTypeId.
        /// </summary>
        public ComponentWrapper(String repositoryURL, string componentId,
            String componentName, Value describingDTO, String contextItemId, string contextTypeId)

            : this(repositoryURL, componentId, componentName, null, describingDTO)
        {
            this.contextTypeId = contextTypeId;
            if (ScmCommonConstants.MapContextTypeId(contextTypeId) == "Baseline")
            {
                baselineId = contextItemId;

            }
            else if (ScmCommonConstants.MapContextTypeId(contextTypeId) == "ChangeHistory")
            {
                changeHistoryId = contextItemId;
            }
        }

        /// <summary>
        /// Base constructor for the repository-URL overloads. The repository URL must be non-null,
        /// though an empty string passes; component id and name must be non-empty; workspaceId may
        /// be null.
        /// </summary>
        public ComponentWrapper(String repositoryURL, string componentId,
            String componentName, string workspaceId, Value describingDTO)
        {
            AssertNotNull("repositoryURL", repositoryURL);
            AssertNotNullOrEmpty("componentId", componentId);
            AssertNotNullOrEmpty("componentName", componentName);

            this.workspaceId = workspaceId;
            this.repositoryURL = repositoryURL;
            this.componentId = componentId;
            this.componentName = componentName;
            this.describingDTO = describingDTO;
        }

        public ComponentWrapper(String repositoryURL, string componentId,
            String componentName, Value describingDTO, ScmComponent2 scmComp)

            : this(repositoryURL, componentId, componentName, describingDTO)
        {
            this.scmComp = scmComp;
        }

        /// <summary>
        /// Copies only the repository URL, component id, name, DTO and ScmComponent. In the copy,
        /// the workspace id, WorkspaceWrapper, baseline and change history ids are null, the three
        /// flags are false, and the context type is back to Workspace.
        /// </summary>
        public ComponentWrapper(ComponentWrapper wrapper)
            : this(wrapper.repositoryURL, wrapper.componentId,
            wrapper.componentName, wrapper.describingDTO, wrapper.scmComp)
        {

        }

        public ScmComponent2 ScmComponent
        {
            get
            {
                return scmComp;
            }
        }

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }

        /// <summary>
        /// the item id of the workspace
        /// May be null if this component belongs to a stream
        /// </summary>
        public string WorkspaceId
        {
            get
            {
                return workspaceId;
            }
        }

        public bool IsInaccessible
        {
            get
            {
                return isInaccessible;
            }
        }

        public bool IsSubComponentChange
        {
            get
            {
                return isSubComponentChange;
            }
        }

        public bool SkipContextSpecificMenuActions
        {
            get
            {
                return skipContextSpecificMenuActions;
            }
        }

        /// <summary>
        /// Baseline id of the workspace
        /// </summary>
        /// <returns>may be null</returns>
        public string BaselineId
        {
            get
            {
                return baselineId;
            }
        }

        /// <summary>
        /// ChangeHistory id of the repository
        /// </summary>
        /// <returns>may be null</returns>
        public string ChangeHistoryId
        {
            get
            {
                return changeHistoryId;
            }
        }

        public WorkspaceWrapper WorkspaceWrapper
        {
            get
            {
                return workspaceWrapper;
            }
        }

        /// <summary>
        /// Return the id of the contextType, such as Workspace, Stream or Baseline.  In the case
        /// of a Component the value will be Workspace, in the case of the Baseline it
        /// will be Baseline
        /// 
        /// This default implementation returns Workspace.
        /// 
        /// </summary>
        /// <returns> the type </returns>
        public  string GetContextTypeId()
        {
            return contextTypeId;
        }

        /// <summary>
        /// Return the id of the context
        /// 
        /// @return the typeId, may be null
        /// </summary>
        public String GetContextId()
        {
            // Checks the workspace id, then the baseline id, then the change history id, and
            // returns the first that is non-null. For example, the context-item constructor with a
            // Baseline type leaves workspaceId null, so this returns the baseline id; a wrapper
            // holding both a workspace and a baseline id would return the workspace id.
            if (this.workspaceId != null) return workspaceId;
            if (this.baselineId != null) return baselineId;
            if (this.changeHistoryId != null) return this.changeHistoryId;
            else return null;
        }

        public string ComponentId
        {
            get
            {
                return componentId;
            }
        }

        public string ComponentName
        {
            get
            {
                return componentName;
            }
        }

        public Value DescribingDTO
        {
            get
            {
                return describingDTO;
            }
        }

    }
}
