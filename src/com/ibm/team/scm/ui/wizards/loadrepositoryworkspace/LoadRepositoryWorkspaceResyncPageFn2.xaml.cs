/*
 * Shows the load problems as a list of check boxes and turns the user's choices into folders to
 * drop before finishing. The constructor wraps data.loadProblems in LoadProblemView objects,
 * checks them all and binds them to the list. Each view's PropertyChanged event recomputes whether
 * Finish is enabled, and select-all or deselect-all flips every view and rebinds the list. Finish
 * turns the unchecked rows into indices, asks LoadWizardData to remove them, then returns Finished
 * through LoadWizardData.OnReturn.
 */
using com.ibm.team.foundation.ui.wizards;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using com.ibm.team.scm.ui.usercontrols;
using System.ComponentModel;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public partial class LoadRepositoryWorkspaceResyncPageFn2 : Page
    {
        private readonly LoadWizardData data;
        /// <summary>
        /// Built once, in the same order as data.loadProblems, so a row's index here is the index
        /// used when removing folders.
        /// </summary>
        private List<LoadProblemView> probs;

        public LoadRepositoryWorkspaceResyncPageFn2(LoadWizardData data)
        {
            this.data = data;
            // Must run before getLoadProblems and the lines below, which all use OverWriteContent.
            InitializeComponent();
            probs = getLoadProblems(data.loadProblems);
            SelectAllProblems();
            OverWriteContent._List.ItemsSource = probs;
            OverWriteContent.OnSelectAll += new System.EventHandler<System.EventArgs>(OverWriteContent_OnSelectAll);
            OverWriteContent.OnDeSelectAll += new System.EventHandler<System.EventArgs>(OverWriteContent_OnDeSelectAll);
            // AutomaticReload is set only for RELOAD_OUT_OF_SYNC, where CreateFirstPage returns
            // this page directly.
            if (data.AutomaticReload)
            {
                _Button_Back.Visibility = Visibility.Collapsed;
            }
            // The check box shows the inverse of PreserveLocalChanges, and its Checked and
            // Unchecked handlers write the value back.
            _OverwriteLocal.IsChecked = !data.PreserveLocalChanges;
        }
        
        /// <summary>
        /// Runs for any property change on any view: Finish is enabled as soon as one row is
        /// checked and disabled when none are. With no rows, this handler never runs.
        /// </summary>
        private void OverWriteContent_OnSelectionChanged( object sender, PropertyChangedEventArgs e)
        {
            foreach (LoadProblemView p in probs)
            {
                if (p.IsChecked)
                {
                    _Button_Finish.IsEnabled = true;
                    return;
                }
            }
            _Button_Finish.IsEnabled = false;

        }

        private void OverWriteContent_OnSelectAll(object sender, System.EventArgs e)
        {
            foreach (LoadProblemView p in probs)
            {
                p.IsChecked = true;
            }
            // Setting ItemsSource to null and back makes the list regenerate its rows from probs,
            // because a plain List raises no change notifications.
            OverWriteContent._List.ItemsSource = null;
            OverWriteContent._List.ItemsSource = probs;
        }

        private void OverWriteContent_OnDeSelectAll(object sender, System.EventArgs e)
        {
            foreach (LoadProblemView p in probs)
            {
                p.IsChecked = false;
            }
            OverWriteContent._List.ItemsSource = null;
            OverWriteContent._List.ItemsSource = probs;
        }
        private List<LoadProblemView> getLoadProblems(List<LoadProblem> problems)
        {
            List<LoadProblemView> toRet = new List<LoadProblemView>();

            if (problems != null)
            {
                foreach (LoadProblem p in problems)
                {
                    LoadProblemView lView = new LoadProblemView(p);
                    lView.PropertyChanged += new PropertyChangedEventHandler(OverWriteContent_OnSelectionChanged);
                    toRet.Add(lView);
                }
            }
            OverWriteContent._List.ItemsSource = probs; ;
            return toRet;
        }

        private void SelectAllProblems()
        {
            foreach (LoadProblemView p in probs)
            {
                p.IsChecked = true;
            }
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            // Rows are scanned from the top, so the indices come out in ascending order, as
            // RemoveFolders expects.
            List<int> indicesToRemove = new List<int>();
            for (int i = 0; i < OverWriteContent._List.Items.Count; i++)
            {
                LoadProblemView item =(LoadProblemView) OverWriteContent._List.Items[i];
                if (!item.IsChecked)
                {
                    indicesToRemove.Add(OverWriteContent._List.Items.IndexOf(item));
                }
            }
            // For an out-of-sync reload the indices pick entries of FoldersToLoad; otherwise they
            // pick entries of FoldersWithCollisions.
            if (data.LoadOperation == LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                data.RemoveFoldersOutOfSync(indicesToRemove);
            }
            else
            {
                data.RemoveFolders(indicesToRemove);
            }
            // This page is passed as the sender, which the reload handling in LoadWizardData
            // checks for.
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
        }

        private void OverwriteLocal_Checked(object sender, RoutedEventArgs e)
        {
            data.PreserveLocalChanges = false;
        }

        private void OverwriteLocal_Unchecked(object sender, RoutedEventArgs e)
        {
            data.PreserveLocalChanges = true;
        }
    }
}
