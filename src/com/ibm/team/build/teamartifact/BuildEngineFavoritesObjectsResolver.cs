/*
 * Resolves favorites entries whose type id is "buildengine" into a build engine icon and a wrapper
 * built from the entry's repository URL. Any other type id gets null from both methods. Dragging,
 * double-click actions and tree item updates do nothing for these entries.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.ui.favorites;

namespace com.ibm.team.build.teamartifact
{
	//This is the resolver for a BuildEngine in the favourites.
	public class BuildEngineFavoritesObjectsResolver : IFavoriteObjectResolver
	{
		public Uri GetIconUri(WrapperData wrapperData)
		{
			String type = wrapperData.TypeId;
			if (type == "buildengine")
			{
				return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_ICON);
			}
			return null;
		}

		public Wrapper GetWrapperObject(WrapperData wrapperData)
		{
			var type = wrapperData.TypeId;

			if (type == "buildengine")
			{
                // The wrapper is built from the repository URL alone; no other favorite data is
                // passed to it.
                return new BuildEngineWrapper(wrapperData.RepoURL);
			}
			return null;
		}

		public RTCDragObject GetDragObject(WrapperData wrapperData)
		{
			return null;
		}

		public void ExecuteDblClickAction(WrapperData wrapperData)
		{
			
		}

		public void UpdateTreeItems(List<TreeItem> tList) {
		}
    }
}
