using System;
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// One row of the build result overview's contribution list: a name, a value (a count or
    /// a label), an icon, the contributions behind it, and what a click on it does (the tabs focus
    /// themselves; other parts open what they contributed).
    /// </summary>
    public class BuildContributionViewObject : INotifyPropertyChanged
    {
        private string name;
        private string value;
        private string icon;
        private BuildContributionViewObjectStatus status;

        protected List<BuildResultContributionWrapper> m_contributorWrappers;
        private readonly ClickHandler handler;

        public BuildContributionViewObject(List<BuildResultContributionWrapper> contributorWrappers, ClickHandler handler, string type,
            BuildContributionViewObjectStatus status)
        {
            this.m_contributorWrappers = contributorWrappers ?? new List<BuildResultContributionWrapper>();
            this.handler = handler;
            this.Type = type;
            this.status = status;
            this.name = string.Empty;
            this.value = string.Empty;
            this.icon = string.Empty;
        }

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; OnPropertyChanged("Value"); }
        }

        /// <summary>The icon shown before the row ("" for none).</summary>
        public string Icon
        {
            get { return icon; }
            set { icon = value; OnPropertyChanged("Icon"); }
        }

        /// <summary>The contribution type (BuildResultContributionType) the row shows.</summary>
        public string Type { get; private set; }

        public BuildContributionViewObjectStatus Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged("Status"); }
        }

        public List<BuildResultContributionWrapper> ContributorWrappers
        {
            get { return m_contributorWrappers; }
        }

        /// <summary>Marks the row as belonging to a failed build (failed icon).</summary>
        protected void SetBuildFailedIcon()
        {
            Status = BuildContributionViewObjectStatus.FAILED;
            Icon = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_FAILED).AbsoluteUri;
        }

        /// <summary>Runs the row's click action, if it has one.</summary>
        public void Clicked()
        {
            if (handler != null)
            {
                handler();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
