/*
 * Adds menu items for a single selected build definition: show build results, open the latest
 * build details, search for tagged builds, request a build, and subscribe to the build feed. Every
 * item gets the selected BuildDefinitionWrapper as its command parameter and its own command
 * binding. MenuGroup and Relevance decide where each item lands. Four items share the Open group,
 * and Request Build alone sits in ACTIONS.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.resources;
using com.ibm.team.build.ui;
using com.ibm.team.build.util;

using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{
    class BuildDefinitionMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // An empty selection, two or more definitions, or a selection mixing in other types
            // all produce no items. This guarantees that SelectedElements[0] below exists.
            if (!selection.AreAllOfType(typeof(BuildDefinitionWrapper)) || selection.Count != 1)
            {
                return;
            }

            // Show build results
            ContributedMenuItem showBuildResults = new ContributedMenuItem();
            showBuildResults.SnapsToDevicePixels = true;
            showBuildResults.Command = BuildUICommands.ShowBuildResults;
            // The parameter is the definition wrapper itself, unlike the tree-node menus, which
            // pass the tree view.
            showBuildResults.CommandParameter = selection.SelectedElements[0];
            showBuildResults.Header = BuildUIResources.ShowBuildResults_Menu;
            showBuildResults.CommandBindings.Add(BuildUICommandHandlers.CreateShowBuildResultsCommandBinding());
            showBuildResults.MenuGroup = MenuGroup.Open;
            // Relevance 2000, 1999 and 1998 rank the first three Open items relative to each other
            // in the order they are added here.
            showBuildResults.Relevance = 2000;
            result.Add(showBuildResults);

            // Open latest build details
            ContributedMenuItem openLatestBuildDetails = new ContributedMenuItem();
            openLatestBuildDetails.SnapsToDevicePixels = true;
            openLatestBuildDetails.Command = BuildUICommands.OpenLatestBuildDetails;
            openLatestBuildDetails.CommandParameter = selection.SelectedElements[0];
            openLatestBuildDetails.Header = BuildUIResources.OpenLatestBuildDetails_Menu;
            openLatestBuildDetails.CommandBindings.Add(BuildUICommandHandlers.CreateOpenLatestBuildDetailsCommandBinding());
            openLatestBuildDetails.MenuGroup = MenuGroup.Open;
            openLatestBuildDetails.Relevance = 1999;
            result.Add(openLatestBuildDetails);

            // Search tagged build
            ContributedMenuItem searchTaggedBuildDetails = new ContributedMenuItem();
            searchTaggedBuildDetails.SnapsToDevicePixels = true;
            searchTaggedBuildDetails.Command = BuildUICommands.SearchForTaggedBuilds;
            searchTaggedBuildDetails.CommandParameter = selection.SelectedElements[0];
            searchTaggedBuildDetails.Header = BuildUIResources.SearchForTaggedBuilds_Menu;
            searchTaggedBuildDetails.CommandBindings.Add(BuildUICommandHandlers.CreateSearchTaggedBuildDetailsCommandBinding());
            searchTaggedBuildDetails.MenuGroup = MenuGroup.Open;
            searchTaggedBuildDetails.Relevance = 1998;
            result.Add(searchTaggedBuildDetails);

            // Request Build...
            ContributedMenuItem requestBuild = new ContributedMenuItem();
            requestBuild.SnapsToDevicePixels = true;
            requestBuild.Command = BuildUICommands.RequestBuild;
            // Request Build is the only item in this method given an icon.
            requestBuild.Icon = BuildImageCollection.GetImage(BuildImageCollection.REQUEST_BUILD);
            requestBuild.CommandParameter = selection.SelectedElements[0];
            requestBuild.Header = BuildUIResourceUtil.RequestBuild_Menu;
            requestBuild.CommandBindings.Add(BuildUICommandHandlers.CreateRequestBuildCommandBinding());
            requestBuild.MenuGroup = MenuGroup.ACTIONS;
            // Relevance 10 ranks Request Build inside ACTIONS, where it is the only item this
            // method adds.
            requestBuild.Relevance = 10;
            result.Add(requestBuild);

            // Build notification subscribe
            ContributedMenuItem notificationSubscribe = new ContributedMenuItem();
            notificationSubscribe.SnapsToDevicePixels = true;
            notificationSubscribe.Command = BuildUICommands.SubscribeToBuildFeed;
            notificationSubscribe.CommandParameter = selection.SelectedElements[0];
            notificationSubscribe.Header = BuildUIResources.SubscribeToBuildFeed_Menu;
            notificationSubscribe.CommandBindings.Add(BuildUICommandHandlers.CreateSubscribeToBuildFeedCommandBinding());
            // No Relevance is set for the subscribe item, so it keeps ContributedMenuItem's
            // default value within the Open group.
            notificationSubscribe.MenuGroup = MenuGroup.Open;
            result.Add(notificationSubscribe);
        }
    }
}
