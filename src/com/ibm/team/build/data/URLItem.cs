using System;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// This class abstracts out the name and URL parts of a build result contribution that require
    /// some rendering in the user interface for user interactivity.
    /// </summary>
    public class URLItem 
    {
        /// <summary>
        /// May be null. Every view object here creates URL items with a null handler.
        /// </summary>
        public URLClickHandler Handler;

        public string Name { get; set; }

        public string URL { get; set; }

        public URLType Type { get; set; }

        public URLItem(string name, string url, URLClickHandler handler, URLType type)
        {
            Name = name;
            URL = url;
            Handler = handler;
            Type = type;
        }
    }
}
