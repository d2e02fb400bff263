/*
 * Exposes the localized Accept menu label from the filesystem UI resources as a static property.
 */
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.util
{
    public class FilesystemUIResourceConstants
    {
        public static string AcceptMenu { get { return FilesystemUIResources.Accept_Menu; } }
    }
}
