/*
 * Carries what the client reads about a dialog: its URI, suggested width and height, title and
 * label.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class OslcDialog_DTO : Value
    {
        [DataMember(Name = "dialogUri", Order = 1)]
        public string DialogUri { get; set; }

        /// <summary>
        /// The width and height hints are strings, not numbers, so a caller that needs a size must
        /// parse them and handle null.
        /// </summary>
        [DataMember(Name = "hintWidth", Order = 2)]
        public string HintWidth { get; set; }

        [DataMember(Name = "hintHeight", Order = 3)]
        public string HintHeight { get; set; }

        [DataMember(Name = "title", Order = 4)]
        public string Title { get; set; }

        [DataMember(Name = "label", Order = 5)]
        public string Label { get; set; }
    }
}
