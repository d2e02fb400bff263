/*
 * Builds a Show submenu for a selection of component wrappers. No menu is added unless every
 * selected element is a component that is accessible and does not skip context-specific actions.
 * Baseline history, component history, operation history and show files are built from the first
 * element. They are enabled only when exactly one component is selected. The graphical baseline
 * contribution runs on the full selection, and only its first item is kept.
 */
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.editors;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class ShowOnComponentMenuContribution : MenuContribution
    {
        private readonly JazzSccProvider sccProvider;

        public ShowOnComponentMenuContribution(JazzSccProvider showViewProvider)
        {
            this.sccProvider = showViewProvider;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection == null)
            {
                return;
            }

            // Checks the first element before the loop below, which rejects the whole selection if
            // any element fails.
            if (!(selection.SelectedElements[0] is ComponentWrapper))
            {
                return;
            }

            // Any element that is not a component, is inaccessible, or is flagged to skip context
            // actions ends the method with no menu. For example, two components where the second
            // is inaccessible produce nothing.
            for (int i = 0; i < selection.SelectedElements.Length; i++)
            {
                ComponentWrapper wrapper = selection.SelectedElements[i] as ComponentWrapper;
                if (wrapper != null)
                {
                    if (wrapper.IsInaccessible)
                    {
                        return;
                    }
                    if (wrapper.SkipContextSpecificMenuActions)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            ContributedMenuItem mainItem = new ContributedMenuItem()
            {
                Header = ScmUIResources.ShowRepositoryWorkspaceMenu,
                MenuGroup = MenuGroup.OPEN,
                Relevance = 100,
                IsEnabled = true,
            };

            // With several components selected, the history and file items still appear but are
            // disabled, because they are built from the first element only.
            bool workspaceComponentSelected = selection.SelectedElements.Length == 1;

            ContributedMenuItem baselineHistoryItem = new com.ibm.team.scm.ui.historyview.menucontributions.BaselineHistoryMenuContribution(sccProvider).CreateMenuItem(selection.SelectedElements[0]);
            if (baselineHistoryItem != null)
            {
                baselineHistoryItem.IsEnabled = workspaceComponentSelected;
                mainItem.Items.Add(baselineHistoryItem);
            }

            ContributedMenuItem componentHistoryItem = new com.ibm.team.scm.ui.historyview.menucontributions.ComponentHistoryMenuContribution(sccProvider).CreateMenuItem(selection.SelectedElements[0]);
            if (componentHistoryItem != null)
            {
                componentHistoryItem.IsEnabled = workspaceComponentSelected;
                mainItem.Items.Add(componentHistoryItem);
            }

            ContributedMenuItem operationHistoryItem = new com.ibm.team.scm.ui.historyview.menucontributions.OperationHistoryMenuContribution(sccProvider).CreateMenuItem(selection.SelectedElements[0]);
            if (operationHistoryItem != null)
            {
                operationHistoryItem.IsEnabled = workspaceComponentSelected;
                mainItem.Items.Add(operationHistoryItem);
            }

            ContributedMenuItem componentShowFilesItem = new com.ibm.team.scm.ui.filebrowser.menucontributions.ComponentShowFilesMenuContribution(sccProvider).CreateMenuItem(selection.SelectedElements[0]);
            if (componentShowFilesItem != null)
            {
                componentShowFilesItem.IsEnabled = workspaceComponentSelected;
                mainItem.Items.Add(componentShowFilesItem);
            }

            // This contribution writes into a collection, so it is given a scratch list. Only its
            // first item, if any, joins the submenu.
            GraphicalBaselineMenuContribution graphicalBaselineMenu = new GraphicalBaselineMenuContribution();
            List<ContributedMenuItem> graphicalBaselineItems = new List<ContributedMenuItem>();
            graphicalBaselineMenu.CreateMenuItems(selection, graphicalBaselineItems);

            if (graphicalBaselineItems.Count > 0)
            {
                mainItem.Items.Add(graphicalBaselineItems[0]);
            }

            // The main item is added even if none of the contributions produced a child.
            result.Add(mainItem);
        }
    }
}
