/*
 * Exception with only a parameterless constructor, so no custom message or inner exception can be
 * given.
 */
using System;

namespace com.ibm.team.scm.common.exceptions
{
    public class LocalFileNotFoundException : Exception
    {
        public LocalFileNotFoundException()
            : base()
        { }
    }
}
