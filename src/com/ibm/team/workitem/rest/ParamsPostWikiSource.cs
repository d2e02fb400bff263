using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// Wiki source to render as HTML.
    /// </summary>
    public class ParamsPostWikiSource : IParameterWrapper
    {
        public String wikiSource;
    }
}
