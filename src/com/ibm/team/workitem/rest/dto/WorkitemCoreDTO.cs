/*
 * Defines serializable data contracts for work item data: contributors, comments and change
 * entries with inline links, attachments, approvals, iterations, categories, link types with their
 * links, editor presentation settings and email templates. All types are passive property bags.
 * The serializer handles only DataMember members, writing each under its wire Name and in Order
 * sequence after any inherited members. CommentDTO and ChangeDTO extend ContentDTO, which carries
 * InlineLinkDTO spans, while approvals, attachments, comments and changes refer to people through
 * ContributorDTO. Dates are carried as strings throughout, and because no member is marked
 * required, absent members keep their default values on read.
 */
using com.ibm.team.repository.dtos;
using com.ibm.team.calm.foundation.rest.dto;
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>
    /// Describes an access context. Archived and IsDefault are independent flags, and Type is a
    /// free string with no fixed set of values in this type.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class AccessContextDTO : Value
    {
        [DataMember(Name = "name", Order = 1)]
        public string Name { get; set; }

        [DataMember(Name = "contextId", Order = 2)]
        public string ContextId { get; set; }

        [DataMember(Name = "archived", Order = 3)]
        public bool Archived { get; set; }

        [DataMember(Name = "iconUrl", Order = 4)]
        public string IconUrl { get; set; }

        [DataMember(Name = "isDefault", Order = 5)]
        public bool IsDefault { get; set; }

        [DataMember(Name = "type", Order = 6)]
        public string Type { get; set; }
    }

    /// <summary>
    /// Groups the approvals of one kind under a single descriptor. CumulativeState is one string
    /// for the whole group and is stored next to the individual ApprovalDTO states, not computed
    /// from them here.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ApprovalDescriptorDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public int Id { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "approvalType", Order = 3)]
        public string ApprovalType { get; set; }

        [DataMember(Name = "cumulativeState", Order = 4)]
        public string CumulativeState { get; set; }

        /// <summary>
        /// The due date is carried as a string, so no date parsing or validation happens in this
        /// type.
        /// </summary>
        [DataMember(Name = "dueDate", Order = 5)]
        public string DueDate { get; set; }

        [DataMember(Name = "approvals", Order = 6)]
        public ApprovalDTO[] Approvals { get; set; }
    }

    /// <summary>
    /// One approver's vote. The approver is a full ContributorDTO, and State is a string with no
    /// fixed set of values here.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ApprovalDTO : Value
    {
        [DataMember(Name = "approver", Order = 1)]
        public ContributorDTO Approver { get; set; }

        [DataMember(Name = "state", Order = 2)]
        public string State { get; set; }
    }

    /// <summary>
    /// Metadata for an attachment, not its content. ContentLength is a long, so sizes above int's
    /// limit of about 2.1 billion bytes still fit, and the numeric Id is kept separate from the
    /// string ItemId.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class AttachmentDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "id", Order = 2)]
        public int Id { get; set; }

        [DataMember(Name = "name", Order = 3)]
        public string Name { get; set; }

        [DataMember(Name = "creator", Order = 4)]
        public ContributorDTO Creator { get; set; }

        [DataMember(Name = "creationDate", Order = 5)]
        public string CreationDate { get; set; }

        [DataMember(Name = "contentType", Order = 6)]
        public string ContentType { get; set; }

        [DataMember(Name = "contentLength", Order = 7)]
        public long ContentLength { get; set; }
    }

    /// <summary>
    /// A key-value pair whose Value is typed object. The serializer writes the runtime type
    /// alongside the value, and a non-primitive value is read back as that type only if it is among
    /// the serializer's known types.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class AttributeEntry : Value
    {
        [DataMember(Name = "key", Order = 1)]
        public string Key { get; set; }

        [DataMember(Name = "value", Order = 2)]
        public object Value { get; set; }
    }

    /// <summary>
    /// Extends UIItemDTO from the query DTO namespace. The inherited members are serialized first,
    /// and in XML they fall under that base contract's own namespace, with Path following under
    /// this one.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class CategoryDTO : com.ibm.team.workitem.query.rest.dto.UIItemDTO
    {
        [DataMember(Name = "path", Order = 1)]
        public string Path { get; set; }
    }

    /// <summary>
    /// A recorded change. The ContentDTO members content, links and isHTML are written first, then
    /// modifiedBy and modifiedDate, so it matches CommentDTO's layout except for its trailing pair.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ChangeDTO : ContentDTO
    {
        [DataMember(Name = "modifiedBy", Order = 1)]
        public ContributorDTO ModifiedBy { get; set; }

        [DataMember(Name = "modifiedDate", Order = 2)]
        public string ModifiedDate { get; set; }
    }

    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class CommentDTO : ContentDTO
    {
        [DataMember(Name = "creator", Order = 1)]
        public ContributorDTO Creator { get; set; }

        [DataMember(Name = "creationDate", Order = 2)]
        public string CreationDate { get; set; }
    }

    /// <summary>
    /// Base of CommentDTO and ChangeDTO. Its three members are serialized before theirs, so both
    /// subclasses share the same leading layout.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ContentDTO : Value
    {
        [DataMember(Name = "content", Order = 1)]
        public string Content { get; set; }

        [DataMember(Name = "links", Order = 2)]
        public InlineLinkDTO[] Links { get; set; }

        [DataMember(Name = "isHTML", Order = 3)]
        public bool IsHTML { get; set; }
    }

    /// <summary>
    /// Identifies a person in several forms at once. Id, ItemId and UserId are separate strings
    /// with no rule here tying them together, and any of them may be missing after reading.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ContributorDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        [DataMember(Name = "itemId", Order = 2)]
        public string ItemId { get; set; }

        [DataMember(Name = "userId", Order = 3)]
        public string UserId { get; set; }

        [DataMember(Name = "name", Order = 4)]
        public string Name { get; set; }

        [DataMember(Name = "label", Order = 5)]
        public string Label { get; set; }

        [DataMember(Name = "emailAddress", Order = 6)]
        public string EmailAddress { get; set; }

        [DataMember(Name = "locationUri", Order = 7)]
        public string LocationUri { get; set; }

        [DataMember(Name = "imageUrl", Order = 8)]
        public string ImageUrl { get; set; }

        [DataMember(Name = "webUri", Order = 9)]
        public string WebUri { get; set; }
    }

    /// <summary>
    /// Layout description for an editor: an ordered array of PagePresentationDTO pages plus one
    /// LinkDetectionConfigDTO.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class EditorPresentationDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        [DataMember(Name = "pages", Order = 2)]
        public PagePresentationDTO[] Pages { get; set; }

        [DataMember(Name = "linkDetectionConfig", Order = 3)]
        public LinkDetectionConfigDTO LinkDetectionConfig { get; set; }
    }

    /// <summary>
    /// An email template. Subject, PlainTextBody and HtmlBody are independent strings, and this
    /// type keeps both bodies without deriving one from the other.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class EmailTemplateDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        [DataMember(Name = "description", Order = 2)]
        public string Description { get; set; }

        [DataMember(Name = "subject", Order = 3)]
        public string Subject { get; set; }

        [DataMember(Name = "plainTextBody", Order = 4)]
        public string PlainTextBody { get; set; }

        [DataMember(Name = "htmlBody", Order = 5)]
        public string HtmlBody { get; set; }

        [DataMember(Name = "name", Order = 6)]
        public string Name { get; set; }
    }

    /// <summary>
    /// Result of evaluating a template. Both the produced text and the errors are single strings,
    /// so Exceptions holds one string rather than a list of exceptions.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class EmailTemplateEvaluationResultRestDTO : Value
    {
        [DataMember(Name = "template", Order = 1)]
        public string Template { get; set; }

        [DataMember(Name = "exceptions", Order = 2)]
        public string Exceptions { get; set; }
    }

    /// <summary>
    /// Electronic signature settings built on UIItemDTO. The required flags and the id lists are
    /// single strings, and ActionMessages is the only array. ApprovalIds is declared as
    /// System.String, which is the same type as string.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ESignatureConfigDataDTO : com.ibm.team.workitem.query.rest.dto.UIItemDTO
    {
        [DataMember(Name = "commonMessage", Order = 1)]
        public string CommonMessage { get; set; }

        [DataMember(Name = "commentRequired", Order = 2)]
        public string CommentRequired { get; set; }

        [DataMember(Name = "predefinedCommentRequired", Order = 3)]
        public string PredefinedCommentRequired { get; set; }

        [DataMember(Name = "predefinedComments", Order = 4)]
        public string PredefinedComments { get; set; }

        [DataMember(Name = "actionMessages", Order = 5)]
        public string[] ActionMessages { get; set; }

        [DataMember(Name = "approvalIds", Order = 6)]
        public String ApprovalIds { get; set; }

        [DataMember(Name = "workflowIds", Order = 7)]
        public string WorkflowIds { get; set; }
    }

    /// <summary>
    /// Marks a span of text by an int Offset and Length. Uri and Weburi are string arrays, so one
    /// span can carry several targets, and nothing here keeps the two arrays the same length.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class InlineLinkDTO : Value
    {
        [DataMember(Name = "offset", Order = 1)]
        public int Offset { get; set; }

        [DataMember(Name = "length", Order = 2)]
        public int Length { get; set; }

        [DataMember(Name = "uri", Order = 3)]
        public string[] Uri { get; set; }

        [DataMember(Name = "weburi", Order = 4)]
        public string[] Weburi { get; set; }
    }

    /// <summary>
    /// Has the same five members, in the same order and with the same wire names, as LinkDTO, so
    /// the two differ on the wire only in their contract name.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ItemDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "comment", Order = 2)]
        public string Comment { get; set; }

        [DataMember(Name = "url", Order = 3)]
        public string Url { get; set; }

        [DataMember(Name = "target", Order = 4)]
        public object Target { get; set; }

        [DataMember(Name = "weburi", Order = 5)]
        public string Weburi { get; set; }
    }

    /// <summary>
    /// Recursive: Iterations nests child iterations of the same type, which gives a tree of any
    /// depth. Current, InScope, IsBacklog and HasDeliverable are independent flags, and the start
    /// and end dates are strings.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class IterationDTO : com.ibm.team.workitem.query.rest.dto.UIItemDTO
    {
        [DataMember(Name = "current", Order = 1)]
        public bool Current { get; set; }

        [DataMember(Name = "inScope", Order = 2)]
        public bool InScope { get; set; }

        [DataMember(Name = "startDate", Order = 3)]
        public string StartDate { get; set; }

        [DataMember(Name = "endDate", Order = 4)]
        public string EndDate { get; set; }

        [DataMember(Name = "isBacklog", Order = 5)]
        public bool IsBacklog { get; set; }

        [DataMember(Name = "iterations", Order = 6)]
        public IterationDTO[] Iterations { get; set; }

        [DataMember(Name = "hasDeliverable", Order = 7)]
        public bool HasDeliverable { get; set; }
    }

    /// <summary>
    /// Settings for detecting links in text: the project area id, the work item type names as a
    /// string array, and the names used for comments and attachments.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class LinkDetectionConfigDTO : Value
    {
        [DataMember(Name = "projectAreaId", Order = 1)]
        public string ProjectAreaId { get; set; }

        [DataMember(Name = "workItemTypeNames", Order = 2)]
        public string[] WorkItemTypeNames { get; set; }

        [DataMember(Name = "commentName", Order = 3)]
        public string CommentName { get; set; }

        [DataMember(Name = "attachmentName", Order = 4)]
        public string AttachmentName { get; set; }
    }

    /// <summary>
    /// A single link. Target is typed object, so the assigned target is written with its runtime
    /// type and is read back as that type only when the type is known to the serializer.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class LinkDTO : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public string ItemId { get; set; }

        [DataMember(Name = "comment", Order = 2)]
        public string Comment { get; set; }

        [DataMember(Name = "url", Order = 3)]
        public string Url { get; set; }

        [DataMember(Name = "target", Order = 4)]
        public object Target { get; set; }

        [DataMember(Name = "weburi", Order = 5)]
        public string Weburi { get; set; }
    }

    /// <summary>
    /// A pair of type identifiers for a link's source and target, both kept as plain strings.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class LinkTargetBinding : Value
    {
        [DataMember(Name = "targetTypeId", Order = 1)]
        public string TargetTypeId { get; set; }

        [DataMember(Name = "sourceTypeId", Order = 2)]
        public string SourceTypeId { get; set; }
    }

    /// <summary>
    /// Describes one link type together with its current links. LinkDTOs holds the links,
    /// CalmServiceProviders uses ServiceProviderDTO from the foundation REST namespace imported
    /// above, and LinkTargetBindings lists pairs of source and target types. With fifteen members
    /// ordered 1 to 15, it is the largest contract in this namespace here.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class LinkTypeDTO : Value
    {
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        [DataMember(Name = "displayName", Order = 2)]
        public string DisplayName { get; set; }

        [DataMember(Name = "iconUrl", Order = 3)]
        public string IconUrl { get; set; }

        [DataMember(Name = "isSingleValued", Order = 4)]
        public bool IsSingleValued { get; set; }

        [DataMember(Name = "isSource", Order = 5)]
        public bool IsSource { get; set; }

        [DataMember(Name = "isSymmetric", Order = 6)]
        public bool IsSymmetric { get; set; }

        [DataMember(Name = "itemType", Order = 7)]
        public string ItemType { get; set; }

        [DataMember(Name = "linkDTOs", Order = 8)]
        public LinkDTO[] LinkDTOs { get; set; }

        [DataMember(Name = "isUserDeleteable", Order = 9)]
        public bool IsUserDeleteable { get; set; }

        [DataMember(Name = "isUserWriteable", Order = 10)]
        public bool IsUserWriteable { get; set; }

        [DataMember(Name = "endpointId", Order = 11)]
        public string EndpointId { get; set; }

        [DataMember(Name = "calmServiceProviders", Order = 12)]
        public ServiceProviderDTO[] CalmServiceProviders { get; set; }

        [DataMember(Name = "isInternal", Order = 13)]
        public bool IsInternal { get; set; }

        [DataMember(Name = "projectLinkType", Order = 14)]
        public string ProjectLinkType { get; set; }

        [DataMember(Name = "linkTargetBindings", Order = 15)]
        public LinkTargetBinding[] LinkTargetBindings { get; set; }
    }

    /// <summary>
    /// A generic list whose items are typed object. Each element is written with its own runtime
    /// type, so one list can mix element types.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ListDTO : Value
    {
        [DataMember(Name = "items", Order = 1)]
        public object[] Items { get; set; }
    }
}
