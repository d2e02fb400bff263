/*
 * Builds web client URLs for a user editor, a team area editor and a project page, and opens them
 * through the current web client UI provider. The user and team URLs put the wrapper's
 * RepositoryURL directly in front of "web#action=..." as given. Only the project URL adds a
 * missing trailing slash.
 */
using System;
using System.Web;
using System.Windows;
using com.ibm.team.process.common;
using com.ibm.team.process.common.wrapper;

namespace com.ibm.team.process.ui.utils
{
    public class WebUtil
    {
        /// <summary>
        /// {0} is the repository URL and {1} is the contributor's item id.
        /// </summary>
        private static readonly string USER_EDITOR_OPEN_URI = "{0}web#action=com.ibm.team.repository.editUser&itemId={1}";
        /// <summary>
        /// {2} is the id of the project area that owns the team area.
        /// </summary>
        private static readonly string TEAM_AREA_OPEN_URI = "{0}web#action=com.ibm.team.process.editTeamArea&itemId={1}&projectAreaItemId={2}";

        public static void OpenUserEditor(ContributorWrapper wrapper)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(GetUserEditorURI(wrapper));
        }

        public static void OpenTeamAreaEditor(TeamAreaWrapper wrapper)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(GetTeamAreaURI(wrapper));
        }

        public static void OpenProjectInWebUI(ProjectAreaWorkingCopy paCopy)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(GetProjectURI(paCopy));
        }

        private static string GetTeamAreaURI(TeamAreaWrapper wrapper)
        {
            // A null wrapper yields null, which is then passed as is to OpenWebURL.
            return wrapper != null ? string.Format(TEAM_AREA_OPEN_URI, wrapper.RepositoryURL, wrapper.ItemId, wrapper.ParentProjectId) : null;
        }

        private static string GetUserEditorURI(ContributorWrapper wrapper)
        {
            return wrapper != null ? string.Format(USER_EDITOR_OPEN_URI, wrapper.RepositoryURL, wrapper.ItemId) : null; 
        }

        private static string GetProjectURI(ProjectAreaWorkingCopy pArea)
        {
            string uri = null;
            if (pArea != null)
            {
                uri = pArea.Parent.ConnectionInfo.RepositoryURI;

                if (!uri.EndsWith("/"))
                {
                    uri += "/";
                }
                string encodedName = pArea.DTO.Name != null ? Uri.EscapeDataString(pArea.DTO.Name) : pArea.DTO.Name;
                uri += "web/projects/" + encodedName;
            }
            return uri;
        }
    }
}
