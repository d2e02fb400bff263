/*
 * Holds two login flags, Blocking and Foreground, fixed at construction. The private constructor
 * limits instances to the three static presets, for example AUTO_LOGIN_OPTIONS with both flags
 * false.
 */
namespace com.ibm.team.repository.common
{
    public class LoginOptions
    {
        public static LoginOptions DEFAULT_LOGIN_OPTIONS = new LoginOptions(true, true);
        public static LoginOptions AUTO_LOGIN_OPTIONS = new LoginOptions(false, false);
        public static LoginOptions NON_BLOCKING_LOGIN_OPTIONS = new LoginOptions(false, true);

        public bool Blocking { get;  private set; }
        public bool Foreground { get;  private set; }

        private LoginOptions(bool blocking, bool foreground)
        {
            this.Blocking = blocking;
            this.Foreground = foreground;
        }
    }

}
