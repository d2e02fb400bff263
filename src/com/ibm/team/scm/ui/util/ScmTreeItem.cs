/*
 * Represents one node of a source-control tree (component, workspace, stream, change set or other
 * container) on top of TreeItem, keeping its item type, three overlay image URIs and a
 * display-name color. The constructor fixes the type, takes its default icon from that type, sets
 * the sort attribute and builds the tooltip. It then listens to its own PropertyChanged, so that
 * any later change of Handle rebuilds the tooltip, icon and overlays through SetTooltip. Overlay
 * and color setters raise PropertyChanged for data binding, and Become copies a candidate node's
 * overlays into this one. Search helpers find component children by item id or walk up to an
 * ancestor of a given type. The static handle objects are each created once for the type and
 * exposed read-only.
 */
using com.ibm.team.vs.@internal.service.dto;
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.teamartifact;
using com.ibm.team.scm.ui.teamartifact.scmQuery;
using com.ibm.team.foundation.core.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;

using System.ComponentModel;

namespace com.ibm.team.scm.ui.util
{
    public class ScmTreeItem : TreeItem, IRecalculableChildrenTATreeItem, IScmTreeItem
    {
        public static UserControl control = null;
        private ScmTreeItemType type;
        private System.Uri overlay2;
        private System.Uri overlay1;
        private System.Uri overlay4;
        /// <summary>
        /// Holds an explicitly set color; while null, the DisplayNameColor getter fills it from the
        /// theme default.
        /// </summary>
        private string displayNameColor;
        /// <summary>
        /// Caches the theme's window text color string so the theme manager is asked only until it
        /// returns a non-empty value.
        /// </summary>
        private string windowTextKeyBrush;
        /// <summary>
        /// Each of these plain objects has no content, so reference identity is the only thing that
        /// tells one handle from another.
        /// </summary>
        private static object streamsDummyHandle = new object();
        private static object allStreamsDummyHandle = new object();
        private static object allWorkspacesDummyHandle = new object();
        private static object mySuspendedChangeSetsDummyHandle = new object();

        public static object StreamsDummyHandle
        {
            get { return streamsDummyHandle; }
        }


        public static object AllStreamsDummyHandle
        {
            get { return allStreamsDummyHandle; }
        }

        public static object AllWorkspacesDummyHandle
        {
            get { return allWorkspacesDummyHandle; }
        }

        /// <summary>
        /// Unlike the plain-object handles, this one and the one below are AllScmQueriesNode
        /// instances, built with true here and false for the "my" container.
        /// </summary>
        private static object allScmQueriesContainerDummyHandle = new AllScmQueriesNode(true);

        public static object AllScmQueriesContainerDummyHandle
        {
            get { return allScmQueriesContainerDummyHandle; }
        }

        private static object myScmQueriesContainerDummyHandle = new AllScmQueriesNode(false);

        public static object MyScmQueriesContainerDummyHandle
        {
            get { return myScmQueriesContainerDummyHandle; }
        }

        public static object MySuspendedChangeSetsDummyHandle
        {
            get { return mySuspendedChangeSetsDummyHandle; }
        }

        /// <summary>
        /// Deprecated constructor, use ScmTreeItem(String, ScmTreeItemType, TreeItem, Object) instead, as this may be removed in the future
        /// </summary>
        public ScmTreeItem(String name, ScmTreeItemType type, Object ohandle)
            : this(name, type, null, ohandle)
        {
        }

        /// <summary>
        /// Constructor, where type follows ScmTreeItemType
        /// </summary>
        /// <param name="scmTreeItemType">Type follows the ScmTreeItemType</param>
        /// <remarks>Type follows the ScmTreeItemType</remarks>
        public ScmTreeItem(String strname, ScmTreeItemType scmTreeItemType, TreeItem parent, Object ohandle)
            : base(strname, ScmTreeItemUtil.GetIconUri(scmTreeItemType), parent, ohandle)
        {
            // The type must be set before SetTooltip runs, because SetTooltip branches on it and
            // may replace the icon the base constructor picked from the type.
            this.type = scmTreeItemType;
            ScmTreeItemUtil.SetSortAttribute(this);           
            SetTooltip();
            // Subscribing after the first SetTooltip call means construction builds the tooltip
            // once, and every later "Handle" change rebuilds it.
            this.PropertyChanged += new PropertyChangedEventHandler(ScmTreeItem_PropertyChanged);
        }

        /// <summary>
        /// Starts from Name as the tooltip, so any other item type, or a handle of the wrong
        /// runtime type, ends with Tooltip equal to Name. Besides the tooltip, it sets Icon,
        /// Overlay2 and Overlay4 as side effects.
        /// </summary>
        public void SetTooltip()
        {
            string toolTip = Name;

            if (type == ScmTreeItemType.COMPONENT)
            {
                ComponentWorkingCopy component = Handle as ComponentWorkingCopy;
                if (component != null)
                {
                    string name = component.Name;
                    // The baseline text stays empty when the component has no baseline name;
                    // otherwise the clean or dirty format is chosen from IsAtBaseline.
                    string baseline = String.Empty;

                    if (!String.IsNullOrEmpty(component.BaselineName))
                    {
                        baseline = String.Format(component.IsAtBaseline ? SCMUILibraryResources.COMPONENT_NON_DIRTY_TOOLTIP : SCMUILibraryResources.COMPONENT_DIRTY_TOOLTIP, component.BaselineId, component.BaselineName);
                    }

                    // The lock overlay is blue for a lock held by the logged-in user and orange
                    // for anyone else. Null clears an overlay left over from an earlier call.
                    string lockedBy = component.GetLockedByUserName();
                    if (lockedBy != null)
                    {
                        if (component.IsLockedByLoggedInUser())
                        {
                            Overlay2 = SCMImageCollection.GetImageUri("lock_blue_ovr.gif");
                        }
                        else
                        {
                            Overlay2 = SCMImageCollection.GetImageUri("lock_orange_ovr.gif");
                        }
                    }
                    else
                    {
                        Overlay2 = null;
                    }

                    // When an owner is present, the tooltip uses the visibility format and leaves
                    // out the baseline and lock text. For a project-area owner, the overlay set
                    // below replaces any lock overlay chosen above, so the order of these steps
                    // decides which overlay shows.
                    ComponentOwnerWorkingCopy owner = component.Owner;

                    if (owner != null)
                    {
                        String ownerName = owner.OwnerName;
                        String displayVisibility = SCMUILibraryResources.VALUE_UNKNOWN;

                        if (FilesystemClient.TEAM_AREA.Equals(owner.OwnerType))
                        {
                            Icon = ScmTreeItemUtil.GetIconUri("teamcompnt_obj.gif");
                        }
                        else if (FilesystemClient.PROJECT_AREA.Equals(owner.OwnerType))
                        {
                            Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
                            Overlay2 = ScmTreeItemUtil.GetIconUri("projcompnt_ovr.gif");
                        }

                        // A visibility object wins over the precomputed DisplayVisibility string;
                        // with neither, the text stays VALUE_UNKNOWN.
                        if (component.Visibility != null)
                        {
                            displayVisibility = VisibilityUtils.GetDisplayStringForVisibility(component.Visibility, component.GetDefersToNameForVisibility());
                        }
                        else if (!String.IsNullOrEmpty(component.DisplayVisibility))
                        {
                            displayVisibility = component.DisplayVisibility;
                        }

                        toolTip = String.Format(SCMUILibraryResources.COMPONENT_TOOLTIP_WITH_VISIBILITY, name, ownerName, displayVisibility);
                    }
                    else if (lockedBy != null)
                    {
                        // With no owner, a lock selects the format that includes the locking user;
                        // otherwise only name and baseline are shown.
                        toolTip = String.Format(SCMUILibraryResources.COMPONENT_TOOLTIP_WITH_BASELINE_AND_LOCK, name, baseline, lockedBy);
                    }
                    else
                    {
                        toolTip = String.Format(SCMUILibraryResources.COMPONENT_TOOLTIP_WITH_BASELINE, name, baseline);
                    }
                }
            }
            else if (type == ScmTreeItemType.WORKSPACE)
            {
                WorkspaceWorkingCopy workspace = Handle as WorkspaceWorkingCopy;
                if (workspace != null)
                {
                    String repository = workspace.Parent.ConnectionInfo.RepositoryURI;
                    String owner = SCMUILibraryResources.VALUE_UNKNOWN;
                    String visibility = SCMUILibraryResources.VALUE_UNKNOWN;
                    String description = workspace.DTO.Description;
                    // The owner text comes from the contributor currently logged in to the
                    // workspace's repository, not from a field of the workspace itself.
                    com.ibm.team.repository.Contributor ownerCon = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(workspace.Parent);
                    if (ownerCon != null)
                    {
                        owner = ownerCon.Name;
                    }
                    SourceArtifactVisibility vis = workspace.WorkspaceVisibility;
                    if (vis != null)
                    {
                        visibility = VisibilityUtils.GetDisplayStringForVisibility(vis.Visibility, vis.OptionalDeferToName);
                    }
                    toolTip = String.Format(SCMUILibraryResources.WORKSPACE_TOOLTIP_WITH_VISIBILITY_DESCRIPTION, Name, repository, owner, visibility, description);
                }
            }
            else if (type == ScmTreeItemType.STREAM)
            {
                StreamWorkingCopy stream = Handle as StreamWorkingCopy;
                if (stream != null)
                {
                    String repository = stream.Repository.ConnectionInfo.RepositoryURI;
                    String processArea = SCMUILibraryResources.VALUE_UNKNOWN;
                    String visibility = SCMUILibraryResources.VALUE_UNKNOWN;
                    String description = stream.DTO.Description;

                    // A team area takes precedence over a project area; with neither, the text
                    // stays VALUE_UNKNOWN.
                    if (stream.ParentTeamArea != null)
                    {
                        processArea = stream.ParentTeamArea.Name;
                    }
                    else if (stream.ParentProjectArea != null)
                    {
                        processArea = stream.ParentProjectArea.DTO.Name;
                    }
                    SourceArtifactVisibility vis = stream.StreamVisibility;
                    if (vis != null)
                    {
                        // The defer-to name from the visibility object is preferred, and the
                        // stream's own defer-to name is used only when that is null.
                        String deferTo = (vis.OptionalDeferToName != null) ? vis.OptionalDeferToName : stream.GetVisibilityDefersToName();
                        visibility = VisibilityUtils.GetDisplayStringForVisibility(vis.Visibility, deferTo);
                    }

                    //lock displayed
                    String lockedBy = stream.getLockedByUserName();
                    // Streams use the same blue/orange lock overlay rule as components. The locked
                    // format takes the lock holder as a sixth argument.
                    if (lockedBy != null)
                     {
                         if (stream.IsLockedByLoggedInUser())
                         {
                             Overlay2 = SCMImageCollection.GetImageUri("lock_blue_ovr.gif");
                         }
                         else
                         {
                             Overlay2 = SCMImageCollection.GetImageUri("lock_orange_ovr.gif");
                         }
                     
                     toolTip = String.Format(SCMUILibraryResources.STREAM_TOOLTIP_WITH_VISIBILITY_DESCRIPTION_LOCKED_BY, Name, 
                                                                                               repository, processArea, visibility, description, lockedBy);
                 }
                     else
                     {
                         // Clearing the overlay removes a lock overlay shown before the stream was
                         // unlocked.
                         Overlay2 = null;
                    toolTip = String.Format(SCMUILibraryResources.STREAM_TOOLTIP_WITH_VISIBILITY_DESCRIPTION, Name, repository, 
                                                                processArea, visibility, description);
                     }
                }
            }
            else if (type == ScmTreeItemType.CHANGESET)
            {
                ChangeSetWrapper changeSet = Handle as ChangeSetWrapper;
                if (changeSet.ChangeSetDTO != null && !changeSet.ChangeSetDTO.IsActive)
                {
                    // Inactive change sets get a different icon; active ones keep the icon chosen
                    // from the type.
                    Icon = ScmTreeItemUtil.GetIconUri("compchange.gif");
                }
                if (changeSet.WorkItems.Count > 0)
                {
                    // The "many" overlay is set first and replaced when there is exactly one work
                    // item. A collapsed context then overrides both. For example, three work items
                    // in a COLLAPSED context end with the suspended overlay.
                    Overlay4 = ScmTreeItemUtil.GetIconUri("chng-plus-many_ovr.gif");
                    if (changeSet.WorkItems.Count == 1)
                    {
                        Overlay4 = ScmTreeItemUtil.GetIconUri("chng-plus_ovr.gif");
                    }
                }
                if (changeSet.ContextHint == WrapperContext.COLLAPSED)
                {
                    Overlay4 = ScmTreeItemUtil.GetIconUri("suspended_ovr.gif");
                }
            }
            // Change sets keep Name as the tooltip, because that branch never assigns toolTip.
            Tooltip = toolTip;
        }

        private string DefaultDisplayNameColor
        {
            get
            {
                if (string.IsNullOrEmpty(windowTextKeyBrush))
                {
                    windowTextKeyBrush = ClientEnvironment.ThemeManager.GetWindowTextString();
                }
                return windowTextKeyBrush;
            }
        }

        public string DisplayNameColor
        {
            get
            {
                // The ?? assignment stores the default on first read, so later theme changes do
                // not affect this node until null is set again. After that, the cached
                // windowTextKeyBrush is reused.
                return displayNameColor??(displayNameColor = DefaultDisplayNameColor);
            }
            set
            {
                this.displayNameColor = value;
                OnPropertyChanged("DisplayNameColor");
            }
        }

        private const string COLOR_GRAYED = "#FFA9A9A9";

        public static string GrayOutColor
        {
            get
            {
                return COLOR_GRAYED;
            }
        }

        public System.Uri Overlay1
        {
            get { return this.overlay1; }
            // The setter raises PropertyChanged even when the new value equals the old one. Become
            // compares values first to avoid that.
            set
            {
                this.overlay1 = value;
                OnPropertyChanged("Overlay1");
            }
        }

        public System.Uri Overlay2
        {
            get { return this.overlay2; }
            set
            {
                this.overlay2 = value;
                OnPropertyChanged("Overlay2");
            }
        }

        public System.Uri Overlay4
        {
            get { return this.overlay4; }
            set
            {
                this.overlay4 = value;
                OnPropertyChanged("Overlay4");
            }
        }

        /// <summary>
        /// Become, makes sure to overwrite overlay1, overlay2 and overlay4 as well
        /// </summary>
        public override Boolean Become(TreeItem candidate)
        {
            // object.Equals handles null on either side, so an overlay going from set to null also
            // counts as a change. Any differing overlay forces a true result even when the base
            // reports none.
            Boolean becomes = base.Become(candidate);
            ScmTreeItem scmCandidate = candidate as ScmTreeItem;
            if (scmCandidate != null)
            {
                if (!object.Equals(this.Overlay2, scmCandidate.Overlay2))
                {
                    becomes = true;
                    this.Overlay2 = scmCandidate.Overlay2;
                }
                if (!object.Equals(this.Overlay1, scmCandidate.Overlay1))
                {
                    becomes = true;
                    this.Overlay1 = scmCandidate.Overlay1;
                }
                if (!object.Equals(this.Overlay4, scmCandidate.Overlay4))
                {
                    becomes = true;
                    this.Overlay4 = scmCandidate.Overlay4;
                }
            }
            // repaint won't always need to happen if becomes is false
            return becomes;
        }

        /// <summary>
        /// For a component-folder handle, only direct children are checked, and the search stops at
        /// the first match, so the list holds at most one item. For a workspace or stream handle,
        /// the whole subtree is searched. Any other handle returns an empty list.
        /// </summary>
        public List<ScmTreeItem> FindAllChildComponentsMatchingId(string itemId)
        {
            bool searchHostedComponentsOnly = !(this.Handle is ComponentFolderWorkingCopy);

            List<ScmTreeItem> childComponents = new List<ScmTreeItem>();
            if (this.Handle is WorkspaceWorkingCopy || this.Handle is StreamWorkingCopy || this.Handle is ComponentFolderWorkingCopy)
            {
                if (!searchHostedComponentsOnly)
                {
                    foreach (TreeItem child in this.Items)
                    {
                        if (child.Handle is ComponentWorkingCopy)
                        {
                            ComponentWorkingCopy temp = child.Handle as ComponentWorkingCopy;
                            if (temp.ItemId.Equals(itemId))
                            {
                                childComponents.Add(child as ScmTreeItem);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    RecursivelyFindComponentsInHierarchy(this, itemId, childComponents);
                }
            }
            return childComponents;
        }

        /// <summary>
        /// At each level, the first matching child (if any) is added, and then every child is
        /// searched recursively, including the matched one. Parent-level matches therefore come
        /// before deeper ones. Children that are not ScmTreeItem arrive as null and end that
        /// branch.
        /// </summary>
        private void RecursivelyFindComponentsInHierarchy(ScmTreeItem parent, String itemId, List<ScmTreeItem> matches)
        {
            if (parent == null)
            {
                return;
            }

            if (parent.Items != null && parent.Items.Count > 0)
            {
                foreach (TreeItem child in parent.Items)
                {
                    if (child.Handle is ComponentWorkingCopy && (child.Handle as ComponentWorkingCopy).ItemId.Equals(itemId))
                    {
                        matches.Add(child as ScmTreeItem);
                        break;
                    }
                }

                foreach (TreeItem child in parent.Items)
                {
                    RecursivelyFindComponentsInHierarchy(child as ScmTreeItem, itemId, matches);
                }
            }
        }

        /// <summary>
        /// The search includes this node itself and stops at the first ancestor whose Parent is not
        /// an ScmTreeItem, returning null if none matched.
        /// </summary>
        public ScmTreeItem FindParentOfType(ScmTreeItemType targetType)
        {
            ScmTreeItem current = this;
            while (current != null && current.Type != targetType)
            {
                current = current.Parent as ScmTreeItem;
            }
            if (current == null || current.Type != targetType)
            {
                return null;
            }
            return current;
        }

        void ScmTreeItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("Handle".Equals(e.PropertyName))
            {
                SetTooltip();
            }
        }
        protected override void NameChanged()
        {
            // Recomputes the sort attribute after every name change reported by the base, just as
            // the constructor does at creation.
            ScmTreeItemUtil.SetSortAttribute(this);
        }

        public ScmTreeItemType Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// Returns a shallow copy of the current tree node
        /// </summary>
        public ScmTreeItem NodeCopy()
        {
            // The constructor reruns SetTooltip and the sort attribute. The assignments that
            // follow then overwrite those results with this node's current values, including icon
            // and overlays.
            ScmTreeItem copy = new ScmTreeItem(this.Name, this.Type, this.Parent, this.Handle);
            copy.Decorator = this.Decorator;
            // Reading DisplayNameColor here fills this node's cached color from the theme if it
            // was still unset.
            copy.DisplayNameColor = this.DisplayNameColor;
            copy.GroupOrder = this.GroupOrder;
            copy.Icon = this.Icon;
            copy.IsTicked = this.IsTicked;
            copy.SortAttribute = this.SortAttribute;
            copy.Tooltip = this.Tooltip;
            copy.Overlay1 = this.Overlay1;
            copy.Overlay2 = this.Overlay2;
            copy.Overlay4 = this.Overlay4;
            foreach (TreeItem sub in this.SubItems)
            {
                // The child nodes themselves are inserted, not copies of them, so the copy and the
                // original share the same child objects.
                copy.InsertBySortAttribute(sub);
            }
            return copy;
        }
    }

}
