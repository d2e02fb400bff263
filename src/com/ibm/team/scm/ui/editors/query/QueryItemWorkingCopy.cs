/*
 * Holds the editable state of a saved SCM query: name, description, owner, visibility and search
 * criteria. Each setter raises PropertyChanged only when the value really changes, so bound views
 * refresh. One constructor starts a new query with an empty name and a default visibility chosen
 * by owner type. The other seeds the state from a fetched ScmQueryItem DTO. IsDirty compares the
 * current values with that DTO, and GetSaveParms packs them into a ParmsSaveQuery. UpdateAfterSave
 * then stores the server's returned item, so the next save carries its ids and the next dirty
 * check compares against it.
 */
using System;
using System.ComponentModel;

using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.editors.query
{
    /// <summary>
    /// View model for a query item being edited.
    /// </summary>
    public class QueryItemWorkingCopy : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is
        /// subscribed.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }
        

        public event PropertyChangedEventHandler PropertyChanged;
        private string resultType;

        public QueryItemWorkingCopy(ITeamRepository repo, OwnerEditorInput ownerInput, string resultType)
        {
            this.repository = repo;
            owner = ownerInput;
            name = "";
            this.resultType = resultType;
            // Queries owned by a project area start private; any other owner type starts scoped to
            // the project that owns the process area.
            if (ownerInput.Type == OwnerType.PROJECT_AREA)
            {
                visibility = new SourceArtifactVisibility(VisibilityData.PRIVATE_SCOPE, null);
            }
            else
            {
                visibility = new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, null);
            }
        }

        public QueryItemWorkingCopy(ITeamRepository repo, ScmQueryItem dto, OwnerEditorInput fetchedOwnerFromDto, SourceArtifactVisibility originalVisibility)
        {
            this.repository = repo;
            this.QueryItemDto = dto;
            this.ItemId = dto.ItemId;
            this.StateId = dto.StateId;
            this.name = dto.Name;
            this.owner = fetchedOwnerFromDto;
            this.visibility = originalVisibility;
            this.description = dto.Description;
            this.resultType = dto.ResultType;
        }

        public ITeamRepository Repository
        {
            get
            {
                return repository;
            }
            set
            {
                // cannot change the repository in the editor once the editor is created for an existing query item...
                if (QueryItemDto != null)
                {
                    // Once the query has been loaded from a DTO, assignments are silently ignored.
                    return;
                }
                // Comparison is by RepositoryId, so a different object for the same repository
                // changes nothing.
                if (repository.RepositoryId.Equals(value.RepositoryId))
                {
                    return;
                }
                repository = value;
                Notify("Repository");
                // Switching repository resets the owner to an empty OwnerEditorInput and the
                // visibility to private, each raising its own notification after "Repository".
                Owner = new OwnerEditorInput("");
                Visibility = new SourceArtifactVisibility(VisibilityData.PRIVATE_SCOPE, null);
            }
        }

        private ITeamRepository repository;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Assigning an equal string raises no notification.
                if (name.Equals(value))
                {
                    return;
                }
                name = value;
                Notify("Name");
            }
        }
        private string name;

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                // When the current description is null, any assignment is accepted and notified,
                // even another null.
                if (description != null && description.Equals(value))
                {
                    return;
                }
                description = value;
                Notify("Description");
            }
        }
        private string description;

        public string ItemId { get; private set; }

        public string StateId { get; private set; }

        public OwnerEditorInput Owner
        {
            get
            {
                return owner;
            }
            set
            {
                // Relies on OwnerEditorInput.Equals, so an equal owner raises nothing.
                if (owner.Equals(value))
                {
                    return;
                }
                owner = value;
                Notify("Owner");
            }
        }
        private OwnerEditorInput owner;

        public SourceArtifactVisibility Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                if (sameVisibility(visibility, value))
                {
                    return;
                }
                visibility = value;
                Notify("Visibility");
            }
        }
        private SourceArtifactVisibility visibility;

        public AbstractSearchCriteria SearchCriteria
        {
            get
            {
                return searchCriteria;
            }
            set
            {
                // As with Description, a null current value always accepts the assignment and
                // notifies.
                if (searchCriteria != null && searchCriteria.Equals(value))
                {
                    return;
                }
                searchCriteria = value;
                Notify("SearchCriteria");
            }
        }
        private AbstractSearchCriteria searchCriteria;

        public ScmQueryItem QueryItemDto { get; private set; }


        /// <summary>
        /// When existing is null the result is true whatever other is, and when only other is null
        /// it is false; otherwise EquivalentTo decides.
        /// </summary>
        private bool sameVisibility(SourceArtifactVisibility existing, SourceArtifactVisibility other)
        {
            if (existing == null || other == null)
            {
                return existing == null;
            }
            return existing.EquivalentTo(other);
        }

        public bool IsDirty()
        {
            // A query that was never loaded or saved has no DTO to compare with, so it is always
            // dirty.
            if (QueryItemDto == null)
            {
                return true;
            }
            // Only name, visibility and owner are compared here; description and criteria are not
            // part of this check.
            if (!Name.Equals(QueryItemDto.Name))
            {
                return true;
            }
            if (!sameVisibility(Visibility, getOriginalVisibility()))
            {
                return true;
            }
            // Owners are compared by item id only.
            if (!QueryItemDto.Owner.ItemId.Equals(Owner.ItemId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the stored visibility from the DTO's read scope, with a null defers-to id when
        /// ReadDefersTo is absent.
        /// </summary>
        private SourceArtifactVisibility getOriginalVisibility()
        {
            string defersToItemId = null;
            if (QueryItemDto.ReadDefersTo != null)
            {
                defersToItemId = QueryItemDto.ReadDefersTo.ItemId;
            }
            return new SourceArtifactVisibility(QueryItemDto.ReadScope, defersToItemId);
        }

        public ParmsSaveQuery GetSaveParms()
        {
            ParmsSaveQuery parms = new ParmsSaveQuery();
            parms.name = Name;
            // Item and state ids are sent only for a query that already exists; a new query leaves
            // them unset.
            if (ItemId != null)
            {
                parms.itemId = ItemId;
                parms.stateId = StateId;
            }
            parms.description = Description;
            // The owner writes its own fields into parms.
            Owner.UpdateParms(parms);
            UpdateVisibility(parms);
            parms.resultType = resultType;
            // SearchCriteria must be set before saving, because it is serialized here into the
            // criteria string.
            parms.criteria = SearchCriteria.GetCriteriaString();
            return parms;
        }

        private void UpdateVisibility(ParmsSaveQuery parms)
        {
            parms.readScopeType = Visibility.Visibility;
            parms.readScopeContextId = Visibility.DefersToItemId;
        }

        public void UpdateAfterSave(ScmQueryItem queryItem)
        {
            QueryItemDto = queryItem;
            // ItemId is kept once assigned, while StateId is always replaced by the server's
            // latest value.
            if (ItemId == null)
            {
                ItemId = queryItem.ItemId;
            }
            StateId = queryItem.StateId;
        }
    }
}
