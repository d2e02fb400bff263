/*
 * Declares the WPF routed commands used by the team artifact views. Each is a static
 * RoutedUICommand with display text from TeamArtifactsResources, a command name, and
 * TeamArtifactCommands as owner type. The commands carry no behavior of their own: what runs
 * depends on the CommandBinding that handles them in the element tree.
 */
using System.Windows.Input;
using com.ibm.team.process.ui.teamartifacts.resources;

namespace com.ibm.team.process.ui.teamartifacts
{
    /// <summary>
    /// Every command is a static field, so no instance is needed to use them.
    /// </summary>
    public class TeamArtifactCommands
    {

        /// <summary>
        /// Initializes a new instance of the TeamArtifactCommands class.
        /// </summary>
        public TeamArtifactCommands()
        {
        }
        public static RoutedUICommand AcceptTeamInvite = new RoutedUICommand(TeamArtifactsResources.ACCEPT_TEAM_INVITATION, "AcceptTeamInvite", typeof(TeamArtifactCommands));
        /// <summary>
        /// This command and OpenUserEditorInWebUI show the same Open_Menu text but are separate
        /// instances. Bindings tell them apart by instance, not by label.
        /// </summary>
        public static RoutedUICommand OpenTeamAreaInWebUI = new RoutedUICommand(TeamArtifactsResources.Open_Menu, "OpenTeamArea", typeof(TeamArtifactCommands));
        public static RoutedUICommand OpenUserEditorInWebUI = new RoutedUICommand(TeamArtifactsResources.Open_Menu, "OpenUserEditor", typeof(TeamArtifactCommands));
        public static RoutedUICommand OpenMyUserEditorInWebUI = new RoutedUICommand(TeamArtifactsResources.OpenMyUserEditor_Menu, "OpenMyUserEditor", typeof(TeamArtifactCommands));
        /// <summary>
        /// RefreshTeamAreas, RefreshTeamArea and ProjectAreaRefresh all share the REFRESH_MENU
        /// text. Each still needs its own binding.
        /// </summary>
        public static RoutedUICommand RefreshTeamAreas = new RoutedUICommand(TeamArtifactsResources.REFRESH_MENU, "RefreshTeamAreas", typeof(TeamArtifactCommands));
        public static RoutedUICommand RefreshTeamArea = new RoutedUICommand(TeamArtifactsResources.REFRESH_MENU , "RefreshTeamArea", typeof(TeamArtifactCommands));
        public static RoutedUICommand OpenWebUIForProject = new RoutedUICommand(TeamArtifactsResources.OpenWebUIForProject_Menu, "OpenWebUIForProject", typeof(TeamArtifactCommands));
        public static RoutedUICommand OpenFeedCommand = new RoutedUICommand(TeamArtifactsResources.OPEN_FEEDS_MENU, "OpenFeed", typeof(TeamArtifactCommands));

        /// <summary>
        /// The commands from here to RepositoryProperties act on repository connections. Their Name
        /// values are shorter than the field names, for example "RepoLogOn" for RepositoryLogOn.
        /// </summary>
        public static RoutedUICommand NewRepository = new RoutedUICommand(TeamArtifactsResources.JAZZ_REPOSIORY_CONNECTION_MENU, "JazzRepoConn", typeof(TeamArtifactCommands));
        public static RoutedUICommand RepositoryLogOn = new RoutedUICommand(TeamArtifactsResources.LOGON_MENU, "RepoLogOn", typeof(TeamArtifactCommands));
        public static RoutedUICommand RepositoryLogOff = new RoutedUICommand(TeamArtifactsResources.LOGOFF_MENU, "RepoLogOff", typeof(TeamArtifactCommands));
        public static RoutedUICommand RepositoryDelete = new RoutedUICommand(TeamArtifactsResources.DELETE_MENU, "RepoDelete", typeof(TeamArtifactCommands));
        public static RoutedUICommand ConnectToPAs = new RoutedUICommand(TeamArtifactsResources.CONNECT_TO_PROJECT_AREAS_MENU, "ConnectToPAs", typeof(TeamArtifactCommands));
        public static RoutedUICommand RepositoryProperties = new RoutedUICommand(TeamArtifactsResources.PROPERTIES, "RepoLogProperties", typeof(TeamArtifactCommands));

        /// <summary>
        /// These use the same labels as RepositoryLogOn and RepositoryLogOff, but they are separate
        /// commands named PALogOn and PALogOff.
        /// </summary>
        public static RoutedUICommand ProjectAreaLogOn = new RoutedUICommand(TeamArtifactsResources.LOGON_MENU, "PALogOn", typeof(TeamArtifactCommands));
        public static RoutedUICommand ProjectAreaLogOff = new RoutedUICommand(TeamArtifactsResources.LOGOFF_MENU, "PALogOff", typeof(TeamArtifactCommands));
        public static RoutedUICommand ProjectAreaRefresh = new RoutedUICommand(TeamArtifactsResources.REFRESH_MENU, "PARefresh", typeof(TeamArtifactCommands));
        public static RoutedUICommand ProjectAreaDisconnect = new RoutedUICommand(TeamArtifactsResources.DISCONNECT_MENU, "PADisconnect", typeof(TeamArtifactCommands));

        /// <summary>
        /// The command names TeamAreaFeed and ContributorFeed differ from the field names. The Name
        /// property reports those names, not the field names.
        /// </summary>
        public static RoutedUICommand SubscribeToTeamEvent = new RoutedUICommand(TeamArtifactsResources.SUBSCRIBE_TO_TEAM_EVENTS_MENU, "TeamAreaFeed", typeof(TeamArtifactCommands));
        public static RoutedUICommand SubscribeToContributorEvent = new RoutedUICommand(TeamArtifactsResources.SUBSCRIBE_TO_CONTRIBUTOR_EVENTS_MENU, "ContributorFeed", typeof(TeamArtifactCommands));

    }
}
