/*
 * Parameter object naming one baseline with a new name, comment and tags; tags is a single string,
 * not an array.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateBaseline")]
    public class ParmsUpdateBaseline : IValidatingParameterWrapper
    { 
        public ParmsBaseline baseline;
        public String name;
        public String comment;
        public String tags;
    }
}
