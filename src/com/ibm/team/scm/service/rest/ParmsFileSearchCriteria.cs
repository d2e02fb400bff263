/*
 * File search parameters: context type, a name with a case-sensitivity flag that defaults to
 * false, component, location, versionable type and a nullable length.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsFileSearchCriteria : IParameterWrapper {
        public string contextType;
        public string name;
        public bool isNameCaseSensitive;
        public string componentItemId;
        public string locationItemId;
        public string versionableItemType;
        public string versionableItemTypeNamespace;
        public int? length;
    }
}
