/*
 * Declares a public class with no members, so its instances carry no state or behavior.
 */
namespace com.ibm.team.feeds.wrappers
{
    public class FeedFolderObjectWrapper
    {
    }
}
