using System.Collections.Generic;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// The error/warning unit information for each resource
    /// </summary>
    public class MessageInfomation
    {
        /// <summary>
        /// The shorter constructor always records its first message as ERROR.
        /// </summary>
        public enum MessageType { ERROR, WARNING };

        public MessageInfomation(string filePath, string message, int lineNo, int columnNo, string projectName)
          : this(filePath, MessageType.ERROR, message, lineNo, columnNo, projectName)
        {
        }

        public MessageInfomation(string filePath, MessageType msgType, string message, int lineNo, int columnNo, string projectName)
        {
            FilePath = filePath;
            ProjectName = projectName;
            AddMessage(message, lineNo, columnNo, msgType);
        }

        /// <summary>
        /// Each call appends; the same file can hold many messages, and duplicates are kept.
        /// </summary>
        public void AddMessage(string message, int lineNo, int columnNo, MessageType msgType) {
            if (messages == null)
	            messages = new List<MesaageData>( 1 );
            messages.Add(new MesaageData(message, lineNo, columnNo, msgType));
        }

        public string FilePath {
            get;
            private set;
        }

        public string ProjectName
        {
            get;
            private set;
        }

        /// <summary>
        /// Provides data unit for error/warning massge
        /// </summary>
        public class MesaageData
        {
            public MesaageData(string message, int line, int column, MessageType msgType)
            {
                Message = message;
                Line = line;
                Column = column;
                MsgType = msgType;
            }

            /// <summary>
            /// Server error/warning message
            /// </summary>
            public string Message { get; private set; }

            /// <summary>
            /// The source line in which the error occurred.
            /// </summary>
            public int Line { get; private set; }

            /// <summary>
            /// The column number.
            /// </summary>
            public int Column { get; private set; }

            /// <summary>
            /// The message type (error/warning).
            /// </summary>
            public MessageType MsgType { get; private set; }
        }

        private List<MesaageData> messages;

        /// <summary>
        /// Error/warning messages array
        /// </summary>
        public MesaageData[] Messages
        {
            get { if ( messages != null)
                    return messages.ToArray(); 
                // Always non-null after construction, since the constructor adds one message; the
                // null branch covers only the unset list.
                return null;
            }
        }

    }
}
