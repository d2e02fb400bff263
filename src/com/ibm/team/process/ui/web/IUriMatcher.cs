namespace com.ibm.team.process.ui.web
{
   // Define a interface for classes that match URIs for the {@link com.ibm.team.process.ui.web.UriHandler}.
   public interface IUriMatcher
   {
      // Determines if a currently loaded Uri and the Uri/URL that is being navigated to match in a way that
      // a document being displayed can retain its state for the navigated URL.
      //
      // @param displayedUrl
      //            the full URL currently loaded into the browser.  
      //			 NOTE: this string was originally a com.ibm.team.process.ui.web.Uri and in an earlier .NET URI was
      //			 used; due to both Java and .NET URI no longer being supported or compatible with each other, we've changed
      //			 the string format.  We left the original signature intact for backwards compatibility
      // @param currentUri
      //            the currently loaded Uri.  This can be the same as the URL used in the browser.
      //            It will also be "about:blank"/"about:home" for the home Uri that is shown when no other location has
      //            been entered.
      // @return true if the two addresses match in a way that indicates that the current page should not be
      //            refreshed, false otherwise. If false is return the current page will be refreshed with
      //            amount URL.
     bool UriMatches(string displayedUrl, string currentUri);

      // Determines whether a URI contains any of the matcher keys for which this matcher is relevant.
      // This information may be used to unregister matchers.
      //
      // @param uri
      //            Each URI has to contain the key at least
      // @return if the URI contains any of the keys, return true
     bool HasMyKey(string uri);
   }
}
