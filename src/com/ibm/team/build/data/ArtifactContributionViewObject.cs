/*
 * Builds the download list for a build result's artifact contributions. The constructor sets the
 * tab name and a count label. UpdateData turns each contribution wrapper into a DownloadItem,
 * recomputes the same count label, and then replaces Downloads as a whole so that property-change
 * listeners see the new list.
 */
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.scm.client;
using System.Collections.Generic;
using System.ComponentModel;

namespace com.ibm.team.build.data
{
    public class ArtifactContributionViewObject : BuildContributionViewObject, INotifyPropertyChanged
    {
        private List<DownloadItem> _downloads;
        public List<DownloadItem> Downloads
        {
            // The setter raises PropertyChanged for "Downloads". UpdateData assigns through the
            // property so bound views refresh, while the constructor writes the field directly and
            // raises nothing.
            set { _downloads = value; OnPropertyChanged("Downloads"); }
            get { return _downloads; }
        }

        public ArtifactContributionViewObject(List<BuildResultContributionWrapper> wrappers, ClickHandler handler)
            : base(wrappers, handler, BuildResultContributionType.Artifact, BuildContributionViewObjectStatus.None)
        {
            this.Name = BuildUIResources.ArtifactsTab;
            // The label is the count followed by the plural word when the count is above one. For
            // example, 3 wrappers give "3 " plus the plural word, and 0 or 1 give the singular
            // word.
            this.Value = wrappers.Count.ToString() + (wrappers.Count > 1 ? " " + BuildUIResources.BuildResultEditorDownloads : " " + BuildUIResources.BuildResultEditorDownload);
            _downloads = new List<DownloadItem>();
        }
        public void UpdateData(List<BuildResultContributionWrapper> wrappers)
        {
            List<DownloadItem> downloads = new List<DownloadItem>();
            // The inherited wrapper list is replaced by the new list, not merged with it.
            m_contributorWrappers = wrappers;
            foreach (BuildResultContributionWrapper brcw in m_contributorWrappers)
            {
                string fileName = brcw.GetFileNamePropVal();
                string url = brcw.GetUrlPropVal();
                URLType urlType = URLType.GeneralURI;

                // A non-empty URL overrides the file name property with the text after the last
                // slash, so ".../dir/app.zip" gives "app.zip". With no slash, or with a slash as
                // the last character, the property's file name is kept.
                if (url.Length > 0) {
                    int file_ind = url.LastIndexOf("/");
                    if (file_ind >= 0 && file_ind < (url.Length - 1))
                    {
                        fileName = url.Substring(file_ind + 1);
                    }

                    urlType = URLType.GeneralURI;
                }
                else
                {
                    // With no URL, the content URI is used instead and the item is marked as
                    // ContentURI.
                    url = brcw.GetContentUri();
                    urlType = URLType.ContentURI;
                }

                long size = brcw.ContentLength;
                // A ContentLength of 0 falls back to the size property.
                if (size == 0)
                {
                    size = brcw.GetSizePropVal();
                }

                DownloadItem newitem = new DownloadItem(brcw.RepositoryURL, fileName, brcw.ComponentName, brcw.Label, brcw.ContentId, size, brcw.GetContributedTimePropVal(), url, urlType);
                downloads.Add(newitem);
            }
            Value = wrappers.Count.ToString() + (wrappers.Count > 1 ? " " + BuildUIResources.BuildResultEditorDownloads : " " + BuildUIResources.BuildResultEditorDownload);
            Downloads = downloads;
        }
    }
}
