/*
 * Name filter parameters. Every flag and paging field is nullable, so null means unset rather than
 * false or 0.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetWorkspacesByName : IParameterWrapper {
        public string nameFilter;
        public bool? matchStreams;
        public bool? matchWorkspaces;
        public bool? matchOwners;
        public int? startIndex;
        public int? count;
    }
}
