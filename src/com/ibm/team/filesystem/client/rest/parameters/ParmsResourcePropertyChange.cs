/*
 * Carries edits for one file in a sandbox: link additions and removals, line delimiter, link type,
 * MIME type, executable flag and property edits.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyChange")]
    public class ParmsResourcePropertyChange : IParameterWrapper
    {
        public ParamsAddOSLCLink[] oslcLinksAdditions;
        public ParamsRemoveOSLCLink[] oslcLinksRemovals;
        public String sandboxPath;
        public String filePath;
        public String lineDelimiter;
        public String linkType;
        public String mimeType;
        public Boolean? executable;
        public ParmsProperty[] replacementProperties;
        public ParmsProperty[] propertyChanges;
        /// <summary>
        /// Removals are plain names; replacements and changes carry name and value pairs.
        /// </summary>
        public String[] propertyRemovals;
    }
}
