/*
 * Data contract for a component: string ids for the item, root folder and initial baseline, a
 * name, an owner handle and a modification date kept as text.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponent : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public String ItemId { get; set; }
        [DataMember(Name = "name", Order = 2)]
        public String Name { get; set; }
        [DataMember(Name = "rootFolderId", Order = 3)]
        public String RootFolderId { get; set; }
        [DataMember(Name = "initialBaselineId", Order = 4)]
        public String InitialBaselineId { get; set; }
        [DataMember(Name = "owner", Order = 5)]
        public ScmHandle Owner { get; set; }
        [DataMember(Name = "dateModified", Order = 6)]
        public String DateModified { get; set; }

        /// <summary>
        /// The data contract serializer does not call this constructor when deserializing, so setup
        /// added here would not apply to received objects.
        /// </summary>
        public ScmComponent()
            : base()
        {
        }
    }
}
