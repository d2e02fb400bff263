/*
 * Resolves favorites entries whose type id is "builddefintion" into build definition wrappers, an
 * icon and a double-click action. GetWrapperObject is the only place that builds a
 * BuildDefinitionWrapper from WrapperData. ExecuteDblClickAction and UpdateTreeItems both go
 * through it, so entries of any other type id get null and are skipped. UpdateTreeItems refreshes
 * a matching tree item only when its repository is known and connected.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.repository.client.internalimpl;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace com.ibm.team.build.teamartifact
{
    public class BuildDefintionFavoritesObjectsResolver : IFavoriteObjectResolver
    {
        public Uri GetIconUri(WrapperData wrapperData)
        {
            string typeId = wrapperData.TypeId;
            // The match is an exact, case-sensitive string comparison; any other type id,
            // including null, falls through to the null return.
            if (typeId == "builddefintion")
            {
                return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_DEFINITION_ICON);
            }
            return null;
        }

        public Wrapper GetWrapperObject(WrapperData wrapperData)
        {
            string typeId = wrapperData.TypeId;
            if (typeId == "builddefintion")
            {
                // The wrapper is built only from fields carried in WrapperData, so nothing is
                // fetched from the repository here.
                return new BuildDefinitionWrapper(wrapperData.RepoURL, wrapperData.Name, wrapperData.ItemId, wrapperData.OwiningPA);
            }
            return null;
        }

        public RTCDragObject GetDragObject(WrapperData wrapperData)
        {
            // Favorites of this type offer no drag support.
            return null;
        }

        public void ExecuteDblClickAction(WrapperData wrapperData)
        {
            BuildDefinitionWrapper wrapper = this.GetWrapperObject(wrapperData) as BuildDefinitionWrapper;
            if (wrapper != null)
            {
                BuildUtil.ShowBuildResults(wrapper);
            }
        }

        public void UpdateTreeItems(List<foundation.ui.TreeItem> tList)
        {
            if (tList != null)
            {
                foreach (foundation.ui.TreeItem tItem in tList)
                {
                    Wrapper wrapper = GetWrapperObject(tItem.Handle as WrapperData) as BuildDefinitionWrapper;
                    if (wrapper != null)
                    {
                        // The repository is looked up by the wrapper's URL. Refresh is skipped
                        // when no repository is registered for that URL or it is not connected.
                        var repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                        if (repo != null && repo.State == repository.common.TeamRepositoryState.CONNECTED)
                        {
                            // The tree item is passed along so the refresh can update that node;
                            // no dispatcher is supplied.
                            BuildUICommandHandlers.RefreshBuildDefinition(wrapper as BuildDefinitionWrapper, (System.Windows.Threading.Dispatcher)null, tItem);
                        }

                    }
                }
            }
        }
    }
}
