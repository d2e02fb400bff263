using System;

namespace com.ibm.team.workitem.ui
{
    /// <summary>
    /// Pack URIs of the work item icons, kept under images/&lt;folder&gt; in the Client assembly.
    /// </summary>
    public static class WorkItemImagePool
    {
        private const string IMAGES = "pack://application:,,,/Client;component/images/";

        /// <summary>
        /// The folder ends with a slash, e.g. GetImageUri("wi_general.gif", "EnabledIcons/").
        /// </summary>
        public static Uri GetImageUri(string imageName, string folder)
        {
            return new Uri(IMAGES + (folder ?? string.Empty) + imageName, UriKind.Absolute);
        }
    }
}
