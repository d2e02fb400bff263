/*
 * Arguments for getAccessGroups: an array of group context ids and a single name filter string.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;
    using System;

    public class ParmsGetAccessGroups : IParameterWrapper {
        public String[] groupContextIds;
        public String nameFilter;
    }
}
