/*
 * Exposes share, disconnect and share-with-deliver strings as static fields, each copied from the
 * matching library resource.
 */
using System;
using com.ibm.team.scm.workitem.resources;
namespace com.ibm.team.scm.workitem.util
    {
    /// <summary>
    /// This class has all the shared resources for creating share links
    /// </summary>
    public static class ScmWorkItemCommonResources
        {
        /// <summary>
        /// Static readonly fields are read once at type initialization, so later changes to the
        /// resource values or the UI culture are not reflected here.
        /// </summary>
        public static readonly String Share = ScmWorkItemLibraryResources.SHARE;
        public static readonly String ShareHelp = ScmWorkItemLibraryResources.SHARE_HELP;
        public static readonly String Disconnect = ScmWorkItemLibraryResources.DISCONNECT;
        public static readonly String DisconnectHelp = ScmWorkItemLibraryResources.DISCONNECT_HELP;

        /// <summary>
        /// Holds the same text as the library's Getting_Resouce_information entry, exposed under
        /// the name GettingResourceProperties.
        /// </summary>
        public static readonly String GettingResourceProperties = ScmWorkItemLibraryResources.Getting_Resouce_information;
        public static readonly String Sharing_Folder_Message = ScmWorkItemLibraryResources.Sharing_Folder_Message;
        /// <summary>
        /// Separate one-folder and many-folder messages let callers choose wording by count; this
        /// class does not choose between them.
        /// </summary>
        public static readonly String ShareWithDeliverMessageOneFolder = ScmWorkItemLibraryResources.ShareWithDeliverMessageOneFolder;
        public static readonly String ShareWithDeliverMessageManyFolders = ScmWorkItemLibraryResources.ShareWithDeliverMessageManyFolders;
        public static readonly String ShareWithDeliverTitle = ScmWorkItemLibraryResources.ShareWithDeliverTitle;

        public static readonly String Sharing_File_Message = ScmWorkItemLibraryResources.Sharing_File_Message;
        public static readonly String ShareWithDeliverMessageOneFile = ScmWorkItemLibraryResources.ShareWithDeliverMessageOneFile;
        public static readonly String ShareWithDeliverMessageManyFiles = ScmWorkItemLibraryResources.ShareWithDeliverMessageManyFiles;
        /// <summary>
        /// The field name differs from its resource key, ShareFilesWithDeliver.
        /// </summary>
        public static readonly String ShareFilesWithDeliverTitle = ScmWorkItemLibraryResources.ShareFilesWithDeliver;
        }
    }
