/*
 * Four share kinds: PROJECT, FOLDER, FILE and NEW.
 */
namespace com.ibm.team.scm.ui
{
    public enum ShareTypes
    {
        PROJECT,
        FOLDER,
        FILE,
        NEW
    }
}
