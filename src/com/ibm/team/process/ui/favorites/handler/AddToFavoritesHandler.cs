/*
 * Handles the add-to-favorites command for one wrapped repository item: it asks for a destination
 * folder in a modal dialog, stamps the item's data with the id of its repository and hands it to
 * FavoritesDataManager to insert into the tree. The command is enabled only while an item is set,
 * that item supports favorites and the favorites tree has a root.
 */
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.process.ui.favorites.commands;
using com.ibm.team.process.ui.favorites.resources;
using com.ibm.team.process.ui.favorites.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.favorites.handler
{
    public class AddToFavoritesHandler : CommandHandler
    {
        private Wrapper wrapper;

        public AddToFavoritesHandler(Wrapper wrapper)
            : base(null, FavoritesCommands.AddToFavoritesCommand)
        {
            this.wrapper = wrapper;
        }

        #region override methods

        public override string ActionTitle
        {
            get { return FavoritesResources.AddToFavoritesMenu; }
        }

        protected override string ErrorMessage
        {
            get { return FavoritesResources.ErrorAddingToFavorites; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            AddToFavoritesDialog aDialog = new AddToFavoritesDialog();
            WPFUtil.ShowModalDialog(aDialog);
            // DialogResult is a nullable bool; only an explicit true proceeds, so a cancelled
            // dialog or one closed without a result adds nothing.
            if (aDialog.DialogResult != null && aDialog.DialogResult == true)
            {
                if (aDialog.DestinationFolder != null)
                {                    
                    WrapperData wd = wrapper.GetWrapperData();
                    ITeamRepository tr = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                    // When no repository is found for the item's URL, RepoId keeps whatever the
                    // wrapper data carried; the refresh handler later compares this id with the
                    // connected repository's id.
                    if (tr != null)
                    {
                        wd.RepoId = tr.RepositoryId;
                    }

                    FavoritesDataManager.Instance.AddToFavoriteTree(wd, aDialog.DestinationFolder);
                }
            }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return wrapper != null && wrapper.SupportsFavorites && FavoritesDataManager.Instance.GetRootTreeItem() != null;
        }
        #endregion
    }
}
