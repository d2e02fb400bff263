/*
 * Builds the top level of a repository file browser. InitializeTree validates the input, creates a
 * new root node at "/" and a new FileBrowser collection holding a pending placeholder, then asks
 * the root to populate its children. When the root raises ChildLoaded, the placeholder is replaced
 * by the root's children and the handler unhooks itself. The tree also subscribes to the shared
 * SyncEventsMediator, and each LoadedComponentsEvent refreshes IsLoaded on the top-level component
 * items. FileBrowser and RootNode stay null until InitializeTree runs.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
    public class RepositoryFileTree
    {
        #region Variables
        /// <summary>
        /// A new collection instance replaces this one on each InitializeTree, so views holding the
        /// old instance must re-read FileBrowser.
        /// </summary>
        private ObservableCollection<RepositoryItemViewModel> _fileBrowser;
        private RepositoryItemViewModel _rootNode;
        #endregion

        #region Properties
        public ObservableCollection<RepositoryItemViewModel> FileBrowser
        {
            get { return _fileBrowser; }
        }

        public RepositoryItemViewModel RootNode
        {
            get { return _rootNode; }
        }
        #endregion

        #region Constructors
        public RepositoryFileTree()
        {
        }
        #endregion

        #region Methods
        #region Initializing the Tree
          public void InitializeTree(ParmsRepositoryFileBrowser input)
          {
              if (!ValidateInput(input)) throw new Exception(SCMUILibraryResources.InvalidInput);

              // Detaching from the replaced root means a late ChildLoaded from it no longer runs
              // the handler. Removing with a new delegate works because delegate equality compares
              // target and method.
              if (_rootNode != null)
              {
                  _rootNode.ChildLoaded -= new EventHandler(__rootViewModel_ChildLoaded);
              }

              // A null parent makes this node the root, and it takes its path, item type and
              // component from the input.
              _rootNode = new RepositoryItemViewModel(input, null);
              _rootNode.Path = "/";
              _rootNode.ItemType = input.sourceItemType;
              _rootNode.ComponentId = input.componentId;

              _fileBrowser = new ObservableCollection<RepositoryItemViewModel>();

              /* set event listener to know when the browser items have been loaded */
              _rootNode.ChildLoaded += new EventHandler(__rootViewModel_ChildLoaded);
              // The handler and the collection are set up before population starts, so a
              // ChildLoaded raised during PopulateChildren is not missed.
              PrepareFirstLevelElements(input);
          }

          /// <summary>
          /// Clear removes the pending placeholder before the root's children are copied in. The
          /// handler then detaches itself, so only the first load fills FileBrowser.
          /// </summary>
          private void __rootViewModel_ChildLoaded(object sender, EventArgs e)
          {
              _fileBrowser.Clear();

              foreach (RepositoryItemViewModel item in _rootNode.Children)
              {
                  /* add children to the file browser */
                  _fileBrowser.Add(item);
              }

              /* deactivate event listener */
              _rootNode.ChildLoaded -= new EventHandler(__rootViewModel_ChildLoaded);
          }

          private void PrepareFirstLevelElements(ParmsRepositoryFileBrowser input)
          {
              if (_rootNode.HasDummyChild())
              {
                  _rootNode.RemoveDummyChild();
              }

              /* add dummy node fpr loading indicator at first level */
              _fileBrowser.Add(RepositoryItemViewModel.PendingNode);

              // The placeholder added above stays visible until the ChildLoaded handler clears the
              // collection.
              _rootNode.PopulateChildren();
              RegisterEventListeners();
          }

          private void RegisterEventListeners()
          {
              // Removing before adding keeps at most one subscription of this handler on the
              // shared mediator, even when InitializeTree is called repeatedly. Removing a handler
              // that is not subscribed has no effect.
              SyncEventsMediator.DefaultInstance.LoadedComponentsEvent -= OnComponentsLoadedEvent;
              SyncEventsMediator.DefaultInstance.LoadedComponentsEvent += OnComponentsLoadedEvent;
          }

          private void OnComponentsLoadedEvent(Object sender, SyncEventsMediator.LoadedComponentsEventArgs args)
          {
              List<LoadedComponent> loadedComponents = args.LoadedComponents;

              // A null list leaves every IsLoaded flag unchanged.
              if (loadedComponents == null) return;

              // The set's lookups depend on LoadedComponent's Equals and GetHashCode, because the
              // probe below is a separate ComponentTreeItem instance.
              HashSet<LoadedComponent> loadedComponentSet = new HashSet<LoadedComponent>();
              foreach (LoadedComponent lc in loadedComponents)
              {
                  if (!loadedComponentSet.Contains(lc))
                  {
                      loadedComponentSet.Add(lc);
                  }
              }

              // Only top-level items are updated, and non-component items are skipped. A component
              // missing from a later event is set back to false.
              foreach (RepositoryItemViewModel tvm in _fileBrowser)
              {
                  if (tvm.ItemType == RepositoryItemType.COMPONENT)
                  {
                      // The key is built from the item's repository URL, workspace id and
                      // component id, so a match needs all three to agree.
                      ComponentTreeItem cTreeItem = new ComponentTreeItem(tvm.RepositoryUrl,
                                                                          tvm.WorkspaceId,
                                                                          tvm.ComponentId);

                      tvm.IsLoaded = loadedComponentSet.Contains(cTreeItem);
                  }
              }
          }
        #endregion

        public void Load(RepositoryItemViewModel[] resourceArray)
        {
        }

        public void Open(RepositoryItemViewModel resource)
        {
        }

        /// <summary>
        /// Requires a repository and a context id that is not blank. For example, "  " is rejected
        /// because Trim reduces it to "". A component id is required only when the item type is
        /// COMPONENT. Each failure is traced at Warning level, and false makes InitializeTree
        /// throw.
        /// </summary>
        private Boolean ValidateInput(ParmsRepositoryFileBrowser input)
        {
            if (input.repository == null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Repository can not be null");
                return false;
            }

            if (input.contextId == null || input.contextId.Trim().Equals(""))
            {
                RTCTrace.Msg(TraceLevel.Warning, "Active Workspace Id or Baseline Id can not be null or blank");
                return false;
            }

            if (input.sourceItemType.Equals(RepositoryItemType.COMPONENT))
            {
                if (input.componentId == null || input.componentId.Trim().Equals(""))
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Component Id can not be blank, if selected Item type Component");
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region UIComponentTreeItem
        /// <summary>
        /// Exists only to build LoadedComponent lookup keys from a view model's ids.
        /// </summary>
        private class ComponentTreeItem : LoadedComponent
        {
            public ComponentTreeItem(String repositoryUrl,
                                     String workspaceItemId,
                                     String componentItemId)
                : base(repositoryUrl, workspaceItemId, componentItemId)
            {
                // No Body
            }
        }
        #endregion
    }
}
