/*
 * Base for Visual Studio option pages that show a WPF user control. The subclass names the control
 * type. The control is created when the host asks for the window, linked back to the page, and
 * asked to save when the user applies.
 */
using System;
using System.ComponentModel;
using com.ibm.team.foundation.preference.data;
using com.ibm.team.foundation.preference.ui;
using System.Windows.Forms;
using System.Drawing;
using System.Windows;
using System.Windows.Forms.Integration;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.preference.pages
{
   public abstract class TeamConcertOptionPage : DialogPage
   {
      private readonly Type userControlType;
      private OptionPageUserControl userControl;

      protected TeamConcertOptionPage(Type userControlType)
      {
         this.userControlType = userControlType;
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      protected override IWin32Window Window
      {
         get
         {
            // Each read builds a new control and replaces the stored one. The type must derive
            // from OptionPageUserControl.
            userControl = Activator.CreateInstance(userControlType) as OptionPageUserControl;
            // Linking happens before the control loads, so its Loaded-time InitializeUIOnOpen can
            // already use the page.
            userControl.SetOptionPage(this);
            return new ElementHost
            {
               Child = userControl,
               Location = new System.Drawing.Point(0, 0),
               Dock = DockStyle.Fill
            };
         }
      }

      protected override void OnApply(PageApplyEventArgs e)
      {
          // If OnSave returns false, the apply is cancelled and the dialog stays on this page.
          // base.OnApply is skipped, so nothing is stored.
          if (userControl!=null &&  e.ApplyBehavior == ApplyKind.Apply &&
              !userControl.OnSave())
          {
              e.ApplyBehavior = ApplyKind.CancelNoNavigate;
              return;
          }

          base.OnApply(e);
      }
   }
}
