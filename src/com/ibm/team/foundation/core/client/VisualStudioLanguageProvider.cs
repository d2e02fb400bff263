using System.Globalization;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The language of Visual Studio's user interface, in the form the Java tools take with -nl
    /// (e.g. "en_US"), as the help launcher does.
    /// </summary>
    public class VisualStudioLanguageProvider : ILanguageProvider
    {
        public string GetLanguage()
        {
            return CultureInfo.CurrentUICulture.Name.Replace('-', '_');
        }
    }
}
