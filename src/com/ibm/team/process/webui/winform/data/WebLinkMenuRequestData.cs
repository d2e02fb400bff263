/*
 * Data contract for a link menu request. It carries a repository URL, a link href, the selected
 * links as a string array, and a link type, each under its camelCase wire name.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.process.webui.winform.data
{
    [DataContract]
    public class WebLinkMenuRequestData
    {
        [DataMember(Name = "repoUrl")]
        public string RepoUrl {get; set; }

        [DataMember(Name = "hrefLink")]
        public string HrefLink { get; set; }

        [DataMember(Name = "selectedLinks")]
        public string[] SelectedLinks { get; set; }

        [DataMember(Name = "linkType")]
        public string LinkType { get; set; }
    } // end WebLinkMenuRequestData
} // end ns com.ibm.team.process.webui.winform.data
