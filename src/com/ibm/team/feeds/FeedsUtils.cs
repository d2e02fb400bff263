using com.ibm.team.feeds.rest;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core;
using System.Windows.Resources;
using com.ibm.team.foundation.core.web;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.feeds {
    public class FeedsUtils
    {
        /// <summary>
        /// Folder path relative to the application directory with "images" appended;
        /// GetResourceDirectoryPath puts it under the user's application data folder.
        /// </summary>
        private static String APP_DIR = String.Concat(EnvironmentUtil.GetRelativeApplicationDirectory(), "images");
        private static String style;

        /// <summary>
        /// Form-encodes with UTF-8, so spaces become "+" and other reserved characters become %XX
        /// escapes, e.g. "a b&amp;c" gives "a+b%26c".
        /// </summary>
        public static String EncodeURLPart(String str) {
            return System.Web.HttpUtility.UrlEncode(str, Encoding.UTF8);
        }

        /// <summary>
        /// A null repository or any failure while looking up the service gives null; the failure is
        /// only traced at Info level.
        /// </summary>
        public static IFeedsContentService GetContentService(ITeamRepository repo)
        {
            if (repo == null)
            {
                return null;
            }

            try
            {
                return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo).GetFeedRestServiceInterface<IFeedsContentService>();

            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to get IFeedsContentService: " + e);
            }
            return null;
        }

        public static IFeedsContentService GetContentService(WebConnectionInfo webConnectionInfo) {
            if (webConnectionInfo == null) {
                return null;
            }

            try {
                return WebRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForConnectionInfo(webConnectionInfo).GetFeedRestServiceInterface<IFeedsContentService>();

            } catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Info, "Failed to get IFeedsContentService: " + e);
            }
            return null;
        }

        /// <summary>
        /// A null service is looked up from the repository first. On an authentication failure the
        /// result is null: the code traces it, asks the server for the current contributor to test
        /// the session, and if that also needs authentication it logs in again when the repository
        /// allows it. Any other exception goes to the caller.
        /// </summary>
        public static byte[] Invoke(IFeedsContentService service, String url, ITeamRepository repository)
        {
            if (service == null)
            {
                service = GetContentService(repository);
            }            
            try
            {
                ParmsGetContentFromUrl parms = new ParmsGetContentFromUrl();
                parms.url = url;

                return service.getContentFromUrl(parms);
            }
            catch (AuthenticationRequiredException e)
            {
                try
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Feeds Invoke: Got an authetication required exception, trying to get the current contributor"); 
                    RTCTrace.Msg(TraceLevel.Warning, e);
                    // Even when this call succeeds, the method still returns null, so the caller
                    // has to try the fetch again.
                    ContributorClient.GetCurrentContributor(repository, new NullProgressMonitor());
                }
                catch (AuthenticationRequiredException e1)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "GetCurrentContributor after feeds: Got an authetication required exception, reauthenticating");
                    RTCTrace.Msg(TraceLevel.Warning, e1);
                    if (repository.CanReauthenticate())
                    {
                        repository.ReAuthenticate();
                    }
                }

                return null;
            }

        }

        /// <summary>
        /// Unlike the repository version this catches nothing, so authentication and other failures
        /// from the lookup or the call go to the caller.
        /// </summary>
        public static byte[] Invoke(IFeedsContentService service, String url, WebConnectionInfo webConnectionInfo) {
            if (service == null) {
                service = GetContentService(webConnectionInfo);
            }
            ParmsGetContentFromUrl parms = new ParmsGetContentFromUrl();
            parms.url = url;

            return service.getContentFromUrl(parms);
        }

        internal static String CreateTempHtmlFile(String summary)
        {
          try
            {
                // The summary is wrapped in the smallest font size before it is written.
                summary = "<font size=1>" + summary + "</font>";
                
                // GetTempFileName creates an empty .tmp file with a unique name; it is moved to
                // the same name ending in .html (e.g. tmp1A.tmp to tmp1A.html) so a browser treats
                // it as HTML.
                string newPath = Path.GetTempFileName();
                string path = Path.Combine(Path.GetDirectoryName(newPath), Path.GetFileNameWithoutExtension(newPath) + ".html");
                File.Move(newPath, path);
                StreamWriter writer = new StreamWriter(path);
                writer.WriteLine(summary);
                writer.Close();
                return path;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to write news item summary to a temporary file. Summary will not get displayed! " + e);
            }
          // Any failure, such as the .html name already existing when File.Move runs, gives an
          // empty string and the summary is not shown.
          return String.Empty;
        }

        /// <summary>
        /// Compares relation with the owner, creator, modifier, subscriber and consumer words,
        /// case-sensitively; null or any other word, such as "contributor" or "unknown", gives the
        /// blank icon.
        /// </summary>
        public static Uri GetSecondaryImageUri(string relation)
        {
            if (relation != null)
            {
                    if (FeedsConstants.SUBJREL_OWNER.Equals(relation))
                    {
                        return FeedImagePool.GetImageUri("relatn_owner.gif");
                    }
                    else if (FeedsConstants.SUBJREL_CREATOR.Equals(relation))
                    {
                        return FeedImagePool.GetImageUri("relatn_creator.gif");
                    }
                    else if (FeedsConstants.SUBJREL_MODIFIER.Equals(relation))
                    {
                        return FeedImagePool.GetImageUri("relatn_modifier.gif");
                    }
                    else if (FeedsConstants.SUBJREL_SUBSCRIBER.Equals(relation))
                    {
                        return FeedImagePool.GetImageUri("relatn_subscribr.gif");
                    }
                    else if (FeedsConstants.SUBJREL_CONSUMER.Equals(relation))
                    {
                        return FeedImagePool.GetImageUri("subjrel_tri.gif");
                    }
                }
            return FeedImagePool.GetImageUri("blank.gif");
        }

        public static Uri GetBlankIcon()
        {
            try
            {
                return FeedImagePool.GetImageUri(FeedImagePool.BLANK_ICON);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to get Blank Icon: " + e);
            }
            return null;
        }

        /// <summary>
        /// The style is fetched on the first call and reused, and it is placed before the summary
        /// with no separator.
        /// </summary>
        public static String ApplyStyleSheet(String summary)
        {
            if (style == null)
            {
                style = HtmlStyleProvider.GetHtmlStyle();
            }
            return style + summary;
        }

        /// <summary>
        /// Gives null when the folder is missing and cannot be created, which makes
        /// CreateResourceURL return an empty string.
        /// </summary>
        private static String GetResourceDirectoryPath() {
            String directoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), APP_DIR);
            if (!Directory.Exists(directoryPath)) {
                try {
                    Directory.CreateDirectory(directoryPath);
                } catch (Exception) {
                    RTCTrace.Msg(TraceLevel.Error, "Failed to create images folder for feeds");
                    return null;
                }
            }
            return directoryPath;
        }

       
        /// <summary>
        /// The file is named by name only, so once a file with that name exists it is reused
        /// whatever image is passed in. A missing resource stream, a missing folder or a copy error
        /// gives an empty string; otherwise the image is copied in 32 KB chunks.
        /// </summary>
        public static String CreateResourceURL(Uri image, String name) {
            String directoryPath = GetResourceDirectoryPath();
            if (directoryPath != null){
                String resourcePath = Path.Combine(directoryPath, name);
                if (File.Exists(resourcePath)) {
                    return FormatPath(resourcePath);
                } else {
                    try {
                        StreamResourceInfo streamResourceInfo = Application.GetResourceStream(image);
                        if (streamResourceInfo == null) {
                            return string.Empty;
                        }
                        BinaryWriter writer = new BinaryWriter(new FileStream(resourcePath, FileMode.Create));
                        byte[] buffer = new byte[32768];
                        Stream stream = streamResourceInfo.Stream;
                        int bytesRead;
                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0) {
                            writer.Write(buffer, 0, bytesRead);
                        }
                        writer.Close();
                        return FormatPath(resourcePath);
                    } catch (Exception e) {
                        RTCTrace.Msg(TraceLevel.Error, "CreateResourceURL: Error occurred in creating image resource for " + name + "::" + e);
                    }
                }
            }
            return String.Empty;
        }

        private static String FormatPath(String path) {
            StringBuilder sb = new StringBuilder();
            if (!path.StartsWith("file:///")) {
                sb.Append("file:///");
            }
            sb.Append(path);
            sb.Replace("\\", "/");
            return sb.ToString();
        }
    }
}
