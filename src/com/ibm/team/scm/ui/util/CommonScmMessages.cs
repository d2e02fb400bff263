/*
 * Exposes SCM UI resource strings as public static fields for confirmation messages about
 * replacing component contents and unloading.
 */
using System;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Each field is read from SCMUILibraryResources when the class is initialized.
    /// </summary>
    public class CommonScmMessages
    {

        #region Messages

        // Warning that this will replace contents of the component
        public static String CONFIRM_REPLACE_COMPONENT_TITLE = SCMUILibraryResources.CONFIRM_REPLACE_COMPONENT_TITLE;
        /// <summary>
        /// Stream and workspace targets use separate replace messages.
        /// </summary>
        public static String CONFIRM_REPLACE_COMPONENTS_STREAM_MESSAGE = SCMUILibraryResources.CONFIRM_REPLACE_COMPONENTS_STREAM_MESSAGE;
        public static String CONFIRM_REPLACE_COMPONENTS_WORKSPACE_MESSAGE = SCMUILibraryResources.CONFIRM_REPLACE_COMPONENTS_WORKSPACE_MESSAGE;
        public static String CONFIRM_UNLOAD_TITLE = SCMUILibraryResources.CONFIRM_UNLOAD_TITLE;
        public static String UNLOAD_REMOVE_COMPONENT_MESSAGE = SCMUILibraryResources.UNLOAD_REMOVE_COMPONENT_MESSAGE;
        #endregion
    }
}
