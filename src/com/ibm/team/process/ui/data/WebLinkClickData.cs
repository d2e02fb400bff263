/*
 * Data contract for one link click in the web UI. Each member's Name sets the serialized key, so
 * renaming a C# property keeps the format, but editing a Name string changes it. Keys absent from
 * the input leave their members at null or false.
 */
namespace com.ibm.team.process.ui.data
{
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    [DataContractAttribute]
    public class WebLinkClickData
    {
        [DataMemberAttribute(Name="repoUrl")]
        public string RepoUrl { get; set; }

        [DataMemberAttribute(Name = "hrefLink")]
        public string HrefLink { get; set; }

        [DataMemberAttribute(Name = "actionHint")]
        public string ActionHint { get; set; }

        [DataMemberAttribute(Name = "actionKey")]
        public string ActionKey { get; set; }

        [DataMemberAttribute(Name = "inPlaceNavigation")]
        public bool InPlaceNavigation { get; set; }

        [DataMemberAttribute(Name = "isMenuClick")]
        public bool IsMenuClick { get; set; }

        /// <summary>
        /// Holds the selected links as an array, which is null unless the input supplies this key.
        /// </summary>
        [DataMemberAttribute(Name = "selectedLinks")]
        public string[] SelectedLinks { get; set; }

        [DataMemberAttribute(Name = "commandName")]
        public string CommandName { get; set; }

        [DataMemberAttribute(Name = "linkType")]
        public string LinkType { get; set; }
        
    }

}
