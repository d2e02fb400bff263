/*
 * Holds the numeric command id used for the file decoration command.
 */
namespace com.ibm.team.foundation.ui.annotation
{
    static class PkgCmdIDList
    {
        public const uint cmdidDecorateFile = 0x100;
    };
}
