/*
 * Collects the new stream's name and description into NewStreamWizardData on every text change.
 * Values already in the data are restored when the page is built. A non-blank name enables Next if
 * the controller reports a following page, and Finish otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using com.ibm.team.foundation.ui.wizards;

namespace com.ibm.team.scm.ui.wizards.newstream
{
	public partial class NewStream_Page2 : RTCPage
	{
		public NewStream_Page2( NewStreamWizardController controller ) : base( controller )
		{
			InitializeComponent();
			this.ButtonPanel.SetNavigationHandler( this );
			
			NewStreamWizardData data = this.Controller.WizardData as NewStreamWizardData;

			this.DataContext = data;
			// Restores values entered on an earlier visit to this page.
			if ( data.StreamName != null )
			{
				TextBox_StreamName.Text = data.StreamName;
			}
			if ( data.StreamDescription != null )
			{
				TextBox_StreamDescription.Text = data.StreamDescription;
			}
		}

		private void StreamDescription_TextChanged( object sender, TextChangedEventArgs e )
		{
			NewStreamWizardData data = this.Controller.WizardData as NewStreamWizardData;
			data.StreamDescription = TextBox_StreamDescription.Text;
			if ( data.StreamDescription == null )
			{
				// A null description is stored as an empty string.
				data.StreamDescription = "";
			}
		}

		private void StreamName_TextChanged( object sender, TextChangedEventArgs e )
		{
			NewStreamWizardData data = this.Controller.WizardData as NewStreamWizardData;
			data.StreamName = TextBox_StreamName.Text;
			// A name of only spaces, for example "   ", trims to length 0, so both Next and Finish
			// are disabled.
			if ( String.IsNullOrEmpty( data.StreamName ) == false && data.StreamName.Trim().Length > 0 )
			{
				NewStreamWizardController ctlr = this.Controller as NewStreamWizardController;
				if ( ctlr.HasNextPage( this ) )
				{
					this.ButtonPanel.EnableNextButton = true;
				}
				else
				{
					this.ButtonPanel.EnableFinishButton = true;
				}
			}
			else
			{
				this.ButtonPanel.EnableNextButton = false;
				this.ButtonPanel.EnableFinishButton = false;
			}
		}

		public override void Finish()
		{
			this.Controller.OnReturn( 
				this, new WizardReturnEventArgs( WizardResult.Finished, Controller.WizardData ) ); 
		}
	}
}
