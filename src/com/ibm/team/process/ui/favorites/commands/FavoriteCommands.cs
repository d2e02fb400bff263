/*
 * Declares the routed UI commands of the favorites feature, each combining a localized display
 * text, one of the name constants below and FavoritesCommands as owner type. These static
 * instances are shared: the command bindings and menu items elsewhere refer to the same objects,
 * and WPF matches a binding to its command by that instance.
 */
using System.Windows.Input;
using com.ibm.team.process.ui.favorites.resources;

namespace com.ibm.team.process.ui.favorites.commands
{
    /// <summary>
    /// Each value is passed as the Name of the matching command below.
    /// </summary>
    public class FavoritesCommandNameConstants
    {
        public const string ActionName_AddToFavorites = "AddToFavorites";
        public const string ActionName_RemoveFavorites = "RemoveFavoritesItem";
        public const string ActionName_NewFavoriteFolder = "NewFavoritesFolder";
        public const string ActionName_RenameFavoriteFolder = "RenameFavoritesFolder";
        public const string ActionName_RefreshFavorites = "RefreshFavorites";

    }

    public class FavoritesCommands
    {
        public static RoutedUICommand AddToFavoritesCommand =
            new RoutedUICommand(FavoritesResources.AddToFavoritesMenu,
            FavoritesCommandNameConstants.ActionName_AddToFavorites,
            typeof(commands.FavoritesCommands));

        public static RoutedUICommand RefreshFavoritesCommand =
           new RoutedUICommand(FavoritesResources.RefreshMenu,
           FavoritesCommandNameConstants.ActionName_RefreshFavorites,
           typeof(commands.FavoritesCommands));

        public static RoutedUICommand NewFavoritesFolderCommand = new RoutedUICommand(FavoritesResources.NewFolderName,
           FavoritesCommandNameConstants.ActionName_NewFavoriteFolder,
             typeof(commands.FavoritesCommands));

        /// <summary>
        /// Typed as ICommand, unlike the three above, so code needing the Text or Name must cast
        /// back to RoutedUICommand.
        /// </summary>
        public static ICommand RemoveFavoritesItemCommand = new RoutedUICommand(FavoritesResources.RemoveFromFavoritesMenu,
             FavoritesCommandNameConstants.ActionName_RemoveFavorites,
               typeof(commands.FavoritesCommands));

        public static ICommand RenameFavoritesFolderCommand = new RoutedUICommand(FavoritesResources.RemoveFromFavoritesMenu,
             FavoritesCommandNameConstants.ActionName_RenameFavoriteFolder,
              typeof(commands.FavoritesCommands));
    }
}
