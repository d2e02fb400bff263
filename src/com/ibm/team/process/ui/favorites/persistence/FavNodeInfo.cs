/*
 * Describes one favorites node for XML serialization, with each field stored as a short-named
 * attribute and child nodes nested in a children element, so a whole favorites tree round-trips as
 * one favnode document.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace com.ibm.team.process.ui.favorites.persistence
{
    [XmlRoot(ElementName = "favnode")]
    public class FavNodeInfo
    {
        [XmlAttribute(AttributeName = "nt")]
        public FavNodeType NodeType;
        [XmlAttribute(AttributeName = "name")]
        public string Name;
        [XmlAttribute(AttributeName = "dt")]
        public string DataType;
        [XmlAttribute(AttributeName = "repoid")]
        public string RepositoryId;
        [XmlAttribute(AttributeName = "id")]
        public string ItemID;
        [XmlAttribute(AttributeName = "pa")]
        public string OwningPA;
        [XmlAttribute(AttributeName = "rurl")]
        public string RepoURL;
        [XmlAttribute(AttributeName = "tag")]
        public string Tag;
        [XmlArray(ElementName = "children")]
        [XmlArrayItem(ElementName = "favnode")]
        public List<FavNodeInfo> Children;

        /// <summary>
        /// Strings start empty rather than null, so XmlSerializer still writes them as empty
        /// attributes. Children starts as an empty list, so AddChild works on a freshly built node.
        /// </summary>
        public FavNodeInfo()
        {
            Name = string.Empty;
            DataType = string.Empty;
            RepositoryId = string.Empty;
            ItemID = string.Empty;
            RepoURL = string.Empty;
            Tag = string.Empty;
            OwningPA = string.Empty;
            Children = new List<FavNodeInfo>(0);
        }

        public void AddChild(FavNodeInfo child)
        {
            Children.Add(child);
        }
    }
}
