using System;

using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.itemssources
{
    /// <summary>
    /// Enum to allow us to distinguish the source of the information for our scm property items
    /// </summary>
    public enum OwnerType
    {
        /// <summary>
        /// Only the first four values exist here; this enum is separate from searchdata.OwnerType.
        /// </summary>
        UNKNOWN,
        CONTRIBUTOR,
        PROJECT_AREA,
        TEAM_AREA
    }
}
