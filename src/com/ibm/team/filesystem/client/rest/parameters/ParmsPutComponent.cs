/*
 * Identifies a component by repository URL and item id and carries a new name, owner id and type,
 * and read scope, each as a separate field.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPutComponent")]
    public class ParmsPutComponent : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String componentItemId;
        public String name;
        public String newOwnerItemId;
        public ParmsReadScope readScope;
        public String newOwnerItemType;
    }
}
