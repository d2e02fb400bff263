/*
 * Dialog and file helpers for saving a download. They prompt for a file name and for a target
 * folder, which starts in the Personal folder, and they combine the two into a checked path. They
 * also test whether the target already exists and ask whether it may be overwritten. Each prompt
 * returns an empty string on cancel, which callers treat as "stop".
 */
using System.IO;
using System.Windows;
using System.Windows.Forms;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.build.util
{
    internal sealed class SaveFileToDiskUtils
    {
        public static string GetFileName(DependencyObject parent)
        {
            string downloadedFileName = string.Empty;
            var inputDialg = new InputDialog(parent, BuildUIResources.FileName, BuildUIResources.FileNameForSave, string.Empty);
            bool? saveClicked = WPFUtil.ShowModalDialog(inputDialg);
            // Only an explicit true result uses the typed name; cancel or closing the dialog
            // leaves the empty string.
            if (saveClicked.HasValue && saveClicked.Equals(true))
            {
                downloadedFileName = inputDialg.Result;
            }
            return downloadedFileName;
        }

        public static string GetFolderToSave(string fileName)
        {
            var fileSaveFolderDialog = new FolderBrowserDialog
                                        {
                                            Description = string.Format( BuildUIResources.SelectFoldertoSave, fileName),
                                            SelectedPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
                                        };
            if (fileSaveFolderDialog.ShowDialog().Equals(DialogResult.OK))
            {
                return ResilientPath.GetResilientPath(fileSaveFolderDialog.SelectedPath);
            }
            return string.Empty;
        }

        public static string GetSaveFilePath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            // Keeps only the last path segment, so "logs\out.txt" becomes "out.txt" and the file
            // lands directly in the chosen folder.
            fileName = Path.GetFileName(fileName);
            // A trailing separator yields an empty name, and "." or ".." would name a folder
            // rather than a file.
            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
            {
                return string.Empty;
            }

            string folderToSave = GetFolderToSave(fileName);
            if( string.IsNullOrEmpty( folderToSave ))
            {
                return string.Empty ;
            }
            return ResilientPath.Combine(folderToSave, fileName);
        }

        public static bool DoesFileExist(string filePath)
        {
            FileStream fs = null;
            try
            {
                // Opening the file proves existence. Only FileNotFoundException counts as absent;
                // other failures such as denied access or a missing directory propagate to the
                // caller.
                fs = File.Open(filePath, FileMode.Open);
                if( fs != null )
                {
                    return true;
                }
            }
            catch (FileNotFoundException e)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception( e ) ;
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            return false;
        }

        public static bool CanOverwriteFile(string filePath)
        {
            // Cancel is the default answer; any other result allows the file to be overwritten.
            var result = MessageDialog.Warn(BuildUIResources.FileSaveWarningTitle,
                                            BuildUIResources.FileSaveWarning, MessageBoxResult.Cancel);
            if (result.Equals(MessageBoxResult.Cancel))
            {
                return false;
            }
            return true;
        }
    }
}
