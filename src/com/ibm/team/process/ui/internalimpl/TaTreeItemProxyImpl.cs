using System;
using System.Windows;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Empty marker types that carry no data.
    /// </summary>
    public class DummyHandle
    {
    }

    public class MyTeamAreaRootDummyHandle
    {
    }

    public class TATreeItem : TreeItem, IRecalculableChildrenTATreeItem
    {
        public TATreeItem(String name, TATreeItemType type, TreeItem parent)
            : this(name, type, parent, null)
        {
        }

        /// <summary>
        /// The icon is derived from the type and handle by TATreeItemUtil.GetIconUri before the
        /// base constructor runs.
        /// </summary>
        public TATreeItem(String strname, TATreeItemType taTreeItemType, TreeItem parent, object ohandle)
            : base(strname, TATreeItemUtil.GetIconUri(taTreeItemType, ohandle), parent, ohandle)
        {
            // Type must be assigned before SetSortAttribute, because SetSortAttribute switches on
            // Type; the other constructors keep the same order.
            Type = taTreeItemType;
            TATreeItemUtil.SetSortAttribute(this);
        }

        //Update the sortattribute if the name changes
        protected override void NameChanged()
        {
            // Recomputes the key so SortAttribute follows the new Name; root types also rewrite
            // GroupOrder with the same digit.
            TATreeItemUtil.SetSortAttribute(this);
        }

        /// <summary>
        /// Takes an explicit icon instead of deriving one from the type and handle.
        /// </summary>
        public TATreeItem(String strname, TATreeItemType taTreeItemType, Uri icon, TreeItem parent, object ohandle)
            : base(strname, icon, parent, ohandle)
        {
            Type = taTreeItemType;
            TATreeItemUtil.SetSortAttribute(this);
        }

        public TATreeItem(String strname, TATreeItemType taTreeItemType, Uri icon, TreeItem parent, object ohandle, bool b)
            : base(strname, icon, parent, ohandle)
        {
            Type = taTreeItemType;
            // b becomes the initial RepoLoggedIn value and raises its change notification.
            RepoLoggedIn = b;
            TATreeItemUtil.SetSortAttribute(this);
        }

        private TATreeItemType type;

        /// <summary>
        /// Setting Type raises no PropertyChanged and does not recompute SortAttribute or the icon,
        /// so both keep the values derived at construction.
        /// </summary>
        public TATreeItemType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Null means no overlay; UpdateRepositoryState sets it to the error image or back to null.
        /// </summary>
        private Uri overlay1 = null;

        public Uri Overlay1
        {
            get { return overlay1; }
            set
            {
                overlay1 = value;
                OnPropertyChanged("Overlay1");
            }
        }

        //=====================================================
        //START: Repository temporary state holder
        //=====================================================
        private bool repoLoggingIn = false;

        public bool RepoLoggingIn
        {
            get { return repoLoggingIn; }
            set
            {
                repoLoggingIn = value;
                OnPropertyChanged("RepoLoggingIn");
            }
        }

        private bool repoLoggedIn = false;

        public bool RepoLoggedIn
        {
            get { return repoLoggedIn; }
            set
            {
                repoLoggedIn = value;
                OnPropertyChanged("RepoLoggedIn");
            }
        }

        private bool repoLoginError = false;

        public bool RepoLoginError
        {
            get { return repoLoginError; }
            set
            {
                repoLoginError = value;
                OnPropertyChanged("RepoLoginError");
            }
        }

        private bool repoLoggedOut = false;

        public bool RepoLoggedOut
        {
            get { return repoLoggedOut; }
            set
            {
                repoLoggedOut = value;
                OnPropertyChanged("RepoLoggedOut");
            }
        }

        private bool repoLoginCancel = false;

        public bool RepoLoginCancel
        {
            get { return repoLoginCancel; }
            set
            {
                repoLoginCancel = value;
                OnPropertyChanged("RepoLoginCancel");
            }
        }

        /// <summary>
        /// The flags are assigned exactly as given; nothing here requires that only one of them is
        /// true.
        /// </summary>
        public void UpdateRepositoryState(bool loggingIn, bool loggedIn, bool loginError, bool loggedOut, bool loginCancel, String toolTip)
        {
            RepoLoggingIn = loggingIn;
            RepoLoggedIn = loggedIn;
            RepoLoginError = loginError;
            RepoLoggedOut = loggedOut;
            // Unlike the other flags, loginCancel is written straight to the field, so no
            // RepoLoginCancel change notification is raised.
            this.repoLoginCancel = loginCancel;
            // A null or empty toolTip keeps the current tooltip.
            if (!String.IsNullOrEmpty(toolTip))
            {
                this.Tooltip = toolTip;
            }
            // If loggedIn and loggedOut are both true, the logged-out icon wins because it is
            // assigned last. If neither is true, the icon stays as it was.
            if (loggedIn)
            {
                this.Icon = ProcessImageCollection.GetImageUri("repository_logged_in.gif");
            }

            if (loggedOut)
            {
                this.Icon = ProcessImageCollection.GetImageUri("repository_rep.gif");
            }

            // The error overlay is cleared whenever loginError is false, including a call where
            // every flag is false.
            if (loginError)
            {
                this.Overlay1 = ProcessImageCollection.GetImageUri("error_co.gif");
            }
            else
            {
                this.Overlay1 = null;
            }
        }

        //=====================================================
        //END: Repository temporary state holder
        //=====================================================

        public void UpdateProjectAreaInformation(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea)
        {
            // projectArea is dereferenced directly, so it must not be null. A null DTO is treated
            // as not archived.
            this.Name = projectArea.DisplayName;
            this.Handle = projectArea;
            bool archived = false;
            if (projectArea.DTO != null && projectArea.DTO.Archived)
            {
                archived = true;
            }

            // Any state other than STATE_LOGGED_IN shows the uninitialized icon, whether or not the
            // area is archived.
            if (projectArea.State == com.ibm.team.process.common.ProjectAreaState.STATE_LOGGED_IN)
            {
                if (!archived)
                {
                    this.Icon = ProcessImageCollection.GetImageUri("projectarea_obj.gif");
                }
                else
                {
                    this.Icon = ProcessImageCollection.GetImageUri("projectarea_archived_obj.gif");
                }
            }
            else
            {
                this.Icon = ProcessImageCollection.GetImageUri("uninitialized_pa_obj.gif");
            }
        }

        /// <summary>
        /// Starts at normal weight; each assignment raises PropertyChanged so bound views update.
        /// FontStyle below follows the same pattern.
        /// </summary>
        private System.Windows.FontWeight fontWeight = FontWeights.Normal;
        public System.Windows.FontWeight FontWeight
        {
            get
            {
                return this.fontWeight;
            }
            set
            {
                this.fontWeight = value;
                this.OnPropertyChanged("FontWeight");

            }
        }

        private System.Windows.FontStyle fontStyle = System.Windows.FontStyles.Normal;
        public System.Windows.FontStyle FontStyle
        {
            get
            {
                return this.fontStyle;
            }
            set
            {
                this.fontStyle = value;
                this.OnPropertyChanged("FontStyle");

            }
        }
    }
}
