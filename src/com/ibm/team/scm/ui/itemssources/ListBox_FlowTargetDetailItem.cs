/*
 * Binds one flow target, a stream or a workspace, to a list box row that shows its icon, its name
 * and three flow settings as text. Each Update… method first writes the incoming and outgoing
 * flags into the working copy. It then refreshes the matching text property, which raises
 * PropertyChanged so bound views redraw. The constructor sets Handle first, then runs all three
 * updates with the handle's own current flags to fill the texts.
 */
using System;

using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using System.ComponentModel;
using System.Text;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_FlowTargetDetailItem : INotifyPropertyChanged
    {
        private FlowTargetWorkingCopy handle;
        private Uri icon;
        private string name;

        private string defaultFlow;
        private string currentFlow;
        private string flowDirection;

        public ListBox_FlowTargetDetailItem(FlowTargetWorkingCopy handle)
        {
            this.Handle = handle;
            Name = handle.DisplayName;

            // Stream targets get the stream icon; any other target is shown with the workspace
            // icon.
            if (this.Handle.IsStream)
            {
                Icon = SCMImageCollection.GetImageUri("stream_obj.gif");
            }
            else
            {
                Icon = SCMImageCollection.GetImageUri("workspace_obj.gif");
            }

            // These calls need Handle to be set above, because each Update method does nothing
            // while Handle is null.
            UpdateDefaultFlow(this.Handle.DefaultIncomingFlow, this.Handle.DefaultOutgoingFlow);
            UpdateCurrentFlow(this.Handle.CurrentIncomingFlow, this.Handle.CurrentOutgoingFlow);
            UpdateFlowDirection(this.Handle.IncomingFlow, this.Handle.OutgoingFlow);
        }

        public String Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public Uri Icon
        {
            get { return icon; }
            private set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public String DefaultFlow
        {
            get { return defaultFlow; }
            private set
            {
                defaultFlow = value;
                OnPropertyChanged("DefaultFlow");
            }
        }

        public String CurrentFlow
        {
            get { return currentFlow; }
            private set
            {
                currentFlow = value;
                OnPropertyChanged("CurrentFlow");
            }
        }

        public String FlowDirection
        {
            get { return flowDirection; }
            set
            {
                flowDirection = value;
                OnPropertyChanged("FlowDirection");
            }

        }

        public FlowTargetWorkingCopy Handle
        {
            get { return handle; }
            // Replacing the handle raises no change event and does not refresh the name, icon or
            // flow texts.
            set { handle = value; }
        }

        /// <summary>
        /// Writes both flags to the working copy before setting the text, so a binding that reacts
        /// to DefaultFlow already sees the updated handle.
        /// </summary>
        public void UpdateDefaultFlow(Boolean incoming, Boolean outgoing)
        {
            if (Handle != null)
            {
                Handle.DefaultIncomingFlow = incoming;
                Handle.DefaultOutgoingFlow = outgoing;
                DefaultFlow = getDirectionText(incoming, outgoing);
            }

        }

        public void UpdateCurrentFlow(Boolean incoming, Boolean outgoing)
        {
            if (Handle != null)
            {
                Handle.CurrentIncomingFlow = incoming;
                Handle.CurrentOutgoingFlow = outgoing;
                CurrentFlow = getDirectionText(incoming, outgoing);
            }

        }

        public void UpdateFlowDirection(Boolean incoming, Boolean outgoing)
        {
            if (Handle != null)
            {
                Handle.IncomingFlow = incoming;
                Handle.OutgoingFlow = outgoing;
                FlowDirection = getDirectionText(incoming, outgoing);
            }
        }

        /// <summary>
        /// Joins localized labels. For example, (true, false) gives the incoming label alone, and
        /// (true, true) gives the incoming label, a comma and space, then the outgoing label.
        /// (false, false) gives an empty string.
        /// </summary>
        private string getDirectionText(Boolean incoming, Boolean outgoing)
        {
            StringBuilder sb = new StringBuilder();

            if (incoming)
            {
                sb.Append(SCMUILibraryResources.FlowDirection_INCOMING);
            }
            if (outgoing)
            {
                if (incoming)
                {
                    sb.Append(", ");
                }
                sb.Append(SCMUILibraryResources.FlowDirection_OUTGOING);
            }
            return sb.ToString();
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The explicit interface event below forwards subscriptions to this protected event, so
        /// outside code can subscribe only through INotifyPropertyChanged.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                PropertyChanged += value;
            }

            remove
            {
                PropertyChanged -= value;
            }
        }

        protected void OnPropertyChanged(String propertyName)
        {
            // Skips raising while no handler is subscribed, as during the constructor.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
