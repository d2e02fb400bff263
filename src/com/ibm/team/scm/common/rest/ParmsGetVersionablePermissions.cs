/*
 * Arguments for postGetVersionablePermissions and getVersionablePermissions. MAX_VERSIONABLES is a
 * const, so any assembly that uses it keeps its own copy of 2048 until it is recompiled.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;
    using System;

    public class ParmsGetVersionablePermissions : IParameterWrapper {
        /*  max number of versionables */
        public const int MAX_VERSIONABLES = 2048;

        public String componentId;
        public String[] versionableItemId;
        public String[] versionableItemType;
        public String[] versionableItemTypeNamespace;
    }
}
