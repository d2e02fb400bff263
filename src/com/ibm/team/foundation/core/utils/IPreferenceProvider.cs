namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// The user's client-wide preferences: secure protocols, notifications and the browser.
    /// </summary>
    public interface IPreferenceProvider
    {
        bool EnableTls11 { get; set; }

        bool EnableTls12 { get; set; }

        bool DefaultTls { get; }

        bool EnableNotification { get; set; }

        bool UseExternalBrowser { get; }
    }
}
