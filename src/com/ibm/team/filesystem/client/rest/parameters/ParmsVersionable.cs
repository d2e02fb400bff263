/*
 * Identifies one versionable item by its item id and a type string, and ParmsUnlock embeds it.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsVersionable")]
    public class ParmsVersionable : IParameterWrapper
    { 
        public String itemId;
        public String versionableItemType;
    }
}
