using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.plans.client;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.plans.teamartifact.resources;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.plans.teamartifact
{
    /// <summary>
    /// Contributes the plans to the Team Artifacts tree: under each connected project area a Plans
    /// node holding the current iterations that have plans, each with its plans (from
    /// PlansClient). Double click or Enter on a plan opens it in the web UI; plans added to the
    /// favorites are resolved and opened the same way. Like the other contributions, each
    /// instance subscribes again, so the package creates one.
    /// </summary>
    public class PlansTeamArtifactsContributions
    {
        public PlansTeamArtifactsContributions()
        {
            ProcessUIEventMediator.DefaultInstance.ProjectAreaNodeExpanded += TeamArtifacts_ProjectAreaNodeExpanded;
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += PlansNodes_DoubleOrEnterClicked;
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeEnterKeyClicked += PlansNodes_DoubleOrEnterClicked;

            PlanFavoritesObjectsResolver resolver = new PlanFavoritesObjectsResolver();
            foreach (string typeId in PlanFavoritesObjectsResolver.TYPE_IDS)
            {
                FavoritesObjectResolverRegistry.DefaultInstance.Register(typeId, resolver);
            }
        }

        private static List<TreeItem> TeamArtifacts_ProjectAreaNodeExpanded(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> contributions = new List<TreeItem>(1);
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Empty, 100);
            try
            {
                ProjectAreaWorkingCopy projectArea = parent is TATreeItem ? parent.Handle as ProjectAreaWorkingCopy : null;
                if (projectArea == null || projectArea.Parent == null || projectArea.Parent.State != TeamRepositoryState.CONNECTED)
                {
                    return contributions;
                }
                ICollection<PlanWrapper> iterations = PlansClient.DefaultInstance.GetCurrentPlans(projectArea.Parent,
                    projectArea.DTO.ItemId, new SubProgressMonitor(monitor, 100));
                TreeItem plansRoot = new TreeItem(PlansUIResources.Plans, null, parent);
                foreach (PlanWrapper iteration in iterations)
                {
                    // Iterations without a current plan show nothing to open and are left out.
                    if (!iteration.HasChildren)
                    {
                        continue;
                    }
                    TreeItem iterationItem = new TreeItem(iteration.Label, null, plansRoot, iteration);
                    foreach (PlanWrapper plan in iteration.GetChildren())
                    {
                        iterationItem.Add(new TreeItem(plan.Label, null, iterationItem, plan));
                    }
                    plansRoot.Add(iterationItem);
                }
                if (plansRoot.SubItems.Count > 0)
                {
                    contributions.Add(plansRoot);
                }
                return contributions;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        private static void PlansNodes_DoubleOrEnterClicked(object sender, RoutedEventArgs e)
        {
            TreeView tree = e.Source as TreeView;
            TreeItem selectedItem = tree != null ? tree.SelectedItem as TreeItem : null;
            PlanWrapper plan = selectedItem != null ? selectedItem.Handle as PlanWrapper : null;
            if (plan != null && plan.IsPlan)
            {
                OpenPlan(plan);
                e.Handled = true;
            }
        }

        internal static void OpenPlan(PlanWrapper plan)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(plan.WebURI);
        }
    }
}
