/*
 * Presents a build result's log contributions as a tab with a count caption, using a failed-build
 * icon when the build did not succeed. On UpdateData it turns each log wrapper into a
 * DownloadItem.
 */
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.data
{
    public sealed class LogContributionViewObject : BuildContributionViewObject, INotifyPropertyChanged
    {
        private List<DownloadItem> downloads;



        public List<DownloadItem> Downloads
        {
            get
            {
                return downloads;

            }
            set
            {
                this.downloads = value;
                OnPropertyChanged("Downloads");

            }
        }

        public LogContributionViewObject(List<BuildResultContributionWrapper> brWrapperList, bool isBuildSuccess, ClickHandler handler)
            : base(brWrapperList, handler, BuildResultContributionType.Log, BuildContributionViewObjectStatus.None)
        {

            Name = BuildUIResources.LogsTab;

            Value = brWrapperList.Count.ToString() + (brWrapperList.Count > 1 ? " " + BuildUIResources.BuildResultEditorLogs
                : " " + BuildUIResources.BuildResultEditorLog);


            // The icon is decided only at construction; UpdateData does not revisit build success.
            if (!isBuildSuccess)
            {
                SetBuildFailedIcon();
            }

        }

        public void UpdateData(List<BuildResultContributionWrapper> brWrapperList)
        {
            // A fresh list is built and then assigned through the Downloads setter, so bound views
            // get one Downloads notification with the complete set rather than a list changed in
            // place.
            List<DownloadItem> downloadItems = new List<DownloadItem>();
            m_contributorWrappers = brWrapperList;

            foreach (BuildResultContributionWrapper wrapper in m_contributorWrappers)
            {

                string fileName = wrapper.GetFileNamePropVal();
                string url = wrapper.GetContentUri();

                DownloadItem item = new DownloadItem(wrapper.RepositoryURL, fileName, wrapper.ComponentName, wrapper.Label, wrapper.ContentId, wrapper.ContentLength, wrapper.GetContributedTimePropVal(), url, URLType.ContentURI);

                downloadItems.Add(item);
            }

            // Same caption rule as the constructor: 2 logs gives the plural text, and 0 or 1 gives
            // the singular text.
            this.Value = brWrapperList.Count.ToString() + (brWrapperList.Count > 1 ? " " + BuildUIResources.BuildResultEditorLogs
                : " " + BuildUIResources.BuildResultEditorLog);

            this.Downloads = downloadItems;
        }
    }// class 
}
