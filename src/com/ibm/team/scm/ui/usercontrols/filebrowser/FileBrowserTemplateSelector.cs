/*
 * Chooses the WPF data template for each node in the file browser from its
 * RepositoryItemViewModel.ItemType. Component, baseline, folder, file and symbolic-link nodes each
 * get their own template property, and any other item type gets DefaultDataTemplate. Nodes that
 * are not RepositoryItemViewModel instances get null.
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.usercontrols.filebrowser
{
    public class FileBrowserTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each template is null until it is assigned, and an unassigned template is returned as
        /// null for its item type.
        /// </summary>
        public DataTemplate ComponentDataTemplate { get; set; }
        public DataTemplate BaselineDataTemplate { get; set; }
        public DataTemplate FolderDataTemplate { get; set; }
        public DataTemplate FileDataTemplate { get; set; }
        public DataTemplate SymLinkDataTemplate { get; set; }
        public DataTemplate DefaultDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object node, DependencyObject container)
        {
            try
            {
                RepositoryItemViewModel repositoryItemViewModel = node as RepositoryItemViewModel;

                // Only RepositoryItemViewModel nodes reach the switch. Other objects and null fall
                // through to the final return of null.
                if (node != null && repositoryItemViewModel != null)
                {
                    switch (repositoryItemViewModel.ItemType)
                    {
                        case RepositoryItemType.COMPONENT:
                            return ComponentDataTemplate;
                        case RepositoryItemType.BASELINE:
                            return BaselineDataTemplate;
                        case RepositoryItemType.FOLDER:
                            return FolderDataTemplate;
                        case RepositoryItemType.FILE:
                            return FileDataTemplate;
                        case RepositoryItemType.SYM_LINK:
                            return SymLinkDataTemplate;
                        default:
                            return DefaultDataTemplate;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged as warnings rather than rethrown, so template selection
                // falls back to returning null.
                RTCTrace.Msg(TraceLevel.Warning, "Error getting TemplateHandler: " + e.ToString());
            }
            return null;
        }
    }
}
