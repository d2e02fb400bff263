/*
 * Exposes localized UI strings as public static fields, so that dialogs, buttons, menus and
 * progress viewers share one set of texts. Each field is copied from its UiUtilsResources property
 * once, when the class is first used. A later change of UI culture therefore does not update these
 * values; read the resource property directly where the current culture matters. The fields are
 * writable, so any caller can replace a text for the whole process.
 */
using com.ibm.team.foundation.ui.resources;
using System;
using System.Windows.Forms;

namespace com.ibm.team.foundation.ui.util
{
    /// <summary>
    /// Static class containing common messages to show in customized message
    /// dialogs.
    /// </summary>
    public static class CommonMessages
    {
        //-------------------------------------------------
        // Button names for the basic dialog

        public static string OK_BUTTON_NAME = UiUtilsResources.BasicMessageDialog_button_ok;
        /// <summary>
        /// Cancel, Yes and No captions sit beside the OK caption for the basic message dialog; each
        /// comes from its own resource entry.
        /// </summary>
        public static string CANCEL_BUTTON_NAME = UiUtilsResources.BasicMessageDialog_button_cancel;
        public static string YES_BUTTON_NAME = UiUtilsResources.BasicMessageDialog_button_yes;
        public static string NO_BUTTON_NAME = UiUtilsResources.BasicMessageDialog_button_no;

        //----------------------------------------------------
        // Common Messages
        public static string CANCELED_OPERATION_MESSAGE = UiUtilsResources.Canceled_operation_Message;
        public static string CANCELED_OPERATION_TITLE = UiUtilsResources.Canceled_Operation_Title;
        /// <summary>
        /// The generic error title reuses the progress viewer's error-title resource, so both show
        /// the same text.
        /// </summary>
        public static string ERROR_TITLE = UiUtilsResources.EmbeddedProgressViewer_error_title;
        public static string ERROR_EXECUTING_OPERATION_MESSAGE = UiUtilsResources.Error_executing_operation_message;
        public static string OPERATION_PROGRESS_MESSAGE = UiUtilsResources.Operation_in_progress_message;
        public static string PROGRESS_MONITOR_DIALOG_TITLE = UiUtilsResources.ProgressMonitorDialog_dialog_title;
        public static string ProblemBuildingProjects = UiUtilsResources.ProblemBuildingProjects;

        // Buttons/MenuItems
        public static string FILTER_BUTTON_NAME = UiUtilsResources.Button_Filter;
        /// <summary>
        /// Paired texts for switching a filter on and off.
        /// </summary>
        public static string ENABLE_FILTER_TEXT =UiUtilsResources.Filter_Enable;
        public static string DISABLE_FILTER_TEXT = UiUtilsResources.Filter_Disable;
        
        // Internal Messages
        public static String LOADING_MESSAGE = UiUtilsResources.LOADING_MESSAGE;
        public static string Saving_Message = UiUtilsResources.Saving_Message;
        public static string SavingProgressMsg = UiUtilsResources.SavingProgressMsg;

        // Under Development
        public static string TO_BE_IMPLEMENTED = UiUtilsResources.TO_BE_IMPLEMENTED;
        /// <summary>
        /// Title and message pair for features that are not yet available.
        /// </summary>
        public static string FEATURE_NOT_IMPLEMENTED_TITLE = UiUtilsResources.Feature_Not_Implemented_Title;
        public static string FEATURE_NOT_IMPLEMENTED_MESSAGE = UiUtilsResources.Feature_Not_Implemented_Message;

        // Menu Item
        public static string PRODUCT_DETAILS = UiUtilsResources.ProductDetails;
    }
}
