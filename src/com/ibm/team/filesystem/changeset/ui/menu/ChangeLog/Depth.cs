/*
 * Defines five depth levels with fixed values 0 through 4. Disabled is zero, so it is also the
 * enum's default value.
 */
namespace com.ibm.team.filesystem.changeset.ui.menu.ChangeLog
{
    using diagnostic = com.ibm.team.RTC.NET.diagnostic;

    public enum Depth
    {
        Disabled = 0,
        Root = 1,
        FlowDirections = 2,
        Components = 3,
        Baselines = 4
    }
}
