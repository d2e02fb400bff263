/*
 * Recognizes user-profile web URIs and decides whether two of them show the same user. Instance
 * returns a lazily created shared matcher, RegisterMatcher hands the key fragments to UriHandler,
 * and UriMatches compares the user ids that GetUserId cuts out of each URL.
 */
using com.ibm.team.process.ui.web;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace com.ibm.team.process.ui.utils
{
    public class UserUriMatcher : IUriMatcher
    {
        private static object lockInstance = new Object();
        private static UserUriMatcher instance;
        /// <summary>
        /// Lazily created under lockInstance; the public constructor still allows separate
        /// instances.
        /// </summary>
        public static UserUriMatcher Instance
        {
            get
            {
                lock(lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new UserUriMatcher();
                    }
                    return instance;
                }

            }
        }

        List<string> keys = new List<string>() { "#action=com.ibm.team.repository.viewUserProfile&itemId=" };

        public UserUriMatcher(){

        }


        public void RegisterMatcher()
        {
            UriHandler.DefaultInstance.RegisterUriMatcher(keys.ToArray(), this);
        }
        /// <summary>
        /// Both URIs must contain the profile action fragment, so a URL in the '/users/' form never
        /// matches here.
        /// </summary>
        public bool UriMatches(string displayedUrl, string currentUri)
        {
            if (currentUri.Contains("#action=com.ibm.team.repository.viewUserProfile&itemId=") &&
                displayedUrl.Contains("#action=com.ibm.team.repository.viewUserProfile&itemId=") &&
                MatcUsers(displayedUrl, currentUri))
                    return true;

            return false;
        }

        /// <summary>
        /// Used for a quick check of whether this matcher handles a URI; null or empty gives false.
        /// </summary>
        public bool HasMyKey(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {
                foreach (string key in keys)
                {
                    if (uri.Contains(key))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool MatcUsers(String displayedUrl, String currentUri)
        {
            String key1 = GetUserId(displayedUrl);
            String key2 = GetUserId(currentUri);
            // String.Equals is ordinal and case-sensitive, so ids differing only in case do not
            // match.
            if (String.Equals(key1, key2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the text after the last 'itemId=', or else after the last '/users/', cut before a
        /// '?layout=contentOnly' or '&amp;layout=contentOnly' suffix; e.g.
        /// '...&amp;itemId=_u1&amp;layout=contentOnly' gives '_u1', and a URL with neither marker
        /// gives null.
        /// </summary>
        public String GetUserId(string displayedUrlString)
        {
            String keyWord = string.Empty;
            int index = -1;
            if (displayedUrlString.Contains("#action=com.ibm.team.repository.viewUserProfile&itemId="))
            {
                keyWord = "itemId=";
                index = displayedUrlString.LastIndexOf(keyWord);
            }else if (displayedUrlString.Contains("/users/"))
            {
                keyWord = "/users/";
                index = displayedUrlString.LastIndexOf(keyWord);
            }

            if (index >= 0)
            {
                // Any text between the id and this suffix stays in the id, e.g.
                // 'itemId=u&x=1&layout=contentOnly' gives 'u&x=1'.
                int end = displayedUrlString.LastIndexOf("?layout=contentOnly");
                if (end < 0)
                {
                    end = displayedUrlString.LastIndexOf("&layout=contentOnly");
                }
              
                string userId = string.Empty;

                if (end < 0)
                {
                    userId = displayedUrlString.Substring(index + keyWord.Length);
                }
                else
                {
                 userId = displayedUrlString.Substring(index + keyWord.Length, end - index - keyWord.Length);
                }
                return userId;
            }
            return null;
        }
            
    }
}
