using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core
{
    /// <summary>
    /// Message keys used for resource lookup. Each value is the same as its field name.
    /// </summary>
    public class MessageId
    {
        /// <summary>
        /// These are instance fields, so they can only be read through an object. The sysdef keys
        /// below are static.
        /// </summary>
        public string CRRTC8500E = "CRRTC8500E"; //$NON-NLS-1$
        public string CRRTC8521E = "CRRTC8521E"; //$NON-NLS-1$
        public string CRRTC8522E = "CRRTC8522E"; //$NON-NLS-1$
        public string CRRTC8523E = "CRRTC8523E"; //$NON-NLS-1$
        public string CRRTC8524E = "CRRTC8524E"; //$NON-NLS-1$
        public string CRRTC8525E = "CRRTC8525E"; //$NON-NLS-1$
        public string CRRTC8526E = "CRRTC8526E"; //$NON-NLS-1$
        public string CRRTC8527E = "CRRTC8527E"; //$NON-NLS-1$
        public string CRRTC8528E = "CRRTC8528E"; //$NON-NLS-1$
        public string CRRTC8529E = "CRRTC8529E"; //$NON-NLS-1$
        public string CRRTC8530E = "CRRTC8530E"; //$NON-NLS-1$
        public string CRRTC8531E = "CRRTC8531E"; //$NON-NLS-1$
        public string CRRTC8532E = "CRRTC8532E"; //$NON-NLS-1$
        public string CRRTC8533E = "CRRTC8533E"; //$NON-NLS-1$
        public string CRRTC8534E = "CRRTC8534E"; //$NON-NLS-1$
        public string CRRTC8535E = "CRRTC8535E"; //$NON-NLS-1$
        public string CRRTC8536E = "CRRTC8536E"; //$NON-NLS-1$
        public string CRRTC8537E = "CRRTC8537E"; //$NON-NLS-1$
        public string CRRTC8538E = "CRRTC8538E"; //$NON-NLS-1$
        public string CRRTC8500I = "CRRTC8500I"; //$NON-NLS-1$
        public string CRRTC8500W = "CRRTC8500W"; //$NON-NLS-1$

        #region SysDef Error Messages
        /// <summary>
        /// CRRTC8539E = {1}
        /// </summary>
        /// <exclude/>
        public static string CRRTC8539E = "CRRTC8539E"; //$NON-NLS-1$

        /// <summary>
        /// CRRTC8540E = Unable to contribute to the sysdef: {1}
        /// </summary>
        /// <exclude/>
        public static string CRRTC8540E = "CRRTC8540E"; //$NON-NLS-1$

        /// <summary>
        /// CRRTC8541E = Unable to refresh the sysdef: {1}
        /// </summary>
        /// <exclude/>
        public static string CRRTC8541E = "CRRTC8541E"; //$NON-NLS-1$

        /// <summary>
        /// CRRTC8542E = Unable to update baseline or snapshot in the associated build request: {1}
        /// </summary>
        /// <exclude/>
        public static string CRRTC8542E = "CRRTC8542E"; //$NON-NLS-1$

        /// <summary>
        /// CRRTC8543E = Unable to update the results in the associated build request: {1}
        /// </summary>
        /// <exclude/>
        public static string CRRTC8543E = "CRRTC8543E"; //$NON-NLS-1$

        /// <summary>
        /// CRRTC8540W = Not able to find repositories in the associated build definition. Reason: {1}
        /// </summary>
        /// <exclude/>
        public static string CRRTC8540W = "CRRTC8540W"; //$NON-NLS-1$

        /// <summary>
        /// CRRTC8541W = Not able to find build activity to execute. Reason: {1}
        /// </summary>
        /// <exclude/>
        public static string CRRTC8541W = "CRRTC8541W"; //$NON-NLS-1$

        /// <summary>
        /// CRRTC8542W = Not able to load path mappings. Reason: {1}
        /// </summary>
        /// <exclude/>
        public static string CRRTC8542W = "CRRTC8542W"; //$NON-NLS-1$
        #endregion
    }
}
