/*
 * Shows one or more resource extender objects in a Windows Forms property grid hosted in a WPF
 * dialog titled after the resource's file name. A refresh button added to the grid's toolbar
 * raises RefreshRequested with the objects currently shown, so a subscriber can update them, and
 * then redraws the grid. RefreshPropertiesArgs carries those objects to the handler.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
	/// <summary>
	/// Dialog to control spcific property types for project resources and folder.
	/// </summary>
	public partial class PropertyBrowserDialog : RTCDialog
	{

		public PropertyBrowserDialog(System.Windows.DependencyObject parent, string resourcePath, ArrayList resourceExtenderList)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            // set the title to say the name of the resource
            if (resourcePath != null)
            {
                // Only the last path segment, the file name, goes into the title; without a path
                // the dialog keeps its default title.
                string name = ResilientPath.GetFileName(ResilientPath.GetResilientPath(resourcePath));
                Title = string.Format(SCMUILibraryResources.PROPERTIES_WITH_NAME, name);
            }

            // add a refresh button
            foreach (System.Windows.Forms.Control con in propertyGrid.Controls)
            {
                // The refresh button is added to each ToolStrip among the grid's direct child
                // controls.
                if (con is ToolStrip)
                {
                    ToolStripButton refresh_button = new ToolStripButton();
                    refresh_button.Click += new System.EventHandler(refresh_Click);                  
                    refresh_button.ToolTipText = SCMUILibraryResources.REFRESH_PROPERTIES;
                    refresh_button.Image = SCMUILibraryResources.refresh;


                    ((ToolStrip)con).Items.Add(refresh_button);
                }
            }

            // All objects are shown at once; with several selected, the grid lists the properties
            // they share.
            propertyGrid.SelectedObjects = resourceExtenderList.ToArray();
        }

        /// <summary>
        /// Refreshes the properties in the dialog
        /// </summary>
        private void refresh_Click(object sender, EventArgs e)
        {
            // Subscribers run first, so the grid redraws values they have already updated; with no
            // subscriber only the redraw happens.
            if (RefreshRequested != null)
            {
                RefreshRequested(this, new RefreshPropertiesArgs(propertyGrid.SelectedObjects));
            }

            propertyGrid.Refresh();
        }

		public event EventHandler<RefreshPropertiesArgs> RefreshRequested;
	}

	/// <summary>
	/// Args used for the RefreshProperties method.
	/// 
	/// Contains the resource extenders to update.
	/// </summary>
	public class RefreshPropertiesArgs : EventArgs
	{
		public RefreshPropertiesArgs(object[] resourceExtenders)
        {
            ResourceExtenders = resourceExtenders;
        }

		public object[] ResourceExtenders { get; private set; }

	}
}
