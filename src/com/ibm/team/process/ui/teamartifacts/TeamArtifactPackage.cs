/*
 * Registers a Visual Studio package that points the client's global environment at Visual
 * Studio-backed implementations, publishes several services, and adds context menus, menu
 * commands, an editor factory and tool windows. The constructor installs the install-registry and
 * preference-store providers and registers service creator callbacks, which CreateService resolves
 * on demand. InitializeAsync then switches to the main thread and, unless the shell is in
 * command-line mode, installs the UI, language, web, notification and preference providers,
 * registers contributions and commands, and subscribes to shell package-load events.
 * OnPackageLoaded uses that subscription once to trigger auto-login and then unsubscribes. Feed
 * items in a fixed set of process categories are accepted through the feeds listener and opened in
 * a web browser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Process = System.Diagnostics.Process;
using Task = System.Threading.Tasks.Task;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.debugsupport;
using com.ibm.team.foundation.notificationframework.options;
using com.ibm.team.foundation.preference.data;
using com.ibm.team.foundation.preference.pages;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.validation;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.themes;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.feeds;
using com.ibm.team.feeds.notifications;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.teamartifact;
using com.ibm.team.feeds.teamdashboard;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.process.ui.teamadvisor;
using com.ibm.team.process.ui.teamadvisor.menucontributions;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.process.ui.teamadvisor.view;
using com.ibm.team.process.ui.teamadvisor.wrapper;
using com.ibm.team.process.ui.teamartifacts.contextmenus;
using com.ibm.team.process.ui.teamartifacts.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.teamartifacts.web;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.process.ui.teamdashboard.view;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.web;
using com.ibm.team.plans.teamartifact;
using com.ibm.team.reports.teamartifact;
using com.ibm.team.repository.common.wrapper;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.teamartifacts {

    /// <summary>
    /// This is the class that implements the package exposed by this assembly. The
    /// minimum requirement for a class to be considered a valid package for Visual
    /// Studio is to implement the IVsPackage interface and register itself with the
    /// shell. This package uses the helper classes defined inside the Managed
    /// Package Framework (MPF) to do it: it derives from the AsyncPackage class.
    /// </summary>
    // This attribute tells the registration utility (regpkg.exe) that this class needs
    // to be registered as package.
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [InstalledProductRegistration(true, null, null, null)]
    // In order to be loaded inside Visual Studio in a machine that has not the VS SDK
    // installed, package needs to have a valid load key.
    [ProvideLoadKey("Standard", "1.0.0.0", "TeamArtifact", "IBM", 1)]
    [ProvideMenuResource(1000, 1)]
    [Guid("e3d45b5d-7b6a-48ec-a368-2715ea70f57f")]
    [
      ProvideAutoLoad(VSConstants.UICONTEXT.NoSolution_string, PackageAutoLoadFlags.BackgroundLoad),
      ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}", PackageAutoLoadFlags.BackgroundLoad),

      ProvideToolWindow(typeof(WebUIToolWindow), MultiInstances = true, Transient = true, Style = VsDockStyle.MDI),
      ProvideService(typeof(SWebUIProvider)),

      ProvideToolWindow(typeof(TeamArtifactToolWindow), Style = VsDockStyle.Tabbed, Window = "3ae79031-e1bc-11d0-8f78-00a0c9110057"),

      ProvideOptionPage(typeof(GeneralOptionPage), "IBM EWM", "GeneralOptions", 2, 114, true),
      ProvideOptionPage(typeof(WebBrowserOptionPage), "IBM EWM", "WebBrowserOptions", 2, 113, true),
      ProvideOptionPage(typeof(NotificationOptionsPage), "IBM EWM", "NotificationOptions", 2, 115, true),

      ProvideService(typeof(STeamArtifactUIProvider)),
      ProvideService(typeof(SToolWindowProvider)),
      ProvideService(typeof(SUIHierarchyProvider)),

      ProvideToolWindow(typeof(TeamAdvisorToolWindow), Style = VsDockStyle.Tabbed, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2", Transient = true),
      ProvideService(typeof(STeamAdvisor)),

      ProvideToolWindow(typeof(TeamDashboardToolWindow), Style = VsDockStyle.Tabbed, Window = "3ae79031-e1bc-11d0-8f78-00a0c9110057", Transient=false),

      ProvideService(typeof(ITeamDashboardUIProvider)),

      ProvideToolWindow(typeof(FeedsToolWindow), Transient = true, Style = VsDockStyle.MDI),
      ProvideToolWindow(typeof(RTCDebugViewToolWindow), Transient = true, Style = VsDockStyle.MDI),
      ProvideEditorFactory(typeof(RtcEditorFactory), 105),
      //Registration for keyboard mappings
      ProvideKeyBindingTable("017fc19a-2606-4c8f-8f51-1340396be746", 102),
      ProvideEditorLogicalView(typeof(RtcEditorFactory), "{7651a703-06e5-11d1-8ebd-00a0c90f26ea}")
    ]
    public sealed class TeamArtifactPackage : AsyncPackage, IVsInstalledProduct, IFeedsListener, IVsPackageLoadEvents
    {
        // Counts the CreateNewWebUIToolWindow calls whose CreateToolWindow call returned without
        // throwing. Nothing in this class decrements it when a window closes.
        public int NumWebUIToolWindowsCreated
        {
            get { return numWebUIToolWindowsCreated; }
        }

        // Written only under updateCountLock. The property above reads it without taking the lock.
        private int numWebUIToolWindowsCreated;

        // Instance index for the next CreateFeedsToolWindow call. It starts at 0 and is
        // post-incremented on every call, whether or not the window is then shown.
        private int numFeedsToolWindowsCreated;

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require 
        /// any Visual Studio service because at this point the package object is created but 
        /// not sited yet inside Visual Studio environment. The place to do all the other 
        /// initialization is the InitializeAsync method.
        /// </summary>
        public TeamArtifactPackage()
        {
            // Each provider is replaced only when the installed one is of another type, so an
            // existing Visual Studio instance is kept rather than recreated.
            if (!(ClientEnvironment.CurrentApplicationInstallRegistry is VisualStudioInstallRegistryProvider))
            {
                ClientEnvironment.CurrentApplicationInstallRegistry = new VisualStudioInstallRegistryProvider();
            }
            if (!(ClientEnvironment.CurrentApplicationPreferencesStore is VisualStudioApplicationPreferencesStore))
            {
                ClientEnvironment.CurrentApplicationPreferencesStore = new VisualStudioApplicationPreferencesStore();
            }
            Logger logger = Logger.DefaultInstance;

            RTCTrace.Msg(TraceLevel.Info, "Logging messages to " + logger.FilePath);
            // Lets the Process.Exited event be raised for the Visual Studio process itself.
            Process.GetCurrentProcess().EnableRaisingEvents = true;
            RTCTrace.Msg(TraceLevel.Info, "Will raise an event while existing process");
            RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", ToString()));
            RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "Running .NET FrameWork Version {0} ", Environment.Version));
            //                                       ServiceType, Callback, promote
            (this as IServiceContainer).AddService(typeof(STeamArtifactUIProvider), new ServiceCreatorCallback(CreateService), true);
            (this as IServiceContainer).AddService(typeof(SToolWindowProvider), new ServiceCreatorCallback(CreateService), true);

            (this as IServiceContainer).AddService(typeof(SUIHierarchyProvider), new ServiceCreatorCallback(CreateService), true);
            (this as IServiceContainer).AddService(typeof(SWebUIProvider), new ServiceCreatorCallback(CreateService), true);
            (this as IServiceContainer).AddService(typeof(STeamAdvisor), new ServiceCreatorCallback(CreateService), true);
            (this as IServiceContainer).AddService(typeof(ITeamDashboardUIProvider), new ServiceCreatorCallback(CreateService), true);
        }

        // Lazy factory for the six service types registered in the constructor. It answers only
        // when the requesting container is this package and returns null for any other container
        // or unknown type. Three service types share one implementation class, the web UI service
        // returns the global provider, and the advisor and dashboard services get their own
        // provider classes, each constructed with this package.
        private object CreateService(IServiceContainer container, Type serviceType)
        {
            // This was created by this class. The container is the same class
            if (container != this) return null;

            // STeamArtifactUIProvider, SToolWindowProvider and SUIHierarchyProvider all produce a
            // TeamArtifactUIProvider. Each request that reaches this method builds a separate
            // instance.
            if (typeof(STeamArtifactUIProvider) == serviceType)
            {
                return new TeamArtifactUIProvider(this);
            }
            if (typeof(SToolWindowProvider) == serviceType)
            {
                return new TeamArtifactUIProvider(this);
            }
            if (typeof(SUIHierarchyProvider) == serviceType)
            {
                return new TeamArtifactUIProvider(this);
            }
            if (typeof(SWebUIProvider) == serviceType)
            {
                // Returns the global web provider installed during InitializeAsync. If it is
                // requested before that point, or if the global is of another type, the as-cast
                // yields null.
                return WebUIEnvironment.CurrentWebClientUIProvider as WebUIProvider;
            }
            if (typeof(STeamAdvisor) == serviceType)
            {
                return new TeamAdvisorProvider(this);
            }
            if (typeof(ITeamDashboardUIProvider) == serviceType)
            {
                return new TeamDashboardUIProvider(this);
            }
            return null;
        }


        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation

        #region Package Members

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that relies on services provided by Visual Studio.
        /// </summary>
        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            // The base initialization must finish before this package's own GetService calls below
            // are made.
            await base.InitializeAsync(cancellationToken, progress);

            // From here on the code runs on the main thread, so startupThread, captured later, is
            // the UI thread.
            await JoinableTaskFactory.SwitchToMainThreadAsync();

            // No point assigning providers when in command line mode.
            if (InCommandLineMode())
            {
                // In command-line mode nothing below runs. No providers, contributions, editor
                // factory or commands are set up, and no package-load subscription is made.
                return;
            }

            // The same keep-if-already-installed rule as in the constructor applies to each global
            // provider here.
            if (!(ClientUIEnvironment.CurrentClientUIProvider is VisualStudioClientUIProvider))
            {
                ClientUIEnvironment.CurrentClientUIProvider = new VisualStudioClientUIProvider();
            }
            if (!(ClientEnvironment.CurrentLanguageProvider is VisualStudioLanguageProvider))
            {
                ClientEnvironment.CurrentLanguageProvider = new VisualStudioLanguageProvider();
            }
            if (!(WebUIEnvironment.CurrentWebClientUIProvider is WebUIProvider))
            {
                WebUIEnvironment.CurrentWebClientUIProvider = new WebUIProvider(this);
            }
            if (!(FeedsAndNotificationsEnvironment.CurrentNotificationsManager is VisualStudioNotificationsManager))
            {
                FeedsAndNotificationsEnvironment.CurrentNotificationsManager = new VisualStudioNotificationsManager();
            }
            
            // A local reference is kept whichever branch supplies the provider, so the web-browser
            // option page can be attached to it further down.
            VisualStudioPreferenceProvider preferenceProvider;
            if (ClientEnvironment.CurrentPreferenceProvider is VisualStudioPreferenceProvider)
            {
                preferenceProvider = ClientEnvironment.CurrentPreferenceProvider as VisualStudioPreferenceProvider;
            }
            else
            {
                preferenceProvider = new VisualStudioPreferenceProvider();
                ClientEnvironment.CurrentPreferenceProvider = preferenceProvider;
            }
            // Unlike the providers above, the feature and theme managers are replaced
            // unconditionally every time initialization runs.
            ClientEnvironment.FeatureManager = new VisualStudioFeatureManager();
            ClientEnvironment.ThemeManager = new VisualStudioThemeManager();
            // These objects are created and immediately discarded, so their only effect is
            // whatever their constructors do.
            new PlansTeamArtifactsContributions();
            new ReportsTeamArtifactsContributions();
            new FeedTeamArtifactMenuContributions();
            new EventsTeamDashboardContribution();
            // Makes this package a feeds listener, which routes news items to CanHandle and Handle
            // below.
            FeedsListenerRegistry.DefaultInstance.Register(this);
            
            new FavoritesTeamArtifactsContributions();
            
            // Each call pairs a wrapper type with the context menu contributed for it.
            // ContributorWrapper is registered twice, here and two lines further down, with
            // different contributions.
            MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
            registry.AddContextMenuContribution(typeof(RepositoryWrapper), new RepositoryConnectionContextMenu());
            registry.AddContextMenuContribution(typeof(ProjectAreaWrapper), new ProjectAreaContextMenu());
            registry.AddContextMenuContribution(typeof(TeamAreaWrapper), new MyTeamAreaObjectContextMenu());
            registry.AddContextMenuContribution(typeof(ContributorWrapper), new ContributorObjectContextMenu());
            registry.AddContextMenuContribution(typeof(AdviseDataWrapper), new AdviseItemsMenuContribution());
            registry.AddContextMenuContribution(typeof(ContributorWrapper), new ContributeSubscribeToContributorMenu());
            // Recorded on the main thread. OnPackageLoaded compares the thread it runs on against
            // this one before auto-login.
            startupThread = System.Threading.Thread.CurrentThread;
            // Stored in a field so the handler stays referenced for the package's lifetime.
            defaultWebEventsHandler = new DefaultWebEventsHandler();
            // Get the notification of later package events.. (needed for the auto login logic)
            Microsoft.VisualStudio.Shell.Interop.IVsShell6 shellService = GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsShell)) as Microsoft.VisualStudio.Shell.Interop.IVsShell6;
            if (shellService != null)
            {
                // The cookie is needed to unadvise in OnPackageLoaded. If the shell service is
                // unavailable, the cookie stays 0 and no load events arrive.
                cookie = shellService.AdvisePackageLoadEvents(this);
            }
            // GetDialogPage returns the web-browser options page instance, which is handed to the
            // preference provider so preferences and the options UI share it.
            preferenceProvider.SetWebBrowserOptionPage((com.ibm.team.foundation.preference.pages.WebBrowserOptionPage)GetDialogPage(typeof(com.ibm.team.foundation.preference.pages.WebBrowserOptionPage)));
            // Reading DefaultInstance makes sure the advisor singleton exists from this point on.
            // The local variable itself is not used.
            var initializeAdvisor = ProcessAdvisor.DefaultInstance;
            #region Register the Editor Factories
            // The factory is kept in a field and registered with the shell, matching the
            // ProvideEditorFactory registration on the class.
            editorFactory = new RtcEditorFactory();
            RegisterEditorFactory(editorFactory);
            #endregion
            // Fills productVersionID and productBuildID, which the About-box methods read. Until
            // this runs they are empty strings.
            GetProductBuildID();

            // Add our command handlers for menu (commands must exist in the .vsct file)
            OleMenuCommandService mcs = GetService(typeof(System.ComponentModel.Design.IMenuCommandService)) as OleMenuCommandService;
            // Without a menu command service none of the commands below are added, and
            // initialization still completes normally.
            if (null != mcs)
            {
                // Create the command for the menu item.
                CommandID commandTag = new CommandID(GuidList.guidTeamArtifactCmdSet, 257);
                MenuCommand showTeamArtifactToolWindow = new MenuCommand(new EventHandler(ShowToolWindow), commandTag);
                mcs.AddCommand(showTeamArtifactToolWindow);

                CommandID cmdTeamInvite = new CommandID(GuidList.guidTeamArtifactCmdSet, 258);
                MenuCommand acceptTeamInvitation = new MenuCommand(new EventHandler(AcceptTeamInvite), cmdTeamInvite);
                mcs.AddCommand(acceptTeamInvitation);

                CommandID cmdShowFeedsToolWindow = new CommandID(GuidList.guidTeamArtifactCmdSet, 259);
                MenuCommand showFeedsToolWindow = new MenuCommand(new EventHandler(ShowFeedsToolWindow), cmdShowFeedsToolWindow);
                mcs.AddCommand(showFeedsToolWindow);

                CommandID cmdRTCDebugView = new CommandID(GuidList.guidRTCDebugViewCmdSet, 261);
                OleMenuCommand menuRTCDebug = new OleMenuCommand(new EventHandler(ShowRTCDebugViewToolWindow), cmdRTCDebugView);
                // The handler sets the label at query time from a resource string rather than
                // using the command table text.
                menuRTCDebug.BeforeQueryStatus += new EventHandler(menuRTCDebug_BeforeQueryStatus);
                mcs.AddCommand(menuRTCDebug);

                CommandID cmdTeamDashboard = new CommandID(GuidList.guidTeamDashboardCmdSet, 262);
                OleMenuCommand menuTeamDashboard = new OleMenuCommand(new EventHandler(ShowTeamDashboardToolWindow), cmdTeamDashboard);
                menuTeamDashboard.BeforeQueryStatus += new EventHandler(menuTeamDashboard_BeforeQueryStatus);
                mcs.AddCommand(menuTeamDashboard);

                CommandID cmdShowTeamAdvisorToolWindow = new CommandID(GuidList.guidTeamAdvisorCmdSet, 263);
                MenuCommand showTeamAdvisorToolWindow = new MenuCommand(new EventHandler(ShowTeamAdvisorToolWindow), cmdShowTeamAdvisorToolWindow);
                mcs.AddCommand(showTeamAdvisorToolWindow);

                CommandID cmdOpenTeamArtifact = new CommandID(GuidList.guidTeamArtifactCmdSet, 265);
                OleMenuCommand menuOpenTeamArtifact = new OleMenuCommand(new EventHandler(OpenTeamArtifact), cmdOpenTeamArtifact);
                menuOpenTeamArtifact.BeforeQueryStatus += new EventHandler(menuOpenTeamArtifact_BeforeQueryStatus);
                mcs.AddCommand(menuOpenTeamArtifact);

                CommandID cmdShowRTCHelp = new CommandID(GuidList.guidTeamArtifactCmdSet, 264);
                OleMenuCommand menuHelpGroup = new OleMenuCommand(new EventHandler(ShowRTCHelp), cmdShowRTCHelp);
                menuHelpGroup.BeforeQueryStatus += new EventHandler(menuHelpGroup_BeforeQueryStatus);
                mcs.AddCommand(menuHelpGroup);

                CommandID cmdRTCSubmitBug = new CommandID(GuidList.guidTeamArtifactCmdSet, 272);
                OleMenuCommand menuSubmitBug = new OleMenuCommand(new EventHandler(SubmitBug), cmdRTCSubmitBug);
                // The submit-bug, ask-question and About commands all reuse the help-group status
                // handler, so each is simply forced enabled and visible.
                menuSubmitBug.BeforeQueryStatus += new EventHandler(menuHelpGroup_BeforeQueryStatus);
                mcs.AddCommand(menuSubmitBug);

                CommandID cmdAskQuestion = new CommandID(GuidList.guidTeamArtifactCmdSet, 273);
                OleMenuCommand menuAskQuestion = new OleMenuCommand(new EventHandler(AskQuestion), cmdAskQuestion);
                menuAskQuestion.BeforeQueryStatus += new EventHandler(menuHelpGroup_BeforeQueryStatus);
                mcs.AddCommand(menuAskQuestion);

                CommandID cmdAboutRTC = new CommandID(GuidList.guidTeamArtifactCmdSet, 274);
                OleMenuCommand menuAboutRTC = new OleMenuCommand(new EventHandler(AboutRTC), cmdAboutRTC);
                menuAboutRTC.BeforeQueryStatus += new EventHandler(menuHelpGroup_BeforeQueryStatus);
                mcs.AddCommand(menuAboutRTC);
            }
            RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "Exiting Initialize() of: {0}", ToString()));
        }

        #endregion

        // Runs whenever the shell queries the debug-view command and replaces its text with the
        // log resource string. Other senders are ignored.
        private static void menuRTCDebug_BeforeQueryStatus(object sender, EventArgs e)
        {
            OleMenuCommand menu = sender as OleMenuCommand;
            if (menu != null)
            {
                menu.Text = TeamArtifactsResources.TeamConcertLog;
            }
        }

        // Gives the dashboard command the same title as the dashboard tool window, taken from the
        // dashboard resources.
        private static void menuTeamDashboard_BeforeQueryStatus(object sender, EventArgs e)
        {
            OleMenuCommand menu = sender as OleMenuCommand;
            if (menu != null)
            {
                menu.Text = com.ibm.team.process.ui.teamdashboard.resources.TeamDashboardResources.ToolWindowTitle;
            }
        }

        // Menu adapter. The returned window is discarded; creation and show failures propagate as
        // exceptions.
        private void ShowRTCDebugViewToolWindow(object sender, EventArgs e)
        {
            ShowRTCDebugViewToolWindow();
        }

        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the InitializeAsync method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void ShowToolWindow(object sender, EventArgs e)
        {
            ShowToolWindow();
        }

        // Finds or creates instance 0 and shows it. It throws a COMException when no pane or frame
        // is available, and ErrorHandler turns a failing Show HRESULT into an exception. The
        // result is null only if the pane is not a TeamArtifactToolWindow.
        private TeamArtifactToolWindow ShowToolWindow()
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ToolWindowPane window = FindToolWindow(typeof(TeamArtifactToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new COMException(TeamArtifactsResources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return window as TeamArtifactToolWindow;
        }

        // Non-throwing variant for an existing pane. It returns false for a null pane, a null
        // frame, or any exception from Show, logging the exception type, message and stack trace
        // as warnings. It returns true only after Show succeeds.
        public bool ShowToolWindow(ToolWindowPane window)
        {
            bool result = false;
            if (window != null)
            {
                if (window.Frame != null)
                {
                    try
                    {
                        IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
                        ErrorHandler.ThrowOnFailure(windowFrame.Show());
                        result = true;
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("{0} thrown", e.GetType().Name));
                        RTCTrace.Msg(TraceLevel.Warning, e.Message);
                        RTCTrace.Msg(TraceLevel.Warning, e.StackTrace);
                    }
                }
            }
            return result;
        }

        // Same find-or-create, throw-on-failure and show sequence as ShowToolWindow(), applied to
        // the debug-view window.
        private RTCDebugViewToolWindow ShowRTCDebugViewToolWindow()
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ToolWindowPane window = FindToolWindow(typeof(RTCDebugViewToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new COMException(TeamArtifactsResources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return window as RTCDebugViewToolWindow;
        }


        // Probes indices 0, 1, 2 and so on without creating anything and returns the first one
        // with no window. For example, with windows at 0 and 2 it returns 1; with windows at 0 and
        // 1 it returns 2. The lock serializes scans, but the index is not reserved until a window
        // is actually created at it.
        public int GetNewWebUIToolWindowIndex()
        {
            int newToolWindowIndex;
            lock (findLock)
            {
                for (newToolWindowIndex = 0;; newToolWindowIndex++)
                {
                    ToolWindowPane window = FindToolWindow(typeof(WebUIToolWindow), newToolWindowIndex, false);
                    if (null == window) break;
                }
            }
            return newToolWindowIndex;
        }

        // Creates a web UI window at the given index. Any exception is logged and null is
        // returned, and the counter is then left unchanged. If CreateToolWindow succeeds but
        // returns another pane type, the result is null yet the counter still increases.
        public WebUIToolWindow CreateNewWebUIToolWindow(int newToolWindowIndex)
       {
            WebUIToolWindow window = null;

            try
            {
                window = CreateToolWindow(typeof(WebUIToolWindow), newToolWindowIndex) as WebUIToolWindow;
                lock (updateCountLock)
                {
                    // incrementing a counter in a thread safe way. Since this method may have been called
                    // from the web browser's worker thread.
                    numWebUIToolWindowsCreated++;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, string.Format("{0} thrown", e.GetType().Name));
                RTCTrace.Msg(TraceLevel.Warning, e.Message);
                RTCTrace.Msg(TraceLevel.Warning, e.StackTrace);
            }
            return window;
        }

        // The team-artifacts window is shown first so the dialog can be given its user control. A
        // creation failure throws from ShowToolWindow; the else branch only covers a pane that is
        // not a TeamArtifactToolWindow.
        private void AcceptTeamInvite(object sender, EventArgs e)
        {
            TeamArtifactToolWindow window = ShowToolWindow();
            if (window != null)
            {
                WPFUtil.ShowModalDialog(new AcceptTeamInviteDialog(window.GetTeamArtifactUserControl()));
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Warning, "Unable to create/show the Team Artifacts tool window.");
            }
        }

        // The input object starts empty, and its indexer supplies the URL validation shown in the
        // dialog. The dialog's Result is passed on directly once ShowModalDialog returns.
        private void OpenTeamArtifact(object sender, EventArgs e)
        {
            RTCUrlInput retUrl = new RTCUrlInput(String.Empty);
            
            InputDialog dialog = new InputDialog(sender as System.Windows.DependencyObject,
                                                 TeamArtifactsResources.OpenTeamArtifactTitle,
                                                 TeamArtifactsResources.UrlToOpenMessage,
                                                 retUrl);
            WPFUtil.ShowModalDialog(dialog);
            OpenArtifactUtil.OpenArtifact(sender as System.Windows.DependencyObject, dialog.Result);
        }

        // Keeps the open-artifact command enabled and visible at every status query.
        private void menuOpenTeamArtifact_BeforeQueryStatus(Object sender, EventArgs e)
        {
            if (sender is OleMenuCommand) 
            {
                OleMenuCommand menu = sender as OleMenuCommand;
                menu.Enabled = menu.Visible = true;
            }
        }

        // The About dialog is created with a null argument and shown modally.
        private void AboutRTC(object sender, EventArgs e)
        {
            WPFUtil.ShowModalDialog(new AboutRTC(null));
        }

        // Target addresses opened through the global web provider by SubmitBug and AskQuestion.
        private const string SubmitBugUrl = "https://support.example/web/projects#action=newWorkItem";
        private const string AskQuestionUrl = "https://support.example/forums/";

        // Relies on the global web provider set in InitializeAsync. In command-line mode that step
        // is skipped, so whichever provider is current is used instead.
        private void AskQuestion(object sender, EventArgs e)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(AskQuestionUrl);
        }

        private void SubmitBug(object sender, EventArgs e)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(SubmitBugUrl);
        }

        // Always opens the main help page.
        private void ShowRTCHelp(object sender, EventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.MAIN_PAGE);
        }

        // Shared by the help, submit-bug, ask-question and About commands, all of which are always
        // enabled and visible.
        private void menuHelpGroup_BeforeQueryStatus(Object sender, EventArgs e)
        {
            if (sender is OleMenuCommand) 
            {
                OleMenuCommand menu = sender as OleMenuCommand;
                menu.Enabled = menu.Visible = true;
            }
        }

        // The menu path goes through GetFeedsToolWindow and therefore reuses instance 0, not
        // CreateFeedsToolWindow.
        private void ShowFeedsToolWindow(object sender, EventArgs e)
        {
            GetFeedsToolWindow();
        }

        // Creates a new feeds window at numFeedsToolWindowsCreated and then increments it, so the
        // first call uses index 0 and the second index 1. Index 0 is also the instance
        // GetFeedsToolWindow finds or creates. It throws when the pane or frame is missing or Show
        // fails.
        public FeedsToolWindow CreateFeedsToolWindow()
        {
            ToolWindowPane window = CreateToolWindow(typeof(FeedsToolWindow), numFeedsToolWindowsCreated++) as FeedsToolWindow;
            if ((null == window) || (null == window.Frame))
            {
                throw new COMException(FeedsResourceProvider.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return window as FeedsToolWindow;
        }

        // Find-or-create of instance 0, then show. It throws on a missing pane or frame and on a
        // failing Show.
        public FeedsToolWindow GetFeedsToolWindow()
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ToolWindowPane window = FindToolWindow(typeof(FeedsToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new COMException(FeedsResourceProvider.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return window as FeedsToolWindow;
        }
        // Menu adapter. The returned window is discarded.
        private void ShowTeamDashboardToolWindow(object sender, EventArgs e)
        {
            GetTeamDashboardToolWindow();
        }

        // Same find-or-create, throw and show sequence for the dashboard window at instance 0.
        public TeamDashboardToolWindow GetTeamDashboardToolWindow()
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ToolWindowPane window = FindToolWindow(typeof(TeamDashboardToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new COMException(TeamArtifactsResources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return window as TeamDashboardToolWindow;
        }
        // Always shows the dashboard window first and propagates its exceptions before returning
        // the view.
        public TeamDashboardUserControl GetTeamDashboardView()
        {
            return GetTeamDashboardToolWindow().GetTeamDashboardView();
        }

        // Menu adapter that always brings the advisor window into view.
        private void ShowTeamAdvisorToolWindow(object sender, EventArgs e)
        {
            GetTeamAdvisorToolWindow();
        }

        // With bringToView false the window is still found or created, and still throws when
        // unavailable, but its frame is not shown. This lets callers reach the advisor without
        // displaying it.
        public TeamAdvisorToolWindow GetTeamAdvisorToolWindow(bool bringToView = true)
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ToolWindowPane window = FindToolWindow(typeof(TeamAdvisorToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new COMException(TeamArtifactsResources.CanNotCreateWindow);
            }
            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            if (bringToView)
            {
                ErrorHandler.ThrowOnFailure(windowFrame.Show());
            }
            return window as TeamAdvisorToolWindow;
        }
        // Uses the default bringToView of true, so getting the view always shows the advisor
        // window.
        public TeamAdvisorUserControl GetTeamCentraldView()
        {
            return GetTeamAdvisorToolWindow().GetTeamAdvisorView();
        }

        /// <summary>
        /// Menu callback that pops a message box
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            IVsUIShell uiShell = (IVsUIShell)GetService(typeof(SVsUIShell));
            Guid clsid = Guid.Empty;
            int result;
            uiShell.ShowMessageBox(
                       0,
                       ref clsid,
                       "TeamArtifact",
                       string.Format(CultureInfo.CurrentCulture, "Inside {0}.MenuItemCallback()", this.ToString()),
                       string.Empty,
                       0,
                       OLEMSGBUTTON.OLEMSGBUTTON_OK,
                       OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST,
                       OLEMSGICON.OLEMSGICON_INFO,
                       0,        // false
                       out result);
        }


        // Both out parameters write straight into the fields read by ProductDetails and ProductID.
        private void GetProductBuildID()
        {
            ProductHelpUtil.GetProductBuildID(out productVersionID,
                                              out productBuildID);
        }

        /// <summary>
        /// Returns whether the shell runs in command line mode
        /// </summary>
        public bool InCommandLineMode()
        {
            // An environment variable equal to TRUE, compared case-insensitively, returns false
            // immediately without consulting the shell. Any other value, or no value at all, falls
            // through to the shell property.
            string rtcCommandLine = Environment.GetEnvironmentVariable("RTC_VS_ICMDLM");
            if (!String.IsNullOrEmpty(rtcCommandLine))
            {
                if (String.Equals(rtcCommandLine, "TRUE", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            // If the shell service is missing, or GetProperty does not return S_OK, the method
            // reports false.
            IVsShell shell = GetService(typeof(SVsShell)) as IVsShell;
            if (shell != null)
            {
                object result;
                // shell property telling whether the shell runs in command line mode
                if (shell.GetProperty((int)__VSSPROPID.VSSPROPID_IsInCommandLineMode, out result) == VSConstants.S_OK)
                {
                    // The property value is cast directly to bool.
                    if ((bool)result)
                    {
                        // we are in build line mode
                        return true;
                    }
                }
            }
            return false;
        }

        #region IVSInstalledProduct Support

        /// <summary>
        /// Returns the resource ID of the bitmap to show in the splash screen.
        /// </summary>
        /// <param name="pIdBmp">Bitmap resource.</param>
        /// <returns>S_OK</returns>
        public int IdBmpSplash(out uint pIdBmp)
        {
            // Fixed bitmap resource ID reported to the shell for the splash screen.
            pIdBmp = 500;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Returns the resource ID of the the icon to show on help, about the VS page.
        /// </summary>
        /// <param name="pIdIco">Icon resource.</param>
        /// <returns>S_OK</returns>
        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            // Fixed icon resource ID reported for the About box.
            pIdIco = 600;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Returns the name that will be shown in the Visual Studio Help, About box.
        /// </summary>
        /// <param name="pbstrName">Name of product.</param>
        /// <returns>S_OK</returns>
        public int OfficialName(out string pbstrName)
        {
            pbstrName = TeamArtifactsResources.ProductName;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Returns the details that are shown in the Visual Studio Help, About box.
        /// </summary>
        /// <param name="pbstrProductDetails">Product details that will be shown.</param>
        /// <returns>S_OK</returns>
        public int ProductDetails(out string pbstrProductDetails)
        {
            // Version and build ID fill the format's placeholders in that order. Both are empty
            // strings if initialization never called GetProductBuildID.
            pbstrProductDetails = String.Format(CommonMessages.PRODUCT_DETAILS, productVersionID, productBuildID);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Returns the version number string that is shown in the Visual Studio Help, About box.
        /// </summary>
        /// <param name="pbstrPID">Version number.</param>
        /// <returns>S_OK</returns>
        public int ProductID(out string pbstrPID)
        {
            // Version and build ID are joined with two spaces, so "X" and "Y" become "X  Y".
            pbstrPID = $"{productVersionID}  {productBuildID}";
            return VSConstants.S_OK;
        }

        #endregion

        #region IFeedListener Support
        // The exact categories this listener accepts. Handle repeats the same list in its switch,
        // so a new category must be added in both places to be opened.
        private readonly String[] categories =
            new String[] { "com.ibm.team.process.service.projectAreaCreated",
                           "com.ibm.team.process.service.projectAreaDeleted",
                           "com.ibm.team.process.service.teamAreaCreated",
                           "com.ibm.team.process.service.teamAreaDeleted",
                           "com.ibm.team.process.service.membershipChanged",
                           "com.ibm.team.process.service.processSpecificationChanged",
                           "com.ibm.team.process.service.processCustomizationChanged",
                           "com.ibm.team.process.service.processAreaArchivedChanged" };

        // Reads the "category" entry with the indexer, so a dictionary without that key throws
        // KeyNotFoundException instead of returning false.
        public bool CanHandle(System.Collections.Generic.Dictionary<string, string> newsItemParms)
        {
            String category = newsItemParms["category"];
            return CanHandle(category);
        }

        // Null or empty categories are rejected. Matching uses string.Equals, which is ordinal and
        // case-sensitive, so a category differing only in case is not handled.
        private bool CanHandle(string itemCategory)
        {
            if (String.IsNullOrEmpty(itemCategory))
            {
                return false;
            }
            foreach (String item in categories)
            {
                if (item.Equals(itemCategory))
                {
                    return true;
                }
            }
            return false;
        }


        // Every category that passes CanHandle hits the single switch case and returns true. The
        // "resourceURL" key must be present or the indexer throws, but an empty value is allowed;
        // the item is then reported as handled without opening anything.
        public bool Handle(System.Collections.Generic.Dictionary<string, string> newsItemParms)
        {
            String itemCategory = newsItemParms["category"];
            if (CanHandle(itemCategory))
            {
                switch (itemCategory)
                {
                    case "com.ibm.team.process.service.projectAreaCreated":
                    case "com.ibm.team.process.service.projectAreaDeleted":
                    case "com.ibm.team.process.service.teamAreaCreated":
                    case "com.ibm.team.process.service.teamAreaDeleted":
                    case "com.ibm.team.process.service.membershipChanged":
                    case "com.ibm.team.process.service.processSpecificationChanged":
                    case "com.ibm.team.process.service.processCustomizationChanged":
                    case "com.ibm.team.process.service.processAreaArchivedChanged":
                        String itemid = newsItemParms["resourceURL"];
                        if (!String.IsNullOrEmpty(itemid))
                        {
                            VisualStudioFeedsUtils.OpeItemInWebBrowser(itemid);
                        }
                        return true;
                }
            }
            return false;
        }

        #endregion

        #region IVsPackageLoadEvents
        // Called for every package load while subscribed, but it acts only on the GUID in
        // GuidList.guidTeamArtifactPkg. Auto-login runs only when the event arrives on the thread
        // captured in InitializeAsync; otherwise a warning is logged. It then unadvises and zeroes
        // the cookie so the work happens once, and the cookie is zeroed even when the shell
        // service is unavailable.
        public void OnPackageLoaded(ref Guid packageGuid, IVsPackage package)
        {
            if (packageGuid == GuidList.guidTeamArtifactPkg)
            {
                System.Threading.Thread currentThread = System.Threading.Thread.CurrentThread;
                if (startupThread == currentThread)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Autologin");
                    RepositoryConnectionUtils.AutologinAll();
                }
                else
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Could not Autologin");
                }
                IVsShell6 service = this.GetService(typeof(SVsShell)) as IVsShell6;
                if (service != null)
                {
                    service.UnadvisePackageLoadEvents(cookie);
                }
                cookie = 0;
            }
        }

        #endregion

        #region private fields

        private const int BUILD_ID_LENGTH = 50;

        // Set in InitializeAsync; it stays null in command-line mode, where no load subscription
        // exists.
        private System.Threading.Thread startupThread;

        // Empty until GetProductBuildID fills it; read by ProductDetails and ProductID.
        private String productBuildID = String.Empty;

        private String productVersionID = String.Empty;

        // Holds the factory instance registered with the shell in InitializeAsync.
        private RtcEditorFactory editorFactory;

        // Created during InitializeAsync and otherwise only held here.
        private DefaultWebEventsHandler defaultWebEventsHandler;

        // Serializes the index scans in GetNewWebUIToolWindowIndex.
        private readonly object findLock = new object();

        // Guards the increment of numWebUIToolWindowsCreated.
        private readonly object updateCountLock = new object();

        // Subscription token from AdvisePackageLoadEvents. A value of 0 means no subscription was
        // made or it has already been released.
        private uint cookie;

        #endregion

        /// <summary>
        /// This inner class exists for validation of editing a URL to open a Team Artifact
        /// </summary>
        private class RTCUrlInput : IValidateableInput, IDataErrorInfo
        {
            /// <summary>
            /// The indexer validates only this column name, which must match the name of the Value
            /// property that the dialog binds to.
            /// </summary>
            private const string VALUE_COLUMN = "Value";

            // the URL to open
            private string _value;

            /// <summary>
            /// The package passes an empty string, so the dialog opens with an invalid value until
            /// a URL is entered.
            /// </summary>
            public RTCUrlInput(string value)
            {
                _value = value;
            }

            /// <summary>
            /// The setter does not validate. Errors are reported through the indexer instead.
            /// </summary>
            public string Value
            {
                set { _value = value; }

                get { return _value; }
            }

            /// <summary>
            /// Object-level error is always null; only the Value column carries an error.
            /// </summary>
            public string Error
            {
                get { return null; }
            }

            public string this[string columnName]
            {
                get
                {
                    string result = null;
                    if (columnName == VALUE_COLUMN)
                    {
                        try
                        {
                            new Uri(Value);
                        }
                        catch (Exception)
                        {
                            result = TeamArtifactsResources.InValidUrlErrorMessage;
                        }
                    }
                    return result;
                }
            }
        }
    }
}
