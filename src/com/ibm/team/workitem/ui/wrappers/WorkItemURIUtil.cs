using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.ui.wrappers
{
    /// <summary>
    /// Reads work item links of the web client: the item id or number after a resource path, the
    /// number at the end of a link, and the repository of a link's repository URL.
    /// </summary>
    public static class WorkItemURIUtil
    {
        /// <summary>
        /// The segment after resourcePath, up to the next "/", "?" or "#"; e.g.
        /// ".../resource/itemOid/com.ibm.team.workitem.WorkItem/_abc?x=1" with that path gives
        /// "_abc". Without the path, or with nothing after it, id is left as it was.
        /// </summary>
        public static void GetItemIdFromUrl(string url, string resourcePath, ref string id)
        {
            if (url == null || resourcePath == null)
            {
                return;
            }
            int index = url.IndexOf(resourcePath);
            if (index < 0)
            {
                return;
            }
            string rest = url.Substring(index + resourcePath.Length);
            int end = rest.IndexOfAny(new[] { '/', '?', '#' });
            if (end >= 0)
            {
                rest = rest.Substring(0, end);
            }
            if (rest.Length > 0)
            {
                id = rest;
            }
        }

        /// <summary>
        /// The number that ends the link's path (e.g. ".../WorkItem/57?x" gives 57); null when it
        /// does not end with one.
        /// </summary>
        public static int? GetId(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            int end = url.IndexOfAny(new[] { '?', '#' });
            string path = (end >= 0 ? url.Substring(0, end) : url).TrimEnd('/');
            int id;
            if (int.TryParse(path.Substring(path.LastIndexOf('/') + 1), out id))
            {
                return id;
            }
            return null;
        }

        public static ITeamRepository GetRepository(string repositoryURL)
        {
            return TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);
        }
    }
}
