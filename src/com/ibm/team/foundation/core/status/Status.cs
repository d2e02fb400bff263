/*
 * Carries a severity, a message and an optional exception as one result. Only the constructors and
 * subclasses can set the properties. The static ToString maps each severity to a localized label
 * from CoreResources, and the instance ToString fills the CoreResources summary format with that
 * label, the message and the exception text.
 */
using com.ibm.team.foundation.core.resources;
using System;

namespace com.ibm.team.foundation.core.status
{
    public class Status
    {
        public static Status OK = new Status(Severity.OK, string.Empty);

        public Status(Severity severity, String message)
            : this(severity, message, null)
        {
        }

        public Status(Severity severity, String message, Exception exception)
        {
            Severity = severity;
            Message = message;
            Exception = exception;
        }
        public Severity Severity { get; protected set; }

        public String Message { get; protected set; }

        public Exception Exception { get; protected set; }

        public static String ToString(Severity severity)
        {
            switch (severity)
            {
                case Severity.ERROR:
                    return CoreResources.Status_error_label;
                case Severity.WARNING:
                    return CoreResources.Status_warning_label;
                case Severity.INFO:
                    return CoreResources.Status_info_label;
                case Severity.OK:
                    return CoreResources.Status_ok_label;
            }

            // Reached for a severity outside the four named cases, such as an integer cast to the
            // enum.
            return "Unknown severity"; //$NON-NLS-1$
        }

        public override string ToString()
        {
            // Label, message and exception text are the first, second and third format arguments;
            // a missing exception prints as the literal text null.
            return String.Format(CoreResources.Status_summary, ToString(Severity), Message, (Exception != null ? Exception.ToString() : "null")); //$NON-NLS-1$
        }
    }
}
