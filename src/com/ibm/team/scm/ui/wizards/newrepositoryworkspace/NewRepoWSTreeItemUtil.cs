/*
 * Maps a tree item kind to the URI of its icon image through SCMImageCollection.
 */
using System;

using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    class NewRepoWSTreeItemUtil
    {
        public Uri GetIconUri(NewRepoWSTreeItemType type)
        {
            string image = string.Empty;

            // Project areas, streams and components each get their own image name; any other kind
            // leaves the image name empty before the lookup.
            switch (type) {
                case NewRepoWSTreeItemType.PROJECTAREA:
                    image = "projectarea_obj.gif"; break;
                case NewRepoWSTreeItemType.STREAM:
                    image = "stream_obj.gif"; break;
                case NewRepoWSTreeItemType.COMPONENT:
                    image = "compont_unld_obj.gif"; break;
                default:
                    break;
            }

            Uri uri = SCMImageCollection.GetImageUri(image);

            return uri;
        }
    }
}
