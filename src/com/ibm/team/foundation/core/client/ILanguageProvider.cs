namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The language of the host's user interface (e.g. "en-US"); the host sets one in
    /// ClientEnvironment.
    /// </summary>
    public interface ILanguageProvider
    {
        string GetLanguage();
    }
}
