/*
 * Pairs a nested change set object with the comment string to set on it.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSetChangeSetComment")]
    public class ParmsSetChangeSetComment : IValidatingParameterWrapper
    {
        public ParmsChangeSet changeSet;
        public String comment;
    }
}
