/*
 * Builds a WPF command binding that copies a repository URL for a workspace or snapshot wrapper to
 * the clipboard as text. The Binding getter wires CmdCanExecute and CmdExecuted to the CopyUrl
 * command. Execution calls GetUrl to compose the link from the wrapper's repository URL, an
 * artifact token and the wrapper's item id. Any exception from building or copying the URL is
 * shown in an error dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.resources;


namespace com.ibm.team.scm.ui.handlers
{

    /// <summary>
    /// Encapsulates The undecoupled copy url command
    /// </summary>
    public class CopyUrlCommandHandler
    {
        private readonly Wrapper wrapper;
        private readonly DependencyObject parent;

        public CopyUrlCommandHandler(Wrapper wrapper, DependencyObject parent)
        {
            this.wrapper = wrapper;
            this.parent = parent;
        }

        /// <summary>
        /// Attaches us as a command handler for the copy URL command, passing in the wrapper whose urls are to be copied.
        /// </summary>
        public CommandBinding Binding
        {
            get
            {
                // With no wrapper there is nothing to copy, so callers receive null instead of a
                // binding and must handle that.
                if(wrapper == null)
                {
                    return null;
                }

                CommandBinding copyUrlBinding = new CommandBinding(SCMUILibraryCommands.CopyUrl, CmdExecuted, CmdCanExecute);
                return copyUrlBinding;
            }
        }

        private void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = wrapper != null;
        }

        private void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (wrapper != null)
                {
                    ClipboardUtils.CopyToClipboardAsText(GetUrl(wrapper));
                }
            }
            catch (Exception exception)
            {
                MessageDetails message = new MessageDetails(exception.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, message );
            } 
        }
        private static string GetUrl(Wrapper wrapper)
        {
            string repositoryURI;
            // A slash is appended only when missing, so "R" and "R/" both yield "R/" before the
            // resource path is added.
            if (wrapper.RepositoryURL.EndsWith("/"))
            {
                repositoryURI = wrapper.RepositoryURL;
            }
            else
            {
                repositoryURI = wrapper.RepositoryURL + "/";
            }

            // Workspace is the default token. For a wrapper that is neither a workspace nor a
            // snapshot, the id stays null and string.Format leaves the last segment empty.
            string artifactToken = "Workspace";
            string artifactItemId = null;
            if (wrapper is WorkspaceWrapper)
            {
                artifactItemId = ((WorkspaceWrapper) wrapper).ItemId;
            }
            else if (wrapper is SnapshotWrapper)
            {
                artifactToken = "BaselineSet";
                artifactItemId = ((SnapshotWrapper) wrapper).ItemId;
            }
            // For a snapshot with id X under "R/", this yields
            // "R/resource/itemOid/com.ibm.team.scm.BaselineSet/X".
            string url = string.Format("{0}resource/itemOid/com.ibm.team.scm.{1}/{2}", repositoryURI, artifactToken, artifactItemId);
            return url;
        }
    }
}
