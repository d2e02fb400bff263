/*
 * Describes a component as a list-box item: a name, a component id, an icon and an optional
 * overlay image that depends on who owns the component. Every constructor chains down to the
 * parameterless one, so the default component icon is set before the name, the id or any overlay.
 * The constructors that take a working copy assign ComponentWorkingCopy before calling
 * SetOwnerOverlays, because that method reads the working copy's Owner. Changes to Name, Icon and
 * Overlay1 raise PropertyChanged so bound views refresh. ComponentId and ComponentWorkingCopy
 * change silently.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using System;
using System.ComponentModel;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_ComponentDetailItem : INotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// The image URIs are resolved once per type and shared by every instance.
        /// </summary>
        private static Uri componentIcon = SCMImageCollection.GetImageUri("compont_unld_obj.gif");
        private static Uri userOverlay = SCMImageCollection.GetImageUri("mycompnt_ovr.gif");
        private static Uri anotherUserOverlay = SCMImageCollection.GetImageUri("personal_comp_ovr.gif");
        private static Uri projectAreaOverlay = SCMImageCollection.GetImageUri("projcompnt_ovr.gif");
        private static Uri teamAreaOwnedIcon = SCMImageCollection.GetImageUri("teamcompnt_unld_obj.gif");

        public ListBox_ComponentDetailItem()
        {
            Icon = ListBox_ComponentDetailItem.componentIcon;
        }

        public ListBox_ComponentDetailItem(string name) : this()
        {
            Name = name;
        }

        public ListBox_ComponentDetailItem(string name, string id) : this(name)
        {
            ComponentId = id;
        }

        /// <summary>
        /// When contributorOwned is false, Overlay1 stays null. Otherwise mine chooses between the
        /// own-component overlay and the other-user overlay.
        /// </summary>
        public ListBox_ComponentDetailItem(string name, string id, Boolean contributorOwned, Boolean mine) : this(name)
        {
            ComponentId = id;
            if (contributorOwned)
            {
                if (mine)
                {
                    Overlay1 = ListBox_ComponentDetailItem.userOverlay;
                }
                else
                {
                    Overlay1 = ListBox_ComponentDetailItem.anotherUserOverlay;
                }
            }
        }
        /// <summary>
        /// handle must be non-null, because handle.DisplayName is read by the chained constructor
        /// before this body runs.
        /// </summary>
        public ListBox_ComponentDetailItem(ComponentWorkingCopy handle) : this(handle.DisplayName)
        {
            ComponentWorkingCopy = handle;
            SetOwnerOverlays();
        }

        public ListBox_ComponentDetailItem(ComponentWorkingCopy handle, string longDisplayName) : this(longDisplayName)
        {
            ComponentWorkingCopy = handle;
            SetOwnerOverlays();
        }

        /// <summary>
        /// Requires ComponentWorkingCopy to be set. A null owner leaves Icon and Overlay1
        /// unchanged. A contributor-owned component first gets userOverlay, which is swapped for
        /// anotherUserOverlay when the logged-in contributor's ItemId differs from OwnerId. A
        /// team-area owner replaces the base icon instead of setting an overlay, and a project-area
        /// owner sets an overlay. Values set earlier are left in place when no branch matches.
        /// </summary>
        public void SetOwnerOverlays()
        {
            ComponentOwnerWorkingCopy owner = this.ComponentWorkingCopy.Owner;
            if (owner != null)
            {
                if (owner.ContributorOwned)
                {
                    Overlay1 = ListBox_ComponentDetailItem.userOverlay;
                    // The check uses the contributor logged in to the working copy's own
                    // repository, so each repository is judged separately.
                    if (!TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(ComponentWorkingCopy.Repository).ItemId.Equals(ComponentWorkingCopy.Owner.OwnerId))
                    {
                        Overlay1 = ListBox_ComponentDetailItem.anotherUserOverlay;
                    }
                }
                else if (FilesystemClient.TEAM_AREA.Equals(owner.OwnerType))
                {
                    Icon = ListBox_ComponentDetailItem.teamAreaOwnedIcon;
                }
                else if (FilesystemClient.PROJECT_AREA.Equals(owner.OwnerType))
                {
                    Overlay1 = ListBox_ComponentDetailItem.projectAreaOverlay;
                }
            }
        }
        #endregion

        #region Properties
        private string name;
        private Uri icon;
        private com.ibm.team.scm.common.ComponentWorkingCopy handle;
        private Uri overlay1;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public Uri Icon
        {
            get
            {
                return icon;
            }
            // The setter is private, so only the constructors and SetOwnerOverlays change the
            // icon.
            private set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public Uri Overlay1
        {
            get
            {
                return overlay1;
            }
            set
            {
                overlay1 = value;
                OnPropertyChanged("Overlay1");
            }
        }

        public com.ibm.team.scm.common.ComponentWorkingCopy ComponentWorkingCopy
        {
            get
            {
                return handle;
            }
            // The value is dereferenced to copy its ItemId into ComponentId, so a null value
            // throws. Neither property raises PropertyChanged.
            set
            {
                handle = value;
                ComponentId = handle.ItemId;
            }
        }

        public string ComponentId { get; private set; }

        #endregion

#region Methods
          /// <summary>
          /// Rename goes through the Name setter, so bound views get a "Name" notification.
          /// </summary>
          public void Rename(String newName)
          {
              Name = newName;
          }
#endregion // Methods

#region Data Binding (Notifications)
          /// <summary>
          /// The explicit interface event forwards add and remove to this protected event.
          /// Subscribers attached through INotifyPropertyChanged therefore land on the same list
          /// that OnPropertyChanged invokes.
          /// </summary>
          protected event PropertyChangedEventHandler PropertyChanged;

          event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
          {
              add { PropertyChanged += value; }
              remove { PropertyChanged -= value; }
          }

          /// <summary>
          /// Does nothing when there are no subscribers. The name passed must match the property
          /// name exactly for bindings to refresh.
          /// </summary>
          protected void OnPropertyChanged(string propertyName)
          {
              if (this.PropertyChanged != null)
              {
                  PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
              }
          }
#endregion // Data Binding (Notifications)
    }
}
