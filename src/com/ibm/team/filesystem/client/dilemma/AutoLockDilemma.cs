/*
 * Turns a hold or release action into a nullable auto-lock flag, which is inverted when toRelease
 * is true.
 */
using com.ibm.team.filesystem.client.rest.parameters;


namespace com.ibm.team.filesystem.client.dilemma
{
    public class AutoLockDilemma
    {
        public static bool? GetAutoLockAction(string action, bool toRelease)
        {
            bool? autoLock = null;
            // For example, "release" with toRelease false gives false, and any other action, null
            // included, returns null.
            switch (action)
            {
                case "hold":
                    autoLock = toRelease ? false : true;
                    break;
                case "release":
                    autoLock = toRelease ? true : false;
                    break;
                default:
                    break;
            }
            return autoLock;
        }
    }
}
