using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.process.common;
using global::com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.registry
{
    internal class StreamData
    {
        private List<StreamWorkingCopy> streamList = new List<StreamWorkingCopy>();
        /// <summary>
        /// The component hierarchy cache is keyed by stream item id. A missing key means the
        /// stream's components have not been fetched, or have since been removed.
        /// </summary>
        private Dictionary<String, List<IHierarchicalComponentWorkingCopy>> componentsByStream = new Dictionary<string, List<IHierarchicalComponentWorkingCopy>>();
        private ProjectAreaWorkingCopy projectArea;
        private ComponentFolderData folderData;
        private bool fetchedStreams = false;
        private Object instanceLock = new Object();

        /// <summary>
        /// داتا الخاصه بالقائمة التي تمثل الستريمات
        /// </summary>
        /// <param name="projectArea">داتا لمنطقه العمل</param>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>

        internal StreamData(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            this.projectArea = projectArea;
            // The component folder data is built once for this project area, from its parent and
            // the area itself, and is kept for the life of this instance.
            folderData = new ComponentFolderData(projectArea.Parent, projectArea);           
        }

        /// <summary>
        /// اضف ستريم جديد إلى القائمة
        /// </summary>
        /// <param name="stream">متغير الستريم</param>
        /// <param name="components">قائمة تحتوي على كومبوننتات</param>
        public void AddNewStream(StreamWorkingCopy stream, List<ComponentWorkingCopy> components)
        {
            lock (instanceLock)
            {
                // The components argument is not stored. The new stream starts with no component
                // cache entry, and its components are fetched on first request.
                streamList.Add(stream);
            }
        }

        /// <summary>
        /// اظهر نسخة الستريم عبر رقم الهوية
        /// </summary>
        /// <param name="stream">الستريم</param>
        /// <returns>قم بارجاع ستريم</returns>
        public StreamWorkingCopy GetStreamWorkingCopy(Workspace stream)
        {
            return GetStreamWorkingCopy(stream.ItemId);
        }

        /// <param name="streamId">رقم الهوية الخاص بالستريم</param>
        /// <returns>قم بارجاع ستريم</returns>
        public StreamWorkingCopy GetStreamWorkingCopy(String streamId)
        {
            foreach (StreamWorkingCopy streamWC in streamList)
            {
                // This scan is not locked, so a concurrent add or remove under instanceLock can
                // make the enumeration throw.
                if (streamWC.DTO.ItemId.Equals(streamId))
                {
                    return streamWC;
                }
            }
            return null;
        }

        /// <summary>
        /// قم بإعادة تحميل الستريم عن طريق مسح الكاش من البرامج
        /// </summary>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>

        public List<StreamWorkingCopy> RefreshStreams(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_refreshing_streams, 100); 
            try
            {
                monitor.Worked(10);
                // The clear and fetch run only when the state is STATE_LOGGED_IN. In any other state the
                // cache is left as it is and an empty list is returned, not the cached streams.
                if (projectArea.State == ProjectAreaState.STATE_LOGGED_IN)
                {
                    streamList.Clear();
                    componentsByStream.Clear();
                    return FetchStreamsForProjectArea(new SubProgressMonitor(monitor, 80), false);
                }
                else
                    return new List<StreamWorkingCopy>();
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <param name="stream">نسخة لها ستريم</param>
        public void RefreshComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_refreshing_stream, 100);

            try
            {
                monitor.Worked(10);    
                if (projectArea.State == ProjectAreaState.STATE_LOGGED_IN)
                {
                    // The cache entry is dropped before the refetch. If the refetch throws, the
                    // stream is left with an empty entry rather than its old components.
                    RemoveAllComponentsFromStream(stream);
                    RefreshComponentsCacheForStream(stream, new SubProgressMonitor(monitor, 80));
                }    
            }
            finally
            {
                monitor.Worked(10);
                ProgressMonitorUtil.Done(monitor);
            }

        }

        /// <summary>
        /// قم بجلب الستريم من الخادم وتحديث النسخة الموجودة في القائمة
        /// </summary>
        /// <param name="projectArea">داتا لمنطقه العمل</param>
        /// <param name="workspaceId">رقم الهوية الخاص بالستريم</param>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>
        public StreamWorkingCopy RefreshStream(ProjectAreaWorkingCopy projectArea, string workspaceId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_workspaces, 100);

            monitor.Worked(10);
            try
            {
                StreamWorkingCopy streamWC = FilesystemClient.DefaultInstance.GetStream(
                    projectArea, workspaceId, true, new SubProgressMonitor(monitor, 95));
                return UpdateStream(streamWC);
            }
            finally
            {
                // Unlike the sibling methods, this calls Done directly on the monitor and does not
                // go through ProgressMonitorUtil.Done.
                monitor.Done();
            }
        }

        /// <summary>
        /// قم بإنشاء مجموعه جديده من الستريمات من الخدمات والبروجكتات في هذا الموقع
        /// </summary>
        /// <param name="fetchChildren">هل تريد تحميل الكونبوننتات</param>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>
        public List<StreamWorkingCopy> FetchStreamsForProjectArea(IProgressMonitor monitor, bool fetchChildren)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_streams, 100);

            try
            {
                monitor.Worked(5);
                streamList.Clear();
                // The cached list is replaced by the list the client returns, not filled in place.
                // A caller that kept an earlier result from GetStreamList or GetCachedStreamList
                // still holds the old list object and will not see the new streams.
                streamList = FilesystemClient.DefaultInstance.GetStreamsForProjectArea(projectArea, new SubProgressMonitor(monitor, 90));                
                fetchedStreams = true;
                return streamList;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                throw;
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }

        /// <summary>
        /// قم بإزالة ستريم واحد من القائمة
        /// </summary>
        /// <param name="stream">الستريم المراد إزالته</param>
        public void RemoveStream(StreamWorkingCopy stream)
        {           
             List<StreamWorkingCopy> streamWorkingCopies = new List<StreamWorkingCopy>();
            streamWorkingCopies.Add(stream);
            RemoveStreams(streamWorkingCopies);
        }

        /// <summary>
        /// قم بتحديث نسخة الستريم الموجودة في القائمة ببيانات الستريم المعطى
        /// </summary>
        /// <param name="stream">متغير الستريم</param>
        /// <returns>قم باعادة الستريم من العملية</returns>
        public StreamWorkingCopy UpdateStream(StreamWorkingCopy stream)
        {                         
            // The cached copy is found by item id and updated field by field, so references to it
            // held elsewhere stay valid. If the stream is not cached, nothing is added and null is
            // returned.
            StreamWorkingCopy swc =  GetStreamWorkingCopy(stream.DTO.ItemId);
            if (swc != null)
            {
                swc.DTO = stream.DTO;
                swc.StreamVisibility = stream.StreamVisibility;
                swc.ParentProjectArea = stream.ParentProjectArea;
                swc.ParentTeamArea = stream.ParentTeamArea;
                swc.UpdateDisplayName();              
            }
            return swc;
        }

        /// <summary>
        /// قم بإزالة التدفقات من القائمة
        /// </summary>
        /// <param name="streams">قائمة الستريمات المراد إزالتها</param>
        public void RemoveStreams(List<StreamWorkingCopy> streams)
        {
            try
            {
                // The lock is taken once per stream, not around the whole batch. Other threads can
                // observe a state where only some of the streams are removed. A
                // TeamRepositoryException stops the loop and is only traced, so the streams after
                // it stay cached.
                foreach (StreamWorkingCopy oStream in streams)
                {
                    lock (instanceLock)
                    {  
                        RemoveAllComponentsFromStream(oStream);
                        RemoveStream(streamList, oStream);
                    }
                }
            }
            catch (TeamRepositoryException e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
        }

        /// <summary>
        /// قم بإزالة الستريم من القائمة المعطاة
        /// </summary>
        /// <param name="streamList">قائمة تحتوي على مجموعة من الستريمات</param>
        /// <param name="stream">متغير الستريم</param>
        private void RemoveStream(List<StreamWorkingCopy> streamList, StreamWorkingCopy stream)
        {
            StreamWorkingCopy streamToRemove = null;
            foreach (StreamWorkingCopy str in streamList)
            {
                // Streams are matched by item id, not by reference, so a different working copy of
                // the same stream also removes it. Only the first match is removed.
                if (str.DTO.ItemId.Equals(stream.DTO.ItemId))
                {
                    streamToRemove = str;
                    break;
                }

            }
            if (streamToRemove != null)
                streamList.Remove(streamToRemove);
        }

        /// <summary>
        /// ارجع الستريمات في القائمة وقم بجلبها إذا لم يتم جلبها بعد
        /// </summary>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>
        /// <returns>قائمة تحتوي على الستريمات</returns>
        public List<StreamWorkingCopy> GetStreamList(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_streams, 100);

            try
            { 
                monitor.Worked(10);
                // Streams are fetched here only once per instance, and only while the project area
                // state is STATE_LOGGED_IN. fetchedStreams is never reset in this class, so later calls
                // return the cached list even if it is empty; use RefreshStreams to fetch again.
                if (!fetchedStreams && projectArea.State == ProjectAreaState.STATE_LOGGED_IN)  //if stream has not been updated, fetch and place in cache
                { 
                    FetchStreamsForProjectArea(new SubProgressMonitor(monitor, 80), false);
                }
                return streamList;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// عند الرغبة في رؤيه الستريمات في القائمة هيرجع القائمة بدون تحديثها
        /// </summary>
        /// <returns>قائمه الستريمات</returns>
        internal List<StreamWorkingCopy> GetCachedStreamList()
        {
            return streamList;
        }

        /// <summary>
        /// قم بتحديث كاش الكومبوننتات الخاص بالستريم
        /// </summary>
        /// <param name="stream">متغير الستريم</param>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>

        private void RefreshComponentsCacheForStream(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);

            try
            {   
                monitor.Worked(5);
                // The lock is held for the whole server round trip, so any other locked member of
                // this instance waits until the components have been fetched.
                lock (instanceLock)
                {
                    String key = stream.DTO.ItemId;
                    
                    // An empty entry is added before the server call. If that call throws, the key
                    // stays mapped to an empty list, so a later GetComponentList without refresh
                    // finds the key and returns an empty result instead of fetching again.
                    if (!componentsByStream.ContainsKey(key))
                    {
                        componentsByStream.Add(key, new List<IHierarchicalComponentWorkingCopy>());
                    }
                    List<IHierarchicalComponentWorkingCopy> list;
                    if (componentsByStream.TryGetValue(key, out list))
                    {
                        if (list != null)
                        {
                            // The existing list object is cleared and refilled rather than
                            // replaced, so callers that hold the list returned by
                            // GetHierarchicalComponentList see the new hierarchy.
                            list.Clear();
                            
                            List<ComponentHierarchyDTO> subcomponents;
                            // The server call fills subcomponents through an out parameter. Both
                            // lists are then combined into a tree rooted at the stream's
                            // components.
                            List<WorkspaceComponentDTO> comps = FilesystemClient.DefaultInstance.GetComponentsWithHierarchyForWorkspace(projectArea.Parent, stream.DTO.ItemId, out subcomponents, new SubProgressMonitor(monitor, 85));
                            list.AddRange(SubcomponentsUtil.CreateComponentHierarchy(stream.Repository, stream.DTO, comps, subcomponents));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
                throw;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <param name="stream">متغير الستريم</param>
        public void RemoveAllComponentsFromStream(StreamWorkingCopy stream)
        {
            String key = stream.DTO.ItemId;
            lock (instanceLock)
            {
                if (componentsByStream.ContainsKey(key))
                {
                    // The list is cleared before its key is removed, so a caller still holding
                    // that list object sees it emptied rather than stale.
                    componentsByStream[key].Clear();
                    componentsByStream.Remove(key);
                }
            }
        }

        /// <summary>
        /// قم بإرجاع الكومبوننتات في كل ستريم
        /// </summary>
        /// <param name="stream">ستريم واحد</param>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>
        /// <returns>قائمة الكومبوننتات في كل ستريم</returns>

        public List<ComponentWorkingCopy> GetComponentList(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            return GetComponentList(stream, false, monitor);            
        }

        /// <summary>
        /// قم بإرجاع الكومبوننتات في كل ستريم
        /// </summary>
        /// <param name="stream">ستريم واحد</param>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>
        /// <returns>قائمة الكومبوننتات في كل ستريم</returns>
        public List<ComponentWorkingCopy> GetComponentList(StreamWorkingCopy stream, bool refresh, IProgressMonitor monitor)
        {
            // This check and the reads below are not taken under instanceLock. A refresh or
            // removal on another thread can change the entry between the check and the read.
            if (refresh || !componentsByStream.ContainsKey(stream.DTO.ItemId)) //refrsh local copy
            {             
                RefreshComponentsCacheForStream(stream, monitor);
            }
            else
            {
                monitor.Done();
            }
            if (componentsByStream.ContainsKey(stream.DTO.ItemId))
            {
                // The cached hierarchy is flattened into a new list on each call. Changes to the
                // returned list do not reach the cache.
                return SubcomponentsUtil.ConvertComponentTreeToFlatList(componentsByStream[stream.DTO.ItemId]);
            }
            return null;
        }

        /// <summary>
        /// قم بإرجاع قائمة الهيمركي للكومبوننتات بالاضافة إلى الايتمز
        /// </summary>
        /// <param name="stream">ستريم واحد</param>
        /// <param name="refreshFlag">تحديث علامة الستريم</param>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>
        /// <returns>قائمة الكومبوننتات من هيمركي وستريم</returns>
        public List<IHierarchicalComponentWorkingCopy> GetHierarchicalComponentList(StreamWorkingCopy stream, bool refreshFlag, IProgressMonitor monitor)
        {
            if (refreshFlag || !componentsByStream.ContainsKey(stream.DTO.ItemId))
            { //refrsh local copy; if entry for stream doesnot exist yet
                RefreshComponentsCacheForStream(stream, monitor);
            }
            else
            {
                monitor.Done();
            }
            if (componentsByStream.ContainsKey(stream.DTO.ItemId))
            {
                // The cached list itself is returned, so changes a caller makes to it change the
                // cache directly.
                return componentsByStream[stream.DTO.ItemId];
            }
            return null;
        }

        /// <summary>
        /// قم باستبدال الكومبوننتات المخزنة للستريم بالقائمة الهيراركية
        /// </summary>
        /// <param name="stream">متغير الستريم</param>
        /// <param name="hComponents">محتوي هيمركي للكومبوننتات</param>
        public void SetAllComponentsForStream(StreamWorkingCopy stream, List<IHierarchicalComponentWorkingCopy> hComponents)
        {
            lock (instanceLock) //synchronous access
            {

                String key = stream.DTO.ItemId;
                List<IHierarchicalComponentWorkingCopy> list;
                // Nothing is stored when the stream has no cache entry yet, so the components are
                // dropped. The entry must first be created by GetComponentList,
                // GetHierarchicalComponentList or a component refresh.
                if (componentsByStream.TryGetValue(key, out list))
                {
                    if (list != null)
                    {
                        list.Clear();
                        list.AddRange(hComponents);
                    }
                }
            }
        }

        /// <summary>
        /// قم بتحديث الكومبوننتات في الستريم
        /// </summary>
        /// <param name="compList">قامت القائمة بتحديث الكونبوننتات</param>
        public void UpdateComponentsInAllStreams(List<ComponentWorkingCopy> compList)
        {
            lock (instanceLock)
            {
                foreach (StreamWorkingCopy streamWC in streamList)
                {
                    if (componentsByStream.ContainsKey(streamWC.DTO.ItemId))
                    {
                        List<IHierarchicalComponentWorkingCopy> cachedComps = componentsByStream[streamWC.DTO.ItemId];
                        foreach (ComponentWorkingCopy comp in compList)
                            SubcomponentsUtil.UpdateAllAffectedNodesInTree(cachedComps, comp);
                    }
                }
            }
        }

        /// <summary>
        /// احصل على الكومبوننتات التي توجد في هذا الملف
        /// </summary>
        /// <param name="refreshFlag">قامت القائمة بتحديث الكونبوننتات</param>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>
        /// <returns>قائمه الكومبوننتات الخاصة بهذا الملف</returns>
        internal List<ComponentWorkingCopy> GetComponentsForFolder(bool refreshFlag, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);
            monitor.Worked(10);
            try
            {
                return folderData.GetComponents(refreshFlag, new SubProgressMonitor(monitor, 80));                
            }
            finally
            {
                monitor.Done();
            }        
        }

        /// <summary>
        /// قم بجلب الكومبوننتات في الملف
        /// </summary>
        /// <param name="monitor">تقدم تحليل البيانات المحلية</param>
        /// <returns>قم بارجاع الملفات التي تحتوي على الكومبوننتات</returns>
        internal List<ComponentWorkingCopy> GetComponentsForFolder(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 100);
            monitor.Worked(10);
            try
            {
                return folderData.GetComponents(new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// قم بإزالة الكومبوننتات من القائمة
        /// </summary>
        /// <param name="comps">قم بإزالة الكومبوننتات في الملف</param>

        public void RemoveComponentsFromFolder(List<ComponentWorkingCopy> comps)
        {
            if (folderData != null)
            {
                foreach (ComponentWorkingCopy comp in comps)
                {
                    folderData.RemoveComponent(comp);
                }
            }
        }

        /// <summary>
        /// اضف كومبوننتات جدبدة إلى الملف
        /// </summary>
        /// <param name="comps">قائمة فيها كومبوننتات</param>
        public void AddComponentsToFolder(List<ComponentWorkingCopy> comps)
        {
            if (folderData != null)
            {
                foreach (ComponentWorkingCopy comp in comps)
                {
                    // The Contains check keeps a component that is already listed in the folder
                    // from being added twice.
                    if (!folderData.Contains(comp))
                    {
                        folderData.AddComponent(comp);
                    }
                }
            }
        }

        /// <summary>
        /// قم بتحديث الكومبوننتات في الملف
        /// </summary>
        /// <param name="comp">تحديث الكومبوننتات في القائمة</param>
        public void UpdateComponentInFolder(ComponentWorkingCopy comp)
        {
            if (folderData != null)
            {
                // The component is removed and then added again so the stored entry is replaced by
                // this instance. If it was not present before, this simply adds it.
                folderData.RemoveComponent(comp);
                folderData.AddComponent(comp);
            }
        }
    }
}
