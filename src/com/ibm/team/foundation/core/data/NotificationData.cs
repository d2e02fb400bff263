using System;

namespace com.ibm.team.foundation.core.data
{
    public class NotificationData
    {
        /// <summary>
        /// Set or get the title of the notification.
        /// </summary>
        public String Title
        {
            get;
            set;
        }
        /// <summary>
        /// Set or get the message of the notification.
        /// </summary>
        public String Message
        {
            get;
            set;
        }

        /// <summary>
        /// Set or get if the notification can be clicked.
        /// The default value is false.
        /// If true, overrides default behavior.
        /// </summary>
        public Boolean HandleClick
        {
            // Defaults to false; when true, the click handler is meant to replace the default
            // click behaviour.
            get;
            set;
        }

        /// <summary>
        /// Set or get if the notification has detailed messages.
        /// </summary>
        public String DetailedMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Set or get a called-back object to handle the notification click.
        /// </summary>
         public ClickHandler ClickHandler
         {
             // May be null. Nothing here ties it to HandleClick.
             get;
            set;
         }
    }
}
