/*
 * Pairs a magic file location with an array of nested entries, each giving a pattern with its MIME
 * type, delimiter and encoding.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMagicList")]
    public class ParmsMagicList : IValidatingParameterWrapper
    {
        public String magicFileLocation;
        public ParmsMagicEntry[] entries;

        public class ParmsMagicEntry : IParameterWrapper
        {
            public String pattern;
            /// <summary>
            /// Plain bool, so an unset value reads as false.
            /// </summary>
            public Boolean ignoreCase;
            public String mimeType;
            public String delim;
            public String encoding;
        }
    }
}
