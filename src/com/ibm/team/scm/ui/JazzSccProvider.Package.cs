/*
 * Makes the package the Visual Studio source control provider and the host of its tool windows,
 * menu commands, solution persistence and news handling. The constructor installs Visual Studio
 * implementations into the client environment. InitializeProvider then registers services, context
 * menu contributions and listeners, and it and InitializeExtender both depend on sccService, which
 * is created in the other part of the class. Each command comes as a QueryStatus/Exec pair:
 * QueryStatus calls ShouldAllowScmOperation, which collects files through
 * GetSelectedFilesInControlledProjects, GetSelectedNodes and GetNodeFiles. Exec calls
 * GetFilesForPerformingScmOperation, maps paths through SymbolicLinkUtil, filters them by
 * SyncCache status and hands them to sccService. Multi-instance tool windows are found by scanning
 * instance ids below per-type counters that only grow.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.feeds.notifications;
using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using System.Collections;
using EnvDTE;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
//foundation namespaces
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using EnvDTE80;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.options;
using com.ibm.team.scm.ui.preferences.pages;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.notifications;
using com.ibm.team.scm.ui.filemenu.menucontributions;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.common;
using com.ibm.team.scm.ui.repositorybrowsermenu.menucontributions;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.menucontributions;
using com.ibm.team.foundation.core.utils;
using System.Diagnostics;
using System.Windows.Threading;
using System.Threading.Tasks;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.client;
using com.ibm.team.scm.ui.menucontributions;
using com.ibm.team.filesystem.ui.menucontributions;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using System.Windows;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.teamartifact.stream;
using com.ibm.team.scm.ui.teamartifact.workspace;
using com.ibm.team.scm.ui.teamartifact.component;
using com.ibm.team.scm.ui.teamartifact.snapshot;
using com.ibm.team.scm.ui.teamartifact.baseline;
using com.ibm.team.scm.ui.teamartifact.changeset;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.ui.sandboxexplorer.contextmenus;
using com.ibm.team.scm.ui.teamartifact.Container;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.embeddedwebui;
using com.ibm.team.scm.ui.editors.graphicalbaseline;
using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.ui.handlers.web;
using com.ibm.team.filesystem.changeset.ui.menucontribution;
using com.ibm.team.filesystem.changesummary.ui.menucontribution;
using com.ibm.team.filesystem.changesummary;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.scm.ui.teamartifact.scmQuery;
using com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact;
using com.ibm.team.feeds;
using com.ibm.team.scm.ui.feeds;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.foundation.core.events;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.options;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.filebrowser.menucontributions;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.teamartifact;
using com.ibm.team.scm.ui.extender;
using com.ibm.team.scm.ui.jazzproperties;

namespace com.ibm.team.scm.ui
{
    // The attributes register the package with the shell: its option pages under the source
    // control category, the services it offers, the source control provider, the solution property
    // key, and the tool windows with their docking. The one GUID string that repeats here is the
    // auto-load context and also the visibility context of the options page and tool windows, so
    // all of them appear together. The port editor and search windows allow several instances,
    // which is why later code tracks instance ids for them.
    [InstalledProductRegistration(true, null, null, null)]
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [ProvideMenuResource(1000, 1)]
    [ProvideOptionPageInCategory(typeof(SccProviderOptions), "Source Control", "Jazz Source Control", 107)]
    [ProvideToolsOptionsPageVisibility("Source Control", "Jazz Source Control", "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideOptionPageInCategory(typeof(SandboxOptionsPage), "Source Control\\Jazz Source Control", "Sandbox", 114)]
    [ProvideOptionPageInCategory(typeof(CheckinOptionsPage), "Source Control\\Jazz Source Control", "Check-in Policies", 112)]
    [ProvideOptionPageInCategory(typeof(HistoryOptionsPage), "Source Control\\Jazz Source Control", "History", 115)]
    [ProvideOptionPageInCategory(typeof(SearchOptionsPage), "Source Control\\Jazz Source Control", "Search", 118)]
    [ProvideOptionPageInCategory(typeof(VersionIdentifierOptionsPage), "Source Control\\Jazz Source Control", "Version Identifiers", 116)]
    [ProvideOptionPageInCategory(typeof(ExternalCompareOptionsPage), "Source Control\\Jazz Source Control", "External Compare Tools", 111)]
    [ProvideOptionPageInCategory(typeof(AutoLockOptionsPage), "Source Control\\Jazz Source Control", "Auto-locking", 117)]
    [ProvideService(typeof(SccProviderService), ServiceName = "Jazz Source Control Provider Service")]
    [ProvideSourceControlProvider("Jazz Source Control", "#100", IsPublishSupported = true)]
    [ProvideAutoLoad("A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideSolutionProps("JazzSourceControlProviderSolutionProperties")]
    [ProvideLoadKey("Standard", "1.0.0.0", "ScmUI", "IBM", 1)]
    [Guid("AC8810C5-F6E7-4145-83AA-FDFFF6F5506D")]
    [ProvideToolWindow(typeof(PendingChangesToolWindow), Style = VsDockStyle.Tabbed, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(PendingChangesToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideToolWindow(typeof(PortEditorToolWindow), MultiInstances = true, Style = VsDockStyle.MDI, Transient = true)]
    [ProvideToolWindow(typeof(JazzSearchToolWindow), MultiInstances = true, Style = VsDockStyle.Tabbed, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideOptionPageInCategory(typeof(SourceControlOptionPage), "Source Control\\Jazz Source Control", "ChangesOptions", 109)]
    [ProvideToolWindow(typeof(HistoryViewToolWindow), Style = VsDockStyle.Tabbed, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(HistoryViewToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideService(typeof(SSandboxToolWindowProvider))]
    [ProvideToolWindow(typeof(SandboxExplorerToolWindow), Style = VsDockStyle.Tabbed, Transient = true, Window = "3ae79031-e1bc-11d0-8f78-00a0c9110057")]
    [ProvideToolWindowVisibility(typeof(SandboxExplorerToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideService(typeof(SDocumentOpenServiceProvider))]
    [ProvideService(typeof(SChangeSetExplorerViewProvider))]
    [ProvideToolWindow(typeof(ChangeSetExplorerToolWindow), Style = VsDockStyle.Tabbed, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(ChangeSetExplorerToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideService(typeof(SChangeSummaryToolWindowProvider))]
    [ProvideToolWindow(typeof(ChangeSummaryViewToolWindow), Style = VsDockStyle.Tabbed, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(ChangeSummaryViewToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    [ProvideService(typeof(SRepositoryFileBrowserToolWindowProvider))]
    [ProvideToolWindow(typeof(RepositoryFileBrowserToolWindow), Style = VsDockStyle.Tabbed, Transient = true, Window = "4a9b7e51-aa16-11d0-a8c5-00a0c921a4d2")]
    [ProvideToolWindowVisibility(typeof(RepositoryFileBrowserToolWindow), "A2A26E11-F0AF-4f12-A447-DCDBB6430F9B")]
    public sealed partial class JazzSccProvider : Package, IHistoryViewPackage, IChangeSetExplorerViewProvider, SChangeSetExplorerViewProvider, IJazzScmSearchProvider, ISearchViewProvider, IScmFunctions, IVsPersistSolutionProps, IVsPersistSolutionOpts, IVsPackageDynamicToolOwner, IFeedsListener, ISandboxToolWindowProvider, SSandboxToolWindowProvider, IVsShellPropertyEvents, IRepositoryFileBrowserToolWindowProvider, SRepositoryFileBrowserToolWindowProvider, IDocumentOpenServiceProvider, SDocumentOpenServiceProvider, IRepositoryFileBrowserView, IPendingChangesViewProvider, IChangeSummaryViewProvider, SChangeSummaryToolWindowProvider, IPortEditorViewProvider, IGraphicalBaselineViewProvider, IScriptingMediatorProvider
    {
        // ObjectExtenders service, set by InitializeExtender; a non-null value is what makes
        // DisposeExtender unregister the extender cookies.
        private ObjectExtenders extensionManager;
        // Created in InitializeExtender from sccService; ShowJazzProperties asks it for one
        // extender per path, and it is the object registered for every CATID.
        private ResourceExtenderProvider resourceExtenderProvider;
        // The provider service, created in Initialize in the other part of the class. Almost every
        // query-status and exec handler reads it, so none of them can run before Initialize has
        // set it.
        private SccProviderService sccService;
        // Returned by ProviderName; the GUID inside the braces is the same as the package's Guid
        // attribute.
        private const string strProviderName = "Jazz Source Control Provider:{AC8810C5-F6E7-4145-83AA-FDFFF6F5506D}";
        // Key passed to SavePackageSolutionProps and matched in ReadSolutionProps; it has the same
        // text as the ProvideSolutionProps attribute, so the shell routes that section of the
        // solution file back to this package.
        private const string strSolutionPersistanceKey = "JazzSourceControlProviderSolutionProperties";
        // Key under which the per-user options stream is saved and loaded (SaveUserOptions /
        // LoadUserOptions).
        private const string strSolutionUserOptionsKey = "JazzSourceControlProvider";
        // Property-bag name holding bool.ToString() of whether the solution is controlled, so
        // "True" or "False".
        private const string strSolutionControlledProperty = "SolutionIsControlled";
        // Property-bag name for the bindings value, which WriteSolutionProps writes only for a
        // controlled solution.
        private const string strSolutionBindingsProperty = "SolutionBindings";
        // Backing field of SolutionHasDirtyProps. QuerySaveSolutionProps reads it, and
        // SaveSolutionProps resets it to false after every save.
        private bool solutionHasDirtyProps;
        // Created in InitializeProvider and only held here.
        private ScmTeamArtifactsContributions taContributions;
        // Created in InitializeProvider; the field keeps a reference to the listener handle for
        // the package's lifetime.
        private SandboxExternalChangesListenerHandle sandboxExternalChangesListener;
        // Set by the constructor. When true, InitializeProvider skips service registration and
        // each Get*Options method builds a fresh option page instead of asking the shell for the
        // registered one.
        private bool mock;
        // Advise cookie from AdviseShellPropertyChanges in Initialize; OnShellPropertyChange
        // unadvises with it once the shell leaves its zombie state and then zeroes it.
        private uint cookie;
        // Number of JazzSearchToolWindow instance ids handed out. The lookup and hide loops scan
        // ids 0..value-1, and a new window takes the current value as its id before the increment.
        private int numJazzSearchToolWindowsCreated;
        // Same scheme for PortEditorToolWindow ids: GetPortEditorToolWindow scans 0..value-1 and
        // creates id = value, then increments.
        private int numPortEditorToolWindowCreated;
        // EnvDTE configuration property read by GetOutputPaths for each build configuration.
        private const string OUTPUT_PATH = "OutputPath";
        // EnvDTE project property giving the project folder. It serves to skip projects without it
        // and as the base for relative output paths.
        private const string FULL_PATH = "FullPath";
        // EnvDTE configuration property for the intermediate build folder, handled like
        // OUTPUT_PATH.
        private const string INTERMEDIATE_PATH = "IntermediatePath";
        // Static handle to the package, set in the constructor, so it holds the most recently
        // constructed instance.
        public static JazzSccProvider Instance;
        // Instance ids handed out for history windows; GetToolWindow_HistoryView scans ids below
        // it and creates the next one when nothing is reusable.
        private int historyToolWindowsCount;
        // The last history window returned by GetToolWindow_HistoryView.
        private HistoryViewToolWindow historyViewToolWindow;
        // The sandbox explorer window, recorded each time GetSandboxExplorerToolWindow succeeds.
        private SandboxExplorerToolWindow sandboxToolwindow;
        // Instance-id counter for repository file browser windows, used like
        // historyToolWindowsCount.
        private int repositoryBrowserToolWindowsCount;
        // Set by GetToolWindow_ChangeSetExplorerView to the single (id 0) change set explorer
        // window.
        private ChangeSetExplorerToolWindow csToolWindow;
        // Set by GetChangeSummaryToolWindow to the single (id 0) change summary window.
        private ChangeSummaryViewToolWindow m_csvToolWindow;

        // One cookie per CATID in ResourceExtenderProvider.providedCATIDs, at the same index. A
        // slot stays 0 when registration threw before reaching it, and UnregisterExtenderProvider
        // skips 0.
        private int[] extenderCookies = new int[ResourceExtenderProvider.providedCATIDs.Length];
        // Project-type GUID compared with a hierarchy's class id in IsSolutionFolderProject and
        // used as the type filter in GetSolutionFoldersEnum.
        private Guid guidSolutionFolderProject = new Guid("2150E333-8FDC-42A3-9474-1A3956D46DE8");
        // File and folder patterns that GetSolutionOnlyExcludeList turns into directory-recursive
        // ignore patterns, one Pattern per entry.
        private string[] defaultIgnores = new string[] { "*.suo", "*.user", "*.ncb", "*.aps", "*.sdf", "*.opensdf", ".vs" };
        // News-item categories this package claims as a feeds listener: CanHandle accepts exactly
        // these strings, and Handle's switch dispatches each of them.
        private readonly string[] categories = new string[]
        {
            "com.ibm.team.scm.eventCategory.delivery",
            "com.ibm.team.scm.eventCategory.baselineDelivery",
            "com.ibm.team.scm.eventCategory.stream.baselineset.add",
            "com.ibm.team.scm.eventCategory.stream.baselineset.remove",
            "com.ibm.team.scm.eventCategory.newStream",
            "com.ibm.team.scm.eventCategory.deleteStream",
            "com.ibm.team.scm.eventCategory.stream.propertyChange",
            "com.ibm.team.scm.eventCategory.stream.component.add",
            "com.ibm.team.scm.eventCategory.stream.component.drop",
            "com.ibm.team.scm.eventCategory.stream.component.replace",
            "com.ibm.team.scm.eventCategory.stream.lock.acquire",
            "com.ibm.team.scm.eventCategory.stream.lock.release"
        };

        // Sets up the property extenders used by the Jazz properties dialog. It needs sccService
        // to exist already, because the provider is built from it. It also subscribes to the
        // sandbox explorer's JazzProperties event, so that explorer opens the same dialog.
        private void InitializeExtender()
        {
            extensionManager = (ObjectExtenders)GetService(typeof(ObjectExtenders));
            if (extensionManager == null)
            {
                // Without the ObjectExtenders service no extender can be registered, so start-up
                // is aborted with an exception rather than continuing half-configured.
                throw new NullReferenceException(ScmUIResources.FAILED_EXTENDER);
            }
            resourceExtenderProvider = new ResourceExtenderProvider(sccService);
            SandboxExplorerEventMediator.DefaultInstance.JazzProperties += SandboxExplorer_JazzProperties;
            try
            {
                // Registers one provider per CATID. If one registration throws, the catch below
                // only logs it, and the later slots keep cookie 0.
                for (int index = 0; index < ResourceExtenderProvider.providedCATIDs.Length; index++)
                {
                    extenderCookies[index] = RegisterExtenderProvider(ResourceExtenderProvider.providedCATIDs[index]);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, ex.ToString());
            }
        }

        // The sandbox explorer path: refreshBrowser is false, so closing the dialog does not
        // refresh the Visual Studio property browser.
        private void SandboxExplorer_JazzProperties(object sender, JazzPropertiesEventArgs e)
        {
            ShowJazzProperties(e.pathList, false);
        }

        // Undoes InitializeExtender. Nothing happens when InitializeExtender never obtained the
        // service, and zero cookies are skipped one by one.
        private void DisposeExtender()
        {
            if (extensionManager != null)
            {
                foreach (int extenderCookie in extenderCookies)
                {
                    UnregisterExtenderProvider(extenderCookie);
                }
                RTCTrace.Msg(TraceLevel.Verbose, "ResourceExtenderProvider unregistered");
            }
        }

        // Registers resourceExtenderProvider for one CATID under the shared extender name and
        // returns the shell's cookie, traced in hex (a cookie of 26 logs as 0x1A).
        private int RegisterExtenderProvider(string CATID)
        {
            int extenderCookie = extensionManager.RegisterExtenderProvider(CATID, ResourceExtenderProvider.ExtenderName, resourceExtenderProvider, string.Empty);
            RTCTrace.Msg(TraceLevel.Verbose, string.Format("ResourceExtenderProvider registered 0x{0:X}", extenderCookie));
            return extenderCookie;
        }

        private void UnregisterExtenderProvider(int cookie)
        {
            // Cookie 0 marks a slot that was never registered, so it is not passed to the shell.
            if (cookie != 0)
            {
                extensionManager.UnregisterExtenderProvider(cookie);
            }
        }

        // Builds one extender per path, in list order, and shows them together in a modal
        // PropertyBrowserDialog. With refreshBrowser the Visual Studio property browser is
        // refreshed after the dialog closes. Every dialog wires RefreshRequested so that a refresh
        // marks the affected extenders dirty.
        private void ShowJazzProperties(IList<string> pathList, bool refreshBrowser)
        {
            ArrayList extenders = new ArrayList();
            PropertyBrowserDialog dialog;
            foreach (string path in pathList)
            {
                // Each extender comes from resourceExtenderProvider, so InitializeExtender must
                // have run before this dialog can open.
                extenders.Add(resourceExtenderProvider.GetExtender(path, true, default(PROPERTIES_EDIT_MODE)));
            }
            dialog = new PropertyBrowserDialog(null, null, extenders);
            if (refreshBrowser)
            {
                dialog.Closed += propertyDialog_Closed;
            }
            // RefreshRequested is wired for every dialog, independent of refreshBrowser.
            dialog.RefreshRequested += dialog_PropertiesRefreshed;
            WPFUtil.ShowModalDialog(dialog);
        }

        // Marks every extender named in the refresh request dirty. The cast expects the dialog to
        // pass back the ResourceExtender objects created in ShowJazzProperties.
        private void dialog_PropertiesRefreshed(object sender, RefreshPropertiesArgs e)
        {
            foreach (object extender in e.ResourceExtenders)
            {
                ((ResourceExtender)extender).MarkDirty();
            }
        }

        // Runs only for dialogs opened with refreshBrowser true. If the UI shell service is
        // unavailable, nothing is refreshed.
        private void propertyDialog_Closed(object sender, EventArgs e)
        {
            IVsUIShell uiShell = GetService(typeof(SVsUIShell)) as IVsUIShell;
            if (uiShell != null)
            {
                // Asks the shell to refresh the property browser; the integer is passed as given.
                uiShell.RefreshPropertyBrowser(-2147352570);
            }
        }

        // Parameterless constructor used when the shell creates the package; it runs in non-mock
        // mode.
        public JazzSccProvider() : this(false)
        {
        }

        // Records the instance in the static Instance. It installs the Visual Studio
        // install-registry and preferences-store implementations only when the current ones are of
        // another type, so constructing a second package keeps the objects the first one
        // installed. Logging is set up here, before Initialize.
        public JazzSccProvider(bool mock)
        {
            Instance = this;
            this.mock = mock;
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
            RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentUICulture, "Entering constructor for: {0}", this.ToString()));
        }

        // Service-creator callback registered in InitializeProvider. SSccInteractionService gets a
        // new SccInteractionService bound to this package. The other five registered service types
        // are implemented by the package itself, so it returns this. A call from another
        // container, or for any other type, logs a warning and returns null.
        private object CreateService(IServiceContainer container, Type serviceType)
        {
            if (container != this)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ServicesPackage.CreateService called from an unexpected service container.");
                return null;
            }
            if (typeof(SSccInteractionService) == serviceType)
            {
                return new SccInteractionService(this);
            }
            if (typeof(SSandboxToolWindowProvider) == serviceType)
            {
                return this;
            }
            if (typeof(SDocumentOpenServiceProvider) == serviceType)
            {
                return this;
            }
            if (typeof(SRepositoryFileBrowserToolWindowProvider) == serviceType)
            {
                return this;
            }
            if (typeof(SChangeSummaryToolWindowProvider) == serviceType)
            {
                return this;
            }
            if (typeof(SChangeSetExplorerViewProvider) == serviceType)
            {
                return this;
            }
            RTCTrace.Msg(TraceLevel.Warning, "ServicesPackage.CreateService called for an unknown service type.");
            return null;
        }

        // Wires the package into the client libraries. It swaps in Visual Studio implementations
        // where the current ones are of another type, and sets the package as the pending-changes,
        // port-editor, graphical-baseline and scripting-mediator provider. It forces several
        // singletons into existence and registers services unless mock. It then adds the
        // context-menu contributions for each wrapper type, plus URL listeners, favorites
        // resolvers, the feeds listener and the team advisor link handler. Initialize calls it
        // after the command-line check, so command-line builds skip all of it.
        private void InitializeProvider()
        {
            if (!(ClientUIEnvironment.CurrentClientUIProvider is VisualStudioClientUIProvider))
            {
                ClientUIEnvironment.CurrentClientUIProvider = new VisualStudioClientUIProvider();
            }
            if (!(ClientEnvironment.CurrentLanguageProvider is VisualStudioLanguageProvider))
            {
                ClientEnvironment.CurrentLanguageProvider = new VisualStudioLanguageProvider();
            }
            if (!(FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider is VisualStudioPendingChangesCommandsProvider))
            {
                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider = new VisualStudioPendingChangesCommandsProvider();
            }
            if (!(ScmClientUIEnvironment.CurrentClientLoadHelper is VisualStudioScmClientLoadHelper))
            {
                ScmClientUIEnvironment.CurrentClientLoadHelper = new VisualStudioScmClientLoadHelper();
            }
            if (!(ScmClientUIEnvironment.CurrentFileOpenUtility is VisualStudioFileOpenUtility))
            {
                ScmClientUIEnvironment.CurrentFileOpenUtility = new VisualStudioFileOpenUtility(this);
            }
            if (!(FilesystemClientUIEnvironment.CurrentSandboxHelper is VisualStudioSandboxHelper))
            {
                FilesystemClientUIEnvironment.CurrentSandboxHelper = new VisualStudioSandboxHelper();
            }
            if (!(FilesystemClientUIEnvironment.CurrentDeliverContext is VisualStudioDeliverContext))
            {
                FilesystemClientUIEnvironment.CurrentDeliverContext = new VisualStudioDeliverContext();
            }
            if (!(FilesystemClientEnvironment.CurrentScmPreferences is VisualStudioScmPreferences))
            {
                FilesystemClientEnvironment.CurrentScmPreferences = new VisualStudioScmPreferences();
            }
            // Assigned unconditionally, unlike the type-checked providers above, so the latest
            // package always wins these four slots.
            FilesystemClientUIEnvironment.CurrentPendingChangesViewProvider = this;
            FilesystemClientUIEnvironment.PortEditorViewProvider = this;
            ScmClientUIEnvironment.GraphicalBaselineViewProvider = this;
            ScmClientUIEnvironment.ScriptingMediatorProvider = this;
            // Reading the singleton only forces its creation now; the value is discarded.
            _ = PortsDataCache.Instance;
            if (!(FeedsAndNotificationsEnvironment.CurrentNotificationsManager is VisualStudioNotificationsManager))
            {
                FeedsAndNotificationsEnvironment.CurrentNotificationsManager = new VisualStudioNotificationsManager();
            }
            // Discarding these instances forces the workspace tracker and sandbox information
            // cache to be created during start-up rather than on first use.
            _ = WorkspaceTracker.DefaultInstance;
            _ = SandboxInformatonCache.DefaultInstance;
            RTCTrace.Msg(TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "Running .NET FrameWork Version {0} ", Environment.Version));
            taContributions = new ScmTeamArtifactsContributions();
            sandboxExternalChangesListener = new SandboxExternalChangesListenerHandle();
            // Constructed for its side effects only; no reference is kept.
            new OpenChangeSetRequestListener(this);
            // In mock mode the service container is left alone, so CreateService is never reached.
            if (!mock)
            {
                IServiceContainer serviceContainer = this;
                ServiceCreatorCallback callback = new ServiceCreatorCallback(CreateService);
                // The final true promotes each service to the shell's global service provider.
                // Every registration goes through CreateService, so the object is created the
                // first time it is requested.
                serviceContainer.AddService(typeof(SSccInteractionService), callback, true);
                serviceContainer.AddService(typeof(SSandboxToolWindowProvider), new ServiceCreatorCallback(CreateService), true);
                serviceContainer.AddService(typeof(SDocumentOpenServiceProvider), new ServiceCreatorCallback(CreateService), true);
                serviceContainer.AddService(typeof(SRepositoryFileBrowserToolWindowProvider), new ServiceCreatorCallback(CreateService), true);
                serviceContainer.AddService(typeof(SChangeSummaryToolWindowProvider), new ServiceCreatorCallback(CreateService), true);
                serviceContainer.AddService(typeof(SChangeSetExplorerViewProvider), new ServiceCreatorCallback(CreateService), true);
            }
            // Several wrapper types receive more than one contribution (WorkspaceWrapper,
            // ComponentWrapper, ChangeSetWrapper, among others). Each call adds another
            // contribution for that type rather than replacing the earlier one.
            MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new CommonWorkspaceContextMenu());
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new CommonComponentContextMenu());
            registry.AddContextMenuContribution(typeof(SnapshotWrapper), new CommonSnapshotContextMenu());
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new ComponentContextMenu());
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new StreamContextMenu());
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new WorkspaceContextMenu());
            registry.AddContextMenuContribution(typeof(ScmQueryItemWrapper), new ScmQueryContextMenu(this));
            registry.AddContextMenuContribution(typeof(ContainerWrapper), new ContainerContextMenu(this));
            registry.AddContextMenuContribution(typeof(AllScmQueriesNode), new AllScmQueriesContextMenu(this));
            registry.AddContextMenuContribution(typeof(SnapshotWrapper), new SnapshotContextMenu(this));
            registry.AddContextMenuContribution(typeof(BaselineWrapper), new BaselineContextMenu(this));
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new ChangesetContextMenu(this));
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new ResumeChangeSetMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new DiscardSuspendedChangeSetMenuContribution());
            registry.AddContextMenuContribution(typeof(SandboxItemWrapper), new FileItemOpenRemoteMenuContribution());
            registry.AddContextMenuContribution(typeof(SandboxItemWrapper), new FileItemOpenLocalMenuContribution());
            registry.AddContextMenuContribution(typeof(SymbolicLinkItemWrapper), new FileItemOpenLocalMenuContribution());
            registry.AddContextMenuContribution(typeof(ResourceWrapper), new IgnoreMenuContribution());
            registry.AddContextMenuContribution(typeof(ResourceWrapper), new UnIgnoreMenuContribution());
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new FileItemOpenRemoteMenuContribution());
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new FileItemOpenLocalMenuContribution());
            registry.AddContextMenuContribution(typeof(BaselineWrapper), new BaselinePropertiesMenuContribution());
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new LockComponentMenuContribution());
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new UnlockComponentMenuContribution());
            // The history view's operations page reaches the package through this static, so it
            // must be set before any history view opens.
            HistoryViewOperationsPage.HISTORY_VIEW_PACKAGE = this;
            ComponentHierarchyManager.CreateInstance();
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new NewMenuContribution(this));
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new LoadMenuContribution());
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new UnloadWorkspaceMenuContribution(this));
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new ReplaceInFlowTargetMenuContribution());
            registry.AddContextMenuContribution(typeof(SnapshotWrapper), new PromoteSnapshotsMenuContribution(this));
            registry.AddContextMenuContribution(typeof(SnapshotWrapper), new DeleteSnapshotsMenuContribution(this));
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new LoadMenuContribution());
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new ShowOnComponentMenuContribution(this));
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new UnloadComponentsMenuContribution(this));
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new ComponentReplaceWithMenuContribution());
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new ReplaceInFlowTargetMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new ContentAcceptMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new DiscardChangeSetMenuContribution(FilesystemOperationInVSContextManager.DefaultInstance));
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new ReverseChangeSetMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new EditChangeSetCommentMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new OslcChangeSetMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new OpenRelatedChangeSetsMenuContribution(this));
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new CopyUrlTextChangeSetMenuContribution());
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new LockResourcesMenuContribution());
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new UnlockResourcesMenuContribution());
            registry.AddContextMenuContribution(typeof(LockWrapper), new UnlockLocksMenuContribution());
            registry.AddContextMenuContribution(typeof(LockWrapper), new TransferLocksMenuContribution());
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new ShowMenuContribution(this));
            registry.AddContextMenuContribution(typeof(SnapshotWrapper), new SnapshotShowFilesMenuContribution(this));
            registry.AddContextMenuContribution(typeof(BaselineWrapper), new BaselineShowFilesMenuContribution(this));
            registry.AddContextMenuContribution(typeof(FolderWrapper), new FolderHistoryMenuContribution(this));
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new FileHistoryMenuContribution(this));
            registry.AddContextMenuContribution(typeof(SandboxItemWrapper), new SandboxItemHistoryMenuContribution(this));
            registry.AddContextMenuContribution(typeof(SymbolicLinkItemWrapper), new SymlinkHistoryMenuContribution(this));
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new ShowInHistoryMenuContribution(this));
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new com.ibm.team.scm.ui.historyview.menucontributions.LoadFileMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new com.ibm.team.scm.ui.historyview.menucontributions.OpenChangeSetInWebMenuContribution());
            registry.AddContextMenuContribution(typeof(SandboxItemWrapper), new SandboxExplorerContextMenu());
            registry.AddContextMenuContribution(typeof(SandboxWorkingCopy), new SandboxContextMenu());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new OpenChangeSetMenuContribution(this));
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new CompareOperationMenuContribution(this));
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new CompareOperationMenuContribution(this));
            registry.AddContextMenuContribution(typeof(SnapshotWrapper), new CompareOperationMenuContribution(this));
            registry.AddContextMenuContribution(typeof(BaselineWrapper), new CompareOperationMenuContribution(this));
            registry.AddContextMenuContribution(typeof(PortWrapper), new OpenChangeSetMenuContribution(this));
            // Constructed for its side effects only; no reference is kept.
            new ChangeSetDisplay(this);
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new OpenChangeSummaryMenuContribution(this));
            registry.AddContextMenuContribution(typeof(PortWrapper), new OpenChangeSummaryMenuContribution(this));
            // ChangeSummaryOpenUrlListener and ScmUrlOpenHandler (registered further down) both go
            // into the same URL-listener registry.
            OpenUrlListenerRegistry.DefaultInstance.Register(new ChangeSummaryOpenUrlListener(this));
            // The same resolver type is registered for both favorite kinds, "workspace" and
            // "stream".
            FavoritesObjectResolverRegistry.DefaultInstance.Register("workspace", new ScmFavoritesObjectsResolver());
            FavoritesObjectResolverRegistry.DefaultInstance.Register("stream", new ScmFavoritesObjectsResolver());
            registry.AddContextMenuContribution(typeof(SnapshotWrapper), new CreateRepositoryObjectsFromSnapshotMenuContribution());
            registry.AddContextMenuContribution(typeof(TeamAreaWrapper), new SearchTeamAreaStreamsMenuContribution(this));
            registry.AddContextMenuContribution(typeof(ContributorWrapper), new SearchInContributorContextMenuContribution(this));
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new LoadAsMenuContribution(this));
            registry.AddContextMenuContribution(typeof(FolderWrapper), new LoadAsMenuContribution(this));
            registry.AddContextMenuContribution(typeof(SymbolicLinkItemWrapper), new LoadAsMenuContribution(this));
            ScmFeedFilterProvider.CreateInstance();
            // Registers the package as a feeds listener; the feed system then calls CanHandle and
            // Handle for news items.
            FeedsListenerRegistry.DefaultInstance.Register(this);
            NotificationContributions.Contribute();
            NewsListener.InitNewsListener();
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new AnnotateMenuContribution(this));
            registry.AddContextMenuContribution(typeof(SandboxItemWrapper), new AnnotateMenuContribution(this));
            AdviseActionsEventHandler.StartListening();
            // Description-link clicks from the team advisor land in AdviseDescriptionLinkClick,
            // which highlights items in the pending changes view.
            TeamAdvisorEventMediator.DefaultInstance.DescriptionLinkClick += AdviseDescriptionLinkClick;
            OpenUrlListenerRegistry.DefaultInstance.Register(new ScmUrlOpenHandler());
            // Both discards exist only to create the web-link listener singletons now.
            _ = ChangeSetMenuContributionOnWebListener.DefaultInstance;
            _ = PendingChangesCommandOnWebLinkListener.DefaultInstance;
        }

        // Loads the external menu contributions for the "Scm" id. Awaiting TaskScheduler.Default
        // (Microsoft.VisualStudio.Threading) moves the work to a thread-pool thread, so it does
        // not block the UI thread. Initialize starts it through JoinableTaskFactory.RunAsync
        // without awaiting it.
        private async Task RegisterExternalMenuContributionsAsync()
        {
            await TaskScheduler.Default;
            new MenuContributionsInitializer("Scm").GetMenuContributions();
        }

        // Contributes the pending-changes filters; the ExcludeNonSolutionItemsFilter instance is
        // constructed for its side effects only, with no reference kept.
        private void RegisterPendingChangesFilters()
        {
            PendingChangesFilterProvider.ContributeFilters();
            new ExcludeNonSolutionItemsFilter();
        }

        // The public new hides the protected Package.GetService, so code holding the package can
        // query services directly; it forwards unchanged to the base.
        public new object GetService(Type serviceType)
        {
            return base.GetService(serviceType);
        }

        // The command is enabled only while the provider service is the active source control
        // provider; its visibility is left to the command table.
        private void CanOpenLCSEditor(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (command != null)
            {
                command.Enabled = sccService.Active;
            }
        }

        // The command only raises the LCS open event on ScmEventMediator; the code that opens the
        // editor listens there.
        private void OpenLCSEditor(object sender, EventArgs e)
        {
            ScmEventMediator.DefaultInstance.OnLCSOpen();
        }

        // Subscribed by SetupBuildHandlers. Scope and action are ignored, so every finished build
        // passes the current error list to SolutionBuildEventMediator.
        public void BuildEvents_OnBuildDone(vsBuildScope Scope, vsBuildAction Action)
        {
            IDictionary<string, MessageInfomation> errors = SolutionBuildOutputUtil.GetErrorList();
            SolutionBuildEventMediator.DefaultInstance.OnBuildDone(errors);
        }

        // Returns null when the DTE service is not available; callers check for null before using
        // it.
        private DTE2 GetDTE2()
        {
            DTE dte = GetService(typeof(DTE)) as DTE;
            if (dte == null)
            {
                return null;
            }
            return dte.Application as DTE2;
        }

        // Raised through CoreEventsMediator when the daemon reports it is not logged in. It logs
        // out of every repository that FilesystemClient returns for logout, using a monitor that
        // reports no progress.
        private void OnDaemonNotLoggedIn(object sender, EventArgs e)
        {
            foreach (ITeamRepository repository in FilesystemClient.DefaultInstance.GetRepositoriesToLogoutFrom(new NullProgressMonitor()))
            {
                repository.Logout();
            }
        }

        // Runs in an OperationRunner that reports to the status bar, so start-up does not wait for
        // it. The work is obtaining the filesystem REST client, reported under the STARTING_DAEMON
        // message. Registering the log-path listener can fail without failing the operation,
        // because that exception is only logged.
        private void StartDaemon()
        {
            new OperationRunner<object, object>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, CommonMessages.ERROR_TITLE)).Run((object repository, IProgressMonitor monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.STARTING_DAEMON, 1);
                try
                {
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(monitor);
                    _ = ContributeLogPaths.Instance;
                    try
                    {
                        ContributeLogPaths.registerEventListener();
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Unable to register the event listener " + ex);
                    }
                }
                finally
                {
                    // Done runs in finally, so the status bar progress ends even when obtaining
                    // the REST client throws.
                    monitor.Done();
                }
                return null;
            }, null, null);
        }

        // Disposes the provider service, then unregisters the extender cookies, then lets the base
        // package dispose.
        protected override void Dispose(bool disposing)
        {
            RTCTrace.Msg(TraceLevel.Warning, string.Format(CultureInfo.CurrentUICulture, "Entering Dispose() of: {0}", this.ToString()));
            if (sccService != null)
            {
                sccService.Dispose();
            }
            DisposeExtender();
            base.Dispose(disposing);
        }

        // Part of the provider contract; the package takes no action when its active state
        // changes.
        public void OnActiveStateChange()
        {
        }

        // The fixed provider name, including the package GUID.
        public string ProviderName
        {
            get
            {
                return strProviderName;
            }
        }

        // Used as the BeforeQueryStatus of the pending-changes command: enabled only while the
        // provider is active.
        private void PendingChanges_BeforeQueryStatus(object sender, EventArgs e)
        {
            (sender as OleMenuCommand).Enabled = sccService.Active;
        }

        private void ShowToolWindow_PendingChangesView(object sender, EventArgs e)
        {
            ShowToolWindow_PendingChangesView();
        }

        // Looks up instance 0 without creating it (create = false), so it returns null until the
        // pending changes window has been created at least once.
        public AbstractPendingChangesControl GetPendingChangesView()
        {
            ToolWindowPane window = FindToolWindow(typeof(PendingChangesToolWindow), 0, false);
            if (window == null || window.Frame == null)
            {
                return null;
            }
            return ((PendingChangesToolWindow)window).PendingChangesView;
        }

        // Creates instance 0 of the pending changes window if needed and shows it. A missing pane
        // or frame is turned into a COMException instead of a null return.
        public PendingChangesToolWindow ShowToolWindow_PendingChangesView()
        {
            ToolWindowPane window = FindToolWindow(typeof(PendingChangesToolWindow), 0, true);
            if (window == null || window.Frame == null)
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow);
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            return (PendingChangesToolWindow)window;
        }

        // Raised by FilesystemEventMediator when a workspace is tracked; the pending changes
        // window is brought forward.
        private void OnTrackWorkspace(object sender, SandboxWorkspaceActivityEventArgs e)
        {
            ShowToolWindow_PendingChangesView();
        }

        // Finds or creates the port editor for one input. It scans ids
        // 0..numPortEditorToolWindowCreated-1 for a live, undisposed window whose editor input
        // equals input. For example, with count 3 and a match at id 1, window 1 is shown. With no
        // match and create true, id 3 is created and the count becomes 4. With no match and create
        // false it throws COMException, which ClosePortEditor catches.
        public PortEditorToolWindow GetPortEditorToolWindow(PortEditorInput input, bool create)
        {
            ToolWindowPane window = null;
            for (int index = 0; index < numPortEditorToolWindowCreated; index++)
            {
                ToolWindowPane pane = FindToolWindow(typeof(PortEditorToolWindow), index, false);
                if (pane != null && pane.Frame != null && pane is PortEditorToolWindow)
                {
                    PortEditorToolWindow portEditorWindow = pane as PortEditorToolWindow;
                    TabbedPortEditor editor = portEditorWindow.GetPortEditorControl();
                    if (editor != null && !portEditorWindow.IsToolWindowDisposed && input.Equals(editor.Input))
                    {
                        window = pane;
                        break;
                    }
                }
            }
            if (window == null && create)
            {
                // Post-increment: the new window uses the old count as its id, so ids stay dense
                // from 0.
                window = FindToolWindow(typeof(PortEditorToolWindow), numPortEditorToolWindowCreated++, true);
            }
            if (window == null || window.Frame == null || !(window is PortEditorToolWindow))
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow);
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            return (PortEditorToolWindow)window;
        }

        // Shows a port editor frame and reports success as a bool instead of throwing. A null pane
        // or frame gives false, and a Show failure is logged at Warning as its type, message and
        // stack trace.
        private bool ShowToolWindow_PortEditor(ToolWindowPane window)
        {
            bool shown = false;
            if (window != null && window.Frame != null)
            {
                try
                {
                    ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
                    shown = true;
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("{0} thrown", ex.GetType().Name));
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                    RTCTrace.Msg(TraceLevel.Warning, ex.StackTrace);
                }
            }
            return shown;
        }

        // Always passes create = true, so it opens a window for an input that has none yet.
        // GetPortEditorToolWindow throws rather than returning null when that fails.
        public TabbedPortEditor GetPortEditorView(PortEditorInput input)
        {
            ToolWindowPane window = GetPortEditorToolWindow(input, true);
            if (window == null || window.Frame == null)
            {
                return null;
            }
            return ((PortEditorToolWindow)window).GetPortEditorControl();
        }

        // Looks up the window with create = false and closes its frame with the given flag value,
        // then disposes the pane. When no window matches, GetPortEditorToolWindow throws
        // COMException; the catch logs it at Info, so closing an editor that is not open does
        // nothing visible.
        public void ClosePortEditor(PortEditorInput input)
        {
            try
            {
                ToolWindowPane window = GetPortEditorToolWindow(input, false);
                if (window == null || window.Frame == null)
                {
                    return;
                }
                IVsWindowFrame frame = window.Frame as IVsWindowFrame;
                if (frame != null)
                {
                    frame.CloseFrame(65792u);
                }
                window.Dispose();
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to programatically close the Port Editor for input: " + ex);
            }
        }

        // Keeps one graphical baseline editor per component: the controller key is "graph" +
        // ComponentId (component "abc" gives "graphabc"). An existing editor gets the new input
        // and is brought forward; otherwise the new controller gets the input and creates its
        // editor.
        public void OpenGraphicalBaselineView(GraphicalBaselineInput input)
        {
            bool exists;
            RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetController(null, "graph" + input.ComponentId, out exists, GraphicalBaselineEditViewControllerFactory.DefaultInstance);
            if (exists)
            {
                controller.RefreshContext(input);
                controller.ShowEditor();
                return;
            }
            controller.SetEditorData(input);
            controller.CreateSimpleEditor();
        }

        // Calls the same GetController as OpenGraphicalBaselineView, keyed "graph" + ComponentId,
        // and returns only whether that controller already existed.
        public bool IsGraphicalBaselineViewOpen(GraphicalBaselineInput input)
        {
            bool exists;
            RtcEditorManager.DefaultInstance.GetController(null, "graph" + input.ComponentId, out exists, GraphicalBaselineEditViewControllerFactory.DefaultInstance);
            return exists;
        }

        // Every call returns a new ScriptingMediatorObject for the given input, browser and
        // dispatcher.
        public EmbeddedScriptingMediator getScriptingMediator(ScriptingMediatorInput input, System.Windows.Forms.WebBrowser webBrowser, Dispatcher obj)
        {
            return new ScriptingMediatorObject(input, webBrowser, obj);
        }

        private void ShowToolWindow_SearchView(object sender, EventArgs e)
        {
            GetToolWindow_SearchView();
        }

        // Reuses the first search window that is visible and not pinned. Pinned windows keep their
        // results and are never handed out here. If none qualifies, a new instance id is created
        // even when hidden windows exist. For example, with windows 0 (pinned) and 1 (hidden), a
        // new window 2 is created.
        public JazzSearchToolWindow GetToolWindow_SearchView()
        {
            ToolWindowPane window;
            for (int index = 0; index < numJazzSearchToolWindowsCreated; index++)
            {
                ToolWindowPane pane = FindToolWindow(typeof(JazzSearchToolWindow), index, false);
                // IsVisible returns S_OK only for a visible frame, so hidden or closed search
                // windows are skipped.
                if (pane != null && pane.Frame != null && pane is JazzSearchToolWindow && !((JazzSearchToolWindow)pane).IsPinned && ((IVsWindowFrame)pane.Frame).IsVisible() == VSConstants.S_OK)
                {
                    ErrorHandler.ThrowOnFailure(((IVsWindowFrame)pane.Frame).Show());
                    return (JazzSearchToolWindow)pane;
                }
            }
            window = FindToolWindow(typeof(JazzSearchToolWindow), numJazzSearchToolWindowsCreated++, true);
            if (!(window is JazzSearchToolWindow) || window.Frame == null)
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow);
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            return (JazzSearchToolWindow)window;
        }

        private void ShowToolWindow_HistoryView(object sender, EventArgs e)
        {
            // Menu entry point: a null input selects any reusable history window.
            GetToolWindow_HistoryView(null);
        }

        // Same as GetHistoryView(null): any reusable history window, or a new one.
        public HistoryView GetHistoryView()
        {
            return GetHistoryView(null);
        }

        // The window is chosen by input (see GetToolWindow_HistoryView) and shown before its view
        // is returned.
        public HistoryView GetHistoryView(IHistoryInput input)
        {
            return GetToolWindow_HistoryView(input).GetHistoryView();
        }

        // Picks or creates the window for this input, then loads the input into its view.
        public void ShowHistory(IHistoryInput input)
        {
            HistoryView historyView = GetHistoryView(input);
            if (historyView != null)
            {
                historyView.ShowHistory(input);
            }
        }

        // History menu command: enabled only while the provider is active.
        private void HistoryView_BeforeQueryStatus(object sender, EventArgs e)
        {
            (sender as OleMenuCommand).Enabled = sccService.Active;
        }

        // Chooses a history window among the visible ones. An exact input match (HasSameInput)
        // wins; failing that, the first unpinned one; failing that, a new id. For example, with 0
        // pinned showing file A and 1 unpinned showing file B, input A returns window 0 and input
        // C reuses window 1. The chosen window is recorded in historyViewToolWindow.
        public HistoryViewToolWindow GetToolWindow_HistoryView(IHistoryInput input)
        {
            ToolWindowPane window = null;
            HistoryViewToolWindow reusableWindow = null;
            for (int index = 0; index < historyToolWindowsCount; index++)
            {
                ToolWindowPane pane = FindToolWindow(typeof(HistoryViewToolWindow), index, false);
                // Windows that are hidden are ignored entirely, even if they hold the same input.
                if (pane != null && pane.Frame != null && pane is HistoryViewToolWindow && ((IVsWindowFrame)pane.Frame).IsVisible() == VSConstants.S_OK)
                {
                    HistoryViewToolWindow historyWindow = (HistoryViewToolWindow)pane;
                    if (historyWindow.HasSameInput(input))
                    {
                        window = pane;
                        break;
                    }
                    if (reusableWindow == null && !historyWindow.IsPinned)
                    {
                        reusableWindow = historyWindow;
                    }
                }
            }
            if (window == null)
            {
                window = reusableWindow;
                if (reusableWindow == null)
                {
                    // Post-increment gives the new window the next free id and moves the counter
                    // past it.
                    window = FindToolWindow(typeof(HistoryViewToolWindow), historyToolWindowsCount++, true);
                }
            }
            if (!(window is HistoryViewToolWindow) || window.Frame == null)
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow1);
            }
            historyViewToolWindow = (HistoryViewToolWindow)window;
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            return historyViewToolWindow;
        }

        // The change set explorer is single-instance (id 0). Unlike
        // GetToolWindow_ChangeSetExplorerView, this command handler reports failure with
        // NotSupportedException and does not record the window.
        private void ShowToolWindow_ChangeSetExplorerView(object sender, EventArgs e)
        {
            ToolWindowPane window = FindToolWindow(typeof(ChangeSetExplorerToolWindow), 0, true);
            if (window == null || window.Frame == null)
            {
                throw new NotSupportedException(ScmUIResources.CanNotCreateWindow);
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
        }

        // Enabled only while the provider is active.
        private void ChangeExplorer_BeforeQueryStatus(object sender, EventArgs e)
        {
            (sender as OleMenuCommand).Enabled = sccService.Active;
        }

        // Single-instance (id 0) change summary window, created if needed and shown; failure
        // raises NotSupportedException.
        private void ShowToolWindow_ChangeSummaryView(object sender, EventArgs e)
        {
            ToolWindowPane window = FindToolWindow(typeof(ChangeSummaryViewToolWindow), 0, true);
            if (window == null || window.Frame == null)
            {
                throw new NotSupportedException(ScmUIResources.CanNotCreateWindow);
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
        }

        // Enabled only while the provider is active.
        private void ChangeSummaryView_BeforeQueryStatus(object sender, EventArgs e)
        {
            (sender as OleMenuCommand).Enabled = sccService.Active;
        }

        // Creates instance 0 of the sandbox explorer if needed, records it in sandboxToolwindow
        // and shows it; a missing pane or frame throws COMException.
        public SandboxExplorerToolWindow GetSandboxExplorerToolWindow()
        {
            ToolWindowPane window = FindToolWindow(typeof(SandboxExplorerToolWindow), 0, true);
            if (!(window is SandboxExplorerToolWindow) || window.Frame == null)
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow);
            }
            sandboxToolwindow = (SandboxExplorerToolWindow)window;
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            return sandboxToolwindow;
        }

        // Menu handler; the returned window is discarded.
        public void ShowToolWindow_SandboxExplorer(object sender, EventArgs e)
        {
            GetSandboxExplorerToolWindow();
        }

        // The provider-interface entry point to the same window.
        public void ShowSandboxExplorerToolWindow()
        {
            GetSandboxExplorerToolWindow();
        }

        // Enabled only while the provider is active.
        private void SandboxExplorer_BeforeQueryStatus(object sender, EventArgs e)
        {
            (sender as OleMenuCommand).Enabled = sccService.Active;
        }

        // The menu opens a browser with no input, so any visible unpinned browser is reused.
        private void ShowToolWindow_FileBrowser(object sender, EventArgs e)
        {
            GetToolWindow_FileBrowser(null);
        }

        public RepositoryFileBrowserToolWindow GetToolWindow_FileBrowser()
        {
            return GetToolWindow_FileBrowser(null);
        }

        // Uses the same selection rules as GetToolWindow_HistoryView, with
        // repositoryBrowserToolWindowsCount as the id counter. Among visible browsers the one with
        // the same input wins, then the first unpinned one, then a new instance.
        public RepositoryFileBrowserToolWindow GetToolWindow_FileBrowser(ParmsRepositoryFileBrowser input)
        {
            ToolWindowPane window = null;
            RepositoryFileBrowserToolWindow reusableWindow = null;
            for (int index = 0; index < repositoryBrowserToolWindowsCount; index++)
            {
                ToolWindowPane pane = FindToolWindow(typeof(RepositoryFileBrowserToolWindow), index, false);
                if (pane != null && pane.Frame != null && pane is RepositoryFileBrowserToolWindow && ((IVsWindowFrame)pane.Frame).IsVisible() == VSConstants.S_OK)
                {
                    RepositoryFileBrowserToolWindow browserWindow = pane as RepositoryFileBrowserToolWindow;
                    if (browserWindow.HasSameInput(input))
                    {
                        window = pane;
                        break;
                    }
                    if (reusableWindow == null && !browserWindow.IsPinned)
                    {
                        reusableWindow = browserWindow;
                    }
                }
            }
            if (window == null)
            {
                window = reusableWindow;
                if (reusableWindow == null)
                {
                    window = FindToolWindow(typeof(RepositoryFileBrowserToolWindow), repositoryBrowserToolWindowsCount++, true);
                }
            }
            if (!(window is RepositoryFileBrowserToolWindow) || window.Frame == null)
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow);
            }
            RepositoryFileBrowserToolWindow result = (RepositoryFileBrowserToolWindow)window;
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            return result;
        }

        // Enabled only while the provider is active.
        private void RepositoryFileBrowser_BeforeQueryStatus(object sender, EventArgs e)
        {
            (sender as OleMenuCommand).Enabled = sccService.Active;
        }

        // Picks or creates the browser for this input and returns its view; it throws if no window
        // can be created.
        public RepositoryBrowserView GetFileBrowserView(ParmsRepositoryFileBrowser input)
        {
            return GetToolWindow_FileBrowser(input).GetFileBrowserView();
        }

        // Project load failures are not handled; S_OK tells the shell to carry on.
        public int OnProjectLoadFailure(IVsHierarchy pStubHierarchy, string pszProjectName, string pszProjectMk, string pszKey)
        {
            return VSConstants.S_OK;
        }

        // Tells the shell whether the solution file needs this package's section. Uncontrolled
        // solution: dirty gives QSP_HasDirtyProps, clean gives QSP_HasNoProps, so no section is
        // written. Controlled solution: dirty gives QSP_HasDirtyProps, clean gives
        // QSP_HasNoDirtyProps. Only element 0 of the array is written.
        public int QuerySaveSolutionProps(IVsHierarchy pHierarchy, VSQUERYSAVESLNPROPS[] pqsspSave)
        {
            if (!sccService.IsProjectControlled(null))
            {
                if (solutionHasDirtyProps)
                {
                    pqsspSave[0] = VSQUERYSAVESLNPROPS.QSP_HasDirtyProps;
                }
                else
                {
                    pqsspSave[0] = VSQUERYSAVESLNPROPS.QSP_HasNoProps;
                }
            }
            else if (SolutionHasDirtyProps)
            {
                pqsspSave[0] = VSQUERYSAVESLNPROPS.QSP_HasDirtyProps;
            }
            else
            {
                pqsspSave[0] = VSQUERYSAVESLNPROPS.QSP_HasNoDirtyProps;
            }
            return VSConstants.S_OK;
        }

        // For a controlled hierarchy, asks the persistence service to save a section under
        // strSolutionPersistanceKey. The shell then calls WriteSolutionProps on this package to
        // fill it. The dirty flag is cleared whether or not anything was written.
        public int SaveSolutionProps(IVsHierarchy pHierarchy, IVsSolutionPersistence pPersistence)
        {
            if (sccService.IsProjectControlled(pHierarchy))
            {
                pPersistence.SavePackageSolutionProps(1, null, this, strSolutionPersistanceKey);
            }
            SolutionHasDirtyProps = false;
            return VSConstants.S_OK;
        }

        // Writes the controlled flag as bool.ToString(), "True" or "False", the form
        // ReadSolutionProps compares against. The bindings entry is written only for a controlled
        // solution, and its value is a fixed placeholder string.
        public int WriteSolutionProps(IVsHierarchy pHierarchy, string pszKey, IPropertyBag pPropBag)
        {
            bool solutionControlled = sccService.IsProjectControlled(null);
            object value = solutionControlled.ToString();
            pPropBag.Write(strSolutionControlledProperty, ref value);
            if (solutionControlled)
            {
                value = "<Solution Location In Database>";
                pPropBag.Write(strSolutionBindingsProperty, ref value);
            }
            return VSConstants.S_OK;
        }

        // Handles only this package's section. Seeing the key makes this provider the active one
        // at once. A "True" controlled flag then stores the bindings value in
        // LoadingControlledSolutionLocation for the service to use while the solution loads. Both
        // reads call ToString on the value, so they expect both entries to be present.
        public int ReadSolutionProps(IVsHierarchy pHierarchy, string pszProjectName, string pszProjectMk, string pszKey, int fPreLoad, IPropertyBag pPropBag)
        {
            if (strSolutionPersistanceKey.CompareTo(pszKey) == 0)
            {
                ((IVsRegisterScciProvider)GetService(typeof(IVsRegisterScciProvider))).RegisterSourceControlProvider(GuidList.guidSccProvider);
                object value;
                pPropBag.Read(strSolutionControlledProperty, out value, null, 0, null);
                // Compares with true.ToString(), matching the text WriteSolutionProps produced.
                if (value.ToString().CompareTo(true.ToString()) == 0)
                {
                    pPropBag.Read(strSolutionBindingsProperty, out value, null, 0, null);
                    sccService.LoadingControlledSolutionLocation = value.ToString();
                }
            }
            return VSConstants.S_OK;
        }

        // The user-options stream is saved only when at least one item is under source control
        // (count > 0). The shell then calls WriteUserOptions with the stream.
        public int SaveUserOptions(IVsSolutionPersistence pPersistence)
        {
            int controlledCount = 0;
            sccService.AnyItemsUnderSourceControl(out controlledCount);
            if (controlledCount > 0)
            {
                pPersistence.SavePackageUserOpts(this, strSolutionUserOptionsKey);
            }
            return VSConstants.S_OK;
        }

        // Records which controlled projects are offline. Loaded controllable projects plus the
        // solution hierarchy itself are checked; each one both controlled and offline contributes
        // its unique name, deduplicated by the Hashtable. The stream holds an Int32 count followed
        // by the names as BinaryWriter length-prefixed UTF-8 strings. For example, two offline
        // projects give the count 2 and then two strings.
        public int WriteUserOptions(IStream pOptionsStream, string pszKey)
        {
            Hashtable offlineProjects = new Hashtable();
            IVsSolution solution = (IVsSolution)GetService(typeof(SVsSolution));
            Hashtable projects = GetLoadedControllableProjectsEnum();
            IVsHierarchy solutionHierarchy = (IVsHierarchy)GetService(typeof(SVsSolution));
            // The solution hierarchy is added so that the solution's own offline state is saved
            // alongside the projects.
            projects[solutionHierarchy] = true;
            DataStreamFromComStream stream;
            foreach (IVsHierarchy hierarchy in projects.Keys)
            {
                string uniqueName;
                if (sccService.IsProjectControlled(hierarchy) && sccService.IsProjectOffline(hierarchy) && solution.GetUniqueNameOfProject(hierarchy, out uniqueName) == VSConstants.S_OK)
                {
                    offlineProjects[uniqueName] = true;
                }
            }
            stream = new DataStreamFromComStream(pOptionsStream);
            // leaveOpen = true: disposing the writer flushes it but does not close the COM stream
            // that the shell owns.
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(offlineProjects.Count);
                foreach (string uniqueName in offlineProjects.Keys)
                {
                    writer.Write(uniqueName);
                }
            }
            return VSConstants.S_OK;
        }

        // Asks the shell to load the stream saved under strSolutionUserOptionsKey; the shell then
        // calls ReadUserOptions with it.
        public int LoadUserOptions(IVsSolutionPersistence pPersistence, uint grfLoadOpts)
        {
            pPersistence.LoadPackageUserOpts(this, strSolutionUserOptionsKey);
            return VSConstants.S_OK;
        }

        // Reads the format written by WriteUserOptions. An empty stream means no offline projects.
        // Truncated or malformed data (IOException or FormatException) drops whatever was read, so
        // everything stays online. Each name that resolves to a project in the open solution has
        // its offline status toggled. Toggling flips the project's current state, so a listed
        // project ends offline only if it was online when this runs.
        public int ReadUserOptions(IStream pOptionsStream, string pszKey)
        {
            DataStreamFromComStream stream = new DataStreamFromComStream(pOptionsStream);
            Hashtable offlineProjects = new Hashtable();
            if (stream.Length > 0L)
            {
                try
                {
                    using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
                    {
                        int count = reader.ReadInt32();
                        for (int index = 0; index < count; index++)
                        {
                            offlineProjects[reader.ReadString()] = true;
                        }
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is FormatException)
                {
                    offlineProjects.Clear();
                }
            }
            IVsSolution solution = (IVsSolution)GetService(typeof(SVsSolution));
            foreach (string uniqueName in offlineProjects.Keys)
            {
                IVsHierarchy hierarchy = null;
                if (solution.GetProjectOfUniqueName(uniqueName, out hierarchy) == VSConstants.S_OK && hierarchy != null)
                {
                    sccService.ToggleOfflineStatus(hierarchy);
                }
            }
            return VSConstants.S_OK;
        }

        // Despite the name, returns false as soon as any hierarchy in the map is controlled. It
        // returns true only when none is, which includes an empty map. For example, {A
        // uncontrolled, B controlled} gives false.
        private bool IncludesUncontrolledProjects(Hashtable hash)
        {
            foreach (IVsHierarchy hierarchy in hash.Keys)
            {
                if (sccService.IsProjectControlled(hierarchy))
                {
                    return false;
                }
            }
            return true;
        }

        // Keeps only the hierarchies from the service's result, dropping entries whose pHier is
        // null.
        public IList<IVsHierarchy> GetControlledProjectsContainingFile(string resource)
        {
            IList<VSITEMSELECTION> controlledProjects = sccService.GetControlledProjectsContainingFile(resource);
            IList<IVsHierarchy> hierarchies = new List<IVsHierarchy>(controlledProjects.Count);
            foreach (VSITEMSELECTION project in controlledProjects)
            {
                if (project.pHier != null)
                {
                    hierarchies.Add(project.pHier);
                }
            }
            return hierarchies;
        }

        // Same filter as GetControlledProjectsContainingFile, but keeps the whole VSITEMSELECTION
        // so callers also get the item id.
        public IList<VSITEMSELECTION> GetControlledProjectsInfoContainingFile(string resource)
        {
            IList<VSITEMSELECTION> controlledProjects = sccService.GetControlledProjectsContainingFile(resource);
            IList<VSITEMSELECTION> projectsInfo = new List<VSITEMSELECTION>(controlledProjects.Count);
            foreach (VSITEMSELECTION project in controlledProjects)
            {
                if (project.pHier != null)
                {
                    projectsInfo.Add(project);
                }
            }
            return projectsInfo;
        }

        private bool IsSelectionInControlledProjects()
        {
            return IsSelectionInControlledProjects(true);
        }

        // True when at least one file of the selection belongs to a controlled project. With
        // recurse, a selected project or folder counts through any file beneath it.
        private bool IsSelectionInControlledProjects(bool recurse)
        {
            foreach (string file in GetSelectedFilesInControlledProjects(recurse, true))
            {
                if (sccService.GetControlledProjectsContainingFile(file).Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        // An active provider and an open solution (a non-null solution file name) are both
        // required.
        public bool IsThereAnActiveSolution()
        {
            return sccService.Active && IsThereASolution();
        }

        // Sets Visible to whether an active solution exists and forces Enabled off when it does
        // not. Callers combine the returned value with their own tests, then assign Visible and
        // Enabled again.
        private bool SetVisibility(OleMenuCommand cmd)
        {
            bool visible = IsThereAnActiveSolution();
            cmd.Visible = visible;
            if (!visible)
            {
                cmd.Enabled = false;
            }
            return visible;
        }

        // Check-in accepts several files. The non-short-circuit & means SetVisibility runs on
        // every query, even when showCommand is false.
        private void QueryStatus_icmdCheckin(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            bool allowed = ShouldAllowScmOperation(true, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Visible whenever the provider is active. Enabled when a sandbox is known, either the
        // current sandbox or, failing that, the copy file area SyncCache has.
        private void QueryStatus_icmdCheckinAll(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            command.Visible = IsJazzScmActive();
            if (command.Visible)
            {
                string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
                command.Enabled = !string.IsNullOrEmpty(sandbox);
                return;
            }
            command.Enabled = false;
        }

        // Deliver is shown only when at least one target file has outgoing changes in SyncCache.
        // The targets are the Solution Explorer files, or the editor file when
        // ShouldAllowScmOperation used it. Enabled follows the usual showCommand and allowed test.
        private void QueryStatus_icmdDeliver(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            IList<string> targetFiles;
            bool allowed = ShouldAllowScmOperation(true, false, out showCommand, out targetFiles);
            bool hasOutgoing = false;
            foreach (string file in targetFiles)
            {
                if (SyncCache.Instance.GetSyncStatus(file).Outgoing)
                {
                    hasOutgoing = true;
                    break;
                }
            }
            command.Visible = (hasOutgoing && SetVisibility(command)) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Mirror of Deliver: shown only when at least one target has incoming changes in
        // SyncCache.
        private void QueryStatus_icmdAccept(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            IList<string> targetFiles;
            bool allowed = ShouldAllowScmOperation(true, false, out showCommand, out targetFiles);
            bool hasIncoming = false;
            foreach (string file in targetFiles)
            {
                if (SyncCache.Instance.GetSyncStatus(file).Incoming)
                {
                    hasIncoming = true;
                    break;
                }
            }
            command.Visible = (hasIncoming && SetVisibility(command)) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // With the solution node selected, the command is offered while the solution itself is not
        // controlled. Otherwise it is offered when none of the selected projects is controlled
        // (see IncludesUncontrolledProjects). Visible and Enabled are set together.
        private void QueryStatus_icmdAddToSourceControl(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (SetVisibility(command))
            {
                IList<VSITEMSELECTION> selection = GetSelectedNodes();
                bool solutionSelected = false;
                Hashtable hierarchies = GetSelectedHierarchies(ref selection, out solutionSelected);
                command.Enabled = command.Visible = solutionSelected ? !sccService.IsProjectControlled(null) : IncludesUncontrolledProjects(hierarchies);
            }
        }

        // Hidden whenever an editor window is active, so it applies only to Solution Explorer
        // selections. With the solution node selected, it is offered when the solution is
        // controlled; otherwise when any selected project is controlled.
        private void QueryStatus_icmdDisconnectFromJazz(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (IsScmOperationInvokedFromEditor())
            {
                command.Visible = command.Enabled = false;
                return;
            }
            if (SetVisibility(command))
            {
                IList<VSITEMSELECTION> selection = GetSelectedNodes();
                bool solutionSelected = false;
                Hashtable hierarchies = GetSelectedHierarchies(ref selection, out solutionSelected);
                bool solutionControlled = sccService.IsProjectControlled(null);
                bool show = solutionSelected ? solutionControlled : !IncludesUncontrolledProjects(hierarchies);
                command.Visible = show;
                command.Enabled = show;
            }
        }

        // isMultiSelectAllowed = false, so it is allowed only when the selection resolves to
        // exactly one existing file, not a folder. Special files are also left out of that count
        // (see ShouldAllowScmOperation).
        private void QueryStatus_icmdPrevious(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            bool allowed = ShouldAllowScmOperation(false, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Same single-file rule as Compare with Previous.
        private void QueryStatus_icmdRemoteFile(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            bool allowed = ShouldAllowScmOperation(false, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Requires exactly one selected node. If an editor is active and its file is not that
        // node's single file, the editor file decides. Otherwise the solution node (null
        // hierarchy) is enabled when the solution is controlled. Any other node is enabled when it
        // yields files, at least one of them in a controlled project, and no symlink parent points
        // outside the sandbox.
        private void QueryStatus_icmdShowHistory(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (SetVisibility(command))
            {
                bool enabled = false;
                bool visible = true;
                string editorFileName;
                bool fromEditor = IsScmOperationInvokedFromEditor(out editorFileName);
                IList<VSITEMSELECTION> selection = GetSelectedNodes();
                if (selection.Count == 1)
                {
                    VSITEMSELECTION node = selection[0];
                    IList<string> nodeFiles = GetNodeFiles(node.pHier, node.itemid);
                    if (fromEditor && UnableToLocateFileInSolutionExplorer(editorFileName, nodeFiles))
                    {
                        enabled = ShouldAllowScmOperationFromEditor(editorFileName, out visible);
                    }
                    else
                    {
                        // IsSelectionInControlledProjects() recurses, so a selected folder counts
                        // through its contents.
                        enabled = node.pHier == null ? sccService.IsProjectControlled(null) : nodeFiles.Count > 0 && IsSelectionInControlledProjects() && HasNoSymlinkParentOrTargetIsInSandbox(nodeFiles);
                    }
                }
                command.Visible = visible;
                command.Enabled = enabled;
            }
        }

        // Enabled only when at least one target is not yet ignored according to SyncCache. An
        // empty or null target list leaves it disabled.
        private void QueryStatus_icmdIgnore(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (SetVisibility(command))
            {
                bool showCommand;
                IList<string> targetFiles;
                bool allowed = ShouldAllowScmOperation(true, false, out showCommand, out targetFiles);
                command.Visible = showCommand;
                bool hasUnignored = false;
                if (showCommand && targetFiles != null && targetFiles.Count > 0)
                {
                    foreach (string file in targetFiles)
                    {
                        if (!SyncCache.Instance.GetSyncStatus(file).Ignored)
                        {
                            hasUnignored = true;
                            break;
                        }
                    }
                }
                command.Enabled = showCommand & allowed & hasUnignored;
            }
        }

        // Inverse of Ignore: enabled only when at least one target is currently ignored.
        private void QueryStatus_icmdUnIgnore(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (SetVisibility(command))
            {
                bool showCommand;
                IList<string> targetFiles;
                bool allowed = ShouldAllowScmOperation(true, false, out showCommand, out targetFiles);
                command.Visible = showCommand;
                bool hasIgnored = false;
                if (showCommand && targetFiles != null && targetFiles.Count > 0)
                {
                    foreach (string file in targetFiles)
                    {
                        if (SyncCache.Instance.GetSyncStatus(file).Ignored)
                        {
                            hasIgnored = true;
                            break;
                        }
                    }
                }
                command.Enabled = showCommand & allowed & hasIgnored;
            }
        }

        // Visible and Enabled are the same value: shown only when some target has unresolved local
        // changes.
        private void QueryStatus_icmdUndo(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (SetVisibility(command))
            {
                bool showCommand;
                IList<string> targetFiles;
                bool allowed = ShouldAllowScmOperation(true, false, out showCommand, out targetFiles);
                bool hasUnresolved = false;
                if (showCommand && targetFiles != null && targetFiles.Count > 0)
                {
                    foreach (string file in targetFiles)
                    {
                        if (SyncCache.Instance.GetSyncStatus(file).Unresolved)
                        {
                            hasUnresolved = true;
                            break;
                        }
                    }
                }
                command.Visible = command.Enabled = showCommand & allowed & hasUnresolved;
            }
        }

        // Shown only when the solution node is part of the selection. Enabled when the solution is
        // controlled and the solution directory has a copy file area.
        private void QueryStatus_icmdMoveInRepository(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (SetVisibility(command))
            {
                bool solutionSelected;
                IList<VSITEMSELECTION> selection = GetSelectedNodes();
                GetSelectedHierarchies(ref selection, out solutionSelected);
                command.Visible = solutionSelected;
                if (solutionSelected)
                {
                    FilesystemClient client = FilesystemClient.DefaultInstance;
                    string solutionDirectory = GetSolutionDirectory();
                    string sandbox = client.GetCopyFileArea(solutionDirectory);
                    command.Enabled = sccService.IsProjectControlled(null) && !string.IsNullOrEmpty(sandbox);
                }
            }
        }

        // Lock and unlock share this handler. When any selected item is an existing folder, the
        // short-circuit && skips ShouldAllowScmOperation. showCommand then keeps its false start
        // value, so the command is hidden as well as disabled.
        private void QueryStatus_icmdLockUnlock(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand = false;
            bool allowed = false;
            allowed = !checkIfSelectedIsFolder() && ShouldAllowScmOperation(true, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Uses the non-recursive selection, so it looks only at the selected nodes themselves, not
        // at their contents.
        private bool checkIfSelectedIsFolder()
        {
            foreach (string file in GetSelectedFilesInControlledProjects(false, true))
            {
                if (Directory.Exists(file))
                {
                    return true;
                }
            }
            return false;
        }

        // Hidden whenever a document window is active. Otherwise it follows the multi-select rule.
        private void QueryStatus_icmdRefresh(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            if (IsScmOperationInvokedFromEditor())
            {
                command.Visible = command.Enabled = false;
                return;
            }
            bool showCommand;
            bool allowed = ShouldAllowScmOperation(true, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Hidden when any target is an addition, which has no history to annotate. The addition
        // check runs only when the operation is allowed at all.
        private void QueryStatus_icmdAnnotate(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            IList<string> targetFiles;
            bool allowed = ShouldAllowScmOperation(true, false, out showCommand, out targetFiles);
            bool isAddition = false;
            if (allowed)
            {
                foreach (string file in targetFiles)
                {
                    if (SyncCache.Instance.GetSyncStatus(file).Addition)
                    {
                        isAddition = true;
                        break;
                    }
                }
            }
            command.Visible = (!isAddition && SetVisibility(command)) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Multi-select rule: any number of files (at least one), each passing the symlink check.
        private void QueryStatus_icmdMoveResource(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            bool allowed = ShouldAllowScmOperation(true, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Multi-select rule, like Move.
        private void QueryStatus_icmdProperties(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            bool allowed = ShouldAllowScmOperation(true, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Single-file rule; the add and remove variants below use the same one.
        private void QueryStatus_icmdOpenRelatedArtifacts(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            bool allowed = ShouldAllowScmOperation(false, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        private void QueryStatus_icmdAddRelatedArtifacts(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            bool allowed = ShouldAllowScmOperation(false, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        private void QueryStatus_icmdRemoveRelatedArtifacts(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;
            bool showCommand;
            bool allowed = ShouldAllowScmOperation(false, false, out showCommand);
            command.Visible = SetVisibility(command) & showCommand;
            command.Enabled = showCommand & allowed;
        }

        // Check-in of the selected files (non-recursive) or of the editor file. An editor file
        // known to be unshared shows a message; files then stays null and the method returns.
        // Paths are mapped through the sandbox's symbolic links and only those SyncCache reports
        // as shared are checked in. If none is shared, an empty array is passed.
        private void Exec_icmdCheckin(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> files = null;
            try
            {
                files = GetFilesForPerformingScmOperation(false, true);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.CHECKIN_TITLE);
            }
            if (files == null || files.Count == 0)
            {
                return;
            }
            // Prefers FilesystemClient's current sandbox and falls back to the copy file area
            // SyncCache has; the same pattern recurs throughout this class.
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
            List<string> canonicalPaths = SymbolicLinkUtil.GetCanonicalPath(files, sandbox);
            IList<string> sharedFiles = new List<string>();
            string[] fileArray;
            foreach (string path in canonicalPaths)
            {
                if (SyncCache.Instance.GetSyncStatus(path).Shared)
                {
                    sharedFiles.Add(path);
                }
            }
            fileArray = new string[sharedFiles.Count];
            sharedFiles.CopyTo(fileArray, 0);
            sccService.CheckinFiles(fileArray);
        }

        // Checks in everything pending in the current (or fallback) sandbox; with no sandbox
        // nothing happens.
        private void Exec_icmdCheckinAll(object sender, EventArgs e)
        {
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
            if (!string.IsNullOrEmpty(sandbox))
            {
                CheckinUndoUtility.CheckInAll(sandbox);
            }
        }

        // Same shape as check-in, but keeps only canonical paths with outgoing changes and passes
        // them to DeliverFiles.
        private void Exec_icmdDeliver(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> files = null;
            try
            {
                files = GetFilesForPerformingScmOperation(false, true);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.NotificationCategoryDeliver);
            }
            if (files == null || files.Count == 0)
            {
                return;
            }
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
            List<string> canonicalPaths = SymbolicLinkUtil.GetCanonicalPath(files, sandbox);
            IList<string> outgoingFiles = new List<string>();
            string[] fileArray;
            foreach (string path in canonicalPaths)
            {
                if (SyncCache.Instance.GetSyncStatus(path).Outgoing)
                {
                    outgoingFiles.Add(path);
                }
            }
            fileArray = new string[outgoingFiles.Count];
            outgoingFiles.CopyTo(fileArray, 0);
            sccService.DeliverFiles(fileArray);
        }

        // Same shape again, keeping paths with incoming changes for AcceptFiles.
        private void Exec_icmdAccept(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> files = null;
            try
            {
                files = GetFilesForPerformingScmOperation(false, true);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.NotificationCategoryDeliver);
            }
            if (files == null || files.Count == 0)
            {
                return;
            }
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
            List<string> canonicalPaths = SymbolicLinkUtil.GetCanonicalPath(files, sandbox);
            IList<string> incomingFiles = new List<string>();
            string[] fileArray;
            foreach (string path in canonicalPaths)
            {
                if (SyncCache.Instance.GetSyncStatus(path).Incoming)
                {
                    incomingFiles.Add(path);
                }
            }
            fileArray = new string[incomingFiles.Count];
            incomingFiles.CopyTo(fileArray, 0);
            sccService.AcceptFiles(fileArray);
        }

        // Passes the selected controllable projects to AddProjectsToSourceControl(bool,
        // Hashtable); with the solution node selected, every loaded controllable project is used
        // instead.
        private void Exec_icmdAddToSourceControl(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<VSITEMSELECTION> selection = GetSelectedNodes();
            bool solutionSelected = false;
            Hashtable hierarchies = GetSelectedHierarchies(ref selection, out solutionSelected);
            AddProjectsToSourceControl(solutionSelected, hierarchies);
        }

        // With the solution node selected, every loaded controllable project is considered. Only
        // the controlled ones are handed to the service, together with whether the solution itself
        // was selected.
        private void Exec_icmdDisconnectFromJazz(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<VSITEMSELECTION> selection = GetSelectedNodes();
            bool solutionSelected = false;
            Hashtable hierarchies = GetSelectedHierarchies(ref selection, out solutionSelected);
            Hashtable controlledProjects = new Hashtable();
            if (solutionSelected)
            {
                hierarchies = GetLoadedControllableProjectsEnum();
            }
            foreach (IVsHierarchy hierarchy in hierarchies.Keys)
            {
                if (sccService.IsProjectControlled(hierarchy))
                {
                    controlledProjects[hierarchy] = true;
                }
            }
            sccService.DisconnectProjectsFromSourceControl(null, ref controlledProjects, solutionSelected);
        }

        // Only the first file is compared, so a multi-file selection compares files[0]. The
        // sandbox comes from the solution directory's copy file area and falls back to
        // SyncCache's.
        private void Exec_icmdPrevious(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            string file = null;
            IList<string> files = null;
            try
            {
                files = GetFilesForPerformingScmOperation(false, true);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.CompareWithPrevious);
            }
            if (files == null)
            {
                return;
            }
            if (files.Count > 0)
            {
                file = files[0];
            }
            if (file == null)
            {
                return;
            }
            string solutionDirectory = GetSolutionDirectory();
            string sandbox = FilesystemClient.DefaultInstance.GetCopyFileArea(solutionDirectory) ?? SyncCache.Instance.GetCopyFileArea();
            CompareWithUtility.Compare(SymbolicLinkUtil.GetCanonicalPath(file, sandbox));
        }

        // Same resolution as Compare with Previous, but compares the local file with its remote
        // version.
        private void Exec_icmdRemoteFile(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            string file = null;
            IList<string> files = null;
            try
            {
                files = GetFilesForPerformingScmOperation(false, true);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.CompareWithRemoteTitle);
            }
            if (files == null)
            {
                return;
            }
            if (files.Count > 0)
            {
                file = files[0];
            }
            if (file == null)
            {
                return;
            }
            string solutionDirectory = GetSolutionDirectory();
            string sandbox = FilesystemClient.DefaultInstance.GetCopyFileArea(solutionDirectory) ?? SyncCache.Instance.GetCopyFileArea();
            CompareWithUtility.CompareWithRemote(SymbolicLinkUtil.GetCanonicalPath(file, sandbox));
        }

        // The top-level share is looked up once without a path, just to get a sandbox for
        // canonicalizing. It is then recomputed for each canonical path, so the share and sandbox
        // of the last path are the ones passed on. A null sandbox ends the command silently.
        private void Exec_icmdIgnore(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> files = null;
            try
            {
                files = GetFilesForPerformingScmOperation(false, true);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.UNDO_FILES);
            }
            if (files == null || files.Count == 0)
            {
                return;
            }
            List<string> selectedPaths = new List<string>();
            selectedPaths.AddRange(files);
            string sandbox = null;
            string shareDirectory = sccService.GetTopLevelShare(out sandbox);
            List<string> canonicalPaths = SymbolicLinkUtil.GetCanonicalPath(selectedPaths, sandbox);
            foreach (string path in canonicalPaths)
            {
                shareDirectory = sccService.GetTopLevelShare(path, out sandbox);
            }
            if (sandbox == null)
            {
                return;
            }
            IgnoreUnignoreUtility.Ignore(sandbox, shareDirectory, canonicalPaths);
        }

        // Same flow as Ignore, ending in Unignore.
        private void Exec_icmdUnIgnore(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> files = null;
            try
            {
                files = GetFilesForPerformingScmOperation(false, true);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.IGNORE);
            }
            if (files == null || files.Count == 0)
            {
                return;
            }
            List<string> selectedPaths = new List<string>(files.Count);
            selectedPaths.AddRange(files);
            string sandbox = null;
            string shareDirectory = sccService.GetTopLevelShare(out sandbox);
            List<string> canonicalPaths = SymbolicLinkUtil.GetCanonicalPath(selectedPaths, sandbox);
            foreach (string path in canonicalPaths)
            {
                shareDirectory = sccService.GetTopLevelShare(path, out sandbox);
            }
            if (sandbox == null)
            {
                return;
            }
            IgnoreUnignoreUtility.Unignore(sandbox, shareDirectory, canonicalPaths);
        }

        // Keeps only canonical paths with unresolved changes and takes the share and sandbox from
        // the last of them. It then fetches their resource properties in a progress dialog. The
        // completion callback collects item ids, using the DTO's ItemId or else SyncCache's lookup
        // by workspace, component and path. If the result is null, itemIds stays empty.
        private void Exec_icmdUndo(object sender, EventArgs e)
        {
            string sandbox;
            if (!IsThereASolution())
            {
                return;
            }
            IList<string> selectedFiles = null;
            try
            {
                selectedFiles = GetFilesForPerformingScmOperation(false, true);
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.UNDO_FILES);
            }
            if (selectedFiles == null || selectedFiles.Count == 0)
            {
                return;
            }
            string sharedir = sccService.GetTopLevelShare(out sandbox);
            List<string> canonicalPaths = SymbolicLinkUtil.GetCanonicalPath(selectedFiles, sandbox);
            List<string> files = new List<string>();
            foreach (string path in canonicalPaths)
            {
                if (SyncCache.Instance.GetSyncStatus(path).Unresolved)
                {
                    files.Add(path);
                }
            }
            foreach (string path in files)
            {
                sharedir = sccService.GetTopLevelShare(path, out sandbox);
            }
            if (sandbox == null)
            {
                return;
            }
            // The fetch runs inside the OperationRunner with a progress dialog. The callback's
            // isCancelled check means a cancelled fetch undoes nothing.
            new OperationRunner<object, ResourcePropertiesDTO[]>(new ProgressMonitorDialog(null, ScmUIResources.UNDO_FILES)).Run((object nullObj, IProgressMonitor monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                try
                {
                    return FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, files.ToArray(), new SubProgressMonitor(monitor, 10));
                }
                finally
                {
                    monitor.Done();
                }
            }, null, (object nullObj, ResourcePropertiesDTO[] result, bool isCancelled, Exception error) =>
            {
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(ScmUIResources.UNDO_FILES, ScmUIResources.ERROR_RESOURCE_PROPERTIES, error);
                }
                List<string> itemIds = new List<string>();
                if (result != null)
                {
                    foreach (ResourcePropertiesDTO properties in result)
                    {
                        if (properties != null)
                        {
                            itemIds.Add(properties.ItemId ?? SyncCache.Instance.GetItemId(properties.Share.ContextItemId, properties.Share.ComponentItemId, properties.FullPath));
                        }
                    }
                }
                CheckinUndoUtility.Undo(sandbox, sharedir, files, itemIds);
            });
        }

        // Moves resources using the top-level share and its sandbox; no selection is read here.
        private void Exec_icmdMoveInRepository(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            string sandbox;
            string shareDirectory = sccService.GetTopLevelShare(out sandbox);
            MoveInRepositoryUtility.MoveResourcesInRepository(sandbox, shareDirectory);
        }

        // Lock uses the non-recursive selection or the editor file; an editor file known to be
        // unshared shows a message instead.
        private void Exec_icmdLock(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            try
            {
                LockUnlockUtility.LockResources(GetFilesForPerformingScmOperation(false, true));
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.DIALOG_LOCK_TITLE);
            }
        }

        // Counterpart of lock; the message uses the same lock dialog title.
        private void Exec_icmdUnlock(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }
            try
            {
                LockUnlockUtility.UnlockResources(GetFilesForPerformingScmOperation(false, true));
            }
            catch (ResourceNotSharedException)
            {
                ShowMessageForUnsharedFile(ScmUIResources.DIALOG_LOCK_TITLE);
            }
        }

        // Refreshes sandbox changes for the non-recursive selection. Root nodes add their
        // directory as well: the solution node (null hierarchy) adds the solution directory, and a
        // project root adds its ProjectDir property. For example, selecting a project root
        // refreshes the project file and its whole folder.
        private void Exec_icmdRefresh(object sender, EventArgs e)
        {
            string solutionDirectory = GetSolutionDirectory();
            string sandbox = FilesystemClient.DefaultInstance.GetCopyFileArea(solutionDirectory) ?? SyncCache.Instance.GetCopyFileArea();
            if (sandbox != null)
            {
                IList<VSITEMSELECTION> selectedNodes;
                IList<string> files = GetSelectedFilesInControlledProjects(false, out selectedNodes, true);
                string[] paths;
                foreach (VSITEMSELECTION node in selectedNodes)
                {
                    // Only root nodes get a directory added; other folders are already in files as
                    // paths.
                    if (node.itemid == VSConstants.VSITEMID_ROOT)
                    {
                        string path = null;
                        if (node.pHier == null)
                        {
                            path = solutionDirectory;
                        }
                        else
                        {
                            object projectDirectory;
                            node.pHier.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ProjectDir, out projectDirectory);
                            path = projectDirectory.ToString();
                        }
                        files.Add(path);
                    }
                }
                List<string> canonicalPaths = SymbolicLinkUtil.GetCanonicalPath(files, sandbox);
                paths = new string[canonicalPaths.Count];
                canonicalPaths.CopyTo(paths, 0);
                FilesystemSandboxUtil.RefreshSandboxChangesWithProgress(sandbox, paths);
            }
        }

        // Annotates exactly one file; the special files of the node are excluded so the count
        // stays 1. Properties are fetched in a progress dialog. A shared file that is not a
        // symbolic link is wrapped and handed to BeginAnnotate with the history view and a file
        // history handler. An unshared file or a symbolic link gets an error message instead.
        private void Exec_icmdAnnotate(object sender, EventArgs e)
        {
            string solutionDirectory = GetSolutionDirectory();
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            string sandbox = fsClient.GetCopyFileArea(solutionDirectory) ?? SyncCache.Instance.GetCopyFileArea();
            if (sandbox != null)
            {
                if (!IsThereASolution())
                {
                    return;
                }
                List<string> files = null;
                try
                {
                    // The `as` cast relies on GetFilesForPerformingScmOperation returning a
                    // List<string>, which both of its branches do.
                    files = GetFilesForPerformingScmOperation(false, false) as List<string>;
                }
                catch (ResourceNotSharedException)
                {
                    ShowMessageForUnsharedFile(ScmUIResources.Annotation_Error);
                    return;
                }
                if (files == null || files.Count != 1)
                {
                    return;
                }
                string selectedFile = files[0];
                string fileName = ResilientPath.GetFileName(selectedFile);
                string canonicalPath = SymbolicLinkUtil.GetCanonicalPath(selectedFile, sandbox);
                new OperationRunner<object, ResourcePropertiesDTO>(new ProgressMonitorDialog(null, ScmUIResources.Annotating_File)).Run((object nullObj, IProgressMonitor monitor) =>
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                    try
                    {
                        return fsClient.GetResourcePropertiesFromOSPath(canonicalPath, new SubProgressMonitor(monitor, 10));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, null, (object nullObj, ResourcePropertiesDTO fileProperty, bool isCancelled, Exception error) =>
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        ExceptionHandler.Handle(ScmUIResources.Annotation_Error, ScmUIResources.ERROR_RESOURCE_PROPERTIES, error);
                        return;
                    }
                    // "symbolic_link" is the versionable item type that is refused; other shared
                    // types proceed.
                    if (fileProperty.Shared && !fileProperty.VersionableItemType.Equals("symbolic_link"))
                    {
                        FileItemWrapper fileItem = null;
                        try
                        {
                            fileItem = CreateFileItemWrapperObject(fileProperty, fileName);
                        }
                        catch (Exception ex)
                        {
                            ExceptionHandler.Handle(ScmUIResources.Annotation_Error, ScmUIResources.AnnotateCmd_ServiceError, ex);
                            return;
                        }
                        try
                        {
                            // The Solution Explorer selection is read again when the callback
                            // runs; anything other than exactly one file ends the command without
                            // a message.
                            if (GetSelectedFilesInControlledProjects(false, false).Count != 1)
                            {
                                return;
                            }
                            CommandHandler historyHandler = new FileHistoryHandler(this, fileItem, true);
                            AnnotationUtils.Instance.BeginAnnotate(GetHistoryView(null), fileItem, fileProperty.FullPath, false, historyHandler);
                        }
                        catch (Exception ex)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "Annotation failed: " + ex);
                            ExceptionHandler.Handle(ScmUIResources.Annotate_Title, ScmUIResources.AnnotateCmd_ServiceError, ex);
                        }
                    }
                    else
                    {
                        if (!fileProperty.Shared)
                        {
                            ExceptionHandler.Handle(ScmUIResources.Annotate_Title, string.Format(ScmUIResources.Annotate_PathNotShared, fileProperty.Path), null);
                            return;
                        }
                        ExceptionHandler.Handle(ScmUIResources.Annotate_Title, ScmUIResources.Annotate_cannotHandleInputErrorMessage, null);
                    }
                });
            }
        }

        // Moves the selected files or folders, canonicalized against the sandbox, through
        // MoveInSolutionHelper. It requires a sandbox and an open solution, and an unshared editor
        // file shows a message instead.
        private void Exec_icmdMoveResource(object sender, EventArgs e)
        {
            string solutionDirectory = GetSolutionDirectory();
            string sandbox = FilesystemClient.DefaultInstance.GetCopyFileArea(solutionDirectory) ?? SyncCache.Instance.GetCopyFileArea();
            if (sandbox != null)
            {
                if (!IsThereASolution())
                {
                    return;
                }
                List<string> files = null;
                try
                {
                    files = GetFilesForPerformingScmOperation(false, true) as List<string>;
                }
                catch (ResourceNotSharedException)
                {
                    ShowMessageForUnsharedFile(ScmUIResources.MOVE_TITLE);
                    return;
                }
                if (files == null || files.Count < 1)
                {
                    return;
                }
                List<string> canonicalPaths = SymbolicLinkUtil.GetCanonicalPath(files, sandbox);
                MoveInSolutionHelper moveHelper = new MoveInSolutionHelper();
                moveHelper.MoveFilesOrFolders(sandbox, canonicalPaths);
            }
        }

        // Opens the property dialog for the selected paths, with refreshBrowser true so the
        // property browser updates when it closes. An unshared editor file shows a message
        // instead.
        private void Exec_icmdProperties(object sender, EventArgs e)
        {
            string solutionDirectory = GetSolutionDirectory();
            string sandbox = FilesystemClient.DefaultInstance.GetCopyFileArea(solutionDirectory) ?? SyncCache.Instance.GetCopyFileArea();
            if (sandbox != null)
            {
                IList<string> files = null;
                try
                {
                    files = GetFilesForPerformingScmOperation(false, true);
                }
                catch (ResourceNotSharedException)
                {
                    ShowMessageForUnsharedFile(ScmUIResources.PROPERTIES_TITLE);
                    return;
                }
                List<string> canonicalPaths = SymbolicLinkUtil.GetCanonicalPath(files, sandbox);
                ShowJazzProperties(canonicalPaths, true);
            }
        }

        // The open, add and remove commands share one implementation and differ only in the
        // operation and the error title.
        private void Exec_icmdOpenRelatedArtifacts(object sender, EventArgs e)
        {
            Exec_RelatedArtifactsOperation(sender, e, RelatedArtifacts_Operation.OPEN, ScmUIResources.OpenRelatedArtifacts);
        }

        private void Exec_icmdAddRelatedArtifacts(object sender, EventArgs e)
        {
            Exec_RelatedArtifactsOperation(sender, e, RelatedArtifacts_Operation.ADD, ScmUIResources.AddRelatedArtifacts);
        }

        private void Exec_icmdRemoveRelatedArtifacts(object sender, EventArgs e)
        {
            Exec_RelatedArtifactsOperation(sender, e, RelatedArtifacts_Operation.REMOVE, ScmUIResources.RemoveRelatedArtifacts);
        }

        // Works on exactly one file (special files excluded). ADD attaches related artifacts. OPEN
        // and REMOVE share one handler call whose flag is true only for REMOVE.
        private void Exec_RelatedArtifactsOperation(object sender, EventArgs e, RelatedArtifacts_Operation operation, string ErrorTitle)
        {
            string solutionDirectory = GetSolutionDirectory();
            string sandbox = FilesystemClient.DefaultInstance.GetCopyFileArea(solutionDirectory) ?? SyncCache.Instance.GetCopyFileArea();
            if (sandbox != null)
            {
                if (!IsThereASolution())
                {
                    return;
                }
                List<string> files = null;
                try
                {
                    files = GetFilesForPerformingScmOperation(false, false) as List<string>;
                }
                catch (ResourceNotSharedException)
                {
                    ShowMessageForUnsharedFile(ErrorTitle);
                    return;
                }
                if (files == null || files.Count != 1)
                {
                    return;
                }
                string selectedFile = files[0];
                string canonicalPath = SymbolicLinkUtil.GetCanonicalPath(selectedFile, sandbox);
                if (operation == RelatedArtifacts_Operation.ADD)
                {
                    RelatedArtifactsLinkedToFileCommandHandler.AddRelatedArtifactsToFile(canonicalPath, sandbox, ErrorTitle);
                    return;
                }
                RelatedArtifactsLinkedToFileCommandHandler.OpenOrRemoveRelatedArtifactsLinkedToFile(canonicalPath, sandbox, operation == RelatedArtifacts_Operation.REMOVE, ErrorTitle);
            }
        }

        // Plain accessor over solutionHasDirtyProps, cleared by SaveSolutionProps.
        public bool SolutionHasDirtyProps
        {
            get
            {
                return solutionHasDirtyProps;
            }
            set
            {
                solutionHasDirtyProps = value;
            }
        }

        // Converts the set from GetLoadedControllableProjectsEnum into a list. Every key there
        // implements IVsSccProject2, so each cast succeeds.
        public IList<IVsSccProject2> GetLoadedControllableProjects()
        {
            Hashtable projects = GetLoadedControllableProjectsEnum();
            IList<IVsSccProject2> result = new List<IVsSccProject2>(projects.Count);
            foreach (object project in projects.Keys)
            {
                result.Add((IVsSccProject2)project);
            }
            return result;
        }

        // Enumerates the projects loaded in the solution one hierarchy at a time. Only those
        // implementing IVsSccProject2 are kept, as Hashtable keys with value true, so the table
        // serves as a set. Unloaded projects do not appear.
        public Hashtable GetLoadedControllableProjectsEnum()
        {
            Hashtable projects = new Hashtable();
            IVsSolution solution = (IVsSolution)GetService(typeof(SVsSolution));
            Guid emptyGuid;
            emptyGuid = default(Guid);
            IEnumHierarchies enumerator = null;
            // The default GUID is passed because no type filter applies without EPF_MATCHTYPE; a
            // failure HRESULT throws.
            ErrorHandler.ThrowOnFailure(solution.GetProjectEnum((uint)__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION, ref emptyGuid, out enumerator));
            IVsHierarchy[] hierarchies = new IVsHierarchy[1];
            uint fetched = 0u;
            while (enumerator.Next(1u, hierarchies, out fetched) == VSConstants.S_OK && fetched == 1u)
            {
                if (hierarchies[0] is IVsSccProject2)
                {
                    projects[hierarchies[0]] = true;
                }
            }
            return projects;
        }

        // True whenever GetSolutionFileName returns non-null, that is, when the solution service
        // reports S_OK and a solution file name.
        private bool IsThereASolution()
        {
            return GetSolutionFileName() != null;
        }

        // Flags solutionSelected when a node's hierarchy is null or is the solution. Collects
        // every node hierarchy implementing IVsSccProject2 as a set. The ref list is read but
        // never replaced.
        private Hashtable GetSelectedHierarchies(ref IList<VSITEMSELECTION> sel, out bool solutionSelected)
        {
            solutionSelected = false;
            Hashtable hierarchies = new Hashtable();
            foreach (VSITEMSELECTION node in sel)
            {
                if (node.pHier == null || node.pHier is IVsSolution)
                {
                    solutionSelected = true;
                }
                if (node.pHier is IVsSccProject2)
                {
                    hierarchies[node.pHier] = true;
                }
            }
            return hierarchies;
        }

        // Reads the current shell selection. A multi-selection becomes its VSITEMSELECTION items.
        // A single item becomes one node, with a null hierarchy when the shell gives no hierarchy
        // pointer. VSITEMID_NIL gives an empty list. Throws InvalidOperationException when the
        // selection service is missing.
        private IList<VSITEMSELECTION> GetSelectedNodes()
        {
            IVsMonitorSelection monitorSelection = GetService(typeof(IVsMonitorSelection)) as IVsMonitorSelection;
            if (monitorSelection == null)
            {
                throw new InvalidOperationException();
            }
            List<VSITEMSELECTION> nodes = new List<VSITEMSELECTION>();
            IntPtr hierarchyPtr = IntPtr.Zero;
            IntPtr selectionContainerPtr = IntPtr.Zero;
            try
            {
                uint itemId;
                IVsMultiItemSelect multiItemSelect = null;
                ErrorHandler.ThrowOnFailure(monitorSelection.GetCurrentSelection(out hierarchyPtr, out itemId, out multiItemSelect, out selectionContainerPtr));
                if (itemId == VSConstants.VSITEMID_SELECTION)
                {
                    if (multiItemSelect != null)
                    {
                        uint selectedCount;
                        int singleHierarchy;
                        ErrorHandler.ThrowOnFailure(multiItemSelect.GetSelectionInfo(out selectedCount, out singleHierarchy));
                        // A multi-selection with a count of 0 adds nothing, leaving an empty list.
                        if (selectedCount > 0u)
                        {
                            VSITEMSELECTION[] selectedItems = new VSITEMSELECTION[(int)selectedCount];
                            ErrorHandler.ThrowOnFailure(multiItemSelect.GetSelectedItems(0u, selectedCount, selectedItems));
                            foreach (VSITEMSELECTION selectedItem in selectedItems)
                            {
                                nodes.Add(selectedItem);
                            }
                        }
                    }
                }
                else if (itemId != VSConstants.VSITEMID_NIL)
                {
                    IVsHierarchy hierarchy = null;
                    if (hierarchyPtr != IntPtr.Zero)
                    {
                        // GetObjectForIUnknown holds its own reference to the COM object, so the
                        // raw pointer can still be released in the finally block below.
                        hierarchy = (IVsHierarchy)Marshal.GetObjectForIUnknown(hierarchyPtr);
                    }
                    nodes.Add(new VSITEMSELECTION { pHier = hierarchy, itemid = itemId });
                }
            }
            finally
            {
                // Both raw pointers from GetCurrentSelection carry a reference that must be
                // released, whether or not the method throws.
                if (hierarchyPtr != IntPtr.Zero)
                {
                    Marshal.Release(hierarchyPtr);
                }
                if (selectionContainerPtr != IntPtr.Zero)
                {
                    Marshal.Release(selectionContainerPtr);
                }
            }
            return nodes;
        }

        // Convenience overload that discards the node list.
        private IList<string> GetSelectedFilesInControlledProjects(bool recurse, bool includeSpecialFiles = true)
        {
            IList<VSITEMSELECTION> selectedNodes = null;
            return GetSelectedFilesInControlledProjects(recurse, out selectedNodes, includeSpecialFiles);
        }

        // Recursive selection, special files included.
        private IList<string> GetSelectedFilesInControlledProjects()
        {
            return GetSelectedFilesInControlledProjects(true, true);
        }

        // Recursive selection that also returns the nodes used, after any solution expansion.
        private IList<string> GetSelectedFilesInControlledProjects(out IList<VSITEMSELECTION> selectedNodes)
        {
            return GetSelectedFilesInControlledProjects(true, out selectedNodes, true);
        }

        // Turns the selection into file paths. With recurse and the solution node selected, the
        // selection becomes the root nodes of every controlled loaded project, plus the solution
        // root when the solution is controlled. A node that is not an IVsSccProject2 contributes
        // the solution file. With recurse, each project node contributes every file beneath it.
        // Without it, a project root contributes its existing project file, a folder item its
        // directory path, and any other item its source control files.
        private IList<string> GetSelectedFilesInControlledProjects(bool recurse, out IList<VSITEMSELECTION> selectedNodes, bool includeSpecialFiles = true)
        {
            IList<string> files = new List<string>();
            selectedNodes = GetSelectedNodes();
            if (recurse)
            {
                bool solutionSelected = false;
                GetSelectedHierarchies(ref selectedNodes, out solutionSelected);
                if (solutionSelected)
                {
                    // Because selectedNodes is an out parameter, the caller receives this expanded
                    // list rather than the original selection.
                    selectedNodes.Clear();
                    foreach (IVsHierarchy hierarchy in GetLoadedControllableProjectsEnum().Keys)
                    {
                        if (sccService.IsProjectControlled(hierarchy))
                        {
                            selectedNodes.Add(new VSITEMSELECTION { pHier = hierarchy, itemid = VSConstants.VSITEMID_ROOT });
                        }
                    }
                    if (sccService.IsProjectControlled(null))
                    {
                        IVsHierarchy solutionHierarchy = (IVsHierarchy)GetService(typeof(SVsSolution));
                        selectedNodes.Add(new VSITEMSELECTION { pHier = solutionHierarchy, itemid = VSConstants.VSITEMID_ROOT });
                    }
                }
            }
            foreach (VSITEMSELECTION node in selectedNodes)
            {
                IVsSccProject2 sccProject = node.pHier as IVsSccProject2;
                if (sccProject == null)
                {
                    files.Add(GetSolutionFileName());
                }
                else
                {
                    string document;
                    (node.pHier as IVsProject).GetMkDocument(node.itemid, out document);
                    if (recurse)
                    {
                        foreach (string file in GetProjectFiles(sccProject, node.itemid))
                        {
                            files.Add(file);
                        }
                        continue;
                    }
                    // For a root, the project file (checked for existence) replaces the document,
                    // so a project whose file exists on disk yields that file rather than a
                    // folder.
                    if (node.itemid == VSConstants.VSITEMID_ROOT)
                    {
                        document = GetProjectFileName(sccProject, true);
                    }
                    // A folder contributes only its own path, not its contents; non-recursive
                    // commands work on folders this way.
                    if (Directory.Exists(document))
                    {
                        files.Add(document);
                    }
                    else
                    {
                        foreach (string file in GetNodeFiles(sccProject, node.itemid, includeSpecialFiles))
                        {
                            files.Add(file);
                        }
                    }
                }
            }
            return files;
        }

        // Public overload: includes special files, and yields an empty list when the hierarchy
        // does not support source control.
        public IList<string> GetNodeFiles(IVsHierarchy hier, uint itemid)
        {
            IVsSccProject2 sccProject = hier as IVsSccProject2;
            return GetNodeFiles(sccProject, itemid, true);
        }

        // Asks the project for an item's source control files and copies the returned COM string
        // arrays into a list. When an item's flag is non-zero and includeSpecialFiles is set, that
        // file's special files follow it directly in the list. For example, paths [a, b] with
        // flags [0, 1] give a, b, then b's special files. When the project returns no paths, the
        // item's document is used instead if it exists as a file.
        private IList<string> GetNodeFiles(IVsSccProject2 pscp2, uint itemid, bool includeSpecialFiles = true)
        {
            IList<string> files = new List<string>();
            if (pscp2 != null)
            {
                CALPOLESTR[] pathStrings = new CALPOLESTR[1];
                CADWORD[] flags = new CADWORD[1];
                if (pscp2.GetSccFiles(itemid, pathStrings, flags) == VSConstants.S_OK)
                {
                    for (int index = 0; index < pathStrings[0].cElems; index++)
                    {
                        // The array is a block of string pointers, so element i sits at byte
                        // offset i * IntPtr.Size.
                        IntPtr pathPtr = Marshal.ReadIntPtr(pathStrings[0].pElems, index * IntPtr.Size);
                        string path = Marshal.PtrToStringAuto(pathPtr);
                        if (string.IsNullOrEmpty(path))
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "We read an invalid path pointer out of GetSccFiles");
                        }
                        else
                        {
                            files.Add(path);
                            // Flags are 32-bit values, so element i is read at byte offset i * 4.
                            if (includeSpecialFiles && flags.Length != 0 && flags[0].cElems > 0u && Marshal.ReadInt32(flags[0].pElems, index * sizeof(int)) != 0)
                            {
                                CALPOLESTR[] specialFiles = new CALPOLESTR[1];
                                CADWORD[] specialFlags = new CADWORD[1];
                                pscp2.GetSccSpecialFiles(itemid, path, specialFiles, specialFlags);
                                for (int specialIndex = 0; specialIndex < specialFiles[0].cElems; specialIndex++)
                                {
                                    IntPtr specialPtr = Marshal.ReadIntPtr(specialFiles[0].pElems, specialIndex * IntPtr.Size);
                                    string specialPath = Marshal.PtrToStringAuto(specialPtr);
                                    files.Add(specialPath);
                                    // Each special-file string is freed after copying, and the
                                    // block that held them only when it held any.
                                    Marshal.FreeCoTaskMem(specialPtr);
                                }
                                if (specialFiles[0].cElems > 0u)
                                {
                                    Marshal.FreeCoTaskMem(specialFiles[0].pElems);
                                }
                            }
                            // Each path string is freed only after it was used to query special
                            // files.
                            Marshal.FreeCoTaskMem(pathPtr);
                        }
                    }
                    // The outer array block is freed only when it held elements; zero elements
                    // switches to the document fallback.
                    if (pathStrings[0].cElems > 0u)
                    {
                        Marshal.FreeCoTaskMem(pathStrings[0].pElems);
                    }
                    else
                    {
                        string document;
                        // The fallback accepts only an existing file, so folders and virtual items
                        // add nothing.
                        if (((IVsProject)pscp2).GetMkDocument(itemid, out document) == VSConstants.S_OK && File.Exists(document))
                        {
                            files.Add(document);
                        }
                    }
                }
            }
            return files;
        }

        // Convenience overload that drops the file name.
        private bool IsScmOperationInvokedFromEditor()
        {
            string fileName;
            return IsScmOperationInvokedFromEditor(out fileName);
        }

        // True whenever the active window is a document window, even when no document or full name
        // is available and fileName stays null. Callers treat a null name as not found in Solution
        // Explorer.
        public bool IsScmOperationInvokedFromEditor(out string fileName)
        {
            fileName = null;
            DTE dte = GetService(typeof(DTE)) as DTE;
            if (dte != null && dte.ActiveWindow.Type == vsWindowType.vsWindowTypeDocument)
            {
                Document document = dte.ActiveDocument;
                if (document != null && document.FullName != null)
                {
                    fileName = document.FullName;
                }
                return true;
            }
            return false;
        }

        // Chooses the files for a command. If an editor is active and the Solution Explorer
        // selection is not exactly that editor file, the editor file is used alone. The selection
        // is used otherwise. ResourceNotSharedException is thrown only when the file is known to
        // be unshared. When sharing cannot be determined (null), the file is still used.
        public IList<string> GetFilesForPerformingScmOperation(bool recurse, bool includeSpecialFiles = true)
        {
            string editorFileName;
            bool fromEditor = IsScmOperationInvokedFromEditor(out editorFileName);
            List<string> selectedFiles = GetSelectedFilesInControlledProjects(recurse, includeSpecialFiles) as List<string>;
            List<string> files;
            if (fromEditor && UnableToLocateFileInSolutionExplorer(editorFileName, selectedFiles))
            {
                // bool? has three outcomes: true from the cache or daemon, false from the daemon,
                // and null when no answer was obtained.
                bool? shared = IsResourceShared(editorFileName);
                if (shared == false)
                {
                    throw new ResourceNotSharedException() { Name = editorFileName };
                }
                files = new List<string>() { editorFileName };
            }
            else
            {
                files = selectedFiles;
            }
            return files;
        }

        // A true status here means the file is both in SyncCache and shared.
        private bool IsResourceInSyncCacheAndShared(string filePath)
        {
            return SyncCache.Instance.GetSyncStatus(filePath).Shared;
        }

        // Answers from SyncCache first. Otherwise it asks the daemon for the file's properties
        // within the SyncCache copy file area, with a blocking runner whose callback sets
        // isShared. It returns null when there is no copy file area, the request fails, or no
        // properties come back.
        private bool? IsResourceShared(string filePath)
        {
            bool? isShared;
            if (IsResourceInSyncCacheAndShared(filePath))
            {
                return true;
            }
            isShared = null;
            OperationRunner<string, ResourcePropertiesDTO> runner = new OperationRunner<string, ResourcePropertiesDTO>(new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIResources.GETTING_RESOURCE_PROPERTIES));
            runner.IsBlocking = true;
            string copyFileArea = SyncCache.Instance.GetCopyFileArea();
            if (copyFileArea != null)
            {
                runner.Run((string resourcePath, IProgressMonitor monitor) =>
                {
                    return FilesystemClient.DefaultInstance.GetResourceProperties(copyFileArea, resourcePath, false, monitor);
                }, filePath, (string resourcePath, ResourcePropertiesDTO result, bool isCancelled, Exception error) =>
                {
                    if (error != null)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Failed to get resource properties for the file opened in editor: " + error);
                        return;
                    }
                    if (result != null)
                    {
                        isShared = result.Shared;
                    }
                });
            }
            return isShared;
        }

        // One message for all commands; only the title differs.
        private void ShowMessageForUnsharedFile(string title)
        {
            MessageDialog.Error(title, new MessageDetails(ScmUIResources.ResourceNotSharedErrorMessage));
        }

        // True unless the selection is exactly one path equal (by ResilientPath.Equals) to the
        // editor file. A null editor name or a null selection also counts as not found. For
        // example, selecting a.cs while editing b.cs gives true, so b.cs is used.
        private bool UnableToLocateFileInSolutionExplorer(string editorFileName, IList<string> selectionsInSolutionExplorer)
        {
            return editorFileName == null || selectionsInSolutionExplorer == null || selectionsInSolutionExplorer.Count != 1 || !ResilientPath.Equals(editorFileName, selectionsInSolutionExplorer[0]);
        }

        // Overload for callers that do not need the target files.
        private bool ShouldAllowScmOperation(bool isMultiSelectAllowed, bool recurse, out bool showCommand)
        {
            IList<string> targetFiles;
            return ShouldAllowScmOperation(isMultiSelectAllowed, recurse, out showCommand, out targetFiles);
        }

        // Shared rule of most QueryStatus handlers. isMultiSelectAllowed is also passed as
        // includeSpecialFiles, so single-file commands count only the node's own files. When the
        // editor file is not the Solution Explorer selection, the editor decides both results and
        // becomes the only target. Otherwise multi-select needs at least one file, all passing the
        // symlink check. Single-select needs exactly one existing non-folder file that passes it.
        private bool ShouldAllowScmOperation(bool isMultiSelectAllowed, bool recurse, out bool showCommand, out IList<string> targetFiles)
        {
            showCommand = true;
            IList<string> selectedFiles = GetSelectedFilesInControlledProjects(recurse, isMultiSelectAllowed);
            targetFiles = selectedFiles;
            string editorFileName;
            bool fromEditor = IsScmOperationInvokedFromEditor(out editorFileName);
            bool allowed = false;
            if (fromEditor && UnableToLocateFileInSolutionExplorer(editorFileName, selectedFiles))
            {
                allowed = ShouldAllowScmOperationFromEditor(editorFileName, out showCommand);
                targetFiles = new List<string>() { editorFileName };
            }
            else
            {
                // For example, with isMultiSelectAllowed false, a selected folder fails
                // Directory.Exists, and selecting two files fails the count check.
                allowed = isMultiSelectAllowed ? selectedFiles.Count > 0 && HasNoSymlinkParentOrTargetIsInSandbox(selectedFiles) : selectedFiles.Count == 1 && !Directory.Exists(selectedFiles[0]) && File.Exists(selectedFiles[0]) && HasNoSymlinkParentOrTargetIsInSandbox(selectedFiles[0]);
            }
            return allowed;
        }

        // The editor file must exist on disk and lie outside the temporary remote-file folder.
        // showCommand is true when the solution directory has a sandbox containing the file. The
        // operation is allowed when, in addition, no symlink parent points outside the sandbox.
        private bool ShouldAllowScmOperationFromEditor(string editorFileName, out bool showCommand)
        {
            bool fileExists = editorFileName != null && File.Exists(editorFileName);
            showCommand = false;
            if (fileExists && !IsRemote(editorFileName))
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;
                string solutionDirectory = GetSolutionDirectory();
                string sandbox = client.GetCopyFileArea(solutionDirectory);
                showCommand = sandbox != null && ResilientPath.IsChildOf(editorFileName, sandbox);
                return showCommand && HasNoSymlinkParentOrTargetIsInSandbox(editorFileName);
            }
            return false;
        }

        // Files under the .jazz folder in the user's temp directory are treated as remote copies,
        // for which editor commands are hidden.
        private bool IsRemote(string fileName)
        {
            string remoteFolder = ResilientPath.Combine(Path.GetTempPath(), ".jazz");
            return ResilientPath.IsChildOf(fileName, remoteFolder);
        }

        // Null when GetSolutionInfo fails. On S_OK, the file name the service reports is returned
        // as is, so IsThereASolution depends on it being null when no solution is open.
        public string GetSolutionFileName()
        {
            string solutionDirectory, solutionFile, userOptionsFile;
            if (((IVsSolution)GetService(typeof(SVsSolution))).GetSolutionInfo(out solutionDirectory, out solutionFile, out userOptionsFile) == VSConstants.S_OK)
            {
                return solutionFile;
            }
            return null;
        }

        // Same call, returning the directory; several commands use it to find the sandbox.
        public string GetSolutionDirectory()
        {
            string solutionDirectory, solutionFile, userOptionsFile;
            if (((IVsSolution)GetService(typeof(SVsSolution))).GetSolutionInfo(out solutionDirectory, out solutionFile, out userOptionsFile) == VSConstants.S_OK)
            {
                return solutionDirectory;
            }
            return null;
        }

        // Collects the directory of each selected project's file, with no existence check. Nodes
        // that are not source-control projects contribute the solution directory. The HashSet
        // removes duplicates, so several items from one project give a single entry.
        public HashSet<string> GetProjectsForSelectedItems()
        {
            IList<VSITEMSELECTION> selection = GetSelectedNodes();
            if (selection == null)
            {
                return null;
            }
            HashSet<string> projectDirectories = new HashSet<string>();
            foreach (VSITEMSELECTION node in selection)
            {
                IVsSccProject2 sccProject = node.pHier as IVsSccProject2;
                if (sccProject != null)
                {
                    string projectFile = GetProjectFileName(sccProject, false);
                    if (projectFile != null)
                    {
                        projectFile = ResilientPath.GetDirectoryName(projectFile);
                        projectDirectories.Add(projectFile);
                    }
                }
                else
                {
                    string solutionDirectory = GetSolutionDirectory();
                    if (solutionDirectory != null)
                    {
                        projectDirectories.Add(ResilientPath.GetResilientPath(solutionDirectory));
                    }
                }
            }
            return projectDirectories;
        }

        // Tries three sources in order: the first source control file of the root item, then the
        // root's document, then the hierarchy-based lookup. With checkExists, a candidate that
        // does not exist on disk is skipped and the next source is tried.
        public string GetProjectFileName(IVsSccProject2 pscp2Project, bool checkExists)
        {
            IVsHierarchy hierarchy = (IVsHierarchy)pscp2Project;
            IVsProject project = (IVsProject)pscp2Project;
            IList<string> rootFiles = GetNodeFiles(pscp2Project, VSConstants.VSITEMID_ROOT, true);
            string document;
            if (rootFiles.Count > 0 && rootFiles[0] != null && rootFiles[0].Length > 0)
            {
                string projectFile = rootFiles[0];
                if (!checkExists || checkExists && ResilientPath.Exists(projectFile))
                {
                    return projectFile;
                }
            }
            if (project.GetMkDocument(VSConstants.VSITEMID_ROOT, out document) == VSConstants.S_OK && document != null && document.Length > 0)
            {
                if (!checkExists || checkExists && ResilientPath.Exists(document))
                {
                    return document;
                }
            }
            // The last resort uses the solution's unique name or the canonical name (see the
            // IVsHierarchy overload).
            return GetProjectFileName(hierarchy, checkExists);
        }

        // No existence check.
        public string GetProjectFileName(IVsSccProject2 pscp2Project)
        {
            return GetProjectFileName(pscp2Project, false);
        }

        // Resolves a project file through the solution's unique name. A name with a drive colon at
        // index 1 (length > 2, such as "C:\\p\\a.csproj") is tried as an absolute path. Failing
        // that, it is combined with the solution directory, so "sub\\a.csproj" becomes "<solution
        // dir>\\sub\\a.csproj" as a full path. The last fallback is the root's canonical name, and
        // null when everything fails.
        public string GetProjectFileName(IVsHierarchy hierProject, bool checkExists)
        {
            IVsSolution solution = (IVsSolution)GetService(typeof(SVsSolution));
            string uniqueName, canonicalName;
            if (solution.GetUniqueNameOfProject(hierProject, out uniqueName) == VSConstants.S_OK && uniqueName != null && uniqueName.Length > 0)
            {
                if (uniqueName.Length > 2 && uniqueName[1] == ':')
                {
                    if (!checkExists || checkExists && ResilientPath.Exists(uniqueName))
                    {
                        return uniqueName;
                    }
                }
                string solutionDirectory, solutionFile, userOptionsFile;
                if (solution.GetSolutionInfo(out solutionDirectory, out solutionFile, out userOptionsFile) == VSConstants.S_OK)
                {
                    uniqueName = ResilientPath.Combine(solutionDirectory, uniqueName);
                    uniqueName = ResilientPath.GetFullPath(uniqueName);
                    if (!checkExists || checkExists && ResilientPath.Exists(uniqueName))
                    {
                        return uniqueName;
                    }
                }
            }
            if (hierProject.GetCanonicalName(VSConstants.VSITEMID_ROOT, out canonicalName) == VSConstants.S_OK)
            {
                if (!checkExists || checkExists && ResilientPath.Exists(canonicalName))
                {
                    return canonicalName;
                }
            }
            return null;
        }

        // No existence check.
        public string GetProjectFileName(IVsHierarchy hierProject)
        {
            return GetProjectFileName(hierProject, false);
        }

        // An existing directory is returned as given; anything else, including a path that does
        // not exist, yields its parent directory.
        public string GetProjectDirectory(string projectName)
        {
            if (!Directory.Exists(projectName))
            {
                return ResilientPath.GetDirectoryName(projectName);
            }
            return projectName;
        }

        // Called for every visited node and has no effect.
        private void DebugWalkingNode(IVsHierarchy pHier, uint itemid)
        {
        }

        // Walks from the project root.
        private IList<uint> GetProjectItems(IVsHierarchy pHier)
        {
            return GetProjectItems(pHier, VSConstants.VSITEMID_ROOT);
        }

        // Breadth-first walk from startItemid. Each dequeued item is added, then its children are
        // visited: expandable ones (or those with the second property true) are queued, and leaves
        // are added at once. For example, root with children A (leaf) and B (folder holding C)
        // gives [root, A, B, C]. A failing NextSibling read ends that sibling list.
        private IList<uint> GetProjectItems(IVsHierarchy pHier, uint startItemid)
        {
            List<uint> items = new List<uint>();
            Queue<uint> pending = new Queue<uint>();
            pending.Enqueue(startItemid);
            while (pending.Count > 0)
            {
                uint item = pending.Dequeue();
                items.Add(item);
                DebugWalkingNode(pHier, item);
                object value = null;
                if (pHier.GetProperty(item, (int)__VSHPROPID.VSHPROPID_FirstChild, out value) == VSConstants.S_OK)
                {
                    // The hierarchy returns item ids boxed as int, so the value is unboxed as int
                    // before being reinterpreted as uint; VSITEMID_NIL then compares correctly.
                    uint child = (uint)(int)value;
                    while (child != VSConstants.VSITEMID_NIL)
                    {
                        DebugWalkingNode(pHier, child);
                        // The second test reads another hierarchy property by its numeric id and
                        // treats a true value like an expandable node.
                        if (pHier.GetProperty(child, (int)__VSHPROPID.VSHPROPID_Expandable, out value) == VSConstants.S_OK && (int)value != 0 || pHier.GetProperty(child, -2081, out value) == VSConstants.S_OK && (bool)value)
                        {
                            pending.Enqueue(child);
                        }
                        else
                        {
                            items.Add(child);
                        }
                        if (pHier.GetProperty(child, (int)__VSHPROPID.VSHPROPID_NextSibling, out value) != VSConstants.S_OK)
                        {
                            break;
                        }
                        child = (uint)(int)value;
                    }
                }
            }
            return items;
        }

        // Every source control file of the whole project.
        public IList<string> GetProjectFiles(IVsSccProject2 pscp2Project)
        {
            return GetProjectFiles(pscp2Project, VSConstants.VSITEMID_ROOT);
        }

        // Collects the source control files, special files included, of every item the walk
        // reaches from startItemId, in walk order.
        public IList<string> GetProjectFiles(IVsSccProject2 pscp2Project, uint startItemId)
        {
            IList<string> files = new List<string>();
            IVsHierarchy hierarchy = (IVsHierarchy)pscp2Project;
            foreach (uint item in GetProjectItems(hierarchy, startItemId))
            {
                foreach (string file in GetNodeFiles(pscp2Project, item, true))
                {
                    files.Add(file);
                }
            }
            return files;
        }

        // Setting the environment variable to "TRUE" (any case) makes this return false. Otherwise
        // the answer is the shell property read by its numeric id, and a missing shell or a failed
        // read also gives false. Initialize returns early when this is true.
        public bool InCommandLineMode()
        {
            string overrideValue = Environment.GetEnvironmentVariable("RTC_VS_ICMDLM");
            if (!string.IsNullOrEmpty(overrideValue) && string.Equals(overrideValue, "TRUE", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            IVsShell shell = (IVsShell)GetService(typeof(SVsShell));
            object value;
            if (shell != null && shell.GetProperty(-9022, out value) == VSConstants.S_OK && (bool)value)
            {
                return true;
            }
            return false;
        }

        // True only when the hierarchy exposes IPersistFileFormat and its class id equals
        // guidSolutionFolderProject.
        public bool IsSolutionFolderProject(IVsHierarchy pHier)
        {
            IPersistFileFormat fileFormat = pHier as IPersistFileFormat;
            Guid classId;
            if (fileFormat != null && fileFormat.GetClassID(out classId) == VSConstants.S_OK && classId.CompareTo(guidSolutionFolderProject) == 0)
            {
                return true;
            }
            return false;
        }

        // EPF_MATCHTYPE limits the enumeration to loaded projects of the solution-folder type; the
        // result is a set keyed by hierarchy, like GetLoadedControllableProjectsEnum.
        public Hashtable GetSolutionFoldersEnum()
        {
            Hashtable folders = new Hashtable();
            IVsSolution solution = (IVsSolution)GetService(typeof(SVsSolution));
            Guid folderGuid = guidSolutionFolderProject;
            IEnumHierarchies enumerator = null;
            ErrorHandler.ThrowOnFailure(solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref folderGuid, out enumerator));
            IVsHierarchy[] hierarchies = new IVsHierarchy[1];
            uint fetched = 0u;
            while (enumerator.Next(1u, hierarchies, out fetched) == VSConstants.S_OK && fetched == 1u)
            {
                folders[hierarchies[0]] = true;
            }
            return folders;
        }

        // Normally returns the option page the shell keeps (GetDialogPage), so settings persist.
        // In mock mode every call builds a new unsaved page. The remaining Get*Options methods
        // follow the same pattern.
        public ISccProviderOptions GetSccProviderOptions()
        {
            if (!mock)
            {
                return GetDialogPage(typeof(SccProviderOptions)) as ISccProviderOptions;
            }
            ISccProviderOptions options = new SccProviderOptions();
            return options;
        }

        // Same pattern for the check-in policies page.
        public ICheckinOptions GetCheckinOptions()
        {
            if (!mock)
            {
                return GetDialogPage(typeof(CheckinOptionsPage)) as ICheckinOptions;
            }
            ICheckinOptions options = new CheckinOptionsPage();
            return options;
        }

        // Same pattern for the version identifier page.
        public IVersionIdentifierOptions GetVersionIdentifierOptions()
        {
            if (!mock)
            {
                return GetDialogPage(typeof(VersionIdentifierOptionsPage)) as IVersionIdentifierOptions;
            }
            IVersionIdentifierOptions options = new VersionIdentifierOptionsPage();
            return options;
        }

        // Same pattern for the search options page.
        public ISearchOptions GetSearchOptions()
        {
            if (!mock)
            {
                return GetDialogPage(typeof(SearchOptionsPage)) as ISearchOptions;
            }
            ISearchOptions options = new SearchOptionsPage();
            return options;
        }

        // Same pattern for the history options page.
        public IHistoryOptions GetHistoryOptions()
        {
            if (!mock)
            {
                return GetDialogPage(typeof(HistoryOptionsPage)) as IHistoryOptions;
            }
            IHistoryOptions options = new HistoryOptionsPage();
            return options;
        }

        // Same pattern for the external compare page, which Initialize hands to OpenCompareEditor.
        public IExternalCompareOptions GetExternalCompareOptions()
        {
            if (!mock)
            {
                return GetDialogPage(typeof(ExternalCompareOptionsPage)) as IExternalCompareOptions;
            }
            IExternalCompareOptions options = new ExternalCompareOptionsPage();
            return options;
        }

        // Same pattern for the auto-lock page.
        public IAutoLockOptions GetAutoLockOptions()
        {
            if (!mock)
            {
                return GetDialogPage(typeof(AutoLockOptionsPage)) as IAutoLockOptions;
            }
            IAutoLockOptions options = new AutoLockOptionsPage();
            return options;
        }

        // One directory-recursive pattern per defaultIgnores entry, each recorded against the
        // .jazzignore in sharedir. For example, "*.suo" gives Pattern(sandbox, "*.suo",
        // "directory-recursive", sharedir, sharedir\\.jazzignore). The result depends only on the
        // arguments and the fixed list.
        public IList<Pattern> GetSolutionOnlyExcludeList(string sandbox, string sharedir)
        {
            IList<Pattern> patterns = new List<Pattern>();
            if (patterns.Count == 0)
            {
                foreach (string ignore in defaultIgnores)
                {
                    patterns.Add(new Pattern(sandbox, ignore, "directory-recursive", sharedir, ResilientPath.Combine(sharedir, ".jazzignore")));
                }
            }
            return patterns;
        }

        // Turns each output and intermediate folder under sharedir into a directory-local pattern.
        // The pattern is named by the folder's last segment and located at the folder itself. For
        // example, "C:\\s\\p\\bin\\Debug" gives the name "Debug".
        public IList<Pattern> GetProjectsExcludeList(string sandbox, string sharedir, IList<string> projectList)
        {
            IList<Pattern> patterns = new List<Pattern>();
            foreach (string outputPath in GetOutputPaths(sharedir, true, projectList))
            {
                patterns.Add(new Pattern(sandbox, ResilientPath.GetFileName(outputPath), "directory-local", sharedir, outputPath));
            }
            return patterns;
        }

        // Visits every solution project when projectList is null, otherwise only those whose file
        // is in the list. A project without a FullPath is skipped. Each build configuration
        // contributes its output and intermediate paths, without duplicates and, with underdir,
        // only when inside parentdir. An exception in one project is logged and the loop moves on
        // to the next.
        private IList<string> GetOutputPaths(string parentdir, bool underdir, IList<string> projectList)
        {
            IList<string> outputPaths = new List<string>();
            DTE dte = GetService(typeof(DTE)) as DTE;
            if (dte != null)
            {
                foreach (Project project in dte.Solution.Projects)
                {
                    try
                    {
                        if (projectList == null || ResilientPath.Contains(projectList, project.FileName))
                        {
                            if (string.IsNullOrEmpty(GetPathProperty(project, FULL_PATH)))
                            {
                                continue;
                            }
                            ConfigurationManager configurationManager = project.ConfigurationManager;
                            if (configurationManager != null)
                            {
                                foreach (EnvDTE.Configuration configuration in configurationManager)
                                {
                                    string outputPath = GetPathProperty(project, configuration, OUTPUT_PATH);
                                    if (!string.IsNullOrEmpty(outputPath) && ShouldAddToList(outputPaths, outputPath, parentdir, underdir))
                                    {
                                        outputPaths.Add(outputPath);
                                    }
                                    string intermediatePath = GetPathProperty(project, configuration, INTERMEDIATE_PATH);
                                    if (!string.IsNullOrEmpty(intermediatePath) && ShouldAddToList(outputPaths, intermediatePath, parentdir, underdir))
                                    {
                                        outputPaths.Add(intermediatePath);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                    }
                }
            }
            return outputPaths;
        }

        // Any failure, including a missing property, yields null.
        private string GetPathProperty(Project project, string property)
        {
            try
            {
                return project.Properties.Item(property).Value.ToString();
            }
            catch
            {
            }
            return null;
        }

        // A relative configuration path is resolved against the project's FullPath, so
        // "bin\\Debug\\" with FullPath "C:\\s\\p\\" becomes "C:\\s\\p\\bin\\Debug\\". A null
        // result from IsPathRooted leaves the path unchanged. Any failure yields null.
        private string GetPathProperty(Project project, EnvDTE.Configuration configuration, string property)
        {
            try
            {
                string path = configuration.Properties.Item(property).Value.ToString();
                bool? rooted = ResilientPath.IsPathRooted(path);
                if (rooted == false)
                {
                    path = ResilientPath.GetFullPath(ResilientPath.Combine(GetPathProperty(project, FULL_PATH), path));
                }
                return path;
            }
            catch
            {
            }
            return null;
        }

        // Accepts a path not yet in the list that, when underdir is set, is the same as or inside
        // parentdir; without underdir any new path is accepted.
        private bool ShouldAddToList(IList<string> pathList, string path, string parentdir, bool underdir)
        {
            if (!pathList.Contains(path))
            {
                if (!underdir || underdir && ResilientPath.IsSameOrChildOf(path, parentdir))
                {
                    return true;
                }
            }
            return false;
        }

        // Builds a file item for history and annotation from resource properties. The workspace
        // and component come from the file's share, and the repository URL is looked up from the
        // share's repository id.
        private FileItemWrapper CreateFileItemWrapperObject(ResourcePropertiesDTO fileResource, string fileName)
        {
            string repositoryUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(fileResource.Share.RepositoryId);
            string workspaceId = fileResource.Share.ContextItemId;
            string workspaceName = fileResource.Share.ContextName;
            string componentId = fileResource.Share.ComponentItemId;
            string componentName = fileResource.Share.ComponentName;
            return new FileItemWrapper(new ComponentWrapper(new WorkspaceWrapper(repositoryUrl, workspaceId, workspaceName, null, null, false), componentId, componentName, null), fileResource.ItemId, fileName, fileResource.StateId, null);
        }

        // No sandbox at all counts as passing.
        private bool HasNoSymlinkParentOrTargetIsInSandbox(string file)
        {
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
            return sandbox == null || HasNoSymlinkParentOrTargetIsInSandbox(file, sandbox);
        }

        // Passes when the file has no symbolic-link parent inside the sandbox, or when that link's
        // target lies within the sandbox.
        private bool HasNoSymlinkParentOrTargetIsInSandbox(string file, string sandbox)
        {
            string symlinkParent, symlinkTarget;
            return !SymbolicLinkUtil.GetSymlinkParent(file, sandbox, out symlinkParent) || SymbolicLinkUtil.HasSymlinkTargetWithinSandbox(symlinkParent, sandbox, out symlinkTarget);
        }

        // All files must pass; with no sandbox, or an empty list, the result is true.
        private bool HasNoSymlinkParentOrTargetIsInSandbox(IList<string> files)
        {
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
            if (sandbox != null)
            {
                foreach (string file in files)
                {
                    if (!HasNoSymlinkParentOrTargetIsInSandbox(file, sandbox))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // Creates instance 0 if needed, records it in csToolWindow and shows it; failure throws
        // COMException.
        public ChangeSetExplorerToolWindow GetToolWindow_ChangeSetExplorerView()
        {
            ToolWindowPane window = FindToolWindow(typeof(ChangeSetExplorerToolWindow), 0, true);
            if (!(window is ChangeSetExplorerToolWindow) || window.Frame == null)
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow);
            }
            csToolWindow = (ChangeSetExplorerToolWindow)window;
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            return (ChangeSetExplorerToolWindow)window;
        }

        public ChangeSetExplorerView GetChangeSetExplorerView()
        {
            return GetToolWindow_ChangeSetExplorerView().UserControl;
        }

        // Creates instance 0 if needed, records it in m_csvToolWindow and shows it; failure throws
        // COMException.
        public ChangeSummaryViewToolWindow GetChangeSummaryToolWindow()
        {
            ToolWindowPane window = FindToolWindow(typeof(ChangeSummaryViewToolWindow), 0, true);
            if (!(window is ChangeSummaryViewToolWindow) || window.Frame == null)
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow);
            }
            m_csvToolWindow = (ChangeSummaryViewToolWindow)window;
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            return (ChangeSummaryViewToolWindow)window;
        }

        public ChangeSummaryView GetChangeSummaryView()
        {
            return GetChangeSummaryToolWindow().UserControl;
        }

        // Goes through GetToolWindow_SearchView, so it returns the view of a reused unpinned
        // window or a new one.
        public SearchView GetSearchView()
        {
            return GetToolWindow_SearchView().GetSearchView();
        }

        // Requires Initialize to have set sccService.
        public bool IsJazzScmActive()
        {
            return sccService.Active;
        }

        // The shell asks whether to show a tool window for a persistence slot. The answer is yes
        // except for the one slot compared here, which is hidden while the full-screen UI context
        // is active.
        public int QueryShowTool(ref Guid rguidPersistenceSlot, out int pfShowTool)
        {
            pfShowTool = 1;
            if (rguidPersistenceSlot.ToString() == "58219067-9764-401e-9172-9e7fc40abc1a")
            {
                IVsMonitorSelection monitorSelection = GetService(typeof(IVsMonitorSelection)) as IVsMonitorSelection;
                Guid fullScreenContext = VSConstants.UICONTEXT_FullScreenMode;
                uint contextCookie;
                monitorSelection.GetCmdUIContextCookie(ref fullScreenContext, out contextCookie);
                int active;
                monitorSelection.IsCmdUIContextActive(contextCookie, out active);
                if (active == 1)
                {
                    pfShowTool = 0;
                }
            }
            return VSConstants.S_OK;
        }

        // Hides instance 0 of each single-instance window type and every search window; history
        // and file browser windows with other ids are left as they are.
        public void HideAllToolWindows()
        {
            HideToolWindow(typeof(HistoryViewToolWindow));
            HideToolWindow(typeof(SandboxExplorerToolWindow));
            HideToolWindow(typeof(PendingChangesToolWindow));
            HideToolWindow(typeof(RepositoryFileBrowserToolWindow));
            HideToolWindow(typeof(ChangeSetExplorerToolWindow));
            HideToolWindow(typeof(ChangeSummaryViewToolWindow));
            HideAllSearchWindows();
        }

        // Hides each created search window that is not disposed and has a frame.
        private void HideAllSearchWindows()
        {
            for (int index = 0; index < numJazzSearchToolWindowsCreated; index++)
            {
                ToolWindowPane window = FindToolWindow(typeof(JazzSearchToolWindow), index, false);
                if (window != null && window is JazzSearchToolWindow && !((JazzSearchToolWindow)window).IsToolWindowDisposed && window.Frame != null && window.Frame is IVsWindowFrame)
                {
                    ((IVsWindowFrame)window.Frame).Hide();
                }
            }
        }

        // Looks only at instance 0 and never creates a window, so types that were never opened are
        // skipped.
        public void HideToolWindow(Type toolWindowType)
        {
            ToolWindowPane window = FindToolWindow(toolWindowType, 0, false);
            if (window != null && window.Frame != null && window.Frame is IVsWindowFrame)
            {
                ((IVsWindowFrame)window.Frame).Hide();
            }
        }

        // Treats the call as a solution-level add whenever the solution is not yet controlled. In
        // that case the passed map is replaced by all loaded controllable projects.
        public void AddProjectsToSourceControl(Hashtable hierarchyMap)
        {
            bool isSolutionSelected = !sccService.IsProjectControlled(null);
            AddProjectsToSourceControl(isSolutionSelected, hierarchyMap);
        }

        // Keeps only the hierarchies not yet controlled and passes them, along with the solution
        // flag, to the service.
        private void AddProjectsToSourceControl(bool isSolutionSelected, Hashtable hierarchyMap)
        {
            Hashtable uncontrolledProjects = new Hashtable();
            if (isSolutionSelected)
            {
                hierarchyMap = GetLoadedControllableProjectsEnum();
            }
            foreach (IVsHierarchy hierarchy in hierarchyMap.Keys)
            {
                if (!sccService.IsProjectControlled(hierarchy))
                {
                    uncontrolledProjects[hierarchy] = true;
                }
            }
            sccService.AddProjectsToSourceControl(ref uncontrolledProjects, isSolutionSelected);
        }

        // The Dictionary indexer throws KeyNotFoundException when the item has no "category"
        // entry.
        public bool CanHandle(Dictionary<string, string> newsItemParms)
        {
            return CanHandle(newsItemParms["category"]);
        }

        // Exact, case-sensitive match against the categories list; null or empty never matches.
        private bool CanHandle(string categoryItem)
        {
            if (string.IsNullOrEmpty(categoryItem))
            {
                return false;
            }
            foreach (string category in categories)
            {
                if (category.Equals(categoryItem))
                {
                    return true;
                }
            }
            return false;
        }

        // Opens the item a news entry refers to. A delivery shows the delivered change set in the
        // change set explorer. Any stream event opens the stream through
        // OpenWorkspaceCommandHandler with an empty name. A baseline delivery opens the baseline
        // notification. It returns false for a category not handled here or when the item id or
        // repository URI is empty. Each indexer throws if its key is missing.
        public bool Handle(Dictionary<string, string> newsItemParms)
        {
            string category = newsItemParms["category"];
            if (CanHandle(category))
            {
                string itemId = newsItemParms["itemId"];
                string repositoryUri = newsItemParms["repositoryUri"];
                if (!string.IsNullOrEmpty(itemId) && !string.IsNullOrEmpty(repositoryUri))
                {
                    switch (category)
                    {
                        case "com.ibm.team.scm.eventCategory.delivery":
                            string workspaceId = newsItemParms["workspaceId"];
                            BaseHandler.ShowChangeSets(repositoryUri, workspaceId, new string[] { itemId }, GetChangeSetExplorerView(), "workspace");
                            return true;
                        case "com.ibm.team.scm.eventCategory.newStream":
                        case "com.ibm.team.scm.eventCategory.deleteStream":
                        case "com.ibm.team.scm.eventCategory.stream.propertyChange":
                        case "com.ibm.team.scm.eventCategory.stream.baselineset.add":
                        case "com.ibm.team.scm.eventCategory.stream.baselineset.remove":
                        case "com.ibm.team.scm.eventCategory.stream.component.add":
                        case "com.ibm.team.scm.eventCategory.stream.component.drop":
                        case "com.ibm.team.scm.eventCategory.stream.component.replace":
                        case "com.ibm.team.scm.eventCategory.stream.lock.acquire":
                        case "com.ibm.team.scm.eventCategory.stream.lock.release":
                            // Stream events carry the stream's id in "itemId", the same key
                            // already read above.
                            string streamId = newsItemParms["itemId"];
                            string streamName = string.Empty;
                            CommandHandler openHandler = new OpenWorkspaceCommandHandler(new WorkspaceWrapper(repositoryUri, streamId, streamName, null, null, true), null);
                            openHandler.ExecuteCommandExplicitly(this);
                            return true;
                        case "com.ibm.team.scm.eventCategory.baselineDelivery":
                            string baselineId = newsItemParms["itemId"];
                            string deliveryWorkspaceId = newsItemParms["workspaceId"];
                            OpenScmEventUtils.OpenBaselineNotification(baselineId, deliveryWorkspaceId, repositoryUri);
                            return true;
                    }
                }
            }
            return false;
        }

        // Acts once the shell's zombie property turns false. It then sets up build handlers and
        // project-event interception with DTE and unadvises with the saved cookie. Zeroing the
        // cookie and unadvising make the setup run once per advise. Initialize also calls this
        // directly when the shell has already started.
        public int OnShellPropertyChange(int propid, object var)
        {
            if ((int)__VSSPROPID.VSSPROPID_Zombie == propid && !(bool)var)
            {
                SetupBuildHandlers();
                DTE2 dte2 = GetDTE2();
                if (dte2 != null)
                {
                    sccService.InterceptProjectEvents(dte2);
                }
                IVsShell shell = GetService(typeof(SVsShell)) as IVsShell;
                if (shell != null)
                {
                    ErrorHandler.ThrowOnFailure(shell.UnadviseShellPropertyChanges(cookie));
                }
                cookie = 0u;
            }
            return VSConstants.S_OK;
        }

        // The package itself is the service provider handed to document-open code.
        public System.IServiceProvider GetDocumentOpenServiceProvider()
        {
            return this;
        }

        // Handles team advisor description links by highlighting the referenced change set,
        // workspace, component or file in the pending changes view. The view is not created here,
        // so nothing happens until it has been opened once. The window is shown only when the
        // highlight succeeds. For a file link it also opens the local file.
        private void AdviseDescriptionLinkClick(object sender, DescriptionLinkEventArgs e)
        {
            if (e == null || e.ArgMap == null)
            {
                return;
            }
            if (AmlConstants.CHANGESET_PARM_TAG.Equals(e.Key))
            {
                string uuids, componentId;
                if (e.ArgMap.TryGetValue(AmlConstants.UUIDS_KEY, out uuids) && e.ArgMap.TryGetValue(AmlConstants.COMPONENT_KEY, out componentId))
                {
                    PendingChangesControl pendingChanges = GetPendingChangesView() as PendingChangesControl;
                    if (pendingChanges != null && pendingChanges.HighlightChangeSet(uuids, componentId))
                    {
                        ShowToolWindow_PendingChangesView();
                    }
                }
            }
            else if (AmlConstants.WORKSPACE_PARM_TAG.Equals(e.Key))
            {
                string workspaceId;
                if (e.ArgMap.TryGetValue(AmlConstants.WORKSPACE_KEY, out workspaceId))
                {
                    PendingChangesControl pendingChanges = GetPendingChangesView() as PendingChangesControl;
                    if (pendingChanges != null && pendingChanges.HighlightWorkspace(workspaceId))
                    {
                        ShowToolWindow_PendingChangesView();
                    }
                }
            }
            else if (AmlConstants.COMPONENT_PARM_TAG.Equals(e.Key))
            {
                string componentId;
                if (e.ArgMap.TryGetValue(AmlConstants.COMPONENT_KEY, out componentId))
                {
                    PendingChangesControl pendingChanges = GetPendingChangesView() as PendingChangesControl;
                    if (pendingChanges != null && pendingChanges.HighlightComponent(componentId))
                    {
                        ShowToolWindow_PendingChangesView();
                    }
                }
            }
            else
            {
                string componentId, uuid;
                // File links need the versionable tag, a type of file, a component and a "uuid"
                // entry; any other link is ignored.
                if (AmlConstants.VERSIONABLE_PARM_TAG.Equals(e.Key) && e.ArgMap.ContainsKey(AmlConstants.TYPE_KEY) && AmlConstants.TYPE_FILE.Equals(e.ArgMap[AmlConstants.TYPE_KEY]) && e.ArgMap.TryGetValue(AmlConstants.COMPONENT_KEY, out componentId) && e.ArgMap.TryGetValue("uuid", out uuid))
                {
                    PendingChangesControl pendingChanges = GetPendingChangesView() as PendingChangesControl;
                    if (pendingChanges != null)
                    {
                        FileItemWrapper fileItem = pendingChanges.HighlightFile(uuid, componentId);
                        if (fileItem != null)
                        {
                            ShowToolWindow_PendingChangesView();
                            new OpenLocalFileUtility(null, fileItem).StartOpenLocalFileOperation();
                        }
                    }
                }
            }
        }

        public void ShowPendingChangesToolWindow()
        {
            ShowToolWindow_PendingChangesView();
        }

        // The window handle is ignored.
        public void ShowHistory(IHistoryInput input, IntPtr hwnd)
        {
            ShowHistory(input);
        }

        // Raised by GetFilesForPerformingScmOperation when the editor file is known to be
        // unshared; Name holds that path. Each Exec handler catches it and shows
        // ShowMessageForUnsharedFile.
        private class ResourceNotSharedException : Exception
        {
            public string Name
            {
                get;
                set;
            }

            public ResourceNotSharedException()
            {
            }
        }

        // Chooses between the add path and the shared open/remove path in
        // Exec_RelatedArtifactsOperation.
        private enum RelatedArtifacts_Operation
        {
            OPEN = 0,
            ADD = 1,
            REMOVE = 2,
        }
    }
}
