/*
 * Read-only bundle holding a user-facing message with an optional id, suggested action,
 * explanation, server exception and help page. Every constructor chains to the four-string one,
 * which sets the help page to NONE. The longer overloads only add their extra value on top of
 * that.
 */
namespace com.ibm.team.foundation.ui
{
    using System;

    using com.ibm.team.foundation.ui.util;

    public class MessageDetails
    {
        /// <summary>
        /// Id, action and explanation stay null.
        /// </summary>
        public MessageDetails( string message )
            : this( message, null, null, null )
        {
        }

        public MessageDetails( string message, string messageId, string messageAction, string messageExplanation )
        {
            Message = message;
            MessageId = messageId;
            MessageAction = messageAction;
            MessageExplanation = messageExplanation;
            // This default is replaced only by the overload that takes a HelpPage.
            MessageURL = ProductHelpUtil.HelpPage.NONE;
        }

        /// <summary>
        /// Server exception is used to show User that was always generated
        /// exception for debugging purposes.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="messageId"></param>
        /// <param name="messageAction"></param>
        /// <param name="messageExplanation"></param>
        /// <param name="serverException"></param>
        public MessageDetails( string message, string messageId, string messageAction, string messageExplanation, Exception serverException )
            :this(message, messageId, messageAction, messageExplanation)
        {
            // No single constructor accepts both an exception and a help page.
            ServerException = serverException;
        }

        public MessageDetails( string message, string messageId, string messageAction, string messageExplanation, ProductHelpUtil.HelpPage messageURL )
            : this( message, messageId, messageAction, messageExplanation )
        {
            MessageURL = messageURL;
        }

        /// <summary>
        /// All properties have private setters, so their values are fixed once construction ends.
        /// </summary>
        public string MessageId
        {
            get;
            private set;
        }

        public string MessageAction
        {
            get;
            private set;
        }

        public string MessageExplanation
        {
            get;
            private set;
        }

        public string Message
        {
            get;
            private set;
        }

        /// <summary>
        /// Null unless the exception-taking constructor supplied one.
        /// </summary>
        public Exception ServerException
        {
            get;
            private set;
        }

        public ProductHelpUtil.HelpPage MessageURL
        {
            get;
            private set;
        }
    }
}
