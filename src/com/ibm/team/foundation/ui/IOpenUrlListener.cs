using System.Windows;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Opens the URLs it knows (registered with OpenUrlListenerRegistry): the first listener whose
    /// CanOpen accepts a URL opens it.
    /// </summary>
    public interface IOpenUrlListener
    {
        bool CanOpen(string url);

        bool Open(DependencyObject dependencyObject, string url);
    }
}
