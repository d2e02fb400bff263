/*
 * Declares an internal abstract class that derives from Wrapper and adds no members of its own.
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.feeds.wrappers
{
    abstract class FeedItemObjectWrapper : Wrapper
    {
    }
}
