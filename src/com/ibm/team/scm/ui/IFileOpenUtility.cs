/*
 * Contract for opening a file by path, with an optional flag that defaults to false.
 */
namespace com.ibm.team.scm.ui
{
    public interface IFileOpenUtility
    {
        void OpenFile(string path, bool special = false);
    }
}
