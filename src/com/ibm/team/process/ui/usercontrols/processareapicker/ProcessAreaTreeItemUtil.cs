/*
 * Chooses the icon file for a process area tree node by its kind and resolves it to a URI through
 * ProcessImageCollection. A project area whose handle is a working copy with an archived DTO gets
 * the archived icon. Any other project area handle, including a non-working-copy handle or a
 * missing DTO, gets the normal icon. Team areas and contributors each get a fixed icon.
 */
using System;
using com.ibm.team.process.common;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    internal class ProcessAreaTreeItemUtil
    {
        public Uri GetIconUri(ProcessAreaTreeItemType type, object handle)
        {
            String imageName = String.Empty;

            switch (type)
            {
                case ProcessAreaTreeItemType.PROJECTAREA:
                    bool isArchived = false;
                    if(handle is ProjectAreaWorkingCopy)
                    {
                       ProjectAreaWorkingCopy projectAreaWorkingCopy = handle as ProjectAreaWorkingCopy;
                       // Both the cast result and the DTO are checked before Archived is read, so
                       // a missing DTO falls back to the normal icon.
                       if(projectAreaWorkingCopy != null && projectAreaWorkingCopy.DTO != null)
                       {
                           if (projectAreaWorkingCopy.DTO.Archived)
                           {
                               isArchived = true;
                           }
                       }
                    }
                    if(!isArchived)
                    {
                        imageName = "projectarea_obj.gif";
                    }
                    else
                    {
                        imageName = "projectarea_archived_obj.gif";
                    }
                    break;
                case ProcessAreaTreeItemType.TEAMAREA:
                    imageName = "teamarea_obj.gif";
                    break;
                case ProcessAreaTreeItemType.CONTRIBUTOR:
                    imageName = "user_obj.gif";
                    break;
            }
            Uri imageUri = ProcessImageCollection.GetImageUri(imageName);
            return imageUri;
        }
    }
}
