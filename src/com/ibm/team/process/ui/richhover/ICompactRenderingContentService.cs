/*
 * Declares a string-returning compact render call for a URI, optionally with cookie and OAuth
 * token values.
 */
namespace com.ibm.team.process.ui.richhover
{
   public interface ICompactRenderingContentService
   {
       string postCompactRender(string uri);
       string postCompactRender(string uri, string cookie, string oauth_token, string request_token_secret);
   }
}
