/*
 * Prompts for favorites folder names with modal dialogs, assigns the sort keys used to order
 * favorites tree items, and defines a name validator that reports errors through IDataErrorInfo.
 * The prompt methods return whatever the dialog leaves in Result once it closes, and
 * SetSortAttribute writes both GroupOrder and SortAttribute so a later string comparison puts
 * folders ahead of objects.
 */
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.validation;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.favorites.resources;
using System;
using System.ComponentModel;
using System.Windows;
using com.ibm.team.process.ui.internalimpl;

namespace com.ibm.team.process.ui.favorites
{
    class FavoritesUtil
    {
        /// <summary>
        /// Blocks until the modal input dialog closes and starts from an empty name; callers such
        /// as AddToFavoritesDialog treat a null or empty result as no folder.
        /// </summary>
        internal static string GetNewFolderName(DependencyObject parent)
        {
            InputDialog folderDialog = new InputDialog(parent, FavoritesResources.NewFavoritesFolderDlgTitle, FavoritesResources.NewFolderName, string.Empty);

            WPFUtil.ShowModalDialog(folderDialog);

            return folderDialog.Result;
        }

        /// <summary>
        /// Uses the same prompt as GetNewFolderName with the rename title, and the field starts
        /// empty rather than holding the current name.
        /// </summary>
        internal static string GetFolderNameForRename(DependencyObject parent)
        {
            InputDialog folderDialog = new InputDialog(parent, FavoritesResources.RenameFavoritesFolderDlgTitle, FavoritesResources.NewFolderName, string.Empty);

            WPFUtil.ShowModalDialog(folderDialog);

            return folderDialog.Result;
        }

        /// <summary>
        /// The key is the group digit followed by the name, so folder Zeta becomes 1Zeta and object
        /// Alpha becomes 2Alpha, and a string comparison then puts the folder first. Items of any
        /// other type keep their existing GroupOrder and SortAttribute.
        /// </summary>
        public static void SetSortAttribute(FavoritesTreeViewItem favoritesTreeViewItem)
        {
            switch (favoritesTreeViewItem.Type)
            {
                case TATreeItemType.FAVOURITES_FOLDER:
                    favoritesTreeViewItem.GroupOrder = "1";
                    favoritesTreeViewItem.SortAttribute = favoritesTreeViewItem.GroupOrder + favoritesTreeViewItem.Name;
                    break;

                case TATreeItemType.FAVOURITES_OBJECT:
                    favoritesTreeViewItem.GroupOrder = "2";
                    favoritesTreeViewItem.SortAttribute = favoritesTreeViewItem.GroupOrder + favoritesTreeViewItem.Name;
                    break;
                default:
                    break;
            }
        }

        #region Nested Types

        /// <summary>
        /// Error is always null; checks happen per property through the indexer, which only
        /// examines the Value column.
        /// </summary>
        private class NameValidator : IValidateableInput, IDataErrorInfo
        {
            private const string VALUE_COLUMN = "Value";
            private string _value;

            public NameValidator(string value)
            {
                this._value = value;
            }

            public string Value
            {
                get { return this._value; }
                set { this._value = value; }
            }

            #region IDataErrorInfo Members

            public string Error
            {
                get { return null; }
            }

            public string this[string columnName]
            {
                get
                {
                    string msgResult = null;

                    if (columnName == VALUE_COLUMN)
                    {
                        try
                        {
                            // A null or relative string makes the Uri constructor throw, which
                            // sets the returned message; any other column name yields null.
                            Uri uriResult = new Uri(this.Value);
                        }
                        catch (Exception)
                        {
                            msgResult = FavoritesResources.DuplicateFolderMsg;
                        }

                    }
                    return msgResult;
                }
            }
            #endregion
        }
        #endregion
    }
}
