/*
 * Defines two exception types that derive from OverflowException and add no members, so any catch
 * for OverflowException also catches them.
 */
using System;

namespace com.ibm.team.feeds.view
{
    class LowerLimitOverflowException : OverflowException
    {

        public LowerLimitOverflowException():base()
        {
        }
    }

    class UpperLimitOverflowException : OverflowException
    {

        public UpperLimitOverflowException()
            : base()
        {
        }
    }
}
