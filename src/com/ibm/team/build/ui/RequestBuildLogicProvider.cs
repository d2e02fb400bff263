using System.Linq;
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System.Windows;
using System;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Provides the logic for RequestBuild dialog
    /// </summary>
    public class RequestBuildLogicProvider
    {
        /// <summary>
        /// Gets or sets the <code>RequestBuild</code> dialog that this class dictates logic for.
        /// </summary>
        public RequestBuild RequestBuildDlg
        {
            get;
            set;
        }

        /// <summary>
        /// Sets UI components of <code>RequestBuild</code> dialog.
        /// </summary>
        public virtual void SetSubmitButton()
        {
            // The base provider always enables Submit; subclasses can override this to enforce
            // their own rules.
            RequestBuildDlg.submitButton.IsEnabled = true;
        }

        /// <summary>
        /// Set UI components of <code>RequestBuild</code> dialog when personal build checkbox is clicked.
        /// Trigger the RequestBuild dialog event when the Personal build check box is clicked.
        /// @param sender The source from which the event arose.
        /// @param argument The event data associated with the event.
        /// </summary>  
        public virtual void PersonalBuildCheckBoxClicked(object sender, RoutedEventArgs e)
        {
            SetSubmitButton();
        }

        /// <summary>
        ///  Worker implementations for Adding a Build Request. This method gets the build defintion by id and fetches the properties.
        ///  <param name="argument">Build Definition Wrapper containing the definition id to get the build definition.</param>
        ///  <param name="monitor">Progress monitor included with the request.</param>
        /// </summary>
        public virtual BuildDefinition WorkerRunGetDefintion(BuildDefinitionWrapper argument, 
            IProgressMonitor monitor)
        {
            try
            {
                // Half the work is reported once the repository is found, and the rest when the
                // monitor is closed.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildDef, 100);                
                ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(50);
                return BuildClient.DefaultInstance.GetBuildDefinition(teamRepository, argument.ItemId);                
            }
            finally
            {
                // Done runs even when the fetch throws; the exception still reaches the completion
                // callback.
                monitor.Done();
            }
        }

        /// <summary>
        /// Set UI components of <code>RequestBuild</code> dialog. Following the return of the definition job.
        /// </summary>
        public virtual void WorkerCompletedGetDefintion(BuildDefinitionWrapper argument,
            BuildDefinition result, bool isCanceled, Exception exception)
        {
            try
            {
                // Any failure or cancel leaves both expanders disabled, and only the finally block
                // re-enables Submit.
                if (isCanceled || (exception != null) || (result == null))
                {
                    this.RequestBuildDlg.buildOptionsExpander.IsEnabled = false;
                    this.RequestBuildDlg.buildPropertiesExpander.IsEnabled = false;
                    return;
                }

                // A definition without properties leaves the expanders disabled.
                if (result.Properties != null)
                {
                    this.RequestBuildDlg.buildOptionsExpander.IsEnabled = true;
                    this.RequestBuildDlg.buildPropertiesExpander.IsEnabled = true;
                    this.RequestBuildDlg.PopulateProperties(result.Properties);
                    // The options expander is enabled and then collapsed, so the base provider
                    // never shows build options.
                    this.RequestBuildDlg.buildOptionsExpander.Visibility = Visibility.Collapsed;
                    // Checked after PopulateProperties, so the table still lists the properties
                    // but they cannot be edited.
                    if (ShouldDisablePropertyChange(result.Properties))
                    {
                        this.DisablePropertyChangeControls();
                    }
                }
            }
            catch (Exception)
            {
                // An exception while filling the dialog is swallowed here; the dialog stays open
                // with its expanders disabled.
                this.RequestBuildDlg.buildOptionsExpander.IsEnabled = false;
                this.RequestBuildDlg.buildPropertiesExpander.IsEnabled = false;
            }
            finally
            {
                this.SetSubmitButton();
            }
        }

        /// <summary>
        /// Creates the property data shown in the <code>RequestBuild</code> dialog for a build property.
        /// </summary>
        public virtual BuildPropertyData GetBuildPropertyData(BuildProperty buildProperty)
        {
            // The base provider stores the raw value as both the resolved value and the original
            // value.
            string resolvedValue = buildProperty.Value;

            return new BuildPropertyData(buildProperty.Name, resolvedValue, buildProperty.Value, buildProperty.Description,
                buildProperty.Hidden, buildProperty.Kind, buildProperty.GenericEditAllowed, buildProperty.Required);
        }

        /// <summary>
        /// Set UI components of <code>RequestBuild</code> dialog when repository browse button is clicked.
        /// Trigger the repostory browse button click event.
        /// @param sender The source from which the event arose.
        /// @param routedEventArgs The event data associated with the event.
        /// @param defWrapper The build defintion wrapper for a repository browse dialog.
        /// </summary>
        public virtual void RepoBrowseButtonClick(object sender, RoutedEventArgs routedEventArgs,
            BuildDefinitionWrapper defWrapper)
        {
            SetSubmitButton();
        }

        /// <summary>
        /// Adds build repository workspace to a specfic build definition.
        /// </summary>
        public virtual void AddBuildWorkspace(List<BuildPropertyData> modifiedProperties)
        {            
        }

        protected bool ShouldDisablePropertyChange(BuildProperty[] properties)
        {
            if (properties == null)
                return false;

            foreach (BuildProperty property in properties)
            {
                // Only the exact lower case string "true" locks editing; any other value leaves it
                // open.
                if (BuildPropertyData.DISABLE_UI_EDIT_PROPERTY.Equals(property.Name) && ("true").Equals(property.Value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This method disables the property change controls of Build Request Dialogue Box 
        /// </summary>
        protected void DisablePropertyChangeControls()
        {
            RequestBuild dlg = this.RequestBuildDlg;
            if (dlg != null)
            {
                dlg.SetPropertyChangeAllowed(false);
                dlg.DisablePropertyButtonPanelVisibility();
            }
        }
    }
}
