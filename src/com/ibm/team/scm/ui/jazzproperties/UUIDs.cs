/*
 * Expandable property-grid row showing the repository, item and state IDs of one
 * ResourcePropertyData.
 */
using System.ComponentModel;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties {
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UUIDs {
        private ResourcePropertyData dto;

        public UUIDs(ResourcePropertyData dto) {
            this.dto = dto;
        }

        [Browsable(false)]
        public string RepositoryID {
            get {
                // The repository is looked up by URI only for shared resources; unshared ones, or
                // a URI with no known repository, give the placeholder.
                if (dto.IsShared) {
                    var teamRepositoryClient = TeamRepositoryClient.DefaultInstance;

                    ITeamRepository repository = teamRepositoryClient.GetTeamRepository(dto.RepositoryURI);

                    if (repository != null) {
                        return repository.RepositoryId;
                    }
                }
                return SCMUILibraryResources.VALUE_UNKNOWN;
            }
        }

        [GlobalDisplayName("ITEM_ID_PROPERTY")]
        public string ItemID {
            get { return dto.ItemId; }
        }

        [GlobalDisplayName("STATE_ID_PROPERTY")]
        public string StateID {
            get {
                // A null or empty state ID shows NO_STATE, while ItemID is passed through
                // unchanged.
                if (!string.IsNullOrEmpty(dto.StateId)) { return dto.StateId; }
                return SCMUILibraryResources.NO_STATE;
            }
        }

        /// <summary>
        /// Empty so the collapsed row shows no summary text.
        /// </summary>
        public override string ToString() {
            return string.Empty;
        }
    }
}
