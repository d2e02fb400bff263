/*
 * Holds the editable state of a component editor and reports changes to WPF data binding through
 * INotifyPropertyChanged. Most setters store the value and then call Notify with the property
 * name, so bound controls refresh; Repository, ComponentId, the change flags and the old and new
 * owner ids are stored without notification. Assigning ComponentWorkingCopy seeds ComponentName,
 * ExistingName and Owner from it. Assigning a non-null owning project area, team area or
 * contributor sets Owner and its icon, so the last owner assigned decides what is shown.
 */
using System.Collections.Generic;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using System;
using System.ComponentModel;
using System.Windows;


namespace com.ibm.team.scm.ui.editors.component
{
    class ComponentEditorData :INotifyPropertyChanged 
    {
        private ITeamRepository repository;
        public ITeamRepository Repository
        {
            get { return this.repository; }
            set { this.repository = value; }
        }

        private String componentName;
        public String ComponentName
        {
            get
            {
                return componentName;
            }

            set
            {
                this.componentName = value;
                this.Notify("ComponentName");
            }
        }

        /// <summary>
        /// Gets the same display name as ComponentName when a working copy is assigned; later edits
        /// to ComponentName leave it unchanged.
        /// </summary>
        private String existingName;
        public String ExistingName
        {
            get
            {
                return existingName;
            }

            set
            {
                this.existingName = value; this.Notify("ExistingName");
            }
        }

        /// <summary>
        /// Unlike ComponentName, setting this flag raises no PropertyChanged, so bindings to it
        /// will not refresh.
        /// </summary>
        private bool isComponentNameChanged;
        public bool IsComponentNameChanged
        {
            get
            {
                return isComponentNameChanged;
            }

            set
            {
                this.isComponentNameChanged = value;
            }
        }

        private ComponentWorkingCopy componentWorkingCopy;
        public ComponentWorkingCopy ComponentWorkingCopy
        {
            get { return this.componentWorkingCopy; }

            // The value and its Owner must be non-null, since both are dereferenced. The
            // ComponentWorkingCopy notification fires first, then ComponentName, ExistingName and
            // Owner each raise their own.
            set {
                this.componentWorkingCopy = value;
                this.Notify("ComponentWorkingCopy");
                this.ComponentName = componentWorkingCopy.DisplayName;
                this.ExistingName = componentWorkingCopy.DisplayName;
                this.Owner = componentWorkingCopy.Owner.OwnerName;
            }
        }

        public String ComponentId { get; set; }

        public bool VisibilityChanged { get; set; }

        private String displayComponentVisibility;
        public String DisplayComponentVisibility
        {
            get
            {
                return displayComponentVisibility;
            }
            set
            {
                this.displayComponentVisibility = value;
                this.Notify("DisplayComponentVisibility");
            }
        }

        /// <summary>
        /// This is a public field, not a property, so bindings cannot observe it, and adding items
        /// raises no notification.
        /// </summary>
        public List<VisibilityProcessArea> AvailableProcessAreasForVisibility = new List<VisibilityProcessArea>();

        private String oldOwnerId;
        public String OldOwnerId
        {
            get
            {
                return oldOwnerId;
            }

            set
            {
                this.oldOwnerId = value;
            }
        }

        private String owner;
        public String Owner
        {
            get { return this.owner; }
            set { this.owner = value; this.Notify("Owner"); }
        }

        private String ownerType;
        public String OwnerType
        {
            get { return this.ownerType ; }
            set { this.ownerType = value; this.Notify("OwnerType"); }
        }
        public bool OwnerChanged { get; set; }

        private Uri ownerIcon;
        public Uri OwnerIcon
        {
            get { return this.ownerIcon; }
            set { this.ownerIcon = value; this.Notify("OwnerIcon"); }
        }

        private Uri ownerOverlay;
        public Uri OwnerOverlay
        {
            get { return this.ownerOverlay; }
            set { this.ownerOverlay = value; this.Notify("OwnerOverlay"); }
        }

        private String newOwnerId;
        public String NewOwnerId
        {
            get
            {
                return newOwnerId;
            }

            set
            {
                this.newOwnerId = value;
            }
        }

        private ProjectAreaWorkingCopy owningProjectArea;
        public ProjectAreaWorkingCopy OwningProjectArea
        {
            get
            {
                return owningProjectArea;
            }
            // A null value only clears the field; Owner and OwnerIcon keep whatever the previous
            // owner set.
            set
            {
                this.owningProjectArea = value;
                if (this.owningProjectArea != null)
                {
                    this.OwnerIcon = SCMImageCollection.GetImageUri("projectarea_obj.gif");
                    this.Owner = this.owningProjectArea.DTO.Name;
                }
            }
        }

        private TeamAreaWorkingCopy owningTeamArea;
        public TeamAreaWorkingCopy OwningTeamArea
        {
            get
            {
                return owningTeamArea;
            }
            // As with the project area, a null value leaves Owner and OwnerIcon unchanged.
            set
            {
                this.owningTeamArea = value;
                if (this.owningTeamArea != null)
                {
                    this.OwnerIcon = SCMImageCollection.GetImageUri("teamarea_obj.gif");
                    this.Owner = this.owningTeamArea.Name;
                }
            }
        }

        private ContributorWorkingCopy owningContributor;
        public ContributorWorkingCopy OwningContributor
        {
            get
            {
                return owningContributor;
            }
            // Only this owner kind sets OwnerOverlay; a null value leaves Owner, OwnerIcon and
            // OwnerOverlay as they were.
            set
            {
                this.owningContributor = value;
                if (this.owningContributor != null)
                {
                    this.OwnerIcon = SCMImageCollection.GetImageUri("presence_offline.gif");
                    this.OwnerOverlay = SCMImageCollection.GetImageUri("user_ovr.gif");
                    this.Owner = this.owningContributor.Name;
                }
            }
        }

        /// <summary>
        /// ComponentName is set through its property and so raises PropertyChanged, but no handler
        /// can be attached yet. Owner starts as the resource text for no owner until an owning area
        /// or contributor is assigned.
        /// </summary>
        internal ComponentEditorData(ITeamRepository repository, String componentId, String componentName)
        {
            this.Repository = repository;
            this.ComponentId = componentId;
            this.ComponentName = componentName;
            this.Owner = ScmUILibrary_VSResources.OWNER_NONE;
        }
        // the namespace is "System.ComponentModel"
        // required as a part of the interface that is a "Plumbing implementation for DataBinding"
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; propName must match the
        /// property's name exactly for bindings to refresh.
        /// </summary>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
