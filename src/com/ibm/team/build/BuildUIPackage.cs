using System;
using com.ibm.team.foundation.ui.contributionloader;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.teamartifact;
using com.ibm.team.build.ui;
using com.ibm.team.build.feeds;
using com.ibm.team.feeds;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.build.menucontributions;
using com.ibm.team.build.teamartifact;
using com.ibm.team.build.commands;
using com.ibm.team.build.notifications;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.client;

using Task = System.Threading.Tasks.Task;
using Microsoft.VisualStudio.Threading;

namespace com.ibm.team.build
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the 
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell. These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    /// </summary>
    /// <remarks>
    /// To get loaded into VS, this package must be referenced by <Asset Type="Microsoft.VisualStudio.VsPackage" ...> in .vsixmanifest file.
    /// </remarks>
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [InstalledProductRegistration(true, null, null, null)]
    //Use PLK header which is unique per plugin. For RTC java client, HEADER_NAME is RTC. For RAD, HEADER_NAME is RAD
    [ProvideLoadKey("Standard", "1.0.0.0", "RTCBuild", "IBM", 1)]
    [ProvideMenuResource(1000, 1)]
    [ProvideToolWindow(typeof(BuildToolWindow), Style = VsDockStyle.Tabbed, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2", Transient = true)]
    [Guid(GuidList.guidBuildPackagePkgString)]
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", Microsoft.VisualStudio.Shell.PackageAutoLoadFlags.BackgroundLoad)]
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}", Microsoft.VisualStudio.Shell.PackageAutoLoadFlags.BackgroundLoad)]
    public sealed class BuildUIPackage : AsyncPackage, IFeedsListener
    {
        private const int bitmapResourceID = 300;

        private static BuildTeamArtifactsContributions buildTeamArtifactsContributions;

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require 
        /// any Visual Studio service because at this point the package object is created but 
        /// not sited yet inside Visual Studio environment. The place to do all the other 
        /// initialization is the Initialize method.
        /// </summary>
        public BuildUIPackage()
        {
            // The store is replaced only when it is not already the Visual Studio one, so a second
            // package instance keeps the existing store.
            if (!(ClientEnvironment.CurrentApplicationPreferencesStore is VisualStudioApplicationPreferencesStore))
            {
                ClientEnvironment.CurrentApplicationPreferencesStore = new VisualStudioApplicationPreferencesStore();
            }
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "Running .NET FrameWork Version {0} ", Environment.Version));
            // Set in the constructor so static helpers can reach the package before
            // InitializeAsync has run.
            Instance = this;
        }

        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation
        #region Package Members

        private void ShowToolWindow(object sender, EventArgs e)
        {
            // Passing true creates the window if it does not exist yet, so a null result means
            // creation failed.
            ToolWindowPane window = FindToolWindow(typeof(BuildToolWindow), 0, true);
            if (window == null || window.Frame == null)
            {
                throw new COMException(BuildUIResources.CanNotCreateWindow);
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
        }

        /// <summary>
        /// Shows the results window as a side effect and throws a COMException when the pane is
        /// missing, of another type, or has no frame.
        /// </summary>
        public BuildToolWindow GetBuildResultsWindow()
        {
            ToolWindowPane window = FindToolWindow(typeof(BuildToolWindow), 0, true);
            if (!(window is BuildToolWindow) || window.Frame == null)
            {
                throw new COMException(BuildUIResources.CanNotCreateWindow);
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            return (BuildToolWindow)window;
        }

        /// <summary>
        /// Returns if we're in CommandLine mode based on two checks
        /// 1) Whether the RTC_VS_ICMDLM environment variable is set to true. We don't want to load RTC Toolwindow in this scenario.
        /// 2) Whether the user is in CommandLine mode. We don't wan to load RTC toolwindow in this scenario.
        /// This is required since otherwise we end up loading RTC windows unnecessarily leading to timing issues
        /// where VS shell ends up refreshing/the windows refreshes before these we load
        /// </summary>
        /// <returns></returns>
        public bool InCommandLineMode()
        {
            // Check if we're in CommandLineMode and VS is started with RTC_VS_ICMDLM = true
            string envVar = Environment.GetEnvironmentVariable("RTC_VS_ICMDLM");
            // An RTC_VS_ICMDLM value of "true", in any letter case, skips the shell query and
            // always reports not in command-line mode.
            if (!String.IsNullOrEmpty(envVar) && String.Equals(envVar, "TRUE", StringComparison.OrdinalIgnoreCase))
            {
                return false; // When VS starts with RTC_VS_ICMDLM = true, VS does't check for command line mode
            }

            // Check if user is running in CommandLine mode
            IVsShell shellService = (IVsShell)GetService(typeof(SVsShell));
            object result;
            // The result is unboxed to bool only after the call returned S_OK, so a failed query
            // never reaches the cast.
            if (shellService != null && shellService.GetProperty((int)__VSSPROPID.VSSPROPID_IsInCommandLineMode, out result) == VSConstants.S_OK && (bool)result)
            {
                // Silent ourselves; the shell is in command-line mode. There's not much we can do in this situation anyways,
                // since running the IDE requires the existence of windows we can't create.
                return true;
            }

            return false;
        }

        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            RTCTrace.Msg(TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", ToString()));
            // The base initialization runs before the switch to the main thread, matching the
            // usual AsyncPackage order.
            await base.InitializeAsync(cancellationToken, progress);
            // Switch to the main thread, since BuildUIPackage relies on being on the main thread
            await JoinableTaskFactory.SwitchToMainThreadAsync();

            // In command-line mode every registration below is skipped, so the menus, feeds,
            // favorites and tool window command stay unavailable.
            if(InCommandLineMode() == true)
            {
                return;
            }

            // Teamartifact contributions
            buildTeamArtifactsContributions = new BuildTeamArtifactsContributions();

            // Menu contributions
            MenuContributionRegistry mcr = MenuContributionRegistry.INSTANCE;
            // Context menu contributions are keyed by the wrapper type, so each type registered
            // here gets its own build menu.
            mcr.AddContextMenuContribution(typeof(BuildResultWrapper), new BuildResultMenuContribution());
            mcr.AddContextMenuContribution(typeof(BuildDefinitionWrapper), new BuildDefinitionMenuContribution());
            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(DownloadItem), new BuildDownloadItemMenuContribution());
            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(URLItem), new BuildURLItemMenuContribution());
            // The other parts' contributions to build items (work items and SCM entries on build
            // results, with the handlers they start for the result editor); loaded once, by
            // whichever package asks first.
            new MenuContributionsInitializer("Build").GetMenuContributions();

            // Feeds
            BuildFilterProvider.CreateInstance();
            // The filter provider is created before the feed configurer and the news listener, and
            // this package registers as a feeds listener last.
            BuildFeedConfigurer.CreateInstance();
            BuildNewsListener.InitBuildNewsListener();
            FeedsListenerRegistry.DefaultInstance.Register(this);

            // Notifications
            NotificationContributions.Contribute();

            // Open Urls
            com.ibm.team.foundation.ui.registry.OpenUrlListenerRegistry.DefaultInstance.Register(new BuildUrlOpenHandler());

            // Favorites
            FavoritesObjectResolverRegistry.DefaultInstance.Register("builddefintion", new BuildDefintionFavoritesObjectsResolver());
            // The "builddefintion" and "buildengine" keys have to match the type keys stored in
            // favorites for the resolvers to be found.
            FavoritesObjectResolverRegistry.DefaultInstance.Register("buildengine", new BuildEngineFavoritesObjectsResolver());

            // Add our command handlers for menu (commands must exist in the .vsct file)
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // Without a menu command service the tool window command is simply not added, and no
            // error is raised.
            if (null != mcs)
            {
                // Create the command for the tool window
                CommandID toolwndCommandID = new CommandID(GuidList.guidBuildPackageCmdSet, 257);
                // Command id 257 must match the id defined in the command table for this command
                // set.
                MenuCommand menuCommandToolWdnCommand = new MenuCommand(new EventHandler(ShowToolWindow), toolwndCommandID);
                mcs.AddCommand(menuCommandToolWdnCommand);
            }
        }

        #endregion

        public static BuildUIPackage Instance { get; private set; }

        /// <summary>
        /// Throws a NullReferenceException when called before InitializeAsync has created the
        /// contributions, or when it returned early in command-line mode.
        /// </summary>
        public static BuildTreeViewDataProvider GetDataProvider(BuildTreeViewItem item)
        {
            return buildTeamArtifactsContributions.GetDataProvider(item);
        }

        // IFeedsListener implementation
        readonly string[] categories = { "com.ibm.team.build.category.BuildResultChanged", "com.ibm.team.build.category.BuildResultDeleted" };
        /// <summary>
        /// Uses the dictionary indexer, so a missing "category" key throws a KeyNotFoundException
        /// instead of returning false.
        /// </summary>
        public bool CanHandle(Dictionary<string, string> newsItemParms)
        {
            if (string.IsNullOrEmpty(newsItemParms["category"]))
            {
                return false;
            }

            foreach (string cat in categories)
            {
                // Matching uses ordinal, case-sensitive Equals against the two build result
                // categories.
                if (cat.Equals(newsItemParms["category"]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A missing "newsLink" key throws, and an empty link or a URL the build handler cannot
        /// open yields false.
        /// </summary>
        public bool Handle(Dictionary<string, string> newsItemParms)
        {
            string url = newsItemParms["newsLink"];
            if (!string.IsNullOrEmpty(url))
            { 
                com.ibm.team.foundation.ui.IOpenUrlListener openUrlHandler = new com.ibm.team.build.commands.BuildUrlOpenHandler();
                if (openUrlHandler.CanOpen(url))
                {
                    return openUrlHandler.Open(null, url);
                }
            }

            return false;
        }
    }
}
