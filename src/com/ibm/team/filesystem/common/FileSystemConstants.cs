/*
 * Holds one shared string value, NO_CFA, as a public static field.
 */
using System;

namespace com.ibm.team.filesystem.common
{
    public class FileSystemConstants
    {
        public static String NO_CFA = "_no_cfa";
    }
}
