/*
 * Drives the team advisor panel. UpdateView rebuilds a tree from the shared AdviseDataModel, with
 * one parent item per operation and child items for its sub-operations. Selecting an item renders
 * its details as a FlowDocument in a rich text box. Operation items show an error or warning
 * summary. Sub-operation items show the parsed description, problem, reason, action, ID and any
 * actions that handlers contribute through TeamAdvisorEventMediator. Tree and document changes
 * happen under one lock, and the context menu wraps the selected items for contributed menu
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.process.ui.teamadvisor.resources;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.process.ui.teamadvisor.wrapper;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.teamadvisor.view
{
    /// <summary>
    /// Interaction logic for TeamAdvisorUserControl.xaml
    /// </summary>
    public partial class TeamAdvisorUserControl : UserControl
    {
        /// <summary>
        /// Guards ViewDataContext and the detail document. UpdateView calls SetMessageboxContentx
        /// while it already holds this lock, which works because a C# lock can be re-entered by the
        /// thread that holds it.
        /// </summary>
        private readonly Object dataLock = new Object();

        #region Constructor

        /// <summary>
        /// Root item bound as the tree's DataContext; its children are the per-operation items, and
        /// nothing is shown for the root itself.
        /// </summary>
        private TeamAdviceTreeItem ViewDataContext
        {
            get;
            set;
        }
        public TeamAdvisorUserControl()
        {
            InitializeComponent();

            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;

            Button_RemoveAll.ToolTip = TeamAdvisorResources.RemoveAllBtnToolTip;

            ViewDataContext = new TeamAdviceTreeItem();
            advisorTreeView.DataContext = ViewDataContext;
            // The handler is registered on the tree for the routed SelectedEvent, so selecting any
            // nested TreeViewItem bubbles up to OnItemSelected.
            advisorTreeView.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnItemSelected));
        }
        #endregion

        #region View Methods

        /// <summary>
        /// Clear the view
        /// </summary>
        public void ClearView()
        {
            lock (dataLock)
            {
                ViewDataContext.Clear();
                // Assigning a new document, rather than clearing the old one, also drops the
                // hyperlink handler attached to the previous description document; a null Document
                // is left as null.
                if (detailedMessageBox.Document != null)
                {
                    detailedMessageBox.Document = new FlowDocument();
                }
            }
        }

        /// <summary>
        /// update the view
        /// </summary>
        public void UpdateView()
        {
            // ClearView takes and releases the lock itself, so the clear and the rebuild below run
            // under two separate acquisitions.
            ClearView(); //to be safe, clear again 

            lock (dataLock)
            {
                // Each operation becomes one parent item. For each operation with children, its
                // first child is selected, expanded and rendered. Because this repeats per
                // operation, with three operations of which only the first two have children, the
                // detail box ends up showing the second operation's first child.
                foreach (OperationData oData in AdviseDataModel.DefaultInstance.GetData())
                {
                    TeamAdviceTreeItem treeItem = TeamAdviceTreeItem.CreateTreeItem(oData);
                    ViewDataContext.Add(treeItem);
                    if (treeItem.Count > 0) //there are somesuboperations
                    {
                        TeamAdviceTreeItem firstSubItem = treeItem[0];

                        if (firstSubItem != null)
                        {
                            firstSubItem.Selected = true;
                            firstSubItem.Expanded = true;
                            SetMessageboxContentx(firstSubItem);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sets the content in the detailed view
        /// </summary>
        /// <param name="item">Selected item</param>
        private void SetMessageboxContentx(TeamAdviceTreeItem item)
        {
            if (item != null)
            {
                // A null item, such as a selected header that is not a TeamAdviceTreeItem, leaves
                // the current document unchanged.
                lock (dataLock)
                {
                    // Work around a problem with the RichTextBox control where adding the same hyperlink handlers multiple times causes
                    // the handler to be invoked multiple times
                    detailedMessageBox.Document = CreateMessageContents(item.Handle);
                }
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the item's handle; a handle of any other type yields
        /// null.
        /// </summary>
        private static FlowDocument CreateMessageContents(object data)
        {
            if (data is OperationData)
            {
                return CreateOperationMessage(data as OperationData);
            }
            else if (data is SubOperationData)
            {
                return CreateAdviseMessage(data as SubOperationData);
            }

            return null;
        }

        /// <summary>
        /// Builds one paragraph: a bold state title, then a message chosen by severity. The count
        /// passed to the multiple-errors message is the total number of sub-operations, not the
        /// number of errors. For example, three sub-operations with one ERROR among them produce
        /// the multiple-errors text with 3. A single ERROR sub-operation gives the single-error
        /// text. No ERROR at all, or a null array, gives the warnings text.
        /// </summary>
        private static FlowDocument CreateOperationMessage(OperationData operationData)
        {
            FlowDocument flowDoc = new FlowDocument();

            Paragraph p = new Paragraph();

            string reason;
            p.Inlines.Add(new Bold(new Run(TeamAdvisorResources.StateTitle)));

            p.Inlines.Add(new LineBreak());
            bool hasErrors = HasErrors(operationData.SubOperations);
            if (hasErrors)
            {
                if (operationData.SubOperations.Length > 1)
                {
                    reason = string.Format(TeamAdvisorResources.StateFailedMessageMutipleErrors, operationData.OperationTitle, operationData.SubOperations.Length);
                }
                else
                {
                    reason = string.Format(TeamAdvisorResources.StateFailedMessageSingleError, operationData.OperationTitle);
                }
            }
            else
            {
                reason = string.Format(TeamAdvisorResources.OperationWithWarnings, operationData.OperationTitle);
            }
            p.Inlines.Add(new Run(reason));
            p.Inlines.Add(new LineBreak());

            flowDoc.Blocks.Add(p);
            return flowDoc;
        }

        /// <summary>
        /// Stops at the first ERROR severity; a null or empty array counts as having no errors.
        /// </summary>
        private static bool HasErrors(SubOperationData[] subOperationData)
        {
            if (subOperationData != null)
            {
                foreach (SubOperationData data in subOperationData)
                {
                    if (data.Severity == Severity.ERROR)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Create the content of the Detailed Information area for a sub operation
        /// </summary>
        /// <param name="subOperationData">Data to parse</param>
        /// <returns>Message content</returns>
        private static FlowDocument CreateAdviseMessage(SubOperationData subOperationData)
        {
            // Description blocks parsed from Data go in first, so they come before the advice
            // paragraph, which is appended at the end.
            FlowDocument flowDoc = new FlowDocument();

            // Add any rule raw data description (from 'Data' field ...).
            ParseAndAddDescription(flowDoc, subOperationData.Data);

            //add Advise Information
            Paragraph p = new Paragraph();
            // Matches the line height that ParseAndAddDescription applies to the description, so
            // both parts are spaced alike.
            p.LineHeight = 15;

            //Advice Problem
            if (!String.IsNullOrEmpty(subOperationData.Problem))
            {
                // Problem ends with a single break, while the later sections add two; Reason
                // therefore follows Problem without a blank line between them.
                p.Inlines.Add(new Bold(new Run(TeamAdvisorResources.ProblemTitle)));
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run(subOperationData.Problem));
                p.Inlines.Add(new LineBreak());
            }

            //Advice Reason
            if (!String.IsNullOrEmpty(subOperationData.Reason))
            {
                p.Inlines.Add(new Bold(new Run(TeamAdvisorResources.ReasonTitle)));
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run(subOperationData.Reason));
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new LineBreak());
            }

            //Advice Action
            if (!String.IsNullOrEmpty(subOperationData.Action))
            {
                p.Inlines.Add(new Bold(new Run(TeamAdvisorResources.ActionTitle)));
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run(subOperationData.Action));
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new LineBreak());
            }

            //Advice ID
            if (!String.IsNullOrEmpty(subOperationData.ID))
            {
                p.Inlines.Add(new Bold(new Run(TeamAdvisorResources.IdTitle)));
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run(subOperationData.ID));
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new LineBreak());
            }

            // check if additional actions should be shown
            AdviseActionEventArgs eventArgs = AdviseActionContributions(subOperationData);
            // The Actions section appears only when handlers filled ActionInfo. A null result,
            // from empty Data or an exception while collecting actions, skips it.
            if (eventArgs != null && eventArgs.ActionInfo != null && eventArgs.ActionInfo.Count > 0)
            {
                p.Inlines.Add(new Bold(new Run(TeamAdvisorResources.Actions)));
                p.Inlines.Add(new LineBreak());

                foreach (AdviseActionEventArgs.ActionData action in eventArgs.ActionInfo)
                {
                    Run t = new Run(action.ActionTitle);
                    // Each link captures the repository URL, the event's Data as the handlers left
                    // it, and the action delegate; a click hands the URL and data to that
                    // delegate.
                    AdviseActionLink hyperlink = new AdviseActionLink(t, subOperationData.RepositoryURL, eventArgs.Data, action.ActionMethod);
                    var tableImage = ImageUtil.GetImage(ImageUtil.ACTION_HINT);
                    // A new 16x16 hint image is created for every action, because the image
                    // element is placed before each link.
                    tableImage.Height = tableImage.Width = 16;
                    p.Inlines.Add(tableImage);
                    p.Inlines.Add(hyperlink);

                    p.Inlines.Add(new LineBreak());
                }
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new LineBreak());
            }

            // add to flowDoc
            flowDoc.Blocks.Add(p);

            return flowDoc;
        }

        /// <summary>
        /// Parses the description field from a string which contains raw data (that is
        /// supposed to be aml-data) and adds it to the given flow document.
        /// </summary>
        private static void ParseAndAddDescription(FlowDocument mcFlowDoc, string xmlData)
        {
            // First fetch the description from the raw data ...
            string xamlString = Aml2FlowDoc.ConvertAml2Xaml(RSFParser.GetDescription(xmlData));

            // An empty conversion result, such as data without a description, adds no blocks, no
            // title and no click handler.
            if (!string.IsNullOrEmpty(xamlString))
            {
                try
                {
                    // To be able to create flow documents out of the description we need to
                    // load the description into a text range (so we can use the markup transformations
                    // XAML->FlowDoc and AML->XAML)
                    var textRange = new TextRange(mcFlowDoc.ContentStart, mcFlowDoc.ContentEnd);
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xamlString)))
                    {
                        // Loading XAML into a range that spans the whole document replaces its
                        // content with the parsed blocks; here the document is still empty.
                        textRange.Load(stream, DataFormats.Xaml);
                    }

                    // Unfortunately loading the description changes mcFlowDoc - so we need to
                    // fix the line height - otherwise the next paragraph won't use the one set 
                    // for those paragraphs made out of 'Data'-links.
                    mcFlowDoc.Blocks.FirstBlock.LineHeight = 15;

                    // Create a paragraph for the title
                    Paragraph p = new Paragraph();
                    // The title paragraph is inserted before the loaded blocks, so it heads the
                    // description.
                    p.LineHeight = 15;
                    p.Inlines.Add(new Bold(new Run(TeamAdvisorResources.DescriptionTitle)));

                    // Put it in the front (already existing paragraphs keep where they where - mcFlowDoc.Blocks.InsertBeginning)
                    mcFlowDoc.Blocks.InsertBefore(mcFlowDoc.Blocks.FirstBlock, p);

                    // register event handler to be able to detect when the actions should be triggered
                    mcFlowDoc.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(HyperlinkInDescriptionClick));

                }
                catch (Exception e)
                {
                    // Failures while loading or rearranging the description are only traced. The
                    // caller still appends the advice paragraph to whatever the document holds.
                    RTCTrace.Msg(TraceLevel.Warning, "error adding description " + e);
                }
            }
        }

        // check if there are any specific actions contributed for this RuleResult
        private static AdviseActionEventArgs AdviseActionContributions(SubOperationData subOperationData)
        {
            // Handlers subscribed to OnNewActionAdvises fill the event args in place. The same
            // object is returned so the caller can read its ActionInfo and Data.
            try
            {
                if (!string.IsNullOrEmpty(subOperationData.Data))
                {
                    AdviseActionEventArgs eventArgs = new AdviseActionEventArgs(subOperationData.Data);
                    TeamAdvisorEventMediator.DefaultInstance.OnNewActionAdvises(eventArgs);
                    return eventArgs;
                }
            }
            catch (Exception)
            {
                // Any exception, including one from a handler, is traced and swallowed; the method
                // then returns null, so the advice still renders, just without actions.
                RTCTrace.Msg(TraceLevel.Warning, "Error Getting Actions for advice");
            }
            return null;
        }

        // Triggered when the user clicks on a hyperlink which is part of the description
        private static void HyperlinkInDescriptionClick(object sender, RoutedEventArgs args)
        {
            Hyperlink link = args.Source as Hyperlink;
            string aml;
            IDictionary<string, string> parameters;
            // The link target string s is wrapped as the empty element <s/> and parsed into an AML
            // name and a parameter dictionary. OnDescriptionLinkClick fires only when the URI is
            // present and non-empty and the parse succeeds.
            if (link != null && link.NavigateUri != null && !string.IsNullOrEmpty(link.NavigateUri.OriginalString) &&
                Aml2FlowDoc.ParseDescriptionString("<" + link.NavigateUri.OriginalString + "/>", out aml, out parameters))
            {
                TeamAdvisorEventMediator.DefaultInstance.OnDescriptionLinkClick(new DescriptionLinkEventArgs(aml, parameters));
            }
        }

        #endregion

        #region Trigger Action

        /// <summary>
        /// Runs each time the menu opens. With no selection nothing is contributed. Otherwise every
        /// selected item that has a Handle is wrapped, and ContextMenuHelper fills the element's
        /// menu, which is created on first use.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            List<object> elements = advisorTreeView.GetSelectedItems();
            if (elements.Count == 0)
            {
                return;
            }

            ContextMenu contextMenu = element.ContextMenu;
            if (contextMenu == null)
            {
                contextMenu = new ContextMenu();
                element.ContextMenu = contextMenu;
            }

            List<AdviseDataWrapper> wrappers = new List<AdviseDataWrapper>(elements.Count);
            foreach (object selectedElement in elements)
            {
                TeamAdviceTreeItem thisItem = selectedElement as TeamAdviceTreeItem;
                // Items without a handle, and selected objects that are not TeamAdviceTreeItem,
                // are skipped, so the wrapper list can be shorter than the selection.
                if (thisItem != null && thisItem.Handle != null)
                {
                    wrappers.Add(new AdviseDataWrapper(thisItem.Handle));
                }
            }

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(this, wrappers), contextMenu);

        }

        #endregion

        #region UI Method Handles

        /// <summary>
        /// KeyDownEvent 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion

        #region UI Click Handle

        //click remove all button
        private void OnRemoveAll_Button(object sender, RoutedEventArgs e)
        {
            // The shared model is cleared first, so a later UpdateView does not bring the removed
            // entries back.
            AdviseDataModel.DefaultInstance.ClearData();
            ClearView();
        }

        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        #endregion

        #region Click on historyTreeItem handle

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            // The OriginalSource is the TreeViewItem that became selected, and its Header holds
            // the bound TeamAdviceTreeItem. A header of another type becomes null, which
            // SetMessageboxContentx ignores.
            SetMessageboxContentx(((TreeViewItem)e.OriginalSource).Header as TeamAdviceTreeItem);
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }
        #endregion

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.TEAM_ADVISOR);
        }
    }

    /// <summary>
    /// TreeItem Template to display different layout for root-childs
    /// </summary>
    public class TreeItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Chooses a template from the container's resources by the handle type: OperationData gets
        /// the parent template and SubOperationData the child template. Anything else returns null,
        /// leaving default templating in place.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is TeamAdviceTreeItem)
            {
                TeamAdviceTreeItem treeitem = item as TeamAdviceTreeItem;
                if (treeitem.Handle is OperationData)
                {
                    return ((FrameworkElement)container).TryFindResource("ParentItemDataTemplate") as HierarchicalDataTemplate;
                }
                else if (treeitem.Handle is SubOperationData)
                {
                    return ((FrameworkElement)container).TryFindResource("ChildItemDataTemplate") as HierarchicalDataTemplate;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Hyperlink used in advise messages. This hyperlink doesn't navigate anywhere;
    /// clicking it invokes the contributed action with the repository and the raw data.
    /// </summary>
    class AdviseActionLink : Hyperlink
    {
        private readonly string repositoryURI;
        private readonly string xmlData;
        private readonly AdviseAction action;

        public AdviseActionLink(Inline inline, string repositoryURI, string xmlData, AdviseAction action)
            : base(inline)
        {
            this.repositoryURI = repositoryURI;
            this.xmlData = xmlData;
            this.action = action;
        }

        /// <summary>
        /// The click only invokes the stored action and never navigates; a null action does
        /// nothing. An exception thrown by the action is traced instead of being passed up to the
        /// UI.
        /// </summary>
        protected override void OnClick()
        {
            try
            {
                if (action != null)
                {
                    action(repositoryURI, xmlData);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Executing Advice Action " + e);
            }
        }
    }
}
