using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Preferences kept in memory, used until a host sets its own provider: the secure protocols
    /// and notifications start on, the internal browser is used.
    /// </summary>
    public class DefaultPreferenceProvider : IPreferenceProvider
    {
        public DefaultPreferenceProvider()
        {
            EnableTls11 = DefaultTls;
            EnableTls12 = DefaultTls;
        }

        public bool EnableTls11 { get; set; }

        public bool EnableTls12 { get; set; }

        public virtual bool DefaultTls
        {
            get { return true; }
        }

        public virtual bool EnableNotification { get; set; } = true;

        public virtual bool UseExternalBrowser
        {
            get { return false; }
        }
    }
}
