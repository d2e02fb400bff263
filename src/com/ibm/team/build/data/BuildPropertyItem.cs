/*
 * Wraps one BuildPropertyData for display. It copies the data's name, value, description and
 * hidden flag into properties that raise PropertyChanged when set, and keeps the source object
 * available through PropertyData.
 */
using com.ibm.team.build.client.wrappers;
using System.ComponentModel;

namespace com.ibm.team.build.data
{
    public class BuildPropertyItem : INotifyPropertyChanged
    {
        private string name;
        private string value;
        private string description;
        private bool hidden;

        private BuildPropertyData bpData;

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Value
        {
            get
            {
                // Inside a getter, value names the field. In the setter it names the incoming
                // argument, which is why the setter writes this.value.
                return value;
            }
            set
            {
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
                OnPropertyChanged("Description");
            }
        }

        public bool Hidden
        {
            get
            {
                return this.hidden;
            }
            set
            {
                this.hidden = value;
                OnPropertyChanged("Hidden");
            }
        }

        public BuildPropertyData PropertyData
        {
            get
            {
                return this.bpData;
            }
        }

        public BuildPropertyItem(BuildPropertyData bpData)
        {
            UpdateBuildPropertyData(bpData);
        }

        /// <summary>
        /// Can be called again to rebind the item to new data, raising PropertyChanged once for
        /// each of the four displayed properties. A hidden property shows DEFAULT_HIDDEN_VALUE
        /// instead of its real value, although PropertyData still holds the real one.
        /// </summary>
        public void UpdateBuildPropertyData(BuildPropertyData bpData)
        {
            this.bpData = bpData;
            this.Name = bpData.Name;

            if (bpData.Hidden)
            {
                this.Value = BuildPropertyData.DEFAULT_HIDDEN_VALUE;
            }
            else
            {
                this.Value = bpData.Value;
            }
            this.Description = bpData.Description;
            this.Hidden = bpData.Hidden;
        }

        /// <summary>
        /// Unlike the other view objects, this event is public, so subscribers can attach without
        /// going through the interface.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
