/*
 * Integer status codes for source-controlled items. Apart from the invalid (-1) and not-controlled
 * (0) values, each code is a distinct power of two. Codes can therefore be combined with bitwise
 * OR and tested with AND, e.g. 1 | 2 = 3 marks a controlled, locally modified item.
 */
namespace com.ibm.team.scm.ui
{
    public class SccStatus
    {
        /// <summary>
        /// -1 has every bit set, so an AND test against it matches every flag; compare this value
        /// with equality instead.
        /// </summary>
        public const int SCC_STATUS_INVALID = -1;
        public const int SCC_STATUS_NOTCONTROLLED = 0;
        public const int SCC_STATUS_CONTROLLED = 1;
        public const int SCC_STATUS_CHECKEDOUT = 2;     // Locally modified.
        public const int SCC_STATUS_OUTOTHER = 4;
        public const int SCC_STATUS_OUTEXCLUSIVE = 8;
        public const int SCC_STATUS_OUTMULTIPLE = 16;
        public const int SCC_STATUS_OUTOFDATE = 32;
        public const int SCC_STATUS_DELETED = 64;
        public const int SCC_STATUS_LOCKED = 128;       // Locked by the project.
        public const int SCC_STATUS_MERGED = 256;
        public const int SCC_STATUS_SHARED = 512;
        public const int SCC_STATUS_PINNED = 1024;  // Item pinned to a specific version.
        public const int SCC_STATUS_MODIFIED = 2048;
        public const int SCC_STATUS_OUTBYUSER = 4096;
        public const int SCC_STATUS_NOMERGE = 8192;
        public const int SCC_STATUS_RESERVED_1 = 16384;
        public const int SCC_STATUS_RESERVED_2 = 32768;
    }
}
