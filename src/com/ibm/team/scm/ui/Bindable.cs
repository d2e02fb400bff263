using System.ComponentModel;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Holds one value for a data context, so XAML binds to "Value"; a new value raises
    /// PropertyChanged.
    /// </summary>
    public class Bindable<T> : INotifyPropertyChanged
    {
        private T value;

        public Bindable(T value)
        {
            this.value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get { return value; }
            set
            {
                this.value = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }
    }
}
