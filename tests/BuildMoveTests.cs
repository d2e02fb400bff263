using System.Collections.Generic;
using System.Linq;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.vs.@internal.service.dto;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Moving a build definition or folder in the Builds node's tree, against the stand-in build
    /// services.
    /// </summary>
    public partial class BuildTests
    {
        // A definitions folder's children as the tree's children providers make them (they find
        // the project area through the team artifacts node, which Mono can't load): the top of the
        // project area, or a folder's.
        private List<TreeItem> TreeChildren(BuildTreeViewDataProvider provider, ProjectAreaWorkingCopy projectArea, TreeItem folder)
        {
            IEnumerable<BuildDefinitionWrapper> definitions;
            IEnumerable<BuildFolderWrapper> folders;
            if (folder == null)
            {
                BuildClient.DefaultInstance.GetTopLevelDefinitions(repository, "_pa1", out definitions, out folders, null);
            }
            else
            {
                BuildClient.DefaultInstance.GetChildrenOfBuildFolder(repository, "_pa1", ((BuildFolderWrapper)folder.Handle).ItemId, out definitions, out folders, null);
            }
            Dictionary<string, BuildTreeViewItem> byId;
            return provider.GetBuildTreeViewItems(folder, projectArea, definitions, folders, out byId, new NullProgressMonitor());
        }

        [Fact]
        public void ADefinitionAndAFolderMoveToAnotherFolderAndTheTreeShowsThemThere()
        {
            string release = builds.AddFolder("release", "_pa1");
            builds.AddFolder("archive", "_pa1", release);
            builds.AddFolder("old", "_pa1", release);
            builds.AddDefinition("nightly", "_pa1");
            ProjectAreaWorkingCopy projectArea = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_pa1", Name = "Project One" });
            BuildTreeViewDataProvider provider = new BuildTreeViewDataProvider(projectArea);
            List<TreeItem> top = TreeChildren(provider, projectArea, null);
            TreeItem releaseItem = top.Single(i => i.Name == "release");
            List<TreeItem> inRelease = TreeChildren(provider, projectArea, releaseItem);
            BuildFolderWrapper archive = (BuildFolderWrapper)inRelease.Single(i => i.Name == "archive").Handle;

            // The move command's background step (after the folder dialog): the target's path (the
            // tree finds the target's node by it), then the move; to the definitions folder itself
            // it is a move to the top of the project area.
            BuildFolderPathWrapper path = BuildClient.DefaultInstance.GetAncestors(repository, archive, new NullProgressMonitor());
            BuildClient.DefaultInstance.MoveBuildDefinition(repository, (BuildDefinitionWrapper)top.Single(i => i.Name == "nightly").Handle, archive, new NullProgressMonitor());
            BuildClient.DefaultInstance.MoveBuildFolderToUncategorized(repository, (BuildFolderWrapper)inRelease.Single(i => i.Name == "old").Handle, new NullProgressMonitor());

            Assert.Equal(new[] { release }, path.Ancestors.Select(f => f.ItemId));
            Assert.Equal(new[] { "old", "release" }, TreeChildren(provider, projectArea, null).Select(i => i.Name));
            releaseItem = TreeChildren(provider, projectArea, null).Single(i => i.Name == "release");
            TreeItem archiveItem = Assert.Single(TreeChildren(provider, projectArea, releaseItem));
            Assert.Equal("archive", archiveItem.Name);
            Assert.Equal(new[] { "nightly" }, TreeChildren(provider, projectArea, archiveItem).Select(i => i.Name));
        }

        [Fact]
        public void TheFolderDialogDoesNotOfferTheFolderBeingMoved()
        {
            builds.AddFolder("release", "_pa1");
            builds.AddFolder("old", "_pa1");
            ProjectAreaWorkingCopy projectArea = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_pa1", Name = "Project One" });
            List<TreeItem> top = TreeChildren(new BuildTreeViewDataProvider(projectArea), projectArea, null);
            BuildFolderWrapper moved = (BuildFolderWrapper)top.Single(i => i.Name == "release").Handle;

            // The folder dialog's provider, as it makes it for a folder being moved: its filter
            // matches that folder among the wrappers each expansion fetches anew.
            BuildTreeViewDataProvider dialog = new BuildTreeViewDataProvider(projectArea,
                new BuildTreeViewDataProviderParms(false, wrapper => moved.Equals(wrapper)));

            Assert.Equal(new[] { "old" }, TreeChildren(dialog, projectArea, null).Select(i => i.Name));
        }
    }
}
