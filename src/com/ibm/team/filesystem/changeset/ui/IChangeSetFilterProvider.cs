/*
 * Declares a two-member contract: apply a filter given as text, and remove the applied filter.
 */
namespace com.ibm.team.filesystem.changeset.ui
{
    using System;

    public interface IChangeSetFilterProvider
    {
        void ApplyFilter(String filterText);

        void UnApplyFilter();
    }
}
