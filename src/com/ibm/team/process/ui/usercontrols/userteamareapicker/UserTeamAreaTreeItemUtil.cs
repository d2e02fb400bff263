/*
 * Maps a user and team area picker node kind to an icon file name and resolves it through
 * ProcessImageCollection. Unlike the process area variant, it also distinguishes archived team
 * areas. For project areas, the archived flag comes from the working copy's DTO; for team areas,
 * it comes directly from the working copy. A handle of an unexpected type leaves the flag false
 * and gives the normal icon. Users always get the same icon.
 */
using System;
using com.ibm.team.process.common;

namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
    internal class UserTeamAreaTreeItemUtil
    {

        public Uri GetIconUri(UserTeamAreaTreeItemType type, object handle)
        {
            String imageName = String.Empty;

            switch (type)
            {
                case UserTeamAreaTreeItemType.PROJECTAREA:
                    bool isArchived = false;
                    if (handle is ProjectAreaWorkingCopy)
                    {
                        ProjectAreaWorkingCopy projectAreaWorkingCopy = handle as ProjectAreaWorkingCopy;
                        // A null DTO counts as not archived.
                        if (projectAreaWorkingCopy.DTO != null && projectAreaWorkingCopy.DTO.Archived)
                        {
                            isArchived = true;
                        }
                    }
                    if (!isArchived)
                    {
                        imageName = "projectarea_obj.gif";
                    }
                    else
                    {
                        imageName = "projectarea_archived_obj.gif";
                    }
                    break;
                case UserTeamAreaTreeItemType.TEAMAREA:
                    bool isTeamArchived = false;
                    // Only a TeamAreaWorkingCopy handle is inspected; any other handle keeps the
                    // normal team icon.
                    if (handle is TeamAreaWorkingCopy)
                    {
                        TeamAreaWorkingCopy teamAreaWORKINGCOPY = handle as TeamAreaWorkingCopy;
                        if (teamAreaWORKINGCOPY.Archived)
                        {
                            isTeamArchived = true;
                        }
                    }
                    if (!isTeamArchived)
                    {
                        imageName = "teamarea_obj.gif";
                    }
                    else
                    {
                        imageName = "teamarea_archived_obj.gif";
                    }
                    break;
                case UserTeamAreaTreeItemType.USER:
                    imageName = "user_obj.gif";
                    break;

            }
            Uri imageUri = ProcessImageCollection.GetImageUri(imageName);
            return imageUri;
        }
    }


}
