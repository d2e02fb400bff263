/*
 * Declares three overloads through which a caller asks for a web URL to be opened.
 */
namespace com.ibm.team.process.ui {
   public interface IWebClientUIProvider {
      void OpenWebURL(string webUrl);

      void OpenWebURL(string webUrl, bool testMode);

      void OpenWebURL(string webUrl, string title, string key);
   }
}
