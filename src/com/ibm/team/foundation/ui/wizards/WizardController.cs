using System.Windows.Controls;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.foundation.ui.help;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// The base class of each WPF wizard controller
    /// Each pane level WPF wizard class must extend this class
    /// </summary>
    public abstract class WizardController
    {
        /// <summary>
        /// The wizard dialog host the Pages.
        /// </summary>
        protected WizardMainDialogBox m_wizardDialog;


        /// <summary>
        /// This method should be implemented in the GUI wizard controller which
        /// extends from this Controller.
        /// </summary>
        /// <returns></returns>
        public abstract System.Windows.Controls.Page CreateFirstPage();

        /// <summary>
        /// This method should be implemented in the GUI wizard controller which
        /// extends from Controller.
        /// </summary>
        /// <returns></returns>
        public abstract System.Windows.Controls.Page CreateNextPage(System.Windows.Controls.Page currentPage);

        /// <summary>
        /// The Parent
        /// </summary>
        public DependencyObject Parent { get; set; }

        /// <summary>
        /// The Wizard Title
        /// </summary>
        public string DialogTitle { get; set; }

        /// <summary>
        /// Data store in Runtime
        /// </summary>
        public object WizardData { get; set; }

		 /// <summary>
        /// The ContextHelp Manager.
        /// </summary>
        public IContextHelpManager HelpManager { get; set; }

        /// <summary>
        /// Raised when a page ends the wizard. The dialog box subscribes to it to set its
        /// DialogResult.
        /// </summary>
        public event WizardReturnEventHandler WizardReturnHandler;

        /// <summary>
        /// Constuct a wizard with the parent of the wizard's underlying dialog
        /// and the title of the wizard.
        /// </summary>
        /// <param name="parent">The underlying dialog's parent</param>
        /// <param name="dialogTitle">The wizard's title</param>
        public WizardController(DependencyObject parent, string dialogTitle)
        {
            Parent = parent;
            DialogTitle = dialogTitle;
            HelpManager = new SimpleContextHelpManager();
        }

        public virtual void OnReturn(object sender, WizardReturnEventArgs e)
        {
            // With no subscribers, nothing happens, including the success step.
            if (WizardReturnHandler != null)
            {
                WizardReturnHandler(sender, e);
                // Success handling runs after the subscribers, so the dialog result is already set
                // when it starts.
                if (e.Result == WizardResult.Finished)
                {
                    OnSuccessReturn();
                }
            }
        }

        protected virtual void OnSuccessReturn()
        {
            
        }


        public void Show()
        {
            try
            {
                // The dialog constructor creates the first page and subscribes to
                // WizardReturnHandler.
                m_wizardDialog = new WizardMainDialogBox(Parent, this);

                WPFUtil.ShowModalDialogOverridableByChildren(m_wizardDialog);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
               RTCTrace.Msg(TraceLevel.Error, "Failed to create a wizard dialog: " + e);
            }
            finally
            {
                // Cleanup runs whether the dialog closed normally or failed.
                Cleanup();
            }
        }

        protected virtual void Cleanup()
        {
            
        }

        virtual public bool UserInputValidationStatus(RTCPage currentPage, bool inputOk)
        {
            // The default implementation reports the input status as given by inputOk.
            return inputOk;
        }

        virtual public bool HandleBack(RTCPage currentPage)
        {
            //Do nothing by default.
            return true;
        }

        virtual public bool HandleNext(RTCPage currentPage)
        {
            //Do nothing by default.
            return true;
        }

        virtual public bool HandleFinish(RTCPage currentPage)
        {
            //Do nothing by default.
            return true;
        }

        virtual public bool HandleCancel(RTCPage currentPage)
        {
            //Do nothing by default.
            return true;
        }

    }
}
