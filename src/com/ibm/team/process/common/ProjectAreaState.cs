/*
 * Login lifecycle states for a project area, starting from the initial state.
 */
namespace com.ibm.team.process.common
{
    public enum ProjectAreaState
    {
        STATE_INITIAL = 0,
        STATE_LOGGED_IN = 1,
        STATE_LOGGED_OUT = 2,
    }
}
