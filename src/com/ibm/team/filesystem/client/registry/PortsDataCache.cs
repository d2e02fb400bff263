/*
 * Keeps an in-memory, process-wide cache of port data (the accept queue and any current patch) for
 * each workspace component, fetched from the repository and turned into wrapper objects for
 * display. Sandbox connect and sync-view events drive refreshes: UpdatePortsInfo walks the sync
 * view, UpdatePorts fetches one component's AcceptQueueDTO through FetchPortDetails, and
 * AddPortInfoToCache builds the current and pending wrappers and stores them. Three dictionaries
 * share state: a component key maps to its DTO, and that DTO object keys both its current-port
 * wrapper and its pending-port wrappers, so entries are added and removed together under
 * lockinstance. After a refresh, listeners are told through PortsCacheEventsMediator events.
 * ForceRefeshAllCache and RefreshCacheInBackground run the same fetching on a background
 * OperationRunner with a hidden progress viewer.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.registry
{

    public class PortsDataCache
    {
        /// <summary>
        /// Lets RaisePortCacheUpdatedEvent be handed to Dispatcher.BeginInvoke, which takes a
        /// Delegate.
        /// </summary>
        private delegate void RaiseCacheUpdatedEventDelegate();


        /// <summary>
        /// Identifies a component by repository URL, workspace id and component id; the names ride
        /// along for building wrappers but take no part in matching. Equals and GetHashCode are not
        /// overridden here, so a dictionary keyed by it compares by reference, which is why lookups
        /// go through GetKey's Matches scan instead of a fresh instance.
        /// </summary>
        private class ComponentInfo
        {
            public String WorkspaceName { get; set; }

            public String ComponentName { get; set; }

            public String RepositoryUrl { get; private set; }

            public String WorkspaceId { get; private set; }

            public String ComponentId { get; private set; }

            public ComponentInfo(String repositoryUrl, String workspaceId, String componentId)
            {
                this.RepositoryUrl = repositoryUrl;
                this.WorkspaceId = workspaceId;
                this.ComponentId = componentId;
            }

            /// <summary>
            /// Calls Equals on the stored ids, so those must be non-null; a null argument simply
            /// fails to match.
            /// </summary>
            public bool Matches(String repositoryUrl, String workspaceId, String componentId)
            {

                return ( (ComponentId.Equals(componentId)) && (WorkspaceId.Equals(workspaceId)) &&  (RepositoryUrl.Equals(repositoryUrl)) ) ; 
            }
        }
        /// <summary>
        /// Eagerly created singleton; its constructor subscribes to the mediators, so the event
        /// wiring happens once, when this instance is built.
        /// </summary>
        private static PortsDataCache instance = new PortsDataCache();
        public static PortsDataCache Instance{get{
                return (instance);
            } }

        /// <summary>
        /// Guards the three dictionaries and mruKey in the methods that take it.
        /// </summary>
        private readonly object lockinstance = new Object();  
        /// <summary>
        /// Component key to its latest AcceptQueueDTO; that DTO object then keys the two maps
        /// below.
        /// </summary>
        private Dictionary<ComponentInfo, AcceptQueueDTO> portsDtoCache;
        /// <summary>
        /// Current-patch wrapper per DTO; absent when the DTO has no current patch.
        /// </summary>
        private Dictionary<AcceptQueueDTO, CurrentPortWrapper> currentPortsCache;
        /// <summary>
        /// Pending (accept queue) wrappers per DTO; absent when the DTO has no accept queue array.
        /// </summary>
        private Dictionary<AcceptQueueDTO, PortWrapper[]> pendingPortsCache;
        private List<ComponentInfo> Keys;
        /// <summary>
        /// Serializes UpdatePorts so one fetch-and-store runs at a time; it is separate from
        /// lockinstance, so the network fetch does not hold the lock that guards the dictionaries.
        /// </summary>
        private object updatePortLock = new object();
        /// <summary>
        /// Last key returned by GetKey, checked first to skip the scan on repeated lookups of the
        /// same component; reset whenever keys are removed or cleared.
        /// </summary>
        private ComponentInfo mruKey;


        private PortsDataCache()
        {
            Initialize();
        }

        private void Initialize()
        {
            portsDtoCache = new Dictionary<ComponentInfo, AcceptQueueDTO>();
            currentPortsCache = new Dictionary<AcceptQueueDTO, CurrentPortWrapper>();
            pendingPortsCache = new Dictionary<AcceptQueueDTO, PortWrapper[]>();
            Keys = new List<ComponentInfo>();

            // Connect and reconnect share one handler, which refetches every component with port
            // data; disconnect drops everything.
            FilesystemEventMediator.DefaultInstance.SandboxConnected += OnSandboxConnect;
            FilesystemEventMediator.DefaultInstance.SandboxReconnected += OnSandboxConnect;
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += OnSandboxDisconnect;
            SyncEventsMediator.DefaultInstance.SyncViewEvent += OnSyncViewEvent;
        }

        private void OnSandboxConnect(object sender, SandboxEventArgs e)
        {
            IProgressMonitor monitor = new NullProgressMonitor();
            SandboxWorkingCopy sandbox = e.sandbox;
            // e.sandbox may be null; nothing is fetched then.
            if (sandbox == null)
            {
                return;
            }
            String fileSystemPath = sandbox.DisplayName;
            // A sandbox whose display name equals FileSystemConstants.NO_CFA is skipped, so no
            // REST client is requested for it.
            if (!FileSystemConstants.NO_CFA.Equals(fileSystemPath))
            {
                // Fetches the sync view synchronously on the raising thread, then passes
                // forceReplace true so already cached components are refetched too, not only new
                // ones.
                SyncViewDTO syncViewDTO = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(fileSystemPath, monitor).getSyncView(monitor);
                if (syncViewDTO != null && syncViewDTO.Workspaces != null)
                {
                    UpdatePortsInfo(syncViewDTO, true, monitor);
                }
            }
        }

        private void OnSandboxDisconnect(object sender, SandboxEventArgs e)
        {
            // Any disconnect empties the whole cache for all sandboxes, not only for the one that
            // disconnected.
            ClearAllPortsData();
        }

        private void OnSyncViewEvent(object o, SyncEventsMediator.SyncViewEventArgs e)
        {
            if (e.SyncViewDTO != null && e.SyncViewDTO.Workspaces != null)
            {
                // forceReplace false: only components with no cached ports yet are fetched, so
                // repeated sync-view events do not refetch known components.
                UpdatePortsInfo(e.SyncViewDTO, false, new NullProgressMonitor());
            }
        }

        /// <summary>
        /// Walks every workspace component in the sync view and refreshes those that have a current
        /// patch or a non-empty accept queue; components lacking both are left in the cache
        /// untouched. Each refresh gets 5 of the monitor's 100 units, so twenty refreshed
        /// components fill it. If anything was refreshed, the update event is posted to the WPF
        /// dispatcher.
        /// </summary>
        private void UpdatePortsInfo(SyncViewDTO syncViewDTO, bool forceReplace, IProgressMonitor monitor)
        {
            monitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_FetchingMergeGapInfo, 100);

            try
            {

                bool changed = false;
                if (syncViewDTO != null && syncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO workspaceDTO in syncViewDTO.Workspaces)
                    {
                        if (workspaceDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                            {
                                // Example: a component with no current patch and AcceptQueueSize 3
                                // qualifies; one with no patch and size 0 is skipped.
                                if (componentDTO.CurrentPatch != null || componentDTO.AcceptQueueSize > 0)
                                {
                                    // HasPorts is true only when a current or pending wrapper is
                                    // cached, so a cached DTO with neither still counts as missing
                                    // and is fetched again.
                                    if (forceReplace || !(HasPorts(workspaceDTO.RepositoryUrl, workspaceDTO.WorkspaceItemId, componentDTO.ComponentItemId)))
                                    {
                                        // changed is set before UpdatePorts runs, so the event is
                                        // raised even if that fetch fails, because UpdatePorts
                                        // traces and swallows its exceptions.
                                        changed = true;
                                        UpdatePorts(workspaceDTO.RepositoryUrl, workspaceDTO.WorkspaceItemId, workspaceDTO.WorkspaceName,
                                        componentDTO.ComponentItemId, componentDTO.ComponentName, new SubProgressMonitor(monitor, 5));
                                    }

                                }
                            }
                        }
                    }
                }
                if (changed)
                {
                    RaiseCacheUpdatedEventDelegate d = new RaiseCacheUpdatedEventDelegate(RaisePortCacheUpdatedEvent);
                    // BeginInvoke queues the event on the UI thread at Send priority and returns
                    // at once; this needs a running WPF Application for Application.Current.
                    Application.Current.Dispatcher.BeginInvoke(d, DispatcherPriority.Send, null);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Raised with a null sender, unlike RaiseGapStatusChangedEvent which passes this; it runs
        /// on the calling thread.
        /// </summary>
        private void RaisePortCacheUpdatedEvent()
        {
                PortsCacheEventsMediator.DefaultInstance.InvokePortDataCacheUpdatedEvent(null, new EventArgs());
        }

        private void RaiseGapStatusChangedEvent()
        {
            EventArgs e = new EventArgs();
            PortsCacheEventsMediator.DefaultInstance.InvokeGapStatusChangedEvent(this, e);
        }

        /// <summary>
        /// Rebuilds the whole cache from a sync view: collects every component that has a current
        /// patch or queued work, fetches their port data in a background operation into temporary
        /// dictionaries, then on completion clears the cache and installs the results under
        /// lockinstance before raising the update event. With no qualifying components the cache is
        /// just cleared and the event raised. This method leaves the live cache as it is until the
        /// completion step replaces it.
        /// </summary>
        public void ForceRefeshAllCache(SyncViewDTO syncViewDto)
        {
            List<ComponentInfo> components = new List<ComponentInfo>(); ;
            if (syncViewDto != null && syncViewDto.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspaceDTO in syncViewDto.Workspaces)
                {
                    // Workspaces with null or empty component arrays contribute nothing.
                    if (workspaceDTO.Components == null || workspaceDTO.Components.Length == 0)
                    {
                        continue;
                    }
                    foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                    {
                        if (componentDTO.CurrentPatch != null || componentDTO.AcceptQueueSize > 0)
                        {
                            ComponentInfo compInfo = new ComponentInfo(workspaceDTO.RepositoryUrl, workspaceDTO.WorkspaceItemId, componentDTO.ComponentItemId);
                            compInfo.WorkspaceName = workspaceDTO.WorkspaceName;
                            compInfo.ComponentName = componentDTO.ComponentName;
                            components.Add(compInfo);
                        }
                    }
                }
            }

            if (components.Count > 0)
            {
                // Temporary maps filled by the worker lambda and read back in the completion
                // lambda through closure capture; the live cache is not touched while fetching.
                Dictionary<ComponentInfo, AcceptQueueDTO> portInfoDictionary = new Dictionary<ComponentInfo, AcceptQueueDTO>(components.Count);
                Dictionary<AcceptQueueDTO, CurrentPortWrapper> currentPortInfoDictionary = new Dictionary<AcceptQueueDTO, CurrentPortWrapper>(components.Count);
                Dictionary<AcceptQueueDTO, PortWrapper[]> pendingPortInfoDictionary = new Dictionary<AcceptQueueDTO, PortWrapper[]>(components.Count);

                IProgressViewer progressViewer = new HiddenProgressViewer();
                OperationRunner<List<ComponentInfo>, Dictionary<ComponentInfo, AcceptQueueDTO>> runner = new OperationRunner<List<ComponentInfo>, Dictionary<ComponentInfo, AcceptQueueDTO>>(progressViewer);

                runner.Run(
                        new OperationRunner<List<ComponentInfo>, Dictionary<ComponentInfo, AcceptQueueDTO>>.RunWithProgress(
                    (List<ComponentInfo> componentsList, IProgressMonitor monitor) =>
                    {
                        // 20 units for the whole list, each component using up to 3 of them for
                        // the fetch, the current wrapper and the pending wrappers.
                        monitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_FetchingMergeGapInfo, 20);
                        foreach (ComponentInfo error in componentsList)
                        {
                                // Each component has its own try block, so one failed fetch is
                                // traced and skipped while the rest are still fetched.
                                try

                                {
                                    AcceptQueueDTO portsDto = FetchPortDetails(error.RepositoryUrl, error.WorkspaceId, error.ComponentId,
                                                       new SubProgressMonitor(monitor, 1));
                                    // A null DTO leaves the component out of the results, so after
                                    // completion it has no cache entry.
                                    if (portsDto != null)
                                    {
                                        CurrentPortWrapper currentPortWrapper =
                                            CreateCurrentPortWrapper(error.RepositoryUrl, error.WorkspaceId, error.WorkspaceName,
                                            error.ComponentId, error.ComponentName, portsDto, new SubProgressMonitor(monitor, 1));
                                        PortWrapper[] pendingPortWrappers
                                             = CreatePendingPortWrappers(error.RepositoryUrl, error.WorkspaceId,
                                             error.WorkspaceName,
                                            error.ComponentId, error.ComponentName, portsDto, new SubProgressMonitor(monitor, 1));
                                        portInfoDictionary.Add(error, portsDto);
                                        currentPortInfoDictionary.Add(portsDto, currentPortWrapper);
                                        pendingPortInfoDictionary.Add(portsDto, pendingPortWrappers);
                                    }
                                }
                                catch (Exception e)
                                {
                                    RTCTrace.Msg(TraceLevel.Info, "Error updating port cache: " + e);
                                }
                        }
                        return portInfoDictionary;
                    }),
                    components,
                    new OperationRunner<List<ComponentInfo>, Dictionary<ComponentInfo, AcceptQueueDTO>>.RunCompleted(
                            (List<ComponentInfo> componentsList, Dictionary<ComponentInfo, AcceptQueueDTO> result, bool isCancelled, System.Exception error) =>
                            {
                                // Clearing and refilling in one locked block means code that takes
                                // lockinstance sees either the old cache or the complete new one.
                                lock (lockinstance)
                                {
                                    ClearAllPortsData();
                                    foreach (ComponentInfo key in result.Keys)
                                    {
                                        AcceptQueueDTO portsDto = result[key];
                                        if (portsDto != null)
                                        {
                                            // A null wrapper, as for a DTO without a current patch
                                            // or accept queue array, is passed on and then not
                                            // stored by AddPortInfoToCache.
                                            CurrentPortWrapper currentPortWrapper = currentPortInfoDictionary.ContainsKey(portsDto) ? currentPortInfoDictionary[portsDto] : null;
                                            PortWrapper[] newPorts = pendingPortInfoDictionary.ContainsKey(portsDto) ? pendingPortInfoDictionary[portsDto] : null;
                                            AddPortInfoToCache(key.RepositoryUrl, key.WorkspaceId, key.ComponentId, portsDto, currentPortWrapper, newPorts);
                                        }
                                    }
                                }

                                // Raised directly from the completion callback, without the
                                // dispatcher hop that UpdatePortsInfo uses.
                                RaisePortCacheUpdatedEvent();
                            }));
            }
            else
            {
                lock (lockinstance)
                {
                    ClearAllPortsData();
                }
                RaisePortCacheUpdatedEvent();
            }
        }




        /// <summary>
        /// Refreshes the listed components of one workspace in a background operation, one
        /// UpdatePorts call each with one progress unit, then raises the gap-status and
        /// cache-updated events in that order. componentIds and componentNames are read by the same
        /// index, so componentNames needs at least as many entries as componentIds. The events are
        /// raised even when some or all updates failed, since UpdatePorts traces its exceptions.
        /// </summary>
        public void RefreshCacheInBackground(String repositoryUrl, String workspaceId, String workspaceName, List<String> componentIds, List<String> componentNames,
                                        SyncCache_Common syncCache)
        {
            IProgressViewer progressViewer = new HiddenProgressViewer();
            OperationRunner<object, object> runner = new OperationRunner<object, object>(progressViewer);

            runner.Run(
                    new OperationRunner<object, object>.RunWithProgress(
                (Object input, IProgressMonitor monitor) =>
                {
                    for (int indx = 0; indx < componentIds.Count; indx++)
                    {
                        UpdatePorts(repositoryUrl, workspaceId, workspaceName,
                        componentIds[indx], componentNames[indx], new SubProgressMonitor(monitor, 1));
                    }
                    return null;
                }),
                null,
                new OperationRunner<object, object>.RunCompleted(
                        (Object input, Object result, bool isCancelled, System.Exception error) =>
                        {
                            RaiseGapStatusChangedEvent();
                            RaisePortCacheUpdatedEvent();
                        }));
        }


        /// <summary>
        /// Builds the current and pending wrappers for one component, which may issue change-set
        /// requests, before taking lockinstance, so the lock covers only the dictionary update. A
        /// null portsDto returns at once without starting the monitor. The monitor's 100 units are
        /// split 50/50 between the two wrapper builds.
        /// </summary>
        public void AddPortInfoToCache(String repositoryUrl, String workspaceId, String workspaceName, String componentId, String componentName,
         AcceptQueueDTO portsDto, IProgressMonitor monitor)
        {
            if (portsDto == null)
            {
                return;
            }
            monitor.BeginWork(com.ibm.team.filesystem.client.resources.FilesystemClientResources.CreatingPorts, 100);
            try
            {
                CurrentPortWrapper currentPortWrapper = CreateCurrentPortWrapper(repositoryUrl, workspaceId, workspaceName, componentId, componentName,
                    portsDto, new SubProgressMonitor(monitor, 50));
                PortWrapper[] pendingPortWrappers = CreatePendingPortWrappers(repositoryUrl, workspaceId, workspaceName, componentId, componentName,
                    portsDto, new SubProgressMonitor(monitor, 50));

                lock (lockinstance)
                {
                    AddPortInfoToCache(repositoryUrl, workspaceId, componentId, portsDto,
                        currentPortWrapper, pendingPortWrappers);
                }
            }
            finally
            {
                monitor.Done();
            }

        }


        /// <summary>
        /// Stores one component's DTO and wrappers without locking; the callers in this class hold
        /// lockinstance around it. An existing key keeps its ComponentInfo and gets the new DTO,
        /// and the old DTO's derived entries are removed so no orphaned wrappers stay behind. A new
        /// key is created from the ids alone, so its names are not set. Null wrappers are not
        /// stored, leaving HasCurrentPort or HasPendingPorts false for that part.
        /// </summary>
        public void AddPortInfoToCache(String repositoryUrl, String workspaceId, String componentId, AcceptQueueDTO portsDto, CurrentPortWrapper currentPortWrapper, PortWrapper[] pendingPortWrappers)
        {
            ComponentInfo sandBoxInfo = GetKey(repositoryUrl, workspaceId, componentId);
            if (sandBoxInfo != null)
            {
                // GetKey only returns keys taken from portsDtoCache, so this indexer finds the
                // entry.
                AcceptQueueDTO oldPortsDto = portsDtoCache[sandBoxInfo];
                portsDtoCache[sandBoxInfo] = portsDto;
                if (oldPortsDto != null)
                {
                    currentPortsCache.Remove(oldPortsDto);
                    pendingPortsCache.Remove(oldPortsDto);
                }
            }
            else
            {
                sandBoxInfo = new ComponentInfo(repositoryUrl, workspaceId, componentId);
                portsDtoCache.Add(sandBoxInfo, portsDto);
            }
            if (currentPortWrapper != null)
            {
                currentPortsCache.Add(portsDto, currentPortWrapper);
            }
            if (pendingPortWrappers != null)
            {
                pendingPortsCache.Add(portsDto, pendingPortWrappers);
            }
        }

        /// <summary>
        /// Drops the component's key and its DTO's derived entries; mruKey is reset because it may
        /// point at the removed key. An unknown triple is ignored.
        /// </summary>
        public void RemovePortInfoFromCache(String repositoryUrl, String workspaceId, String componentId)
        {
            lock (lockinstance)
            {
                ComponentInfo sandBoxInfo = GetKey(repositoryUrl, workspaceId, componentId);
                if (sandBoxInfo != null)
                {
                    AcceptQueueDTO portsDto = portsDtoCache[sandBoxInfo];

                    portsDtoCache.Remove(sandBoxInfo);
                    currentPortsCache.Remove(portsDto);
                    pendingPortsCache.Remove(portsDto);
                    Keys.Remove(sandBoxInfo);
                    mruKey = null;

                }
            }
        }

        /// <summary>
        /// True when either a current-port wrapper or pending-port wrappers are cached; a DTO
        /// stored with neither reports false.
        /// </summary>
        public bool HasPorts(String repositoryUrl, String workspaceId, String componentId)
        {
            return HasCurrentPort(repositoryUrl, workspaceId, componentId) || HasPendingPorts(repositoryUrl, workspaceId, componentId);
        }

        /// <summary>
        /// True whenever a key exists, even if no wrapper was stored for its DTO; the DTO is handed
        /// back through portDto for the caller's wrapper lookup.
        /// </summary>
        private bool HasPorts(String repositoryUrl, String workspaceId, String componentId, out AcceptQueueDTO portDto)
        {
            lock (lockinstance)
            {
                portDto = null;
                ComponentInfo sandBoxInfo = GetKey(repositoryUrl, workspaceId, componentId);
                if (sandBoxInfo != null && portsDtoCache.ContainsKey(sandBoxInfo))
                {
                    portDto = portsDtoCache[sandBoxInfo];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the DTO through the private HasPorts, then checks for a current-port wrapper keyed
        /// by that DTO.
        /// </summary>
        public bool HasCurrentPort(String repositoryUrl, String workspaceId, String componentId)
        {
            AcceptQueueDTO portDto = null;
            if (HasPorts(repositoryUrl, workspaceId, componentId, out portDto))
            {
                if (portDto != null && currentPortsCache.ContainsKey(portDto))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup as HasCurrentPort, against the pending-ports map.
        /// </summary>
        public bool HasPendingPorts(String repositoryUrl, String workspaceId, String componentId)
        {
            AcceptQueueDTO portDto = null;
            if (HasPorts(repositoryUrl, workspaceId, componentId, out portDto))
            {
                if (portDto != null && pendingPortsCache.ContainsKey(portDto))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null when the component is unknown or its DTO has no current-patch wrapper.
        /// </summary>
        public CurrentPortWrapper GetCurrentPort(String repositoryUrl, String workspaceId, String componentId)
        {


            ComponentInfo sandBoxInfo = GetKey(repositoryUrl, workspaceId, componentId);
            if (sandBoxInfo == null)
            {
                return null;
            }
            if (portsDtoCache.ContainsKey(sandBoxInfo))
            {
                AcceptQueueDTO portsDto = portsDtoCache[sandBoxInfo];
                if (currentPortsCache.ContainsKey(portsDto))
                {
                    return currentPortsCache[portsDto];
                }
            }
            return null;

        }

        /// <summary>
        /// Null when the component is unknown or its DTO had no accept queue array; otherwise the
        /// cached array itself is returned, one element per accept-queue entry.
        /// </summary>
        public PortWrapper[] GetPendingPorts(String repositoryUrl, String workspaceId, String componentId)
        {
            ComponentInfo sandBoxInfo = GetKey(repositoryUrl, workspaceId, componentId);
            if (sandBoxInfo == null)
            {
                return null;
            }
            if (portsDtoCache.ContainsKey(sandBoxInfo))
            {
                AcceptQueueDTO portsDto = portsDtoCache[sandBoxInfo];
                if (pendingPortsCache.ContainsKey(portsDto))
                {
                    return pendingPortsCache[portsDto];
                }
            }
            return null;
        }

        /// <summary>
        /// Empties all maps and the MRU key; this method takes no lock itself, and
        /// ForceRefeshAllCache calls it inside lockinstance.
        /// </summary>
        public void ClearAllPortsData()
        {
            portsDtoCache.Clear();
            pendingPortsCache.Clear();
            currentPortsCache.Clear();
            Keys.Clear();
            mruKey = null;
        }

        /// <summary>
        /// Checks mruKey first, then scans every key in portsDtoCache with Matches and remembers
        /// the hit. Example: HasCurrentPort followed by GetCurrentPort for the same ids scans once,
        /// and the second call returns mruKey at once. Returns null when nothing matches.
        /// </summary>
        private ComponentInfo GetKey(String repositoryUrl, String workspaceId, String componentId)
        {
            if (mruKey != null)
            {
                if (mruKey.Matches(repositoryUrl, workspaceId, componentId))
                {
                    return mruKey;
                }
            }
            foreach (ComponentInfo key in portsDtoCache.Keys)
            {
                if (key.Matches(repositoryUrl, workspaceId, componentId))
                {
                    mruKey = key;
                    return key;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns null when the DTO has no current patch. Otherwise it gathers the patch's source
        /// and target change-set ids, fetches them in one request and pairs them with per-file
        /// change wrappers; an id that is empty or not returned yields a null change set in the
        /// wrapper.
        /// </summary>
        private CurrentPortWrapper CreateCurrentPortWrapper(String repositoryUrl, String workspaceId, String workspaceName, String componentId,
            String componentName, AcceptQueueDTO portsDto, IProgressMonitor monitor)
        {

            CurrentPatchDTO curPatchDto = portsDto.CurrentPatch;
            if (curPatchDto == null)
            {
                return (null);
            }
            ComponentWrapper wrapper = CreateComponentWrapper(repositoryUrl, workspaceId,
                 workspaceName, componentId, componentName);
            ChangeSetSourceDTO source = curPatchDto.Source;
            String targetChangeSetId = curPatchDto.TargetChangeSetId;
            String sourceChangeSetId = null;
            {
                sourceChangeSetId = curPatchDto.Source.SourceId;
            }
            // At most two ids, source then target; empty ones are left out of the request.
            List<String> changeSetIds = new List<string>(2);
            if (!String.IsNullOrEmpty(sourceChangeSetId))
            {
                changeSetIds.Add(sourceChangeSetId);
            }
            if (!String.IsNullOrEmpty(targetChangeSetId))
            {
                changeSetIds.Add(targetChangeSetId);
            }
            Dictionary<String, ChangeSetSyncDTO> changeSetCache = CreateChangeSetWrappers(repositoryUrl, changeSetIds, monitor);
            ChangeSetSyncDTO sourceChangeSet = LookupChangeSetWrapperInCache(changeSetCache, sourceChangeSetId);
            ChangeSetSyncDTO targetChangeSet = LookupChangeSetWrapperInCache(changeSetCache, targetChangeSetId);
            PortChangeWrapper[] changes = CreateChangeDetails(portsDto, wrapper);

            CurrentPortWrapper currentPortWrapper
                = new CurrentPortWrapper(null, wrapper, sourceChangeSet,
                    targetChangeSet, changes);

            return (currentPortWrapper);
        }

        /// <summary>
        /// Returns null when the DTO has no accept queue array. Otherwise only change-set sources
        /// are requested, in one call, yet the result holds one PortWrapper per queue entry in
        /// queue order, and an entry whose id was not fetched gets a null change set. Example: a
        /// queue with one change-set entry and two other entries requests one id and still yields
        /// three wrappers.
        /// </summary>
        private PortWrapper[] CreatePendingPortWrappers(String repositoryUrl, String workspaceId, String workspaceName, String componentId, String componentName,
            AcceptQueueDTO portsDto, IProgressMonitor monitor)
        {

            ChangeSetSourceDTO[] activities = portsDto.AcceptQueue;
            if (activities == null)
            {
                return (null);
            }
            ComponentWrapper wrapper = CreateComponentWrapper(repositoryUrl, workspaceId,
                 workspaceName, componentId, componentName);
            List<String> changeSetIds = new List<string>(portsDto.AcceptQueue.Length);
            foreach (ChangeSetSourceDTO source in activities)
            {
                if (source.SourceType == FilesystemClient.CHANGE_SET_SOURCE_TYPE_CHANGE_SET)
                {
                    String changeSetId = source.SourceId;
                    if (!String.IsNullOrEmpty(changeSetId))
                    {
                        changeSetIds.Add(changeSetId);
                    }
                }
            }

            Dictionary<String, ChangeSetSyncDTO> changeSetWrappers = CreateChangeSetWrappers(repositoryUrl, changeSetIds, monitor);
            PortWrapper[] outgwrappers = new PortWrapper[activities.Length];
            String lookupChangeSetId = null;
            int index = 0;
            foreach (ChangeSetSourceDTO source in activities)
            {
                lookupChangeSetId = source.SourceId;
                outgwrappers[index++] = new PortWrapper(source.SourceId, wrapper,
                    source.Description, LookupChangeSetWrapperInCache(changeSetWrappers, lookupChangeSetId));
            }
            return (outgwrappers);
        }

        /// <summary>
        /// Minimal workspace wrapper built from ids and name; its other fields are left null or
        /// false.
        /// </summary>
        private static WorkspaceWrapper CreateWorkspaceWrapper(String repositoryUrl, String workspaceId, String workspaceName)
        {
            return (new WorkspaceWrapper(repositoryUrl, workspaceId, workspaceName, null, null, false));
        }

        /// <summary>
        /// Each call builds a new workspace wrapper, so wrappers are not shared between components.
        /// </summary>
        private static ComponentWrapper CreateComponentWrapper(String repositoryUrl, String workspaceId, String workspaceName
            , String componentId, String componentName)
        {
            return (new ComponentWrapper(CreateWorkspaceWrapper(repositoryUrl, workspaceId, workspaceName),
                componentId, componentName, null));
        }

        private static FileItemWrapper CreateFileItemWrapper(String versionableItemId, String versionableName, ComponentWrapper componentWrapper)
        {
            return (new FileItemWrapper(componentWrapper, versionableItemId, versionableName,
                null, null));
        }

        /// <summary>
        /// Fetches the given change sets in one GetChangeSetDTOs call without their changes or
        /// folder details, and indexes the results by ChangeSetItemId. Of the monitor's 10 units, 2
        /// mark parameter setup and 7 go to the request. An id with no returned DTO is simply
        /// absent from the dictionary.
        /// </summary>
        private Dictionary<String, ChangeSetSyncDTO> CreateChangeSetWrappers(String repositoryUrl,
                List<String> changeSetIds, IProgressMonitor monitor)
        {
            monitor.BeginWork(FilesystemClientResources.CreateChangeSetOperation_progress, 10);
            Dictionary<String, ChangeSetSyncDTO> wrappers = new Dictionary<String, ChangeSetSyncDTO>(changeSetIds.Count);
            try
            {
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = changeSetIds.ToArray();
                parms.repositoryUrl = repositoryUrl;
                parms.settings = new ParmsResolveChangeSet()
                {
                    includeChanges = false,
                    includeFoldersInChangeLists = false
                };
                monitor.Worked(2);

                ChangeSetSyncDTO[] changeSetDTOs = FilesystemClient.DefaultInstance.GetChangeSetDTOs(parms, new SubProgressMonitor(monitor, 7));

                foreach (ChangeSetSyncDTO changeSetDTO in changeSetDTOs)
                {
                    wrappers.Add(changeSetDTO.ChangeSetItemId, changeSetDTO);
                }

                return (wrappers);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Null when there is no current patch or it lists no changes; otherwise one wrapper per
        /// change in the same order, each tied to a file item wrapper and to the current patch.
        /// </summary>
        private PortChangeWrapper[] CreateChangeDetails(AcceptQueueDTO portsDto, ComponentWrapper componentWrapper)
        {
            PortChangeWrapper[] resultArray = null;
            if (portsDto.CurrentPatch != null)
            {
                VersionableChangeDTO[] inspectedChanges = portsDto.CurrentPatch.Changes;
                if (inspectedChanges != null)
                {
                    int index = 0;

                    resultArray = new PortChangeWrapper[inspectedChanges.Length];
                    foreach (VersionableChangeDTO change in inspectedChanges)
                    {
                        PortChangeWrapper portWrapper = new PortChangeWrapper(
                            CreateFileItemWrapper(change.VersionableItemId, change.Name, componentWrapper),
                            change, portsDto.CurrentPatch);

                        resultArray[index++] = portWrapper;
                    }
                }
            }

            return (resultArray);
        }

        /// <summary>
        /// Null or empty ids and ids not in the dictionary both give null, so callers can pass ids
        /// without checking them first.
        /// </summary>
        private static ChangeSetSyncDTO LookupChangeSetWrapperInCache(Dictionary<String, ChangeSetSyncDTO> changeSetWrappers, String lookupChangeSetId)
        {
            if (!String.IsNullOrEmpty(lookupChangeSetId) && changeSetWrappers.ContainsKey(lookupChangeSetId))
            {
                return (changeSetWrappers[lookupChangeSetId]);
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Builds a request for the component's accept queue, asking for the page starting at index
        /// 0 with a page size of 1024, and returns the DTO that GetPorts gives back. 60 of the 100
        /// units go to the request.
        /// </summary>
        private AcceptQueueDTO FetchPortDetails(string repositoryUrl, string workspaceId, string componentId, IProgressMonitor monitor)
        {

            monitor.BeginWork(FilesystemClientResources.CreatingPorts, 100);
            try
            {
                ParmsWorkspace wspace = new ParmsWorkspace
                {
                    repositoryUrl = repositoryUrl,
                    workspaceItemId = workspaceId
                };

                ParmsIndexedPageDescriptor pageDescriptor = new ParmsIndexedPageDescriptor
                {
                    workspace = wspace,
                    componentId = componentId,
                    pageSize = 1024,
                    startingIndex = 0,
                    totalSize = 1024L,
                    syncTime = 0

                };

                ParmsGetAcceptQueue parms = new ParmsGetAcceptQueue
                {
                    componentItemId = componentId,
                    acceptQueuePageDescriptor = pageDescriptor,
                    workspace = wspace
                };


                return FilesystemClient.DefaultInstance.GetPorts(parms, new SubProgressMonitor(monitor, 60));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches one component's port data and stores it, or, when the fetch returns null,
        /// removes any cached entry so stale ports do not remain. The whole step runs under
        /// updatePortLock, so concurrent refreshes run one at a time. Exceptions are traced at Info
        /// level and swallowed, so callers that loop over components keep going.
        /// </summary>
        private void UpdatePorts(String repositoryUrl, String workspaceId, String workspaceName, String componentId, String componentName,
            IProgressMonitor monitor)
        {
            try
            {
                lock (updatePortLock)
                {
                    AcceptQueueDTO patchDto = FetchPortDetails(repositoryUrl, workspaceId,
                        componentId, monitor);
                    if (patchDto != null)
                    {
                        Instance.AddPortInfoToCache(repositoryUrl, workspaceId, workspaceName, componentId, componentName, patchDto, new SubProgressMonitor(monitor, 40));
                    }
                    else
                    {
                        if (HasPorts(repositoryUrl, workspaceId, componentId))
                        {
                            RemovePortInfoFromCache(repositoryUrl, workspaceId, componentId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Exception occurred while updating port info in cache: " + e);
            }
        }



    }
}
