using System;
using System.IO;

namespace com.ibm.team.workitem.client.util
{
    /// <summary>
    /// Where downloaded work item icons are kept on this machine.
    /// </summary>
    public static class WorkItemPathUtility
    {
        private const string IconFolderName = "workitem-icons";

        /// <summary>
        /// The local file for an icon URL: the last segment of the URL's path (query dropped), in a
        /// folder of icons under the temp folder, which is created when missing. Different URLs
        /// with the same last segment are kept apart by the hash of the whole URL.
        /// </summary>
        public static string GetFilePathFromIconURL(string iconURL)
        {
            if (string.IsNullOrEmpty(iconURL))
            {
                throw new ArgumentException("iconURL");
            }
            string path = iconURL;
            int query = path.IndexOf('?');
            if (query != -1)
            {
                path = path.Substring(0, query);
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            string folder = Path.Combine(Path.GetTempPath(), IconFolderName);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, ((uint)iconURL.GetHashCode()).ToString("x8") + "_" + name);
        }
    }
}
